/*
 * Declares the user32 GetDesktopWindow import, which DesktopWindowWrapper uses to get the
 * desktop's window handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.SharedUIToolkit
{
    static class NativeMethods
    {
        [DllImport("User32.dll", CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
        internal static extern IntPtr GetDesktopWindow();
    }

}
