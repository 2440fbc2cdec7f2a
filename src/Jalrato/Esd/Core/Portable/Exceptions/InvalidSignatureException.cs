/*
 * Raised when a file's signature check fails: it formats the file name into its message, keeps the
 * name for callers, and carries the name through serialization by writing and reading it under one
 * key. It also implements IReportErrorOverride, with an error code starting at
 * CoreErrorEnum.InvalidSignature.Id, a Handled flag starting true, and product fields that a
 * reporter can read or overwrite.
 */
using System;
using System.Runtime.Serialization;

using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
    [Serializable]
    public class InvalidSignatureException : CoreModuleException, IReportErrorOverride
    {
        private string mFileName;
        /// <summary>
        /// Shared by every instance. {0} receives the file name, so a null name leaves that spot
        /// empty in the message.
        /// </summary>
        private static string mMessageFormat = "The signature associated with {0} is invalid.";

        //This is important for remoting, should we ever need it.
        public InvalidSignatureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData, or the file name comes back
            // null after deserialization.
            mFileName = info.GetString("mFileName");
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("mFileName", mFileName);
            base.GetObjectData(info, context);
        }

        public InvalidSignatureException(string fileName)
            : base(String.Format(mMessageFormat, fileName))
        {
            mFileName = fileName;
        }

        public string FileName
        {
            get { return mFileName; }
        }


        protected override Esd.Core.Portable.Exceptions.CoreErrorEnum CoreError
        {
            get { return CoreErrorEnum.InvalidSignature; }
        }

        #region IReportErrorOverride Members

        /// <summary>
        /// Starts from the same enum as CoreError but can be set on its own, so the two can differ
        /// after assignment.
        /// </summary>
        private int mErrorCode = CoreErrorEnum.InvalidSignature.Id;
        public int ErrorCode
        {
            get
            {
                return mErrorCode;
            }
            set
            {
                mErrorCode = value;
            }
        }

        private bool mHandled = true;
        public bool Handled
        {
            get
            {
                return mHandled;
            }
            set
            {
                mHandled = value;
            }
        }

        public string ProductName
        {
            get;
            set;
        }

        public string Release
        {
            get;
            set;
        }

        public string SubProductName
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }

        #endregion
    }
}
