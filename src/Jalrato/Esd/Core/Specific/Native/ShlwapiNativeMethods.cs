using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
    /// <summary>
    /// Holds the definition of the native shlwapi size formatting function.
    /// </summary>
    [CLSCompliant(false)]
    public static class ShlwapiNativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr StrFormatByteSizeW(long qdw, StringBuilder pszBuf, uint cchBuf);
    }
}
