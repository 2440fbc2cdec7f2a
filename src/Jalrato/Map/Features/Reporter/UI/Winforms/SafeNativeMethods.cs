/*
 * Imports User32's IsWindow, which tells whether a window handle still identifies an existing
 * window.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    internal static class SafeNativeMethods
    {
        [DllImport("User32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool IsWindow(IntPtr hWnd);
    }
}
