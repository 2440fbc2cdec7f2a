using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    /// <summary>
    /// Provides base to all exceptions created by component.
    /// </summary>
    [Serializable]
    public abstract class BaseException : Exception, IReportAppender
    {
        /// <summary>
        /// Each derived exception keeps this shape, so API callers only ever see BaseException
        /// subtypes.
        /// </summary>
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// For internal usage.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected BaseException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No extra fields are added here; subclasses add theirs and then call this.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="BaseException"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected BaseException() { }

        /// <summary>
        /// Creates a new instance of the <see cref="BaseException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected BaseException(string message) : base(message) { }

        /// <summary>
        /// Creates a new instance of the <see cref="BaseException"/> class
        /// with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="ex">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected BaseException(string message, Exception ex) : base(message, ex) { }

        /// <summary>
        /// Appends data to a Reporter report.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AppendToReport(Report report)
        {
            try
            {
                ProblemReporter.CreateReportAppender().AppendToReport(report);
            }
            catch (Exception ex)
            {
                sLogger.Error("Failed to append data to the report. ", ex);
                // do NOT throw (exception)
            }
        }
    }
}
