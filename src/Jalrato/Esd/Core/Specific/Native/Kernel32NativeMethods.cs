using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
    /// <summary>
    /// Holds the definitions of the native kernel32 functions the Esd classes and the Setup use.
    /// </summary>
    [CLSCompliant(false)]
    public static class Kernel32NativeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint FormatMessage(uint dwFlags, IntPtr lpSource, uint dwMessageId, uint dwLanguageId,
                                                out IntPtr lpBuffer, uint nSize, IntPtr[] Arguments);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int RegisterApplicationRestart(string pwzCommandline, ApplicationRestartFlags dwFlags);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetApplicationRestartSettings(IntPtr hProcess, StringBuilder pwzCommandline,
                                                               ref uint pcchSize, out uint pdwFlags);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(uint dwDesiredAccess, [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, uint dwProcessId);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetWindowsDirectory(StringBuilder lpBuffer, uint uSize);

        /// <summary>
        /// The RESTART_* flags of RegisterApplicationRestart.
        /// </summary>
        [Flags]
        public enum ApplicationRestartFlags : uint
        {
            None = 0
        }

        /// <summary>
        /// The VER_NT_* product types of OSVERSIONINFOEX.
        /// </summary>
        public enum ProductType : byte
        {
            WorkStation = 1
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct OSVERSIONINFOEX
        {
            public uint dwOSVersionInfoSize;
            public uint dwMajorVersion;
            public uint dwMinorVersion;
            public uint dwBuildNumber;
            public uint dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public ProductType wProductType;
            public byte wReserved;
        }
    }
}
