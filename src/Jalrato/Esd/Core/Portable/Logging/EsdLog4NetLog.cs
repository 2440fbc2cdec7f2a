/*
 * Wraps a log4net logger behind the ILog interface and configures log4net. Initialize builds a
 * short-lived instance only to run configuration, either from the application's config or from
 * client XML with a built-in default as fallback; configuration errors go to standard error and
 * are never thrown. Each level method forwards to Log, which, when given an event ID, places it in
 * log4net's MDC under EventIdContextKeyString for that one call and then restores the previous
 * value.
 */
using System;
using System.IO;
using System.Security;
using System.Text;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Logging.CustomAppender;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository;
using log4net.Repository.Hierarchy;

namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{
    public class EsdLog4NetLog : ILog
    {
        /// <summary>
        /// Gets or sets key string for the event id in the custom unique log entries. <see cref="UniqueLogEntriesBufferingForwardingAppender"/>
        /// </summary>
        public const string EventIdContextKeyString = "EventID";

        #region private data members

        /// <summary>
        /// Named log4net logger obtained in the constructor; all output and level checks go through
        /// its underlying Logger.
        /// </summary>
        private log4net.ILog mLogger;

        #endregion private data members

        #region public methods

        public static void Initialize(string sourceName, string defaultLogFullName)
        {
            // The instance exists only to run DoInitialize; configuration lands in the default
            // log4net repository, so no reference is kept.
            EsdLog4NetLog esdLog4NetLog = CreateInstance(sourceName);
            esdLog4NetLog.DoInitialize(defaultLogFullName);
        }

        /// <summary>
        /// The overload of Initialize that allows association of a 'client-specified XML log4net configuration'.
        /// </summary>
        /// <param name="sourceName">Source name.</param>
        /// <param name="defaultLogFullName">Default log file name to fall back on if either no XML configuration is provided or if there is a problem with one that is.</param>
        /// <param name="xmlConfiguration">Log4net XML configuration.</param>
        /// <remarks>Please note: ***as of 4.5E changes, this method should only be called once per session (per (sub)constructor you are logging into).***</remarks>
        public static void Initialize(string sourceName, string defaultLogFullName, string xmlConfiguration)
        {
            EsdLog4NetLog esdLog4NetLog = CreateInstance(sourceName);
            // If the supplied XML cannot be applied, the default from
            // GetDefaultDotNetXmlConfiguration(defaultLogFullName) is applied instead.
            esdLog4NetLog.DoInitialize(defaultLogFullName, xmlConfiguration);
        }

        #endregion public methods

        #region internal data

        internal static EsdLog4NetLog CreateInstance(string sourceName)
        {
            // The only way, outside derived types, to reach the protected constructor.
            return new EsdLog4NetLog(sourceName);
        }

        #endregion internal data

        #region constructors

        protected EsdLog4NetLog(string sourceName)
        {
            // The sourceName becomes the log4net logger name, which decides which configured
            // logger, and so which level and appenders, applies; e.g. a name beginning with the
            // Esd logger's name in the default XML is routed to that logger.
            mLogger = log4net.LogManager.GetLogger(sourceName);
        }

        #endregion constructors

        #region initialization and configuration

        private void DoInitialize(string defaultLogFullName)
        {
            try
            {
                // With no arguments, log4net reads its section from the application configuration
                // file.
                XmlConfigurator.Configure();
            }
            catch (Exception ex)
            {
                // Failures are reported on standard error only, so a bad configuration never stops
                // the caller.
                Console.Error.WriteLine(ex.Message);
            }
        }

        private void DoInitialize(string defaultLogFullName, string xmlConfiguration)
        {
            try
            {
                // Specify XML configuration file input stream
                Stream configFileInputStream = new MemoryStream(Encoding.Default.GetBytes(xmlConfiguration));
                // Wrapping the bytes in a MemoryStream lets an in-memory XML string go where
                // log4net expects a stream.
                XmlConfigurator.Configure(configFileInputStream);
            }
            catch (Exception ex)
            {
                // Parse or configuration errors go to standard error, and the default
                // configuration for the default log file is applied instead.
                Console.Error.WriteLine(ex.Message);
                try
                {
                    // The fallback runs only after the client XML has failed; a failure here is
                    // reported the same way and swallowed.
                    XmlConfigurator.Configure(new MemoryStream(Encoding.Default.GetBytes(GetDefaultDotNetXmlConfiguration(defaultLogFullName))));
                }
                catch (Exception fallbackEx)
                {
                    Console.Error.WriteLine(fallbackEx.Message);
                }
            }
        }

        /// <summary>
        /// Utility method to return a log4net XML fragment that is/can be used if a client does NOT specify 
        /// XML configuration and we need to fall back on a default one.
        /// </summary>
        public static string GetDefaultDotNetXmlConfiguration(string defaultLogFullName)
        {
            // Builds the default configuration: a console appender and a rolling file appender at
            // defaultLogFullName, with two Debug-level loggers writing to the file.
            StringBuilder xmlConfig = new StringBuilder();

            // update="Merge" makes log4net add this configuration to the existing repository
            // instead of resetting it first.
            xmlConfig.Append("<log4net update=\"Merge\">");
            xmlConfig.Append("<appender name=\"EsdDefaultConsoleAppender\" type=\"log4net.Appender.ConsoleAppender\" >");
            xmlConfig.Append("<layout type=\"log4net.Layout.PatternLayout\">");
            // Pattern: date, thread in brackets, level padded to five characters, logger name,
            // nested diagnostic context in brackets, message and newline; e.g. a Warn entry shows
            // "WARN " before the logger name.
            xmlConfig.Append("<conversionPattern value=\"%d [%t] %-5p %c [%x] - %m%n\" />");
            xmlConfig.Append("</layout>");
            xmlConfig.Append("</appender>" + "\t");
            xmlConfig.Append("<appender name=\"EsdDefaultRollingLogFileAppender\" type=\"Intuit.Jalrato.Esd.Core.Portable.Logging.CustomAppender.EsdBufferedRollingLogFileAppender\">");
            // The path is XML-escaped so characters like & or quotes keep the attribute
            // well-formed, e.g. C:\a&b\log.txt becomes C:\a&amp;b\log.txt.
            xmlConfig.Append("<param name=\"File\" value=\"" + SecurityElement.Escape(defaultLogFullName) + "\"/>");
            xmlConfig.Append("<param name=\"AppendToFile\" value=\"true\"/>");
            // Size-based rolling with at most 4 backups of about 2 MB each, so the log plus its
            // backups stay near 10 MB.
            xmlConfig.Append("<param name=\"MaxSizeRollBackups\" value=\"" + 4 + "\"/>");
            xmlConfig.Append("<param name=\"MaximumFileSize\" value=\"" + 2 + "MB" + "\"/>");
            // BufferTime and BufferSize are read by the custom buffered appender type named above.
            xmlConfig.Append("<param name=\"BufferTime\" value=\"" + 20 + "\"/>");
            xmlConfig.Append("<param name=\"BufferSize\" value=\"" + 2048 + "\"/>");
            xmlConfig.Append("<param name=\"RollingStyle\" value=\"" + "Size" + "\"/>");
            // StaticLogFileName keeps writing to the same file name, and rolled copies become
            // numbered backups.
            xmlConfig.Append("<param name=\"StaticLogFileName\" value=\"true\"/>");
            xmlConfig.Append("<layout type=\"log4net.Layout.PatternLayout\">");
            xmlConfig.Append("<param name=\"ConversionPattern\" value=\"%d [%t] %-5p %c [%x] - %m%n\"/>");
            xmlConfig.Append("</layout>");
            xmlConfig.Append("</appender>");
            xmlConfig.Append("<logger name=\"Intuit.Jalrato.Esd\">");
            // Additivity is off for "Intuit.Jalrato.Esd", so its entries are written once and are not
            // passed again to the "Intuit.Jalrato" appender.
            xmlConfig.Append("<additivity value=\"false\" />");
            xmlConfig.Append("<level value=\"Debug\" />");
            xmlConfig.Append("<appender-ref ref=\"EsdDefaultRollingLogFileAppender\" />");
            xmlConfig.Append("</logger>");
            // Catches loggers under the broader prefix that are not under the Esd logger, at Debug
            // level, into the same file.
            xmlConfig.Append("<logger name=\"Intuit.Jalrato\">");
            xmlConfig.Append("<level value=\"Debug\" />");
            xmlConfig.Append("<appender-ref ref=\"EsdDefaultRollingLogFileAppender\" />");
            xmlConfig.Append("</logger>");
            xmlConfig.Append("</log4net>");

            return xmlConfig.ToString();
        }

        #endregion initialization and configuration

        #region outward interaction

        #region exception logging methods

        public virtual void Fatal(Exception ex)
        {
            // Overloads taking only an exception pass it as the message object with no exception
            // argument, so the exception itself is formatted as the message.
            Log(Level.Fatal, ex, null, null);
        }

        public virtual void Fatal(string toLog)
        {
            Log(Level.Fatal, toLog, null, null);
        }

        public virtual void Fatal(string message, Exception ex)
        {
            Log(Level.Fatal, message, ex, null);
        }

        public virtual void Fatal(string message, Exception ex, int id)
        {
            // Overloads with an int id turn it into event ID text, e.g. 42 becomes "42", which Log
            // puts into the MDC for that one entry.
            Log(Level.Fatal, message, ex, id.ToString());
        }

        public virtual void Error(Exception ex)
        {
            Log(Level.Error, ex, null, null);
        }

        public virtual void Error(Exception ex, int id)
        {
            // An id without a message logs the literal "NA" as the message and keeps the exception
            // in its own slot.
            Log(Level.Error, "NA", ex, id.ToString());
        }

        public virtual void Error(string toLog)
        {
            Log(Level.Error, toLog, null, null);
        }

        public virtual void Error(string message, Exception ex)
        {
            Log(Level.Error, message, ex, null);
        }

        public virtual void Error(string message, Exception ex, int id)
        {
            Log(Level.Error, message, ex, id.ToString());
        }

        public virtual void Warning(Exception ex)
        {
            Log(Level.Warn, ex, null, null);
        }

        public virtual void Warning(string toLog)
        {
            Log(Level.Warn, toLog, null, null);
        }

        public virtual void Warning(string message, Exception ex, int id)
        {
            Log(Level.Warn, message, ex, id.ToString());
        }

        public virtual void Warning(string message, Exception ex)
        {
            Log(Level.Warn, message, ex, null);
        }

        public virtual void Info(Exception ex)
        {
            Log(Level.Info, ex, null, null);
        }

        public virtual void Info(string toLog)
        {
            Log(Level.Info, toLog, null, null);
        }

        public virtual void Info(string message, Exception ex, int id)
        {
            Log(Level.Info, message, ex, id.ToString());
        }

        public virtual void Info(Exception ex, int id)
        {
            Log(Level.Info, "NA", ex, id.ToString());
        }

        public virtual void Info(string message, Exception ex)
        {
            Log(Level.Info, message, ex, null);
        }

        public virtual void Debug(Exception ex)
        {
            Log(Level.Debug, ex, null, null);
        }

        public virtual void Debug(string toLog)
        {
            Log(Level.Debug, toLog, null, null);
        }

        public virtual void Debug(string message, Exception ex)
        {
            Log(Level.Debug, message, ex, null);
        }

        public virtual void Debug(string message, Exception ex, int id)
        {
            Log(Level.Debug, message, ex, id.ToString());
        }

        public virtual void Trace(Exception ex)
        {
            Log(Level.Trace, ex, null, null);
        }

        public virtual void Trace(string toLog)
        {
            Log(Level.Trace, toLog, null, null);
        }

        public virtual void Trace(string message, Exception ex, int id)
        {
            Log(Level.Trace, message, ex, id.ToString());
        }

        public virtual void Trace(string message, Exception ex)
        {
            Log(Level.Trace, message, ex, null);
        }


        #endregion exception logging methods

        #region enable/disable methods

        public virtual bool IsDebugEnabled
        {
            // Asks the underlying logger, so the answer follows the current configuration, e.g.
            // false under a logger set above Debug.
            get { return mLogger.Logger.IsEnabledFor(Level.Debug); }
        }

        public virtual bool IsInfoEnabled
        {
            get { return mLogger.Logger.IsEnabledFor(Level.Info); }
        }

        public virtual bool IsTraceEnabled
        {
            get { return mLogger.Logger.IsEnabledFor(Level.Trace); }
        }

        #endregion enable/disable methods
        #endregion outward interaction

        #region helper methods

        /// <summary>
        /// Public so callers can pass any log4net Level directly; the level overloads above are
        /// shortcuts to it.
        /// </summary>
        public void Log(Level level, object obj, Exception t, string eventId)
        {
            if (null == eventId)
            {
                // Passing this wrapper's runtime type as the stack boundary lets log4net skip the
                // wrapper's frames when it computes caller location.
                mLogger.Logger.Log(GetType(), level, obj, t);
            }
            else
            {
                // Save the old event id, if any.
                string oldEventIdContext = log4net.MDC.Get(EventIdContextKeyString);

                // MDC values are per thread, so setting and then restoring the previous value
                // keeps an outer event ID intact, e.g. an ID "7" set by a caller survives a nested
                // call logging with "42".
                log4net.MDC.Set(EventIdContextKeyString, eventId);
                mLogger.Logger.Log(GetType(), level, obj, t);

                // Remove rather than Set when nothing was there before, so no stale EventID stays
                // on the thread after this call.
                if (null == oldEventIdContext)
                    log4net.MDC.Remove(EventIdContextKeyString);
                else
                    log4net.MDC.Set(EventIdContextKeyString, oldEventIdContext);
            }
        }
        #endregion helper methods

    }
}
