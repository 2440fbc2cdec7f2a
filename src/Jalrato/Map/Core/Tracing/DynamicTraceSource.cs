using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Intuit.Jalrato.Map.Core.Tracing
{
    /// <summary>
    /// This is a derivation of TraceSource designed to provide two things that the
    /// standard System.Diagnostics.TraceSource does not.  First, it provides for greater 
    /// formatting flexibility by making use of the ExtendedMessage class.  Second, it
    /// watches the application configuration file and refreshes the trace configuration
    /// whenever that file is created, changed or deleted while the application is 
    /// up and running.
    /// </summary>
    public class DynamicTraceSource : TraceSource, IDisposable
    {
        /// <summary>
        /// Placed between a parameter name and its "{n}" placeholder, so an entry reads like
        /// "path='{0}'".
        /// </summary>
        private string mParamValueSeparator = "=";
        private string mParamSeparator = ", ";
        /// <summary>
        /// Guards initialization, tracing, flushing, closing and config reloads, so a reload never
        /// runs while an entry is being written.
        /// </summary>
        private object mSyncRoot = new object();
        private bool mInitialized = false;
        private string mAppConfigFile = null;
        private FileSystemWatcher mAppConfigWatcher = null;
        private bool mThrowExceptions = false;

        public DynamicTraceSource(string name)
            : this(name, SourceLevels.All)
        {
        }

        public DynamicTraceSource(string name, SourceLevels defaultLevel) : base(name, defaultLevel)
        {
            // Listen for app config file changed/created/deleted, and only refresh the trace service in that case.
            mAppConfigFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            // The watcher lives for the lifetime of the source and is released by Close or
            // Dispose; it watches only the config file's name inside its directory.
            mAppConfigWatcher = new FileSystemWatcher(Path.GetDirectoryName(mAppConfigFile));
            mAppConfigWatcher.Filter = Path.GetFileName(mAppConfigFile);
            mAppConfigWatcher.Created += new FileSystemEventHandler(AppConfigWatcher_Changed);
            mAppConfigWatcher.Changed += new FileSystemEventHandler(AppConfigWatcher_Changed);
            mAppConfigWatcher.Deleted += new FileSystemEventHandler(AppConfigWatcher_Changed);
            // Creation, change and deletion all trigger the same reload, so removing the config
            // file also refreshes the trace settings.
            mAppConfigWatcher.EnableRaisingEvents = true;
        }

        //===========================================================================================
        // Convenience Methods
        //===========================================================================================
        #region Convenience Methods
        /// <summary>
        /// Writes a message to trace listeners in the Listeners collection using the specified 
        /// message and event type. 
        /// </summary>
        /// <param name="eventType">One of the enumeration values that specifies the event type of the trace data</param>
        /// <param name="format">A format string that contains zero or more format items, which correspond to objects in the args array</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        public void Greeting(TraceEventType eventType, string format, params object[] args)
        {
            InternalTrace(eventType, null, format, args);
        }

        /// <summary>
        /// Writes an informational entry that indicates the current method is being entered.
        /// May only be called from within the parent method itself.
        /// </summary>
        public void Enter()
        {
            // StackTrace(1) skips this method itself, so frame 0 is the caller whose class and
            // method name go into the entry. Calling it through another helper would name that
            // helper instead.
            InternalTrace(TraceEventType.Information, new StackTrace(1).GetFrame(0), "enter", null);
        }

        /// <summary>
        /// Writes an informational entry that indicates the current method is being entered.
        /// May only be called from within the parent method itself.
        /// </summary>
        /// <param name="args">The parameters that were passed to the parent method.</param>
        public void Enter(params object[] args)
        {
            // A null message makes InternalTrace build an "enter: name={0}, ..." format from the
            // caller's signature, so args must match the caller's non-out parameters in order and
            // count.
            InternalTrace(TraceEventType.Information, new StackTrace(1).GetFrame(0), null, args);
        }

        /// <summary>
        /// Writes an informational entry that indicates the current method is being entered.
        /// May only be called from within the parent method itself.
        /// </summary>
        /// <param name="format">A format string that contains zero or more format items, which correspond to objects in the args array</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        public void Enter(string format, params object[] args)
        {
            InternalTrace(TraceEventType.Information, new StackTrace(1).GetFrame(0), "enter: " + format, args);
        }

        /// <summary>
        /// Writes a verbose entry that indicates the current method is exiting.
        /// May only be called from within the parent method itself.
        /// </summary>
        public void Exit()
        {
            // Plain exit is traced at Verbose, unlike Enter and the formatted exits, which use
            // Information.
            InternalTrace(TraceEventType.Verbose, new StackTrace(1).GetFrame(0), "exit", null);
        }

        /// <summary>
        /// Writes an verbose entry with a message that indicates the current method is exiting.
        /// May only be called from within the parent method itself.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public void Exit(string message)
        {
            InternalTrace(TraceEventType.Verbose, new StackTrace(1).GetFrame(0), "exit: " + message, null);
        }

        /// <summary>
        /// Writes an informational entry with a format string that indicates the current method is exiting.
        /// May only be called from within the parent method itself.
        /// </summary>
        /// <param name="format">A format string that contains zero or more format items, which correspond to objects in the args array</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        public void Exit(string format, params object[] args)
        {
            InternalTrace(TraceEventType.Information, new StackTrace(1).GetFrame(0), "exit: " + format, args);
        }

        /// <summary>
        /// Writes an informational entry with a return value that indicates the current method is exiting.
        /// May only be called from within the parent method itself.
        /// </summary>
        /// <param name="returnValue">The return value from the parent method.</param>
        public void ExitReturn(object returnValue)
        {
            // returnValue binds to params as a single element, so it fills {0}; an array passed
            // here would instead be spread across the arguments.
            InternalTrace(TraceEventType.Information, new StackTrace(1).GetFrame(0), "exit: return={0}", returnValue);
        }

        /// <summary>
        /// Writes an informational message with the provided message in the Listeners collection using the
        /// TraceEventType.Information event type.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public void Info(string message)
        {
            InternalTrace(TraceEventType.Information, new StackTrace(1).GetFrame(0), message, null);
        }

        /// <summary>
        /// Writes an error message for the exception.
        /// </summary>
        /// <param name="ex">The exception to trace.</param>
        public void Error(Exception ex)
        {
            InternalTrace(TraceEventType.Error, new StackTrace(1).GetFrame(0), ex.ToString(), null);          
        }


        /// <summary>
        /// Writes an error message for the exception with an additional message provided
        /// by the user.
        /// </summary>
        /// <param name="message">The additional message to include with the exception.</param>
        /// <param name="ex">The exception to trace.</param>
        public void Error(string message, Exception ex)
        {
            // message and the exception text fill {0} and {1}; a brace in message is not escaped
            // because it is passed as an argument.
            InternalTrace(TraceEventType.Error, new StackTrace(1).GetFrame(0), "{0}: {1}", message, ex.ToString());      
        }

        /// <summary>
        /// Writes an error message with the provided message.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public void Error(string message)
        {
            InternalTrace(TraceEventType.Error, new StackTrace(1).GetFrame(0), message, null);
        }
        #endregion

        //===========================================================================================
        // Inherited Methods
        //===========================================================================================
        #region Inherited Methods

        protected override string[] GetSupportedAttributes()
        {
            // Lets the config file declare a throwExceptions attribute on this source without it
            // being rejected.
            return new string[] { "throwExceptions" };
        }

        /// <summary>
        /// Flushes the output buffer and closes down the trace listeners contained in the 
        /// Listeners collection.
        /// Before calling the base class method, stops and releases the FileSystemWatcher.
        /// </summary>
        public new void Close()
        {
            try
            {
                lock (mSyncRoot)
                {
                    // Events are switched off under the lock, so no reload can start after the
                    // reference is cleared.
                    mAppConfigWatcher.EnableRaisingEvents = false;
                    mAppConfigWatcher = null;
                    mAppConfigFile = null;
                    base.Close();
                }
            }
            catch (Exception e)
            {
                // By default, failures in the tracer are written to stderr and never reach the
                // caller; throwExceptions="true" rethrows them.
                if (mThrowExceptions)
                {
                    throw;
                }
                Console.Error.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Flushes the trace buffer, forcing all of the buffered data to the trace listeners
        /// in the Listeners collection.
        /// </summary>
        public new void Flush()
        {
            try
            {
                lock (mSyncRoot)
                {
                    base.Flush();
                }
            }
            catch (Exception e)
            {
                if (mThrowExceptions)
                {
                    throw;
                }
                Console.Error.WriteLine(e.ToString());
            }
        }

        #endregion

        #region Protected Methods
        // Called to initialize this object
        private void Initialize()
        {
            // Attributes are read lazily on the first trace because they become available only
            // once the source has loaded its configuration, not in the constructor.
            if (Attributes.ContainsKey("throwExceptions"))
            {
                try
                {
                    mThrowExceptions = Convert.ToBoolean(this.Attributes["throwExceptions"]);
                }
                catch (Exception)
                {
                    // An invalid value leaves mThrowExceptions false and initialization still
                    // completes.
                    Console.Error.WriteLine("Ignoring invalid trace throwExceptions value: " + this.Attributes["throwExceptions"]);
                }
            }
            mInitialized = true;
        }

        /// <summary>
        /// A null stackFrame writes the message as is; a frame causes it to be wrapped with the
        /// class and method name. A null args calls the overload that performs no formatting, so
        /// braces in the message are left untouched.
        /// </summary>
        protected void InternalTrace(TraceEventType traceType, StackFrame stackFrame, string messageOrFormat, params object[] args)
        {
            try
            {
                lock (mSyncRoot)
                {
                    if (!mInitialized)
                    {
                        Initialize();
                    }

                    // Log using named parameters if a StackFrame is provided

                    if (stackFrame != null)
                    {
                        MethodBase method = stackFrame.GetMethod();
                        // A null message occurs only for Enter(params object[]), so the generated
                        // format always carries the "enter: " prefix.
                        if (messageOrFormat == null)
                        {
                            // message will contain the enter/exit convention
                            messageOrFormat = "enter: " + GenerateFormatString(method, args);
                        }

                        // All of the exceptions below are rolled up and trapped by the outter try/catch
                        // so there needs to be comment information for each exception thrown.

                        ExtendedMessage message = new ExtendedMessage(method.DeclaringType.Name,
                            method.Name, messageOrFormat);

                        messageOrFormat = message.ToString();
                    }

                    /* All arguments should have been included in the format string. */
                    if (args == null)
                    {
                        base.TraceEvent(traceType, 0, messageOrFormat);
                    }
                    else
                    {
                        base.TraceEvent(traceType, 0, messageOrFormat, args);
                    }
                }
            }
            catch (Exception e)
            {
                if (mThrowExceptions)
                {
                    throw;
                }

                // Write trace tracer exception to the console.
                Console.Error.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Generates a standard format string from the method signature and the optional parameter values
        /// </summary>
        protected string GenerateFormatString(MethodBase method, params object[] parameterValues)
        {
            // Builds a composite format from the method's parameters, skipping out parameters. For
            // example, for M(string a, out int b, int c) with values ("x", 5) the result is
            // "a='{0}', c={1}".
            Intuit.Jalrato.Map.Core.ExceptionHandling.ErrorUtilities.ValidateArgumentsNotNull("method", method);

            try
            {
                ParameterInfo[] parameterInfos = method.GetParameters();

                StringBuilder formatBuilder = new StringBuilder();
                int returnCount = 0;
                for (short index = 0; index < parameterInfos.Length; index++) {

                    ParameterInfo parameterInfo = parameterInfos[index];

                    // skip over params marked as out as they don't have any value when calling method
                    if(!parameterInfo.IsOut) {

                        if (formatBuilder.Length > 0) {
                            formatBuilder.Append(mParamSeparator);
                        }	

                        formatBuilder.Append(parameterInfo.Name);
                        formatBuilder.Append(mParamValueSeparator);

                        // Out parameters occupy no slot in parameterValues, so the index is
                        // shifted back by the number of out parameters seen so far.
                        int paramValueIndex = index-returnCount;

                        if(paramValueIndex >= parameterValues.Length) {
                            throw new ArgumentException("Not enough parameter values provided");
                        }

                        object paramValue = parameterValues[paramValueIndex];

                        
                        // The type check accepts a null value, an assignable type, the element
                        // type of a by-ref or array parameter, a generic parameter, or a COM
                        // object; anything else is a mismatch.
                        if (paramValue != null && 
                            !(parameterInfo.ParameterType.IsAssignableFrom(paramValue.GetType()) || 
                              paramValue.GetType() == parameterInfo.ParameterType.GetElementType() ||
                              parameterInfo.ParameterType.IsGenericParameter ||
                              paramValue.GetType().IsCOMObject))
                        {
                            throw new ArgumentException("For parameter '" + parameterInfo.Name + "', expected parameter type: '" + parameterInfo.ParameterType.FullName 
                                + "', but found parameter type: '" + paramValue.GetType().FullName);
                        }

                        // Only string values are quoted, and the quotes sit outside the
                        // placeholder so they also surround an empty string.
                        bool quoteParam = (paramValue != null) && paramValue.GetType() == typeof(System.String);

                        if (quoteParam) {
                            formatBuilder.Append("'");
                        }
                        formatBuilder.Append("{");
                        formatBuilder.Append(paramValueIndex);
                        formatBuilder.Append("}");

                        if (quoteParam) {
                            formatBuilder.Append("'");
                        }
                    } else {
                        returnCount++;
                    }
                }
                		
                // Extra values are rejected only after the loop, since missing values are caught
                // inside it.
                if(parameterValues.Length > (parameterInfos.Length-returnCount)) {
                    throw new ArgumentException("Too many parameter values provided");
                }

                return formatBuilder.ToString();
            }
            catch (Exception ex)
            {
                // Every failure, including the two argument checks above, surfaces as an
                // ArgumentException wrapping the cause.
                throw new ArgumentException("Failed to generate format string for method " + method.Name + ": ", ex);
            }
        }
        #endregion

        //===========================================================================================
        // Event Handler Methods
        //===========================================================================================
        #region Event Handler Methods
        private void AppConfigWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Trace.Refresh rereads the config for all trace sources; the watcher raises it on
                // a thread-pool thread, hence the lock.
                lock (mSyncRoot)
                {
                    // Reload from the config file.
                    System.Diagnostics.Trace.Refresh();
                }
            }
            catch (Exception)
            {
                // An exception rethrown here would be raised on the watcher's thread, not on a
                // caller's.
                if (mThrowExceptions)
                {
                    throw;
                }
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Close sets the watcher to null, so Dispose after Close does nothing, and Dispose
            // does not close the listeners.
            if (mAppConfigWatcher != null)
            {
                mAppConfigWatcher.Dispose();
            }
        }

        #endregion

        [Obsolete("This method is for testing purposes only")]
        public void TestLock(string lockName, int millisecondsTimeout)
        {
            // When I could not figure out how to hold the mLock, I resorted to this.

            try
            {
                // Holds mSyncRoot for the given time so callers can observe other operations
                // blocking; any other name does nothing.
                if (lockName == "mSyncRoot")
                {
                    lock (mSyncRoot)
                    {
                        Thread.Sleep(millisecondsTimeout);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
