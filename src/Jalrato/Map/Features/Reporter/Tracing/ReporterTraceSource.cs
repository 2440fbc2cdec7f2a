/*
 * Provides one shared trace source for the reporter, built when the class is first used. Its
 * constructor drops the default listener when other listeners are configured, then logs a greeting
 * line with the assembly name and version.
 */
using System.Diagnostics;
using System.Reflection;
using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.Tracing
{
    /// <summary>
    /// Process-wide source named "MAPReporter" with a default level of Error, unless the config
    /// file overrides it.
    /// </summary>
    public class ReporterTraceSource : DynamicTraceSource
    {
        private const string constTraceSourceName = "MAPReporter";

        /// <summary>
        /// A static field initializer runs once per type, so Instance needs no lock.
        /// </summary>
        private static ReporterTraceSource mSingleton = new ReporterTraceSource();
        public static ReporterTraceSource Instance
        {
            get
            {
                return mSingleton;
            }
        }

        private ReporterTraceSource() : base(constTraceSourceName, SourceLevels.Error)
        {
            TraceListener defaultListener = null;
            foreach (TraceListener listener in this.Listeners)
            {
                if (listener is DefaultTraceListener)
                {
                    defaultListener = listener;
                }
            }

            // Remove DefaultTraceListener if there is another listener.
            if (defaultListener != null && Listeners.Count > 1)
            {
                Listeners.Remove(defaultListener);
            }

            // GetExecutingAssembly is the assembly holding this class, so the greeting names the
            // reporter library, not the host application.
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            Greeting(TraceEventType.Information, "--------------------- {0} {1} -----------------------", name.Name, name.Version);
        }
    }
}
