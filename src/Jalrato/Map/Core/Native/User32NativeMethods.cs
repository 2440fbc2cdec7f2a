/*
 * Declares the user32 call that returns the desktop window's handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Core.Native
{
    internal static class User32NativeMethods
    {
        [DllImport("User32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GetDesktopWindow();
    }
}
