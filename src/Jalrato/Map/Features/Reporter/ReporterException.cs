using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Reporter exception.
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    public class ReporterException : MapArchitectureException
    {
        #region Constructors

        /// <summary>
        /// Default Constructor for the class <see cref="ReporterException"/>.
        /// </summary>
        public ReporterException()
        {
        }

        /// <summary>
        /// Constructor for the class <see cref="ReporterException"/> that takes a
        /// string argument.
        /// </summary>
        /// <param name="message"> A text associated with the exception. </param>
        public ReporterException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor for the class <see cref="ReporterException"/> that takes a
        /// string and an exception object as arguments.
        /// </summary>
        /// <param name="message">A text associated with the exception</param>
        /// <param name="innerException">An associated inner exception.
        /// </param>
        public ReporterException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor that indicates that an exception has been generated during
        /// serialization.
        /// </summary>
        protected ReporterException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion Constructors

        #region Public Members
        /// <summary>
        /// Tags every exception of this type with the Reporter module, so errors can be traced to
        /// where they came from.
        /// </summary>
        public override int ModuleId
        {
            get
            {
                return (int) MapModuleId.Reporter;
            }
        }
        #endregion Public Members


        #region Helper Methods 

        /// <summary>
        /// Wraps a non-map exception with a ReporterException to provide the appropriate information as to what 
        /// map module the exception was thrown from.
        /// </summary>
        /// <param name="message">Info of exception</param>
        /// <param name="innerException">The exception being wrapped.</param>
        public static void WrapNonMapException(string message, Exception innerException)
        {
            // Passing typeof(ReporterException) means a wrapped non-map exception is reported as
            // coming from this module. Whether it throws or returns depends on the base method.
            MapArchitectureException.WrapNonMapException(message, innerException, typeof(ReporterException));
        }

        #endregion
    }
}
