/*
 * Takes a snapshot of the current process's counters and of the machine's processors and memory,
 * on the pool thread started by the asynchronous base class. CollectData first records the process
 * figures in one "PerformanceInfo" entry. It then runs two WMI sections, each of which checks that
 * its class exists before querying instances and adds one child per instance under a parent entry.
 * Each WMI section catches its own exceptions and records them as an ErrorInfo, so a failure in
 * one leaves the other and the process figures in place. Two static helpers turn raw megahertz and
 * kilobyte counts into display strings.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.ServiceProcess;
using System.Management;

using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    [Serializable()]
    public sealed class PerformanceInfo : AsynchReportInfo
    {
        public PerformanceInfo()
        {
            ReporterTraceSource.Instance.Enter();

            InfoDisplayName = "Performance Info";
            // This Initialize is the asynchronous override, so the constructor returns before any
            // counter is read, and readers of the pairs wait for collection.
            Initialize();

            ReporterTraceSource.Instance.Exit();
        }

        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();

            Process currentProcess = null;

            // The process values are read once, at collection time, and are not refreshed
            // afterwards.
            currentProcess = Process.GetCurrentProcess();


            CustomInfo customInfo = new CustomInfo("PerformanceInfo");

            // This block has no try, so if any process property throws, CollectData stops here and
            // neither WMI section runs; Responding with invariant culture gives "True" or "False".
            customInfo.AddCustomNameValuePair("AppUIResponding", currentProcess.Responding.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("MaxWorkingSet", currentProcess.MaxWorkingSet.ToString());

            customInfo.AddCustomNameValuePair("MinWorkingSet", currentProcess.MinWorkingSet.ToString());

            customInfo.AddCustomNameValuePair("NonpagedSystemMemorySize", currentProcess.NonpagedSystemMemorySize64.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("PagedMemorySize", currentProcess.PagedMemorySize64.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("PagedSystemMemorySize", currentProcess.PagedSystemMemorySize64.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("PeakPagedMemorySize", currentProcess.PeakPagedMemorySize64.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("PeakVirtualMemorySize", currentProcess.PeakVirtualMemorySize64.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("PeakWorkingSet", currentProcess.PeakWorkingSet64.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("PrivateMemorySize", currentProcess.PrivateMemorySize64.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("TotalProcessorTime", currentProcess.TotalProcessorTime.ToString());

            customInfo.AddCustomNameValuePair("UserProcessorTime", currentProcess.UserProcessorTime.ToString());

            customInfo.AddCustomNameValuePair("VirtualMemorySize", currentProcess.VirtualMemorySize64.ToString(CultureInfo.InvariantCulture));

            customInfo.AddCustomNameValuePair("WorkingSet", currentProcess.WorkingSet64.ToString(CultureInfo.InvariantCulture));

            // PriorityClass is an enum, so its member name is recorded, for example "Normal".
            customInfo.AddCustomNameValuePair("PriorityClass", currentProcess.PriorityClass.ToString());

            AddInfo(customInfo);

            // The processor section runs before the memory section, so its entry comes first among
            // the WMI children.
            CollectProcessorInformation();

            CollectMemoryInformation();

            ReporterTraceSource.Instance.Exit();
        }


        private void CollectProcessorInformation()
        {
            try
            {
                ReporterTraceSource.Instance.Enter();

                // The meta_class query returns only the class definition; when Win32_Processor is
                // absent the instance query is skipped and nothing is added, with no error
                // recorded.
                ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM meta_class WHERE __CLASS = \"Win32_processor\"");
                ManagementObjectCollection moc = mos.Get();
                if (moc != null && moc.Count >= 1)
                {
                    // Each returned instance becomes one ProcessorInfo under a single
                    // ProcessorsInfo parent.
                    mos = new ManagementObjectSearcher("SELECT * FROM Win32_processor");
                    CustomInfo processorsInfo = new CustomInfo("ProcessorsInfo");
                    foreach (ManagementObject manageObject in mos.Get())
                    {
                        CustomInfo processorInfo = new CustomInfo("ProcessorInfo");
                        string strValue = GetManagementObjectProperty(manageObject, "Manufacturer");
                        // A null or empty value is recorded as the literal "[null]", so every
                        // ProcessorInfo carries all three keys.
                        if (strValue != null && strValue.Length != 0)
                        {
                            processorInfo.AddCustomNameValuePair("Manufacturer", strValue);
                        }
                        else
                        {
                            processorInfo.AddCustomNameValuePair("Manufacturer", "[null]");
                        }
                        strValue = GetManagementObjectProperty(manageObject, "Caption");
                        if (strValue != null && strValue.Length != 0)
                        {
                            processorInfo.AddCustomNameValuePair("ComputerProcessor", strValue);
                        }
                        else
                        {
                            processorInfo.AddCustomNameValuePair("ComputerProcessor", "[null]");
                        }
                        strValue = GetManagementObjectProperty(manageObject, "MaxClockSpeed");
                        if (strValue != null && strValue.Length != 0)
                        {
                            // MaxClockSpeed counts megahertz; a non-numeric string makes
                            // Int64.Parse throw, the catch below records it, and the whole
                            // ProcessorsInfo is lost, including processors already read, because
                            // the parent is added only after the loop.
                            long lSpeed = Int64.Parse(strValue, CultureInfo.InvariantCulture);
                            processorInfo.AddCustomNameValuePair("CPU Speed", FormatSpeed(lSpeed));
                        }
                        else
                        {
                            processorInfo.AddCustomNameValuePair("CPU Speed", "[null]");
                        }

                        processorsInfo.AddInfo(processorInfo);
                    }
                    AddInfo(processorsInfo);
                }
            }
            catch (Exception e)
            {
                ReporterTraceSource.Instance.Error(e);
                // The error becomes a child entry instead of propagating, so memory collection
                // still runs.
                AddInfo(new ErrorInfo(e));
            }

            ReporterTraceSource.Instance.Exit();
        }

        private void CollectMemoryInformation()
        {
            try
            {
                ReporterTraceSource.Instance.Enter();

                // Uses the same existence check as the processor section, here for
                // CIM_OperatingSystem.
                ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM meta_class WHERE __CLASS = \"CIM_OperatingSystem\"");
                ManagementObjectCollection moc = mos.Get();
                if (moc != null && moc.Count >= 1)
                {
                    mos = new ManagementObjectSearcher("SELECT * FROM CIM_OperatingSystem");
                    CustomInfo memoryInfos = new CustomInfo("MemoryInfos");
                    foreach (ManagementObject manageObject in mos.Get())
                    {
                        CustomInfo memoryInfo = new CustomInfo("MemoryInfo");
                        string strValue = GetManagementObjectProperty(manageObject, "SizeStoredInPagingFiles");
                        if (strValue != null && strValue.Length != 0)
                        {
                            // These counts are already kilobytes, so FormatSize gets true and only
                            // formats them: 8388608 becomes "8,388,608 KB". Every call in this
                            // class passes true.
                            memoryInfo.AddCustomNameValuePair("TotalPageFileSpace", FormatSize(Int64.Parse(strValue, CultureInfo.InvariantCulture), true));
                        }
                        else
                        {
                            memoryInfo.AddCustomNameValuePair("TotalPageFileSpace", "[null]");
                        }
                        strValue = GetManagementObjectProperty(manageObject, "FreeSpaceInPagingFiles");
                        if (strValue != null && strValue.Length != 0)
                        {
                            memoryInfo.AddCustomNameValuePair("FreePageFileSpace", FormatSize(Int64.Parse(strValue, CultureInfo.InvariantCulture), true));
                        }
                        else
                        {
                            memoryInfo.AddCustomNameValuePair("FreePageFileSpace", "[null]");
                        }
                        strValue = GetManagementObjectProperty(manageObject, "TotalVirtualMemorySize");
                        if (strValue != null && strValue.Length != 0)
                        {
                            memoryInfo.AddCustomNameValuePair("TotalVirtualMemory", FormatSize(Int64.Parse(strValue, CultureInfo.InvariantCulture), true));
                        }
                        else
                        {
                            memoryInfo.AddCustomNameValuePair("TotalVirtualMemory", "[null]");
                        }
                        strValue = GetManagementObjectProperty(manageObject, "FreeVirtualMemory");
                        if (strValue != null && strValue.Length != 0)
                        {
                            memoryInfo.AddCustomNameValuePair("FreeVirtualMemory", FormatSize(Int64.Parse(strValue, CultureInfo.InvariantCulture), true));
                        }
                        else
                        {
                            memoryInfo.AddCustomNameValuePair("FreeVirtualMemory", "[null]");
                        }
                        strValue = GetManagementObjectProperty(manageObject, "TotalVisibleMemorySize");
                        if (strValue != null && strValue.Length != 0)
                        {
                            memoryInfo.AddCustomNameValuePair("TotalPhysicalMemory", FormatSize(Int64.Parse(strValue, CultureInfo.InvariantCulture), true));
                        }
                        else
                        {
                            memoryInfo.AddCustomNameValuePair("TotalPhysicalMemory", "[null]");
                        }
                        strValue = GetManagementObjectProperty(manageObject, "FreePhysicalMemory");
                        if (strValue != null && strValue.Length != 0)
                        {
                            memoryInfo.AddCustomNameValuePair("FreePhysicalMemory", FormatSize(Int64.Parse(strValue, CultureInfo.InvariantCulture), true));
                        }
                        else
                        {
                            memoryInfo.AddCustomNameValuePair("FreePhysicalMemory", "[null]");
                        }
                        // One MemoryInfo is added for each operating system instance returned.
                        memoryInfos.AddInfo(memoryInfo);
                    }
                    AddInfo(memoryInfos);
                }

            }
            catch (Exception e)
            {
                ReporterTraceSource.Instance.Error(e);
                // As with processors, a parse failure on any value drops the whole MemoryInfos
                // entry and leaves only the ErrorInfo.
                AddInfo(new ErrorInfo(e));
            }

            ReporterTraceSource.Instance.Exit();
        }

        private static string FormatSpeed(long lSpeed)
        {
            float fTemp = 0;
            string strValue = "";
            ReporterTraceSource.Instance.Enter(lSpeed);
            // Traces: 800 gives "800M Hz", 2400 gives 2.4f and "2.4G Hz", and 3000 gives "3G Hz",
            // since the float prints without trailing zeros; negative values take this first
            // branch.
            if ( lSpeed < 1000  )
            {
                strValue = lSpeed.ToString(CultureInfo.InvariantCulture) + "M Hz";
            }
            else
            {
                // Float division keeps the fraction; integer division would turn 2400 into 2.
                fTemp = lSpeed / 1000f;
                strValue = fTemp.ToString(CultureInfo.InvariantCulture) + "G Hz";
            }

            ReporterTraceSource.Instance.ExitReturn(strValue);
            return ( strValue );
        }

        /// <param name="booleanFormatOnly">Whether or not to convert the value, or simply format it with commas</param>
        private static string FormatSize(long lSize, bool booleanFormatOnly)
        {
            string strValue = "";
            long lTemp = 0;
            ReporterTraceSource.Instance.Enter(lSize, booleanFormatOnly);
            // Below 1024 the flag is ignored: 0 gives "0 KB", and any other value, including
            // negatives and a count of 512 that is already in kilobytes, gives "1 KB".
            if (lSize < 1024)
            {
                if (lSize == 0)
                {
                    strValue = "0";
                }
                else
                {
                    //rounding up
                    strValue = "1";
                }
            }
            else
            {
                // With false the input is treated as bytes and divided by 1024, truncating, so
                // 1536 becomes 1.
                if (!booleanFormatOnly)
                {
                    lTemp = lSize / 1024;
                }
                else
                {
                    lTemp = lSize;
                }
                // The "n" format with invariant culture adds comma group separators and two
                // decimals; 2048 with false becomes 2, then "2.00", then "2 KB".
                strValue = lTemp.ToString("n", CultureInfo.InvariantCulture);
                //remove the trailing decimals (doesn't round, just truncates)
                strValue = strValue.Replace(".00", "");
            }

            ReporterTraceSource.Instance.ExitReturn(strValue + " KB");
            // " KB" is appended in every branch, including the "0" and "1" cases.
            return (strValue + " KB");
        }

    }
}
