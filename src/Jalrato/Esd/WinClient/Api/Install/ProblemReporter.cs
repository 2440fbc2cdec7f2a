using System.Reflection;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    /// <summary>
    /// Adds the install client's data to problem reports.
    /// </summary>
    public static class ProblemReporter
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Creates an appender that adds the install client's log files to a report.
        /// </summary>
        public static IReportAppender CreateReportAppender()
        {
            return new InstallLogReportAppender();
        }

        private class InstallLogReportAppender : IReportAppender
        {
            public void AppendToReport(Report report)
            {
                sLogger.Info("Adding the install logs in '" + Logger.DefaultLogDirectoryPath + "' to a problem report.");
                // Buffered entries are written out first, so the attached files hold them.
                log4net.LogManager.Flush(5000);
                report.AddAttachments(Logger.DefaultLogDirectoryPath, true);
            }
        }
    }
}
