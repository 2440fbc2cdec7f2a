/*
 * Describes the machine the report comes from. The constructor names the block and calls the base
 * Initialize, while CollectData adds one pair per value. Each value is passed as the object
 * itself, such as the OS version or the screen size, rather than as text formatted here.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The machine a report comes from: operating system, runtime, culture, processors, screen.
    /// </summary>
    [Serializable]
    public class SystemInfo : ReportInfo
    {
        public SystemInfo()
        {
            ReporterTraceSource.Instance.Enter();
            InfoDisplayName = "System Info";
            Initialize();
            ReporterTraceSource.Instance.Exit();
        }

        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();
            AddNameValuePair("OSVersion", Environment.OSVersion);
            AddNameValuePair("Is64BitOperatingSystem", Environment.Is64BitOperatingSystem);
            AddNameValuePair("CLRVersion", Environment.Version);
            AddNameValuePair("MachineName", Environment.MachineName);
            AddNameValuePair("ProcessorCount", Environment.ProcessorCount);
            AddNameValuePair("SystemDirectory", Environment.SystemDirectory);
            AddNameValuePair("CurrentCulture", CultureInfo.CurrentCulture.Name);
            AddNameValuePair("CurrentUICulture", CultureInfo.CurrentUICulture.Name);
            // StandardName gives the standard-time name even while daylight time is in effect.
            AddNameValuePair("TimeZone", TimeZone.CurrentTimeZone.StandardName);
            // Only the primary monitor is measured, so a multi-monitor setup reports one size.
            AddNameValuePair("ScreenResolution", SystemInformation.PrimaryMonitorSize);
            ReporterTraceSource.Instance.Exit();
        }
    }
}
