using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// kernel32.dll entry points, as Windows declares them.
    /// </summary>
    internal static class Kernel32NativeMethods
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetWindowsDirectory(StringBuilder lpBuffer, uint uSize);
    }
}
