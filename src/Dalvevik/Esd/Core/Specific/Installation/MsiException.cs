using System;

namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
    /// <summary>
    /// A Windows Installer failure with the installer's error code: the Esd MsiException, with the
    /// constructors that the Setup and its message processor call.
    /// </summary>
    public class MsiException : Intuit.Jalrato.Esd.Core.Specific.Installation.MsiException
    {
        public MsiException(string message) : base(message)
        {
        }

        public MsiException(uint msiErrorCode, string message) : base(msiErrorCode, message)
        {
        }

        /// <param name="handled">false when the error is still to be reported to the user</param>
        public MsiException(uint msiErrorCode, string message, bool handled) : base(msiErrorCode, message)
        {
            Handled = handled;
        }

        public MsiException(uint msiErrorCode, IntPtr inContextMessageRecord) : base(msiErrorCode, (uint)inContextMessageRecord.ToInt64())
        {
        }
    }
}
