/*
 * Implements logging as a producer and consumer. Log builds an entry, writes it to the console
 * appender at once when that appender is enabled, and queues it for the file appender. A
 * thread-pool worker then flushes the queue about once a second: it takes a named system mutex,
 * drains the queue into the file and closes the file again. DoInitialize must run first. It reads
 * an optional XML config file named after the log file, sets the static level switches and
 * appenders, starts the worker and hooks process exit. Level filtering is applied only when the
 * worker drains the file queue. The worker exits on Shutdown or after a run of empty flushes, and
 * the next Log call starts a new one.
 */
using System;
using System.IO;
using System.Threading;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using System.Xml;
using System.Collections;
using System.Globalization;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
    public class EsdLogImpl : EsdLog
    {
        /// <summary>
        /// These fields are static, so every EsdLogImpl instance shares one file target, one
        /// console target and one queue; DoInitialize replaces them.
        /// </summary>
        private static FileAppender mFileAppender;

        private static ConsoleAppender mConsoleAppender;

        /// <summary>
        /// Guards appender use, enqueueing, worker restarts and Shutdown against each other within
        /// this process.
        /// </summary>
        private static Object mSyncRoot = new Object();

        /// <summary>
        /// Shutdown sets this event to ask the worker to stop. The worker sets mLogThreadStopped
        /// once it has left its loop.
        /// </summary>
        private static ManualResetEvent mStopLogThread = new ManualResetEvent(false);

        private static ManualResetEvent mLogThreadStopped = new ManualResetEvent(false);

        /// <summary>
        /// A synchronized wrapper is needed because callers enqueue under mSyncRoot while the
        /// worker dequeues without it.
        /// </summary>
        private static Queue mFileQueue = Queue.Synchronized(new Queue());

        /// <summary>
        /// A named system mutex, so processes using the same name serialize their flushes into the
        /// file.
        /// </summary>
        private static string mMutexName = "Intuit_Esd_Logging_Mutex";

        /// <summary>
        /// Counts consecutive flushes that wrote nothing; it drives the idle exit in FlushQueues.
        /// </summary>
        private static int mNothingLoggedInARowCount = 0;

        protected override void DoInitialize(string fullLogFileName)
        {
            try
            {
                mFileAppender = new FileAppender();
                mConsoleAppender = new ConsoleAppender();

                // Configure runs before the Enabled check, because the config file decides whether
                // file logging is on.
                Configure(fullLogFileName);

                if (mFileAppender.Enabled)
                {
                    // Both events are cleared before the worker starts. Otherwise a signal left
                    // from an earlier run could stop it at once or trigger a needless restart in
                    // Log.
                    mStopLogThread.Reset();
                    mLogThreadStopped.Reset();
                    ThreadPool.QueueUserWorkItem(LogFirstThread);
                    // The exit handler is registered only when file logging is on, matching
                    // Shutdown, which returns early when it is off.
                    AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
                }
            }
            catch (Exception ex)
            {
                // Failures here, including a malformed config file, leave whatever was already
                // assigned in place and are only reported on standard error. A logger used before
                // any successful setup throws inside Log, which catches the exception and also
                // reports it on standard error.
                Console.Error.WriteLine("Error initializing logging: " + ex.Source + "," + ex.Message + "," + ex.StackTrace);
            }
        }

        private static void Configure(string fullLogFileName)
        {
            // Example: a log file at logs\app.log gives the log directory logs, and the code looks
            // for app.config in the config subdirectory.
            string logDirectory = Path.GetDirectoryName(fullLogFileName);
            string configDirectory = DirectoryUtilities.GetConfigFileSubDirectory();
            string configFileName = Path.GetFileNameWithoutExtension(fullLogFileName) + ".config";
            FileInfo configFile = new FileInfo(Path.Combine(configDirectory, configFileName));
            if (configFile.Exists)
            {
                ConfigureFromFile(configFile, logDirectory);
            }
            else
            {
                // set some defaults not considering anything in app.config
                mFileAppender.LogFileInfo = new FileInfo(fullLogFileName);
                // Defaults when there is no config file: file logging to the given path, no
                // console output, and every level on except trace.
                mFileAppender.Enabled = true;
                mConsoleAppender.Enabled = false;
                EsdLog.traceIsEnabled = false;
                EsdLog.debugIsEnabled = true;
                EsdLog.infoIsEnabled = true;
                EsdLog.warningIsEnabled = true;
                EsdLog.errorIsEnabled = true;
                EsdLog.fatalIsEnabled = true;
            }
        }

        private static void ConfigureFromFile(FileInfo configFile, string logDirectory)
        {
            string xmlContents;

            using (StreamReader reader = configFile.OpenText())
            {
                xmlContents = reader.ReadToEnd();
            }

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(xmlContents);

            // A missing ClientLog root makes rootNode null. The resulting exception ends
            // initialization in DoInitialize's catch.
            XmlNode rootNode = xmlDocument.SelectSingleNode("ClientLog");

            XmlNode fileNode = rootNode.SelectSingleNode("FileLog");
            // Without a FileLog element the file appender keeps its default of disabled, so no
            // worker is started.
            if (fileNode != null)
            {
                mFileAppender.Initialize(fileNode, logDirectory);
            }

            InitializeFilters(rootNode);
        }

        public static void InitializeFilters(XmlNode sdsLoggingNode)
        {
            // A level is off only when its element carries enabled="false". A missing element
            // means on, so a config file without TraceLogging turns trace on, unlike the no-file
            // defaults.
            EsdLog.debugIsEnabled    = IsEnabled(sdsLoggingNode, "DebugLogging");
            EsdLog.warningIsEnabled  = IsEnabled(sdsLoggingNode, "WarningLogging");
            EsdLog.errorIsEnabled    = IsEnabled(sdsLoggingNode, "ErrorLogging");
            EsdLog.infoIsEnabled     = IsEnabled(sdsLoggingNode, "InfoLogging");
            EsdLog.fatalIsEnabled    = IsEnabled(sdsLoggingNode, "FatalLogging");
            EsdLog.traceIsEnabled    = IsEnabled(sdsLoggingNode, "TraceLogging");
        }

        public static bool IsEnabled(XmlNode sdsLoggingNode, string nodeName)
        {
            XmlNode node = sdsLoggingNode.SelectSingleNode(nodeName);
            if (node != null)
            {
                XmlAttribute enabledAttribute = node.Attributes["enabled"];
                string enabled = enabledAttribute != null ? enabledAttribute.InnerText : null;
                // The comparison is case-insensitive, so FALSE also disables. Any other value,
                // including an empty one, leaves the level on.
                if (enabled != null && enabled.ToLower(CultureInfo.InvariantCulture).Equals("false"))
                {
                    return false;
                }
            }
            return true;
        }

        public static void OnProcessExit(object sender, EventArgs e)
        {
            Shutdown();
        }

        public static void Shutdown()
        {
            try
            {
                // Holding mSyncRoot while waiting blocks new entries and restarts in Log. The
                // flush loop in LogThread does not take this lock.
                lock (mSyncRoot)
                {
                    if (!mFileAppender.Enabled)
                    {
                        return;
                    }

                    try
                    {
                        AppDomain.CurrentDomain.ProcessExit -= new EventHandler(EsdLogImpl.OnProcessExit);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Error closing logging: " + ex.Message);
                    }

                    // prepare for shutdown thread
                    try
                    {
                        // The worker checks this event only after a flush, so entries still queued
                        // get written once more before it stops.
                        mStopLogThread.Set();
                        // Waits up to 3000 ms. The worker sleeps 1000 ms between rounds, so a
                        // normal stop takes about one sleep plus one flush.
                        if (!WaitHandle.WaitAll(new ManualResetEvent[] { mLogThreadStopped}, 3000, true))
                        {
                            Console.Error.WriteLine("Failed to stop log thread");
                        }

                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Error stopping thread " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Error shutting down logging: " + ex.Source + "," + ex.Message + "," + ex.StackTrace);
            }
        }

        private static void LogFirstThread(object stateInfo)
        {
            // The greeting is enqueued like any other entry. Only the first worker writes it;
            // restarted workers do not.
            LogGreeting();
            LogThread(stateInfo);
        }

        private static void LogThread(object stateInfo)
        {
            bool shouldAbort = false;

            while (true)
            {
                try
                {

                    // FlushQueues can throw, for example when the mutex is not acquired in time.
                    // The error is printed and the loop tries again in the next round.
                    FlushQueues(out shouldAbort);
                }
                catch (ThreadAbortException)
                {
                    shouldAbort = true;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Failed to flush queues:" + ex.ToString() + ":" + ex.Message);
                }

                try
                {
                    // Leaving on either a stop request or an idle abort sets mLogThreadStopped,
                    // which is what lets Log start a fresh worker later.
                    if (mStopLogThread.WaitOne(0, true) || shouldAbort)
                    {
                        // tell the shutdown thread that we're closing shop
                        mLogThreadStopped.Set();
                        break;
                    }
                    else
                    {
                        Thread.Sleep(1000);
                    }
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Signals stopped before leaving, so Log can start a replacement worker.
                    mLogThreadStopped.Set();
                    Console.Error.WriteLine("Failed in flush queues:" + ex.ToString() + ":" + ex.Message);
                    break;
                }
            }
        }

        private static void FlushQueues(out bool shouldAbort)
        {
            int countWritten = 0;
            // The mutex is held only for the flush. It is released and closed in finally even when
            // the flush throws.
            Mutex mutex = GetLockedMutexOnString(mMutexName);
            try
            {
                countWritten = FlushFileQueueToLog();
            }
            finally
            {
                mutex.ReleaseMutex();
                mutex.Close();
            }

            // keeps IIS from logging forever if the ESD web service goes down or IIS goes down, etc.
            if (countWritten == 0 && mNothingLoggedInARowCount >= 30)
            {
                // Example: starting from 0, each of the next 30 empty rounds adds one. The 31st
                // empty round in a row, roughly 31 seconds of idling, finds 30 and ends the
                // worker. Any round that writes resets the count to 0.
                shouldAbort = true;
            }
            else
            {
                if (countWritten == 0)
                {
                    shouldAbort = false;
                    mNothingLoggedInARowCount++;
                }
                else
                {
                    shouldAbort = false;
                    mNothingLoggedInARowCount = 0;
                }
            }
        }

        private static Mutex GetLockedMutexOnString(string mutexName)
        {
            Mutex mutex = null;
            try
            {
                // Opens the named mutex if it already exists, otherwise creates it. It is not
                // initially owned, so ownership comes only from WaitOne.
                mutex = new Mutex(false, mutexName);
            }
            catch
            {
                Thread.Sleep(1000); // let the other thread go while it was in use.
                throw;
            }

            try
            {
                // If another holder keeps the mutex over 3000 ms, this round fails with
                // ApplicationException. The handle is closed, the exception reaches LogThread, and
                // the queue is left for the next round.
                if (!mutex.WaitOne(3000, true)) // if someone else has it locked for over three seconds, we're screwed.
                {
                    throw new ApplicationException("Failed to acquire mutex: '" + mutexName + "'");
                }
                return mutex;
            }
            catch
            {
                if (mutex != null)
                {
                    mutex.Close();
                }
                throw;
            }
        }

        private static int FlushFileQueueToLog()
        {
            // An empty queue returns without touching the file; this is what counts as an idle
            // round.
            if (mFileQueue.Count <= 0)
            {
                return 0;
            }

            // With file logging off, the queue is discarded rather than left to grow.
            if (!mFileAppender.Enabled)
            {
                mFileQueue.Clear();
                return 0;
            }

            int countWritten = 0;
            try
            {
                // The file is opened once per flush and closed in finally, so it is not held open
                // between rounds. If Open fails, the entries stay queued for the next round.
                mFileAppender.Open();

                // Entries enqueued while draining are picked up by the same loop, since Count is
                // rechecked on each pass.
                while (mFileQueue.Count > 0)
                {
                    EsdLogEntry logMessage = (EsdLogEntry)mFileQueue.Dequeue();

                    // Entries whose level is switched off are dropped here and not counted. A
                    // queue holding only such entries therefore counts as an idle round.
                    if (LogTypeEnabled(logMessage.EntryType))
                    {
                        ++countWritten;
                        mFileAppender.Write(logMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Error writing to log: " + ex.Source + "," + ex.Message + "," + ex.StackTrace);
            }
            finally
            {
                mFileAppender.Close();
            }
            return countWritten;
        }

        /// <summary>
        /// Any entry type not listed below yields false, so it is never written to the file.
        /// </summary>
        public static bool LogTypeEnabled(EsdLogEntryType entryType)
        {
            bool isTypeOn = false;
            switch (entryType)
            {
                case EsdLogEntryType.Trace:
                    isTypeOn = EsdLog.traceIsEnabled;
                    break;
                case EsdLogEntryType.Debug:
                    isTypeOn = EsdLog.debugIsEnabled;
                    break;
                case EsdLogEntryType.Info:
                    isTypeOn = EsdLog.infoIsEnabled;
                    break;
                case EsdLogEntryType.Warning:
                    isTypeOn = EsdLog.warningIsEnabled;
                    break;
                case EsdLogEntryType.Fatal:
                    isTypeOn = EsdLog.fatalIsEnabled;
                    break;
                case EsdLogEntryType.Error:
                    isTypeOn = EsdLog.errorIsEnabled;
                    break;
            }
            return isTypeOn;
        }    

        private static void LogGreeting()
        {
            try
            {
                Assembly assem = Assembly.GetExecutingAssembly();
                string fileVersion = AssemblyUtilities.GetFileVersion(assem);
                AssemblyName assName = assem.GetName();

                string greetInfo = string.Format("{0} file version: {1}, assembly version: {2}, .NET version: {3}, OS version: {4}, {5}", assName.Name, fileVersion, assName.Version, Environment.Version, Environment.OSVersion, Environment.Is64BitProcess ? "64 bit" : "32 bit");

                EsdLogEntry logMessage = EsdLogEntry.CreateLogEntry(EsdLogEntryType.Info);
                logMessage.Source = "LogManager";
                logMessage.Message = greetInfo;
                Log(logMessage);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Error logging greeting: " + ex.Message);
            }
        }

        public EsdLogImpl(string sourceName)
            : base(sourceName)
        {
        }

        /// <summary>
        /// Exceptions here, such as the appenders not yet being set up, never reach the caller.
        /// They are reported on standard error along with the message that was being logged.
        /// </summary>
        protected override void Log(EsdLogEntryType type, string message, Exception ex, int? id)
        {
            try
            {
                EsdLogEntry logMessage = EsdLogEntry.CreateLogEntry(type);
                logMessage.Source = mSourceName;
                logMessage.Message = message;
                logMessage.Exception = ex;
                Log(logMessage);
            }
            catch (Exception ex1)
            {
                string msg = string.Format(CultureInfo.CurrentUICulture,
                    "Exception: {0} {1}. Tried to log \"{2}\"",
                    ex1.Message, ex1.Source, message);
                Console.Error.WriteLine(msg);
            }
       }

        /// <summary>
        /// The console write happens synchronously under the lock; file entries only join the
        /// queue.
        /// </summary>
        private static void Log(EsdLogEntry logEntry)
        {
            lock (mSyncRoot) // This will be queued until all other synchronized items are done.
            {
                if (mConsoleAppender.Enabled)
                {
                    mConsoleAppender.Write(logEntry);
                }

                if (mFileAppender.Enabled)
                {
                    mFileQueue.Enqueue(logEntry);
                    // maybe that thread died. Start another one
                    if (mLogThreadStopped.WaitOne(0, true)) 
                    {
                        // A set stopped event means the worker ended through shutdown, an idle
                        // abort or an error. Resetting both events before starting a new
                        // LogThread, all under the lock, means only one replacement starts per
                        // stop. This also applies to a Log call made after Shutdown.
                        mStopLogThread.Reset();
                        mLogThreadStopped.Reset();
                        ThreadPool.QueueUserWorkItem(LogThread);
                    }
                }
            }
        }

    }
}
