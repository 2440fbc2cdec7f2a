using System.Web;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Util;
using log4net.Repository;

namespace log4net.Appender
{
    /// <summary>
    /// Appends log events to the Asp.Net TraceContext using the Trace(category, message) method.
    /// </summary>
    /// <remarks>
    /// 
    /// Trace messages can be viewed using the trace.axd handler that is a 
    /// part of ASP.NET. For more information see the ASP.NET documentation on Tracing.
    /// 
    /// Messages logged with log levels of WARN and above are logged with the
    /// TraceContext Warn method, all other levels will be logged using the Write method.
    /// 
    /// </remarks>
    public class AspNetTraceAppender : AppenderSkeleton
    {
        public AspNetTraceAppender() : base()
        {
        }

        /// <summary>
        /// Writes nothing outside a web request or when tracing is off, so events logged in those
        /// cases are discarded.
        /// </summary>
        protected override void Append(LoggingEvent loggingEvent)
        {
            if (HttpContext.Current != null)
            {
                if (HttpContext.Current.Trace.IsEnabled)
                {
                    // Warn and above use Trace.Warn, so they show highlighted in the trace output.
                    if (loggingEvent.Level >= Level.Warn)
                    {
                        HttpContext.Current.Trace.Warn(loggingEvent.LoggerName, RenderLoggingEvent(loggingEvent));
                    }
                    else
                    {
                        HttpContext.Current.Trace.Write(loggingEvent.LoggerName, RenderLoggingEvent(loggingEvent));
                    }
                }
            }
        }
        /// <summary>
        /// True, so log4net requires a layout to be configured, and RenderLoggingEvent formats each
        /// event with it.
        /// </summary>
        protected override bool RequiresLayout
        {
            get
            {
                return true;
            }
        }


    }

}
