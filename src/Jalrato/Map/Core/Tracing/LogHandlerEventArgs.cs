using System;

namespace Intuit.Jalrato.Map.Core.Tracing
{
    /// <summary>
    /// This is an event arguments class which passed as EventArgs for Log handlers.
    /// It takes two arguments: the log message and an exception or just either one.
    /// </summary>
    public class LogHandlerEventArgs : EventArgs
    {
        private string mMessage;
        private Exception mException;        

        /// <summary>
        /// Any of the three constructors may leave the other field null, so consumers must handle a
        /// missing message or exception.
        /// </summary>
        public LogHandlerEventArgs(string message)
        {
            mMessage = message;
        }

        public LogHandlerEventArgs(Exception exception)
        {
            mException = exception;
        }

        public LogHandlerEventArgs(string message, Exception exception)
        {
            mMessage = message;
            mException = exception;
        }

        /// <summary>
        /// Log message
        /// </summary>
        public string Message
        {
            get { return mMessage; }
            set { mMessage = value; }
        }

        /// <summary>
        /// Exception to be logged
        /// </summary>
        public Exception Exception
        {
            get { return mException; }
            set { mException = value; }
        }
    }
}
