/*
 * Provides one process-wide trace source named "MAPCore" that logs at Error level unless
 * configuration says otherwise. Its constructor scans the configured listeners to record the
 * rolling log file name and drops the default listener when other listeners exist. It then writes
 * a banner with the assembly name and version.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace Intuit.Jalrato.Map.Core.Tracing
{
    public class CoreTraceSource : DynamicTraceSource
    {
        private const string constTraceSourceName = "MAPCore";

        private string mLogFileName;
        public static string LogFileName
        {
            get
            {
                return mSingleton.mLogFileName;
            }
        }

        /// <summary>
        /// The static initializer creates this on first use of the type, so Instance and
        /// LogFileName always see the same object.
        /// </summary>
        private static CoreTraceSource mSingleton = new CoreTraceSource();
        public static CoreTraceSource Instance
        {
            get
            {
                return mSingleton;
            }
        }

        private CoreTraceSource() : base(constTraceSourceName, SourceLevels.Error)
        {
            TraceListener defaultListener = null;
            foreach (TraceListener listener in this.Listeners)
            {
                if (listener.GetType().IsAssignableFrom(typeof(RollingLogTraceListener)))
                {
                    // The file name comes from the matching listener's "initializeData" attribute;
                    // if no listener matches, LogFileName stays null.
                    mLogFileName = listener.Attributes["initializeData"];
                }
                else if (listener.GetType().IsAssignableFrom(typeof(DefaultTraceListener)))
                {
                    defaultListener = listener;
                }
            }

            // Remove DefaultTraceListener if there is another listener.
            if (defaultListener != null && Listeners.Count > 1)
            {
                Listeners.Remove(defaultListener);
            }

            // Say hello
            {
                AssemblyName name = Assembly.GetExecutingAssembly().GetName();
                {
                    string greeting = "--------------------- {0} {1} -----------------------";
                    // The banner is sent at Information level, so under the default Error level it
                    // appears only if configuration raises the switch.
                    Greeting(TraceEventType.Information, greeting, name.Name, name.Version);
                 }
            }
        }
    }
}
