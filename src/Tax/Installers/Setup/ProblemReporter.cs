/*
 * Builds a problem report for a failed installer run and shows a modal dialog for sending it. Each
 * constructor wraps the caught exception, with an optional error code, in a ProblemReport tagged
 * with the running executable's version, then calls PrepReport. PrepReport attaches the installer
 * log folder and any .NET Framework 4 setup logs, sets up the sender's fields and the view
 * settings, and wires the view, report and sender into one controller. Callers can then add more
 * details through the Add methods and open the dialog with one of the Show methods or
 * UserInitiatedReport.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Intuit.Windows.Diagnostics;
using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.Reporter.UI.Winforms;
using WinApi = Intuit.Jalrato.Esd.WinClient.Api.Install;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Holds one report together with the sender and view built for it; the controller links all
    /// three once PrepReport succeeds.
    /// </summary>
    class ProblemReporter
    {
        ProductInfo productInfo;
        IWinFormReportViewConfig prViewConfiguration;

        QuickBaseReportSender reportQBSender;
        ProblemReport report;

        /// <summary>
        /// Static, so the flag is shared by every instance and can be read through ErrorHandled
        /// without holding a reporter.
        /// </summary>
        private static bool errorHandled;

        ProblemReportView prView;
        ProblemReportController reportController;

        ~ProblemReporter()
        {
        }
        
        private IInstallerDataDictionary owner;

        public ProblemReporter(Exception caughtException, IInstallerDataDictionary dataOwner)
        {
            // Set before anything else, so the flag reads true even if building the report later
            // throws.
            errorHandled = true;

            owner = dataOwner;

            productInfo = new ProductInfo("TurboTax", 
                "Installer", "2012",  GetCurrentVersion().ToString());
            // The report must exist before PrepReport runs, since PrepReport reads its ErrorCode
            // and ApplicationInfo.
            report = new ProblemReport(caughtException, productInfo);
            PrepReport();
        }

        public ProblemReporter(int errorCode, Exception caughtException, IInstallerDataDictionary dataOwner)
        {
            errorHandled = true;

            owner = dataOwner;

            productInfo = new ProductInfo("TurboTax", 
                "Installer", "2012", GetCurrentVersion().ToString());
            report = new ProblemReport(errorCode, caughtException, productInfo);
            PrepReport();
        }

        private void PrepReport()
        {
            owner.getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS");

            // The log folder sits under the common application data path, with the year code
            // formatted into the path.
            report.AddAttachments(ApplicationUtils.getCommonApplicationDataPath() + String.Format("\\Intuit\\TurboTax\\MSI\\{0}\\Logs", "TY12"), true);

            // Add .NET 4 logging information
            try
            {
                // Searches only the temp folder itself, not its subfolders, for files whose names
                // match the .NET 4 setup log pattern.
                string[] dotNet4LogFiles = Directory.GetFiles(Path.GetTempPath(), "Microsoft .NET Framework 4*Setup*", 
                                                                SearchOption.TopDirectoryOnly);
                foreach (string filePath in dotNet4LogFiles)
                {
                    report.AddAttachment(filePath);
                }
            }
            catch (Exception e)
            {
                // Any failure here is logged and swallowed, so missing or unreadable setup logs
                // never stop the report from being built.
                ApplicationUtils.WriteLiteLog("Exception adding .NET 4 Logging Information PrepReport: " + e.Message + ":"
                    + (e.InnerException != null ? e.InnerException.Message : ""));
            }

            report.AddInfo(new InstalledProductsInfo(true));

            reportQBSender = new QuickBaseReportSender();
            reportQBSender.CollectMetrics = true;
            reportQBSender.ReportFileFieldName = "Report";
            reportQBSender.ReportFileName = "Report.zip";
            reportQBSender.QuickBaseTicket = "QUICKBASE_TICKET_PLACEHOLDER";
            reportQBSender.ApplicationId = "QUICKBASE_APP_ID_PLACEHOLDER";
            // Error_Code takes the report's code as it stands now; SetErrorCode adds the same
            // field later with a new value.
            reportQBSender.AddReportField("Error_Code", report.ErrorCode.ToString());
            reportQBSender.AddReportField("Category", "Installer");
            reportQBSender.AddReportField("Computer_Name", System.Environment.MachineName);
            reportQBSender.AddReportField("Process_Name", report.ApplicationInfo.ProcessName);

            prViewConfiguration = new WinFormReportViewConfig();
            prViewConfiguration.Title = "TurboTax 2012";
            prViewConfiguration.AppShortName = "TurboTax Installer";
            prViewConfiguration.CanCollectUserInfoWhenSolutionNotFound = true;
            prViewConfiguration.CanCollectUserInfoWhenSolutionFound = true;
            prViewConfiguration.DefaultSelectionWhenSolutionNotFound = DefaultReportingBehavior.SendWithUserInfo;
            try
            {
                // If the view cannot be created, PrepReport returns early and reportController
                // stays unassigned. The Show methods and UserInitiatedReport depend on it being
                // set.
                prView = new ProblemReportView(prViewConfiguration);
            }
            catch (Exception exP)
            {
                ApplicationUtils.WriteLiteLog("Exception creating ProblemReportView: " + exP.Message + ":" + (exP.InnerException != null ? exP.InnerException.Message : ""));
                return;
            }

            // These fields get references to the dialog's input elements rather than fixed
            // strings, so the values come from what the user enters.
            reportQBSender.AddReportField("Email_Address", prView.EmailElementReference);
            reportQBSender.AddReportField("Description", prView.ProblemDescriptionElementReference);

            reportController = new ProblemReportController(prView, report, reportQBSender);
        }

        public static bool ErrorHandled
        {
            set { errorHandled = value; }
            get { return errorHandled; }
        }

        private Version GetCurrentVersion()
        {
            // Uses the process's entry assembly, so the version belongs to the running executable
            // rather than to this class's own assembly.
            return Assembly.GetEntryAssembly().GetName().Version;
        }

        /// <summary>
        /// Fills the report through the client API's appender, then changes the view settings so
        /// that no "do not send" choice is offered. It opens the dialog in plain Send mode, without
        /// checking for a solution.
        /// </summary>
        public void UserInitiatedReport()
        {
            IReportAppender appender = WinApi.ProblemReporter.CreateReportAppender();
            appender.AppendToReport(report);

            prViewConfiguration.IntroductionWhenSolutionNotFound = "Help Us Investigate TurboTax";
            prViewConfiguration.DetailLineWhenSolutionNotFound = "";
            prViewConfiguration.ShowDoNotSendWhenSolutionNotFound = false;
            reportController.ShowModal(ProblemReportOperation.Send);
        }

        public void ShowDialogCheckForSolution()
        {
            // Asks the controller to look for a known solution first and then offer to send the
            // report.
            reportController.ShowModal(ProblemReportOperation.CheckForSolutionAndSend);
        }

        public void ShowDialogSend()
        {
            reportController.ShowModal(ProblemReportOperation.Send);
        }

        public void SetErrorCode(int errCode)
        {
            // Adds the Error_Code field again. The report's own ErrorCode, set in the constructor,
            // is not changed.
            reportQBSender.AddReportField("Error_Code", errCode.ToString());        
        }

        public void SetMessage(string msg)
        {
            reportQBSender.AddReportField("Message",msg);
        }

        /// <summary>
        /// Each Add method wraps its argument in a detail object and appends it to the report's
        /// info.
        /// </summary>
        public void AddDirectoryInfo(string dirPath)
        {
            report.AddInfo(new DirectoryDetailInfo(dirPath));   
        }

        public void AddFileInfo(string filePath)
        {
            report.AddInfo(new FileDetailInfo(filePath));
        }

        public void AddApplicationInfo(string appName)
        {
            report.AddInfo(new ApplicationInfo(appName));        
        }

        public void AddAssemblyInfo(string assemblyName)
        {
            report.AddInfo(new AssemblyDetailInfo(assemblyName));        
        }

        public void AddExceptionInfo(Exception caughtException)
        {
            report.AddInfo(new ErrorInfo(caughtException));        
        }

        public void AddRegistryInfo(RootKey root, string relativePath)
        {
            report.AddInfo(new RegistryContentsInfo(root,relativePath));
        }

        public void AddServiceInfo(string serviceName)
        {
            report.AddInfo(new ServiceInfo(serviceName));
        }

        public void AddSystemInfo()
        {
            report.AddInfo(new SystemInfo());
        }

    }
}
