using System;
using System.Text;
using MsiInterop = Intuit.Jalrato.Esd.Core.Specific.Native.MsiNativeMethods;

namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
    /// <summary>
    /// A Windows Installer failure with the installer's error code.
    /// </summary>
    public class MsiException : Exception
    {
        public MsiException(string message) : base(message)
        {
        }

        public MsiException(uint msiErrorCode, string message) : base(message)
        {
            ErrorCode = msiErrorCode;
        }

        /// <param name="handled">false when the error is still to be reported to the user</param>
        public MsiException(uint msiErrorCode, string message, bool handled) : this(msiErrorCode, message)
        {
            Handled = handled;
        }

        /// <summary>
        /// The message is the installer's record of the error, formatted by MsiFormatRecord.
        /// </summary>
        public MsiException(uint msiErrorCode, IntPtr inContextMessageRecord) : this(msiErrorCode, FormatRecord(inContextMessageRecord))
        {
        }

        public uint ErrorCode { get; private set; }

        public bool Handled { get; private set; }

        private static string FormatRecord(IntPtr hRecord)
        {
            uint length = 0;
            StringBuilder text = new StringBuilder(0);
            if (MsiInterop.MsiFormatRecord(0, (uint)hRecord.ToInt64(), text, ref length) == MsiInterop.ERROR_MORE_DATA)
            {
                text.EnsureCapacity((int)++length);
                MsiInterop.MsiFormatRecord(0, (uint)hRecord.ToInt64(), text, ref length);
            }
            return text.ToString();
        }
    }
}
