/*
 * Declares the shell32 notification-area call and its data. A caller fills a NOTIFYICONDATA and
 * passes it by reference, with a message type, to Shell_NotifyIcon, which reports success as a
 * bool. The info-flags enum types the structure's dwInfoFlags field.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
    /// <summary>
    /// Holds the definitions of the native shell32 notification icon function.
    /// </summary>
    [CLSCompliant(false)]
    public static class Shell32NativeMethods
    {
        /// <summary>
        /// The NIIF_* balloon icon flags.
        /// </summary>
        public enum NotificationIconInfoFlags : uint
        {
            None = 0
        }

        /// <summary>
        /// The NIM_* messages of Shell_NotifyIcon.
        /// </summary>
        public enum ShellNotifyIconMessageType : uint
        {
            Add = 0
        }

        /// <summary>
        /// Sequential layout with a Unicode charset keeps the fields in the native order and
        /// marshals the string fields as inline UTF-16 character arrays.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NOTIFYICONDATA
        {
            public uint cbSize;
            public IntPtr hWnd;
            public uint uID;
            public uint uFlags;
            public uint uCallbackMessage;
            public IntPtr hIcon;
            /// <summary>
            /// SizeConst counts characters including the terminator, so at most 127 characters of
            /// tip text reach the shell.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szTip;
            public uint dwState;
            public uint dwStateMask;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szInfo;
            public uint uTimeout;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szInfoTitle;
            public NotificationIconInfoFlags dwInfoFlags;
            public Guid guidItem;
            public IntPtr hBalloonIcon;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Shell_NotifyIcon(ShellNotifyIconMessageType dwMessage, ref NOTIFYICONDATA lpData);
    }
}
