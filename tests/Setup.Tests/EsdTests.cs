using System;
using System.IO;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Map.Features.Reporter;
using Xunit;
using WinApi = Intuit.Jalrato.Esd.WinClient.Api.Install;

namespace Setup.Tests
{
    public class EsdTests
    {
        // The Setup's user-initiated problem report (Alt+A) asks the install client for an
        // appender before it shows the dialog.
        [Fact]
        public void ReportAppenderAttachesTheInstallClientLog()
        {
            ProblemReport report = new ProblemReport(new Exception("failed"), new ProductInfo("Product", "Installer", "2012", "1.0"));

            WinApi.ProblemReporter.CreateReportAppender().AppendToReport(report);

            string log = null;
            for (AttachmentEnumerator e = report.Attachments; e.MoveNext(); )
            {
                if (Path.GetFileName(e.Current.FullName) == "InstallLog.txt")
                {
                    log = e.Current.FullName;
                }
            }
            Assert.NotNull(log);
            using (StreamReader reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Assert.Contains("Adding the install logs", reader.ReadToEnd());
            }
        }

        [Fact]
        public void MsiErrorMessageJoinsTheCallersTextAndTheInstallersWithoutRepeats()
        {
            MsiException ex = new MsiException(1310u, "File install failed");
            ex.InContextErrorMessage = "Error 1310.Error writing to file: a.dll. Verify that you have access to that directory.";

            Assert.Equal("File install failed Microsoft Installer error: 1310, Error writing to file: a.dll.", ex.Message);
        }
    }
}
