/*
 * Declares user32 calls for sending a message with a timeout, showing message boxes, finding a
 * top-level window and getting the thread and process ids behind a window.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
    /// <summary>
    /// Holds the definitions of the native user32 functions the Esd classes use.
    /// </summary>
    [CLSCompliant(false)]
    public static class User32NativeMethods
    {
        /// <summary>
        /// SetLastError lets a caller read the failure code with Marshal.GetLastWin32Error. A zero
        /// return means the call failed or timed out; otherwise lpdwResult holds the message's
        /// result.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam,
                                                       uint fuFlags, uint uTimeout, out IntPtr lpdwResult);

        /// <summary>
        /// MessageBoxEx that closes itself after dwMilliseconds and then returns 32000.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int MessageBoxTimeout(IntPtr hWnd, string lpText, string lpCaption, uint uType,
                                                   ushort wLanguageId, uint dwMilliseconds);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int MessageBox(IntPtr hWnd, string lpText, string lpCaption, uint uType);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Returns the id of the thread that created the window; the process id comes back through
        /// lpdwProcessId.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
    }
}
