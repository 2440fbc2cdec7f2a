/*
 * Declares the Authenticode verification call with the structures it reads. WINTRUST_DATA selects
 * the subject through dwUnionChoice, and pFile points at a WINTRUST_FILE_INFO that names the file.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
    /// <summary>
    /// Holds the definitions of the native wintrust (Authenticode) function.
    /// </summary>
    [CLSCompliant(false)]
    public static class WintrustNativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct WINTRUST_FILE_INFO
        {
            public uint cbStruct;
            /// <summary>
            /// Points to a null-terminated UTF-16 path in unmanaged memory, which the caller
            /// allocates and frees.
            /// </summary>
            public IntPtr pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WINTRUST_DATA
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
        }

        /// <summary>
        /// Returns 0 when the subject is trusted and an error code otherwise.
        /// </summary>
        [DllImport("wintrust.dll")]
        public static extern int WinVerifyTrustEx(IntPtr hwnd, ref Guid pgActionID, ref WINTRUST_DATA pWinTrustData);
    }
}
