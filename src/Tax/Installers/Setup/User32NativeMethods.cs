using System;
using System.Runtime.InteropServices;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// user32.dll entry points.
    /// </summary>
    internal static class User32NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam, uint fuFlags, uint uTimeout, out IntPtr lpdwResult);
    }
}
