using System;
using System.Linq;
using System.Diagnostics;

namespace Intuit.Jalrato.Map.Core.Tracing
{
    /// <summary>
    /// One trace record; Message and Format are meant to be null when Data is set, and Data null
    /// when Message is set.
    /// </summary>
    internal class LogEntry
    {
        /// <summary>
        /// Constructs a new LogEntry object
        /// </summary>
        public LogEntry()
        {
            // The domain name is captured at construction time, not when the entry is written.
            mAppDomainName = AppDomain.CurrentDomain.FriendlyName;
        }

        private string mAppDomainName;
        /// <summary>
        /// The domain name at the time of this trace message
        /// </summary>
        public string AppDomainName
        {
            get
            {
                return mAppDomainName;
            }
            set
            {
                mAppDomainName = value;
            }
        }

        private DateTime mDateTime;
        /// <summary>
        /// The date time at the time of this trace message
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return mDateTime;
            }
            set
            {
                mDateTime = value;
            }
        }

        private int mProcessId;
        /// <summary>
        /// The process ID at the time of the trace message
        /// </summary>
        public int ProcessId
        {
            get
            {
                return mProcessId;
            }
            set
            {
                mProcessId = value;
            }
        }

        private string mThreadId;
        /// <summary>
        /// The thread ID at the time of the trace message
        /// </summary>
        public string ThreadId
        {
            get
            {
                return mThreadId;
            }
            set
            {
                mThreadId = value;
            }
        }

        private string mTraceSourceName;
        /// <summary>
        /// The name of the TraceSource that generated the log message
        /// </summary>
        public string TraceSourceName
        {
            get
            {
                return mTraceSourceName;
            }
            set
            {
                mTraceSourceName = value;
            }
        }

        private string mClassName;
        /// <summary>
        /// The name of the class from which this trace was taken
        /// </summary>
        public string ClassName
        {
            get
            {
                return mClassName;
            }
            set
            {
                mClassName = value;
            }
        }

        private string mMethodName;
        /// <summary>
        /// The name of the method from which this trace was taken
        /// </summary>
        public string MethodName
        {
            get
            {
                return mMethodName;
            }
            set
            {
                mMethodName = value;
            }
        }

        private TraceEventType mEventType;
        /// <summary>
        /// The type of trace method invoked to generate this log message
        /// </summary>
        public TraceEventType EventType
        {
            get
            {
                return mEventType;
            }
            set
            {
                mEventType = value;
            }
        }

        private int mEventId;
        /// <summary>
        /// The id of the trace method invoked to generate this log message
        /// </summary>
        public int EventId
        {
            get
            {
                return mEventId;
            }
            set
            {
                mEventId = value;
            }
        }

        private string mMessage;
        /// <summary>
        /// The unformatted message.  Null if mData is populated.
        /// </summary>
        public string Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                mMessage = value;
            }
        }

        private string mFormat;
        /// <summary>
        /// The message's format string.  Null if mData is populated.
        /// </summary>
        public string Format
        {
            get
            {
                return mFormat;
            }
            set
            {
                mFormat = value;
            }
        }

        private object[] mData;
        /// <summary>
        /// The object data.  Null if mMessage is populated.
        /// </summary>
        public object[] Data
        {
            get
            {
                return mData;
            }
            set
            {
                mData = value;
            }
        }

        /// <summary>
        /// Uses TraceUtils.ToString to convert the data within the log entry to a string with carriage returns.
        /// </summary>
        /// <returns>A string</returns>
        public override string ToString()
        {
            try
            {
                // If formatting fails, the type name is returned instead, so ToString never throws
                // from here.
                return TraceUtils.ToString(this);
            }
            catch
            {
                return base.ToString();
            }
        }
    }
}
