using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Reporter Configuration Exception arises when an operation fails due to a Reporter configuration issue.
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    public class WinformConfigException : ReporterException
    {
        /// <summary>
        /// An uninitialized instance of the <see cref="WinformConfigException"/> class.
        /// </summary>
        public WinformConfigException()
        {
        }

        /// <summary>
        /// An initialized instance of the <see cref="WinformConfigException"/> class with a detail message.
        /// </summary>
        public WinformConfigException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// An initialized instance of the <see cref="WinformConfigException"/> class with a detail message and an enquapsulated inner exception.
        /// </summary>
        public WinformConfigException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor for internal use.
        /// </summary>
        public WinformConfigException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Wraps a non-MAP exception into a MAP architecture exception while preserving the stack trace information.
        /// This is a helper function to facilitate exception management.
        /// </summary>
        /// <param name="message">The message to be added to the MapArchitectureException.</param>
        /// <param name="innerException">The non-MAP exception object.</param>
        public static void WrapNonMapException(string message, Exception innerException)
        {
            // Passes this exception type to the shared helper so that the wrapping produces a
            // WinformConfigException. The message and inner exception are handed through as given,
            // and the inner exception's stack trace is kept.
            MapArchitectureException.WrapNonMapException(message, innerException, typeof(WinformConfigException));
        }
    }
}
