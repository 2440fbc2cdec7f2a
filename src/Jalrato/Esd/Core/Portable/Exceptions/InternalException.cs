/*
 * A serializable CoreModuleException that reports CoreErrorEnum.InternalError. Its constructors
 * only pass a message, an inner exception or serialized state on to the base class, and use a
 * fixed default message when none is given.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
    [Serializable]
    public class InternalException : CoreModuleException
    {
        //This is important for remoting, should we ever need it.
        public InternalException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public InternalException()
            : base("An internal ESD exception occurred")
        {
        }

        public InternalException(string message)
            : base(message)
        {
        }

        public InternalException(string message, Exception ex)
            : base(message, ex)
        {
        }

        public InternalException(Exception ex)
            : base(ex)
        {
        }

        /// <summary>
        /// Every instance reports the same error kind, whatever message or inner exception it
        /// carries.
        /// </summary>
        protected override Esd.Core.Portable.Exceptions.CoreErrorEnum CoreError
        {
            get { return CoreErrorEnum.InternalError; }
        }
    }
}
