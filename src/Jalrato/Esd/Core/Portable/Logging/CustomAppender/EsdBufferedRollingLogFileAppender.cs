using System;
using System.Collections.Generic;
using log4net.Appender;
using log4net.Core;

namespace Intuit.Jalrato.Esd.Core.Portable.Logging.CustomAppender
{
    /// <summary>
    /// A rolling log file that writes its entries in batches: when BufferSize entries are held,
    /// when BufferTime seconds have passed since the last write, or when flushed or closed.
    /// </summary>
    public class EsdBufferedRollingLogFileAppender : RollingFileAppender
    {
        private readonly List<LoggingEvent> mBuffer = new List<LoggingEvent>();
        private DateTime mLastWrite = DateTime.UtcNow;

        public int BufferSize { get; set; } = 1;

        public int BufferTime { get; set; }

        protected override void Append(LoggingEvent loggingEvent)
        {
            loggingEvent.Fix = FixFlags.All;
            mBuffer.Add(loggingEvent);
            if (mBuffer.Count >= BufferSize || (DateTime.UtcNow - mLastWrite).TotalSeconds >= BufferTime)
            {
                WriteBuffer();
            }
        }

        public override bool Flush(int millisecondsTimeout)
        {
            lock (this)
            {
                WriteBuffer();
            }
            return base.Flush(millisecondsTimeout);
        }

        protected override void OnClose()
        {
            WriteBuffer();
            base.OnClose();
        }

        private void WriteBuffer()
        {
            if (mBuffer.Count > 0)
            {
                LoggingEvent[] events = mBuffer.ToArray();
                mBuffer.Clear();
                base.Append(events);
            }
            mLastWrite = DateTime.UtcNow;
        }
    }
}
