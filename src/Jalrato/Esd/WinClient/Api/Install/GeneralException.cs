using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{   
    /// <summary>
    /// Thrown to represent an unspecified exception.
    /// </summary>
    [Serializable]  
    public class GeneralException : BaseException
    {
        /// <summary>
        /// For internal usage.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected GeneralException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No extra fields are added, so only base exception data is serialized.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="GeneralException"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GeneralException() { }

        /// <summary>
        /// Creates a new instance of the <see cref="GeneralException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GeneralException(string message) : base(message) { }

        /// <summary>
        /// Creates a new instance of the <see cref="GeneralException"/> class
        /// with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GeneralException(string message, Exception innerException) : base(message, innerException) { }
    }
}
