using System;
using System.Runtime.InteropServices;

namespace Intuit.Tax.Installers.Setup.Common
{
    /// <summary>
    /// The console window of this process, for the installer's messages in silent mode.
    /// </summary>
    internal static class ConsoleInterop
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetConsoleWindow();
    }
}
