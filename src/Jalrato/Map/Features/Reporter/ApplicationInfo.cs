using System;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// A concrete class derived from ReportInfo that will hold information related to a software application.
    /// </summary>
    [Serializable]
    public sealed class ApplicationInfo : ReportInfo
    {
        /// <summary>
        /// Initializes a new instance and populate its properties with the concrete properties of the application (if one is configured).
        /// </summary>
        /// <param name="applicationDetailedName">The full name of the application.</param>
        public ApplicationInfo(string applicationDetailedName)
        {
            ReporterTraceSource.Instance.Enter(applicationDetailedName);

            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("applicationDetailedName", applicationDetailedName);
            // This display name is a fixed literal and is not localized.
            InfoDisplayName = "Application Info";
            ApplicationDetailedName = applicationDetailedName;

            // Let the base class finalize the initialization.
            Initialize();

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Initializes a new instance and populate its properties with the concrete properties of the current application (if one is configured).
        /// </summary>
        public ApplicationInfo()
        {
            ReporterTraceSource.Instance.Enter();
        
            InfoDisplayName = "Application Info";
            // Unlike the other constructor, an absent product name is accepted. It is stored as an
            // empty string, so the pair never holds null.
            if (System.Windows.Forms.Application.ProductName != null)
            {
                ApplicationDetailedName = System.Windows.Forms.Application.ProductName;
            }
            else
            {
                ApplicationDetailedName = string.Empty;
            }

            // Let the base class finalize the initialization.
            Initialize();

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Collects data for the derived class.
        /// </summary>
        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();
        
            try
            {
                // Element 0 of the command line is the program path. For example,
                // "C:\Apps\Tool.exe" gives "Tool". Any failure records "Unknown" instead of
                // aborting collection.
                ProcessName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
            }
            catch
            {
                ReporterTraceSource.Instance.Info("Process name unknown");
                ProcessName = "Unknown";

            }

            int threadId;
            try
            {
                // This is the managed id of the thread running this method, not the
                // operating-system thread id.
                threadId = Thread.CurrentThread.ManagedThreadId;
                ThreadId = threadId.ToString(CultureInfo.InvariantCulture);
            }
            catch
            {
                ReporterTraceSource.Instance.Info("ThreadId unknown");
                ThreadId = "Unknown";
            }

            Process theCurrentProcess = null;
            try
            {
                theCurrentProcess = Process.GetCurrentProcess();             
                // InvariantCulture keeps the digits unlocalized; for example, 4312 becomes "4312".
                ProcessId = theCurrentProcess.Id.ToString(CultureInfo.InvariantCulture);
            }
            catch
            {
                ReporterTraceSource.Instance.Info("ProcessId unknown");
                ProcessId = "Unknown";
            }
            
            // Process details are only gathered when GetCurrentProcess succeeded. Unlike the three
            // values above, failures from MainModule or Modules are not caught here and reach the
            // caller.
            if (theCurrentProcess != null)
            {
                // FileVersion is null when the main module has no version resource.
                ApplicationFileVersion = theCurrentProcess.MainModule.FileVersionInfo.FileVersion;

                AddNameValuePair("MachineName", theCurrentProcess.MachineName);
                AddNameValuePair("ModuleName", theCurrentProcess.MainModule.FileName);

                // collect info about the loaded assembly modules
                var modulesInfo = new CustomInfo("Modules");
                // One "Module" entry is added per loaded module, in the order Modules returns
                // them, all nested under a single "Modules" node.
                foreach (ProcessModule loadedModule in theCurrentProcess.Modules)
                {
                    // create a new subInfo object to report loaded module
                    var moduleInfo = new CustomInfo("Module");
                    moduleInfo.AddCustomNameValuePair("Name", loadedModule.FileName);
                    moduleInfo.AddCustomNameValuePair("Version", loadedModule.FileVersionInfo.FileVersion);
                    modulesInfo.AddInfo(moduleInfo);
                }
                AddInfo(modulesInfo);
            }
            ReporterTraceSource.Instance.Exit();
        }
        /// <summary>
        /// The name of the application.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ApplicationDetailedName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                // The value lives in the name-value pair store. XmlIgnore keeps the serializer
                // from writing the property a second time. The private setters mean only this
                // class can change it.
                string returnString = SelectSingleNameValuePairValue("ApplicationDetailedName");
                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
            private set
            {
                ReporterTraceSource.Instance.Enter(value);
                AddNameValuePair("ApplicationDetailedName", value);
                ReporterTraceSource.Instance.Exit();
            }
        }
        /// <summary>
        /// The version of the application file.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ApplicationFileVersion
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                string returnString = SelectSingleNameValuePairValue("ApplicationFileVersion");
                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
            private set
            {
                ReporterTraceSource.Instance.Enter(value);
                AddNameValuePair("ApplicationFileVersion", value);
                ReporterTraceSource.Instance.Exit();
            }
        }
        /// <summary>
        /// Name of the process associated with the application.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ProcessName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                string returnString = SelectSingleNameValuePairValue("ProcessName");
                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
            private set
            {
                ReporterTraceSource.Instance.Enter(value);
                AddNameValuePair("ProcessName", value);
                ReporterTraceSource.Instance.Exit();
            }
        }
        /// <summary>
        /// Id of the thread associated with the application.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ThreadId
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                string returnString = SelectSingleNameValuePairValue("ThreadId");
                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
            private set
            {
                ReporterTraceSource.Instance.Enter(value);
                AddNameValuePair("ThreadId", value);
                ReporterTraceSource.Instance.Exit();
            }
        }
        /// <summary>
        /// Id of the process associated with the application.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ProcessId
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                string returnString = SelectSingleNameValuePairValue("ProcessId");
                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
            private set
            {
                ReporterTraceSource.Instance.Enter(value);
                AddNameValuePair("ProcessId", value);
                ReporterTraceSource.Instance.Exit();
            }
        }
    }
}
