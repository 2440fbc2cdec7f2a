/*
 * Defines the common logging front end. Every public Fatal, Error, Warning, Info, Debug and Trace
 * overload fills any missing argument with null and funnels into the single abstract Log(type,
 * message, exception, id) that a subclass implements. The level switches are static fields shared
 * by all instances. They are read back through the static Is...Enabled properties and the explicit
 * ILog members, and subclass configuration code overwrites them. Initialize builds the one
 * concrete implementation and runs its DoInitialize.
 */
using Intuit.Jalrato.Esd.Core.Specific.Logging;

namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{
    public abstract class EsdLog : ILog
    {
        // static configuration
        protected static bool fatalIsEnabled = true;
        /// <summary>
        /// Defaults until configuration runs: every level except trace is on. Because these are
        /// static, one configuration applies to every logger instance in the process.
        /// </summary>
        protected static bool errorIsEnabled = true;
        protected static bool warningIsEnabled = true;
        protected static bool infoIsEnabled = true;
        protected static bool debugIsEnabled = true;
        protected static bool traceIsEnabled = false;

        /// <summary>
        /// Label recorded as the source of each entry this instance produces.
        /// </summary>
        protected string mSourceName;

        /// <summary>
        /// Subclass hook that Initialize calls with the full log file path.
        /// </summary>
        protected abstract void DoInitialize(string fullLogFileName);

        /// <summary>
        /// None of the public overloads check the level switches before calling this, so any
        /// filtering is left to the implementation.
        /// </summary>
        protected abstract void Log(EsdLogEntryType type, string message, System.Exception ex, int? id);

        #region Factory

        /// <summary>
        /// The instance built here is used only to reach DoInitialize. sourceName is stored on that
        /// instance and goes no further.
        /// </summary>
        public static void Initialize(string sourceName, string fullLogFileName)
        {
            CreateInstance(sourceName).DoInitialize(fullLogFileName);
        }

        /// <summary>
        /// The only concrete type this factory produces is EsdLogImpl.
        /// </summary>
        internal static EsdLog CreateInstance(string sourceName)
        {
            return new EsdLogImpl(sourceName);
        }

        #endregion // Factory

        protected EsdLog(string sourceName)
        {
            mSourceName = sourceName;
        }

        /// <summary>
        /// Fatal errors are 1st on the food chain and must be logged.
        /// </summary>
        /// <param name="message"></param>
        public void Fatal(string message)
        {
            Log(EsdLogEntryType.Fatal, message);
        }

        public void Fatal(System.Exception ex)
        {
            Log(EsdLogEntryType.Fatal, ex);
        }

        public void Fatal(string message, System.Exception ex)
        {
            Log(EsdLogEntryType.Fatal, message, ex);
        }

        public void Fatal(string message, System.Exception ex, int id)
        {
            Log(EsdLogEntryType.Fatal, message, ex, id);
        }

        public void Error(string message)
        {
            Log(EsdLogEntryType.Error, message);
        }

        public void Error(System.Exception ex)
        {
            Log(EsdLogEntryType.Error, ex);
        }

        /// <summary>
        /// Error is the one level with an exception-plus-id overload and no message; the message is
        /// passed as null.
        /// </summary>
        public void Error(System.Exception ex, int id)
        {
            Log(EsdLogEntryType.Error, null, ex, id);
        }

        public void Error(string message, System.Exception ex)
        {
            Log(EsdLogEntryType.Error, message, ex);
        }

        public void Error(string message, System.Exception ex, int id)
        {
            Log(EsdLogEntryType.Error, message, ex, id);
        }

        public void Warning(string message)
        {
            Log(EsdLogEntryType.Warning, message);
        }

        public void Warning(System.Exception ex)
        {
            Log(EsdLogEntryType.Warning, ex);
        }

        public void Warning(string message, System.Exception ex)
        {
            Log(EsdLogEntryType.Warning, message, ex);
        }

        public void Warning(string message, System.Exception ex, int id)
        {
            Log(EsdLogEntryType.Warning, message, ex, id);
        }

        public void Info(string message)
        {
            Log(EsdLogEntryType.Info, message);
        }

        public void Info(System.Exception ex)
        {
            Log(EsdLogEntryType.Info, ex);
        }

        public void Info(string message, System.Exception ex)
        {
            Log(EsdLogEntryType.Info, message, ex);
        }

        public void Info(string message, System.Exception ex, int id)
        {
            Log(EsdLogEntryType.Info, message, ex, id);
        }

        public void Debug(string message)
        {
            Log(EsdLogEntryType.Debug, message);
        }

        public void Debug(System.Exception ex)
        {
            Log(EsdLogEntryType.Debug, ex);
        }

        public void Debug(string message, System.Exception ex)
        {
            Log(EsdLogEntryType.Debug, message, ex);
        }

        public void Debug(string message, System.Exception ex, int id)
        {
            Log(EsdLogEntryType.Debug, message, ex, id);
        }

        public void Trace(string message)
        {
            Log(EsdLogEntryType.Trace, message);
        }

        public void Trace(System.Exception ex)
        {
            Log(EsdLogEntryType.Trace, ex);
        }

        public void Trace(string message, System.Exception ex)
        {
            Log(EsdLogEntryType.Trace, message, ex);
        }

        public void Trace(string message, System.Exception ex, int id)
        {
            Log(EsdLogEntryType.Trace, message, ex, id);
        }

        /// <summary>
        /// Static views of the level switches, readable without a logger instance. They reflect
        /// whatever configuration last wrote the fields.
        /// </summary>
        public static bool IsFatalEnabled
        {
            get { return fatalIsEnabled; }
        }

        public static bool IsErrorEnabled
        {
            get { return errorIsEnabled; }
        }

        public static bool IsWarningEnabled
        {
            get { return warningIsEnabled; }
        }

        public static bool IsInfoEnabled
        {
            get { return infoIsEnabled; }
        }

        /// <summary>
        /// The explicit ILog members return the same static switches, so reading through an
        /// instance and through the class always agree.
        /// </summary>
        bool ILog.IsInfoEnabled
        {
            get
            {
                return infoIsEnabled;
            }
        }

        public static bool IsDebugEnabled
        {
            get { return debugIsEnabled; }
        }

        bool ILog.IsDebugEnabled
        {
            get
            {
                return debugIsEnabled;
            }
        }

        public static bool IsTraceEnabled
        {
            get { return traceIsEnabled; }
        }

        bool ILog.IsTraceEnabled
        {
            get
            {
                return traceIsEnabled;
            }
        }

        /// <summary>
        /// These private overloads supply null for the missing message, exception or id, so every
        /// call path ends in the one abstract Log.
        /// </summary>
        private void Log(EsdLogEntryType type, string message)
        {
            Log(type, message, null, null);
        }

        private void Log(EsdLogEntryType type, System.Exception ex)
        {
            Log(type, null, ex, null);
        }

        private void Log(EsdLogEntryType type, string message, System.Exception ex)
        {
            Log(type, message, ex, null);
        }
    }
}
