/*
 * Marks a cancellation by the user. It keeps the toolkit's ShareableUIs ModuleId and reports
 * UserCancelled as its ErrorId, so handlers and logs can tell it apart from other toolkit errors
 * by these ids.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.SharedUIToolkit
{
    /// <summary>
    /// For use when the user cancels an operation
    /// </summary>
    [Serializable()]
    public class UserCancelledException : SharedUIToolkitException
    {
        public override int ErrorId
        {
            get { return (int)ErrorType.UserCancelled; }
        }

        #region Constructors

        public UserCancelledException()
            : base()
        {
        }

        public UserCancelledException(string message)
            : base(message)
        {
        }

        public UserCancelledException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Required for deserialization because the class is marked Serializable.
        /// </summary>
        public UserCancelledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
