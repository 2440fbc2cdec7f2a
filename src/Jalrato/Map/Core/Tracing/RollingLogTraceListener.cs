/*
 * A trace listener that queues log entries in memory and writes them to a rolling log file from a
 * thread-pool worker. Every trace and write overload funnels into InternalTrace, which under
 * mSyncRoot initializes on first use, applies Filter, builds a LogEntry and enqueues it. The
 * worker flushes the queue about once a second while holding a named system mutex built from the
 * type name and the hash of the full file path, so writers computing the same name serialize their
 * file access. After about 30 idle flushes the worker exits, and the next enqueue restarts it. Two
 * ManualResetEvents carry stop requests and report the worker's exit, and Shutdown or process exit
 * flushes a final time.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Intuit.Jalrato.Map.Core.Tracing
{
  public class RollingLogTraceListener : TraceListener
  {
    /// <summary>
    /// Serializes first-use initialization, entry building and enqueueing, and Shutdown.
    /// </summary>
    private object mSyncRoot = new object();

    /// <summary>
    /// {0} is the listener's full type name and {1} is the hash of the full log path, for example
    /// "&lt;type name&gt;.Mutex.123456789".
    /// </summary>
    internal const string constMutexFormat = "{0}.Mutex.{1}";

    private string mFileName = null;
    private string mMutexName = null;
    private bool mInitialized = false;

    /// <summary>
    /// Set by Shutdown to ask the worker to exit after its current flush.
    /// </summary>
    private ManualResetEvent mStopLogThread = new ManualResetEvent(false);
    /// <summary>
    /// Set by the worker when it exits, whether it was idle or asked to stop. WriteLine tests it to
    /// decide whether to start a new worker.
    /// </summary>
    private ManualResetEvent mLogThreadStopped = new ManualResetEvent(false);

    /// <summary>
    /// Synchronized because tracing threads enqueue under mSyncRoot while the worker dequeues
    /// without that lock.
    /// </summary>
    private Queue mFileQueue = Queue.Synchronized(new Queue());
    private RollingLogFile mLogFile = null;

    /// <summary>
    /// Consecutive flushes that wrote nothing. FlushQueue stops the worker once this reaches 30 and
    /// another flush writes nothing.
    /// </summary>
    private int mNothingLoggedInARowCount = 0;

    /// <summary>
    /// When true, logging errors are rethrown to the caller instead of being printed to the error
    /// console.
    /// </summary>
    private bool mThrowExceptions = false;

    /// <summary>
    /// Expands the two folder tokens in the path. Replace is case-sensitive, so "%appdata%" in
    /// lower case is left as it is.
    /// </summary>
    public RollingLogTraceListener(string fileName)
    {
      this.mFileName = fileName.Replace("%APPDATA%", System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
      this.mFileName = mFileName.Replace("%ALLUSERSPROFILE%", System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData));
    }


    public RollingLogTraceListener(string fileName, string name)
      : base(name)
    {
      this.mFileName = fileName.Replace("%APPDATA%", System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
      this.mFileName = mFileName.Replace("%ALLUSERSPROFILE%", System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData));
    }


    public string FileName
    {
      get
      {
        return mFileName;
      }
    }

    /// <summary>
    /// Tells the trace framework it may call this listener without its own global lock;
    /// InternalTrace serializes the callers with mSyncRoot instead.
    /// </summary>
    public override bool IsThreadSafe
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Write trace information, a data object and event information to the listener specific output.
    /// </summary>
    public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
    {
      InternalTrace(eventCache, source, eventType, id, null, null, data, null);
    }

    /// <summary>
    /// Writes trace information, an array of data objects and event information to the listener specific output.
    /// </summary>
    public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
    {
      InternalTrace(eventCache, source, eventType, id, null, null, null, data);
    }

    /// <summary>
    /// Write trace and event information to the listener specific output.
    /// </summary>
    public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
    {
      InternalTrace(eventCache, source, eventType, id, message, null, null, null);
    }

    /// <summary>
    /// Write trace information, a formatted array of objects and event information
    /// to the listener specific output.
    /// </summary>
    public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
    {
      InternalTrace(eventCache, source, eventType, id, format, args, null, null);
    }

    /// <summary>
    /// Writes the specified message to the listener you create when you
    /// implement the System.Diagnostics.TraceListener class.
    /// </summary>
    public override void Write(string message)
    {
      InternalTrace(null, null, TraceEventType.Information, 0, message, null, null, null);
    }

    /// <summary>
    /// Writes the specified message to the listener you create when you
    /// implement the System.Diagnostics.TraceListener class.
    /// </summary>
    public override void WriteLine(string message)
    {
      // Every call becomes one separate log entry, so WriteLine and Write behave the same.
      Write(message);
    }

    /// <summary>
    /// These are the only configuration attributes the listener accepts. They are read on the first
    /// trace in Initialize and InitializeLogFile, not in the constructor.
    /// </summary>
    protected override string[] GetSupportedAttributes()
    {
      return new string[] { 
                "maxTotalSizeInBytes", 
                "maxFileCount", 
                "rolledFileNameFormat", 
                "autoFlush", 
                "elementDelimiter", 
                "elementDelimiterReplacement", 
                "lineDelimiterReplacement",
                "throwExceptions"};
    }


    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    /// <summary>
    /// Common path for all overloads. A format with args becomes Format plus Data, and anything
    /// else becomes Message. A single data object or a data array then fills Data. Calls from Write
    /// pass no event cache, so time, process and thread fields keep their defaults. Any exception
    /// is printed to the error console unless throwExceptions is on.
    /// </summary>
    private void InternalTrace(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string formatOrMessage, object[] args, object data, object[] dataArray)
    {
      try
      {
        lock (mSyncRoot)
        {
          if (!mInitialized)
          {
            Initialize();
          }

          if (this.Filter == null || this.Filter.ShouldTrace(eventCache, source, eventType, id, formatOrMessage, args, data, dataArray))
          {
            LogEntry logEntry = new LogEntry();

            if (eventCache != null)
            {
              logEntry.DateTime = eventCache.DateTime;
              logEntry.ProcessId = eventCache.ProcessId;
              logEntry.ThreadId = eventCache.ThreadId;
            }

            logEntry.TraceSourceName = source;
            logEntry.EventType = eventType;
            logEntry.EventId = id;

            string messageText;
            // An extended message carries class and method names along with the text, and these
            // are split into their own LogEntry fields.
            if (ExtendedMessage.IsExtendedMessage(formatOrMessage))
            {
              ExtendedMessage extendedMessage = new ExtendedMessage(formatOrMessage);
              logEntry.ClassName = extendedMessage.ClassName;
              logEntry.MethodName = extendedMessage.MethodName;
              messageText = extendedMessage.Message;
            }
            else
            {
              messageText = formatOrMessage;
            }

            if (args != null)
            {
              logEntry.Format = messageText;
              logEntry.Data = args;
            }
            else
            {
              logEntry.Message = messageText;
            }

            // A single data object is wrapped, so Data is always an array no matter which overload
            // supplied it.
            if (data != null)
            {
              logEntry.Data = new object[] { data };
            }
            else if (dataArray != null)
            {
              logEntry.Data = dataArray;
            }

            // Resolves to the private LogEntry overload, which only enqueues, so the file is
            // written later on the worker thread.
            WriteLine(logEntry);
          }
        }
      }
      catch (Exception exception)
      {
        if (mThrowExceptions)
        {
          throw;
        }

        System.Console.Error.WriteLine("Error writing to log: " + exception.ToString());
      }
    }

    /// <summary>
    /// throwExceptions is read first so that attribute errors in InitializeLogFile follow it,
    /// although an invalid throwExceptions value itself is only printed. The events are reset
    /// before the worker is queued, so the first WriteLine does not start a second worker.
    /// mInitialized is set last; if anything above throws, the next trace calls Initialize again.
    /// </summary>
    private void Initialize()
    {
      if (this.Attributes.ContainsKey("throwExceptions"))
      {
        try
        {
          mThrowExceptions = System.Convert.ToBoolean(this.Attributes["throwExceptions"]);
        }
        catch (Exception) { System.Console.Error.WriteLine("Ignoring invalid trace throwExceptions value: " + this.Attributes["throwExceptions"]); }
      }

      InitializeLogFile();

      mMutexName = string.Format(constMutexFormat, this.GetType().FullName, System.IO.Path.GetFullPath(mFileName).GetHashCode());

      mStopLogThread.Reset();
      mLogThreadStopped.Reset();
      ThreadPool.QueueUserWorkItem(LogThread);

      System.AppDomain.CurrentDomain.ProcessExit += new EventHandler(this.OnProcessExit);

      mInitialized = true;
    }

    /// <summary>
    /// GetDirectoryName returns an empty string for a bare file name, so the length check skips
    /// directory creation there. Each attribute is parsed on its own, and an invalid value is
    /// printed and skipped without affecting the others. For example, maxTotalSizeInBytes goes
    /// through ToInt32, so 3000000000 is rejected.
    /// </summary>
    private void InitializeLogFile()
    {
      // create the log directory if it doesn't exist
      string directoryName = System.IO.Path.GetDirectoryName(mFileName);
      if (directoryName.Length > 0 && !Directory.Exists(directoryName))
      {
        Directory.CreateDirectory(directoryName);
      }

      mLogFile = new RollingLogFile(mFileName);

      if (this.Attributes.ContainsKey("autoFlush"))
      {
        try
        {
          mLogFile.AutoFlush = System.Convert.ToBoolean(this.Attributes["autoFlush"]);
        }
        catch (Exception)
        {
          if (mThrowExceptions)
          {
            throw;
          }

          System.Console.Error.WriteLine("Ignoring invalid trace autoflush value: " + this.Attributes["autoFlush"]);
        }
      }
      if (this.Attributes.ContainsKey("maxFileCount"))
      {
        try
        {
          mLogFile.MaxFileCount = System.Convert.ToInt32(this.Attributes["maxFileCount"]);
        }
        catch (Exception)
        {
          if (mThrowExceptions)
          {
            throw;
          }

          System.Console.Error.WriteLine("Ignoring invalid trace maxFileCount value: " + this.Attributes["maxFileCount"]);
        }
      }
      if (this.Attributes.ContainsKey("maxTotalSizeInBytes"))
      {
        try
        {
          mLogFile.MaxTotalSizeInBytes = System.Convert.ToInt32(this.Attributes["maxTotalSizeInBytes"]);
        }
        catch (Exception)
        {
          if (mThrowExceptions)
          {
            throw;
          }

          System.Console.Error.WriteLine("Ignoring invalid trace maxTotalSizeInBytes value: " + this.Attributes["maxTotalSizeInBytes"]);
        }
      }
      if (this.Attributes.ContainsKey("rolledFileNameFormat"))
      {
        try
        {
          mLogFile.RolledFileNameFormat = this.Attributes["rolledFileNameFormat"];
        }
        catch (Exception)
        {
          if (mThrowExceptions)
          {
            throw;
          }

          System.Console.Error.WriteLine("Ignoring invalid trace rolledFileNameFormat value: " + this.Attributes["rolledFileNameFormat"]);
        }
      }
      if (this.Attributes.ContainsKey("elementDelimiter"))
      {
        try
        {
          mLogFile.ElementDelimiter = this.Attributes["elementDelimiter"];
        }
        catch (Exception)
        {
          if (mThrowExceptions)
          {
            throw;
          }

          System.Console.Error.WriteLine("Ignoring invalid trace elementDelimiter value: " + this.Attributes["elementDelimiter"]);
        }
      }
      if (this.Attributes.ContainsKey("elementDelimiterReplacement"))
      {
        try
        {
          mLogFile.ElementDelimiterReplacement = this.Attributes["elementDelimiterReplacement"];
        }
        catch (Exception)
        {
          if (mThrowExceptions)
          {
            throw;
          }

          System.Console.Error.WriteLine("Ignoring invalid trace elementDelimiterReplacement value: " + this.Attributes["elementDelimiterReplacement"]);
        }
      }
      if (this.Attributes.ContainsKey("lineDelimiterReplacement"))
      {
        try
        {
          mLogFile.LineDelimiterReplacement = this.Attributes["lineDelimiterReplacement"];
        }
        catch (Exception)
        {
          if (mThrowExceptions)
          {
            throw;
          }

          System.Console.Error.WriteLine("Ignoring invalid trace lineDelimiterReplacement value: " + this.Attributes["lineDelimiterReplacement"]);
        }
      }
    }

    /// <summary>
    /// The stopped-event test uses a zero timeout and never blocks. Callers hold mSyncRoot, so two
    /// tracing threads cannot both start a worker after one idle stop.
    /// </summary>
    private void WriteLine(LogEntry logEntry)
    {
      mFileQueue.Enqueue(logEntry);

      // if log thread has stopped (because there is no activity) start it again
      if (mLogThreadStopped.WaitOne(0, true))
      {
        mStopLogThread.Reset();
        mLogThreadStopped.Reset();
        ThreadPool.QueueUserWorkItem(LogThread);
      }
    }

    /// <summary>
    /// Each pass flushes, then sleeps one second unless a stop was requested or FlushQueue reported
    /// idleness. Exiting the loop sets mLogThreadStopped, which lets WriteLine restart the worker
    /// and lets Shutdown's wait finish.
    /// </summary>
    private void LogThread(object stateInfo)
    {
      bool continueFlushingQueue = true;

      try
      {
        while (continueFlushingQueue)
        {
          try
          {
            continueFlushingQueue = FlushQueue();

            bool doNotWaitIfStopEventIsNotSet = true;

            if (!mStopLogThread.WaitOne(0, doNotWaitIfStopEventIsNotSet) && continueFlushingQueue != false)
            {
              Thread.Sleep(1000);
            }
            else
            {
              continueFlushingQueue = false;
            }
          }
          catch (ThreadAbortException)
          {
            // just quit
            continueFlushingQueue = false;
          }
          catch
          {
            continueFlushingQueue = false;
            if (mThrowExceptions)
            {
              throw;
            }
          }
        }
        mLogThreadStopped.Set();
      }
      catch (Exception exception)
      {
        if (mThrowExceptions)
        {
          throw;
        }

        System.Console.Error.WriteLine("Error flushing log queue: " + exception.ToString());
      }
    }

    /// <summary>
    /// Holds the named mutex only while writing. For example, after the last entry is written the
    /// counter is 0, the next 30 empty flushes raise it to 30, and the 31st returns false, so the
    /// worker exits about 31 seconds after the last write. A restart always follows an enqueue, so
    /// its first flush normally writes that entry and resets the counter.
    /// </summary>
    private bool FlushQueue()
    {
      bool anEntryLogged = false;
      bool continueFlushingQueue = true;

      Mutex fileMutex = GetLockedMutexOnString(mMutexName);
      try
      {
        anEntryLogged = FlushFileQueueToLog() != 0;
      }
      finally
      {
        fileMutex.ReleaseMutex();
        fileMutex.Close();
      }

      // If nothing was logged for 30 seconds we're idle
      if (!anEntryLogged && mNothingLoggedInARowCount >= 30)
      {
        continueFlushingQueue = false;
      }
      else if (!anEntryLogged)
      {
        mNothingLoggedInARowCount++;
      }
      else
      {
        mNothingLoggedInARowCount = 0;
      }

      return continueFlushingQueue;
    }

    /// <summary>
    /// If creating the mutex fails, the rethrow is delayed by one second. The wait gives up after
    /// 3000 ms with ApplicationException, and the handle is closed on any failure, so the caller
    /// only gets back a mutex it owns.
    /// </summary>
    private Mutex GetLockedMutexOnString(string mutexName)
    {
      Mutex mutex = null;

      try
      {
        mutex = new Mutex(false, mutexName);
      }
      catch
      {
        Thread.Sleep(1000);
        throw;
      }

      try
      {
        bool waitForOwnershipOfMutex = true;
        if (!mutex.WaitOne(3000, waitForOwnershipOfMutex))
        {
          throw new ApplicationException("Failed to acquire mutex: '" + mutexName + "'");
        }
      }
      catch
      {
        if (mutex != null)
        {
          mutex.Close();
        }
        throw;
      }

      return mutex;
    }

    /// <summary>
    /// The file is opened only when entries are pending and closed in finally, so it is not held
    /// open between flushes. The loop also drains entries enqueued during the loop. An entry whose
    /// write fails has already been dequeued and is not written. Entries still in the queue wait
    /// for the next flush, and the count returned covers only successful writes.
    /// </summary>
    private int FlushFileQueueToLog()
    {
      int countFlushed = 0;

      if (mFileQueue.Count > 0)
      {
        try
        {
          mLogFile.Open();

          while (mFileQueue.Count > 0)
          {
            LogEntry logEntry = (LogEntry)mFileQueue.Dequeue();

            try
            {
              mLogFile.WriteLine(logEntry);
            }
            catch
            {
              System.Console.Error.WriteLine("Error writing logEntry: " + logEntry.ToString());
              throw;
            }

            countFlushed++;
          }
        }
        catch (Exception exception)
        {
          if (mThrowExceptions)
          {
            throw;
          }

          System.Console.Error.WriteLine("Error writing to log: " + exception.ToString());
        }
        finally
        {
          mLogFile.Close();
        }
      }

      return countFlushed;
    }

    /// <summary>
    /// Registered in Initialize, so entries still queued at process exit are written before the
    /// process ends.
    /// </summary>
    public void OnProcessExit(Object sender, EventArgs e)
    {
      Shutdown();
    }

    /// <summary>
    /// Steps in order: unregister from ProcessExit, flush on the calling thread under the mutex,
    /// signal the worker and wait up to 3000 ms for it to exit, then clear and drop the queue. If
    /// the worker had already stopped while idle, mLogThreadStopped is still set and the wait
    /// returns at once.
    /// </summary>
    public void Shutdown()
    {
      try
      {
        lock (mSyncRoot)
        {
          try
          {
            System.AppDomain.CurrentDomain.ProcessExit -= new EventHandler(this.OnProcessExit);
          }
          catch (Exception exception)
          {
            if (mThrowExceptions)
            {
              throw;
            }

            System.Console.Error.WriteLine("Error unregistering for ProcessExit event: " + exception.ToString());
          }

          try
          {
            FlushQueue();
          }
          catch (Exception exception)
          {
            if (mThrowExceptions)
            {
              throw;
            }

            System.Console.Error.WriteLine("Error flushing queue on shutdown: " + exception.ToString());
          }

          try
          {
            mStopLogThread.Set();

            WaitHandle[] waitHandles = { mLogThreadStopped };
            bool waitAll = true;

            if (!WaitHandle.WaitAll(waitHandles, 3000, waitAll))
            {
              System.Console.Error.WriteLine("Failed to stop log thread");
            }
          }
          catch (Exception exception)
          {
            if (mThrowExceptions)
            {
              throw;
            }

            System.Console.Error.WriteLine("Error stopping log thread: " + exception.ToString());
          }

          mFileQueue.Clear();
          mFileQueue = null;
        }
      }
      catch (Exception exception)
      {
        if (mThrowExceptions)
        {
          throw;
        }

        System.Console.Error.WriteLine("Error shutting down logging: " + exception.ToString());
      }
    }
  }
}
