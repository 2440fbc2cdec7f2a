/*
 * Gathers details about a named Windows service. The display name and current state come from
 * ServiceController; the start account, start mode, image path and the service binary's file
 * details come from the service's key under HKLM\SYSTEM\CurrentControlSet\Services. CollectData
 * first stores the name as a "ServiceName" pair, because the ServiceName property reads it back
 * and both lookups depend on it. All details go into one "ServiceDetails" group, which is added
 * even when lookups fail. The helpers skip null or empty values, so absent settings leave no pair.
 */
using System;
using System.ServiceProcess;
using System.Management;
using Microsoft.Win32;
using System.IO;

using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Service data collection class - collects service details.
    /// </summary>
    [Serializable]
    public sealed class ServiceInfo : ReportInfo
	{
        /// <summary>
        /// Collects service details.
        /// </summary>
        /// <param name="serviceName">Service Name</param>
        public ServiceInfo(string serviceName)
        {
            ReporterTraceSource.Instance.Enter(serviceName);

            // Null or empty names are rejected before Initialize starts collection.
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("serviceName", serviceName);

		    InfoDisplayName = "Service Info";
            Initialize(serviceName);

            ReporterTraceSource.Instance.Exit();
		}

        /// <summary>
        /// Collect service information.
        /// </summary>
        /// <param name="initializationArgs">Data that is required to be passed when collecting data</param>
        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();

            // This has to run before ServiceName is read on the next lines, because the getter
            // only returns this stored pair.
            SetServiceName = (string)initializationArgs[0];

            CustomInfo customNvpData = new CustomInfo("ServiceDetails");

            // Creating the controller does not query the service. The first query is DisplayName,
            // which throws InvalidOperationException for an unknown service. In that case the
            // registry and State steps are skipped, and an empty group is still added.
            ServiceController ssk = new ServiceController(ServiceName);
            try
            {
                AddNonEmptyNameValuePair(customNvpData, "DisplayName", ssk.DisplayName);

                GetServiceInfoFromRegistry(customNvpData);

                // State is read last; for example, a started service gives "Running".
                AddNonEmptyNameValuePair(customNvpData, "State", ssk.Status.ToString());
            }
            catch (InvalidOperationException e)
            {
                ReporterTraceSource.Instance.Error(e);
            }

            AddInfo(customNvpData);

            // The controller is closed only after the details group has been attached to the
            // report.
            ssk.Close();
            
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Retrieve service registry information
        /// </summary>
        /// <param name="customInfo">Info class to add the NVP to</param>
        private void GetServiceInfoFromRegistry(CustomInfo customInfo)
        {
            ReporterTraceSource.Instance.Enter(customInfo);

            // Without a target group, nothing is read from the registry.
            if (customInfo == null)
            {
                ReporterTraceSource.Instance.Exit();
                return;
            }

            try
            {
                const string REGISTRY_PATH = @"SYSTEM\CurrentControlSet\Services\";

                // The service name is appended to the path, so "MyService" opens
                // SYSTEM\CurrentControlSet\Services\MyService read-only.
                using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH + ServiceName))
                {
                    // A missing key is recorded as an Error pair. Because no exception is thrown,
                    // CollectData still goes on to add State.
                    if (subKey == null)
                    {
                        customInfo.AddCustomNameValuePair("Error", "The specified service can not be found!");
                        return;
                    }

                    // Service stuff
                    AddNonEmptyNameValuePairFromRegistry(customInfo, "StartName", subKey, "ObjectName");

                    // Start is read as an object and turned into text, then mapped by
                    // ConvertStartMode; for example, 3 becomes "Manual".
                    object tmpObject = subKey.GetValue("Start");
                    if (tmpObject != null)
                    {
                        string startMode = tmpObject.ToString();
                        if (startMode.Length > 0)
                        {
                            AddNonEmptyNameValuePair(customInfo, "StartMode", ConvertStartMode(startMode));
                        }
                    }

                    tmpObject = subKey.GetValue("ImagePath");
                    if (tmpObject != null)
                    {
                        // NOTE: ImagePath can be quoted and may carry arguments after the .exe or .sys file name.
                        string imagePath = tmpObject.ToString();
                        if (imagePath.Length > 0)
                        {
                            // The raw ImagePath, including any quotes and arguments, is kept as
                            // PathName before the file name is extracted.
                            customInfo.AddCustomNameValuePair("PathName", imagePath);

                            // For "\"C:\Program Files\App\svc.exe\" -run", the cut ends just after
                            // ".exe", and trimming then leaves C:\Program Files\App\svc.exe. A
                            // match at index 0 counts as no match.
                            int exeIndex = imagePath.IndexOf(".exe", StringComparison.CurrentCultureIgnoreCase);
                            if (exeIndex <= 0)
                            {
                                // When no .exe is found, driver images ending in .sys are tried
                                // instead.
                                exeIndex = imagePath.IndexOf(".sys", StringComparison.CurrentCultureIgnoreCase);
                            }

                            if (exeIndex > 0)
                            {
                                string cleanedPath = imagePath.Substring(0, exeIndex + 4);
                                cleanedPath = cleanedPath.Trim();
                                // Spaces are trimmed first, then any double or single quotes at
                                // either end.
                                cleanedPath = cleanedPath.Trim(new char[] { '"', '\'' });
                                FileInfo fi = new FileInfo(cleanedPath);

								// A relative path is resolved against the process's current
								// directory. When no file is found, no file details are added and
								// nothing is reported.
								if (fi.Exists)
								{
									customInfo.AddInfo(new FileDetailInfo(cleanedPath));
								}
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is traced and also stored as an Error pair with the full exception
                // text. CollectData then carries on and reads State.
                ReporterTraceSource.Instance.Error(ex);
                customInfo.AddCustomNameValuePair("Error", ex.ToString());
            }

            ReporterTraceSource.Instance.Exit();
        }

        private static void AddNonEmptyNameValuePair(CustomInfo customInfo, string propertyName, string propertyValue)
        {
            ReporterTraceSource.Instance.Enter(customInfo, propertyName, propertyValue);

            // A pair is added only when the group, the name and the value are all non-empty, so an
            // empty display name or state leaves no entry.
            if (customInfo != null && !string.IsNullOrEmpty(propertyName) && !string.IsNullOrEmpty(propertyValue))
            {
                customInfo.AddCustomNameValuePair(propertyName, propertyValue);
            }

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Despite its name, subKeyName is the name of a value under regKey, not a subkey. Null or
        /// empty values are skipped the same way as in AddNonEmptyNameValuePair.
        /// </summary>
        private static void AddNonEmptyNameValuePairFromRegistry(CustomInfo customInfo, string propertyName, RegistryKey regKey, string subKeyName)
        {
            ReporterTraceSource.Instance.Enter(customInfo, propertyName, regKey, subKeyName);

            if (customInfo == null || string.IsNullOrEmpty(propertyName) || regKey == null || string.IsNullOrEmpty(subKeyName))
            {
                ReporterTraceSource.Instance.Exit();
                return;
            }

            object tmpObject = regKey.GetValue(subKeyName);
            if (tmpObject != null)
            {
                string propertyValue = tmpObject.ToString();
                if (propertyValue.Length > 0)
                {
                    customInfo.AddCustomNameValuePair(propertyName, propertyValue);
                }
            }

            ReporterTraceSource.Instance.Exit();
        }

		/// <summary>
        /// Gets the name of the service.
        /// </summary>
        /// <value>The name of the service.</value>
        public string ServiceName
		{
			get
			{
                ReporterTraceSource.Instance.Enter();

                // This reads back the pair stored by SetServiceName during CollectData.
                string returnValue = SelectSingleNameValuePairValue("ServiceName");

                ReporterTraceSource.Instance.Exit(returnValue);
				return returnValue;
			}
		}

        private string SetServiceName
        {
            set
            {
                ReporterTraceSource.Instance.Enter(value);

                AddNameValuePair("ServiceName", value);

                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Convert the numeric value that is returned from the registry into a meaningful text description
        /// </summary>
        /// <param name="startMode">startMode value retrieved from the registry</param>
        /// <returns>resulting start mode string</returns>
        private static string ConvertStartMode(string startMode)
        {
            ReporterTraceSource.Instance.Enter(startMode);

            // The match is on exact text: "2" gives "Auto", and an unlisted value such as "7"
            // gives "Unknown Startup Mode - 7".
            switch (startMode)
            {
                case "0":
                    ReporterTraceSource.Instance.ExitReturn("Boot");
                    return "Boot";
                case "1":
                    ReporterTraceSource.Instance.ExitReturn("System");
                    return "System";
                case "2":
                    ReporterTraceSource.Instance.ExitReturn("Auto");
                    return "Auto";
                case "3":
                    ReporterTraceSource.Instance.ExitReturn("Manual");
                    return "Manual";
                case "4":
                    ReporterTraceSource.Instance.ExitReturn("Disabled");
                    return "Disabled";
            }

            ReporterTraceSource.Instance.ExitReturn("Unknown Startup Mode - " + startMode);
            return "Unknown Startup Mode - " + startMode;
        }
	}
}
