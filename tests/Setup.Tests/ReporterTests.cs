using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using Intuit.Jalrato.Map.Features.QuickBaseApi;
using Intuit.Jalrato.Map.Features.Reporter;
using Xunit;

namespace Setup.Tests
{
    /// <summary>
    /// Starts the QuickBase stand-in (stubs/quickbase) and points the client at it.
    /// </summary>
    public sealed class QuickBaseServer : IDisposable
    {
        public const string AppId = "QUICKBASE_APP_ID_PLACEHOLDER", Ticket = "QUICKBASE_TICKET_PLACEHOLDER";
        public const string ReportsTable = "bqreports01", SolutionsTable = "bqsolutions01";
        private readonly Process mServer;
        public readonly string Url;

        public QuickBaseServer()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs/quickbase")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            dir = Path.Combine(dir, "stubs/quickbase");
            mServer = Process.Start(new ProcessStartInfo("python3", "quickbase_server.py seed.json 0")
            {
                WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true
            });
            Url = "http://127.0.0.1:" + mServer.StandardOutput.ReadLine().Split(' ')[1] + "/";
            Environment.SetEnvironmentVariable(QuickBaseClient.BaseAddressVariable, Url);
        }

        /// <summary>The records of a table whose field has the value, keyed by label.</summary>
        public SortedList[] Query(string table, int fid, string value)
        {
            SortedList[] records;
            SortedList meta;
            new QuickBaseClient(Ticket).DoQuery(table, "{'" + fid + "'.EX.'" + value + "'}", out records, out meta);
            return records;
        }

        public void Dispose()
        {
            mServer.Kill();
        }
    }

    public class ReporterTests : IClassFixture<QuickBaseServer>
    {
        private readonly QuickBaseServer mServer;

        public ReporterTests(QuickBaseServer server)
        {
            mServer = server;
        }

        internal static Exception Thrown(Exception e)
        {
            try { throw e; } catch (Exception caught) { return caught; }
        }

        /// <summary>The sender as Setup's ProblemReporter configures it.</summary>
        internal static QuickBaseReportSender SetupSender(ProblemReport report)
        {
            QuickBaseReportSender sender = new QuickBaseReportSender();
            sender.CollectMetrics = true;
            sender.ReportFileFieldName = "Report";
            sender.ReportFileName = "Report.zip";
            sender.QuickBaseTicket = QuickBaseServer.Ticket;
            sender.ApplicationId = QuickBaseServer.AppId;
            sender.AddReportField("Error_Code", report.ErrorCode.ToString());
            sender.AddReportField("Category", "Installer");
            sender.AddReportField("Process_Name", report.ApplicationInfo.ProcessName);
            return sender;
        }

        private static ZipArchive Zip(byte[] contents)
        {
            return new ZipArchive(new MemoryStream(contents));
        }

        [Fact]
        public void ReportFromExceptionHoldsErrorProductAttachmentsAndPacksIntoZip()
        {
            string logs = Path.Combine(Path.GetTempPath(), "reporter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(logs, "sub"));
            File.WriteAllText(Path.Combine(logs, "setup.log"), "log one");
            File.WriteAllText(Path.Combine(logs, "sub", "msi.log"), "log two");
            Exception error = Thrown(new InvalidOperationException("install failed"));

            ProblemReport report = new ProblemReport(error, new ProductInfo("Product", "Installer", "2012", "1.2.3.4"));
            report.AddAttachments(logs, true);

            Assert.Equal(ProblemReport.GetErrorCode(error), report.ErrorCode);
            Assert.Equal((long)ErrorCodeMask.MANAGEDMASK, report.ErrorCode & (long)ErrorCodeMask.MANAGEDMASK);
            Assert.Equal("1.2.3.4", report.ProductInfo.ProductVersion);
            ZipArchive zip = Zip(new StandardReportFormatter().GetPackagedContent(report));
            string xml = new StreamReader(zip.GetEntry("Report.xml").Open()).ReadToEnd();
            Assert.Contains("<ProductVersion>1.2.3.4</ProductVersion>", xml);
            Assert.Contains("install failed", xml);
            Assert.Contains("<ErrorCode>" + report.ErrorCode + "</ErrorCode>", xml);
            Assert.Equal(new[] { "log one", "log two" }, zip.Entries.Where(e => e.Name.EndsWith(".log"))
                .Select(e => new StreamReader(e.Open()).ReadToEnd()).OrderBy(s => s));

            Assert.Equal(1603, new ProblemReport(1603, new ProductInfo()).ErrorCode);
        }

        [Fact]
        public void SendStoresTheRecordWithCustomFieldsAndTheReportZip()
        {
            string product = "S" + Guid.NewGuid().ToString("N");
            ProblemReport report = new ProblemReport(Thrown(new IOException("disk full")), new ProductInfo(product, "Installer", "2012", "1.0"));
            CustomInfo user = new CustomInfo("UserDetailsInfo");
            user.AddCustomNameValuePair("Email", "user@example.com");
            report.AddInfo(user);
            QuickBaseReportSender sender = SetupSender(report);
            sender.AddReportField("Email_Address", new UIElementReference("UserDetailsInfo", "Email"));
            List<SendStatus> statuses = new List<SendStatus>();
            sender.SendCallback += (s, e) => statuses.Add(e.Status);

            bool cancelled;
            sender.Send(report, out cancelled);

            Assert.False(cancelled);
            Assert.Equal(SendStatus.Finished, statuses.Last());
            SortedList record = mServer.Query(QuickBaseServer.ReportsTable, 8, product).Single();
            Assert.Equal(report.ErrorCode.ToString(), record["Error Code"]);
            Assert.Equal("disk full", record["Error Message"]);
            Assert.Equal("Installer", record["Category"]);
            Assert.Equal("user@example.com", record["Email Address"]);
            Assert.Equal("Report.zip", record["Report"]);
            int rid = sender.RecordId.Value;
            byte[] zip = new WebClient().DownloadData(mServer.Url + "up/" + QuickBaseServer.ReportsTable + "/a/r" + rid + "/e19/v0");
            Assert.NotNull(Zip(zip).GetEntry("Report.xml"));
        }

        private ReportSolution Check(string product, params string[][] solutions)
        {
            QuickBaseClient client = new QuickBaseClient(QuickBaseServer.Ticket);
            foreach (string[] s in solutions)
            {
                SortedList fields = new SortedList { { "Error_Code", s[0] }, { "Default_Solution", s[1] }, { "Product_Name", product },
                    { "Version", "1.0" }, { "Sub_Product_Name", s[2] }, { "Release", s[3] }, { "Collect_More_Diagnostics", s[4] }, { "Solution_URI", s[5] } };
                client.AddRecord(QuickBaseServer.SolutionsTable, fields);
            }
            ProblemReport report = new ProblemReport(1603, new ProductInfo(product, "Installer", "2012", "1.0"));
            bool cancelled;
            ReportSolution solution = SetupSender(report).CheckForSolution(report, out cancelled);
            return solution;
        }

        [Fact]
        public void CheckForSolutionRanksTheMatchesOfTheErrorCodeAndTheDefaults()
        {
            string product = "P" + Guid.NewGuid().ToString("N");
            ReportSolution none = Check(product);
            Assert.False(none.SolutionExists);
            Assert.True(none.MoreDiagnostics);

            // A default for the product ranks below any error-code match; the closest match wins.
            ReportSolution best = Check(product,
                new[] { "0", "1", "Installer", "2012", "0", "http://solutions.example/default" },
                new[] { "1603", "0", "", "", "1", "http://solutions.example/generic" },
                new[] { "1603", "0", "Installer", "", "0", "http://solutions.example/installer" },
                new[] { "1603", "0", "Other", "2012", "0", "http://solutions.example/other" },
                new[] { "1", "0", "Installer", "2012", "0", "http://solutions.example/othercode" });
            Assert.Equal("http://solutions.example/installer", best.SolutionURI.AbsoluteUri);
            Assert.True(best.SolutionExists);
            Assert.False(best.IsDefaultSolution);
            Assert.False(best.MoreDiagnostics);

            ReportSolution exact = Check(product, new[] { "1603", "0", "Installer", "2012", "1", "http://solutions.example/exact" });
            Assert.Equal("http://solutions.example/exact", exact.SolutionURI.AbsoluteUri);
            Assert.True(exact.MoreDiagnostics);

            ReportSolution fallback = Check("D" + product, new[] { "0", "1", "", "", "0", "http://solutions.example/fallback" });
            Assert.True(fallback.IsDefaultSolution);
            Assert.Single(mServer.Query(QuickBaseServer.ReportsTable, 8, "D" + product));
        }

        private class OverrideException : Exception, IReportErrorOverride
        {
            public OverrideException(int code, bool handled, Exception inner) : base("override", inner)
            {
                ErrorCode = code;
                Handled = handled;
                Release = "Y" + code;
            }
            public int ErrorCode { get; set; }
            public bool Handled { get; set; }
            public string ProductName { get; set; }
            public string SubProductName { get; set; }
            public string Version { get; set; }
            public string Release { get; set; }
        }

        [Fact]
        public void ErrorCodeComesFromTheOverridesInTheChainOrFromTheInnermostHash()
        {
            Exception inner = Thrown(new ArgumentException("inner"));
            ProductInfo product = new ProductInfo("Product", "Installer", "2012", "1.0");
            Assert.Equal(20, new ProblemReport(new Exception("outer", new OverrideException(10, false, new OverrideException(20, false, inner))), product).ErrorCode);
            Assert.Equal("Y20", product.ProductRelease);
            Assert.Equal(10, new ProblemReport(new OverrideException(10, true, new OverrideException(20, false, inner)), product).ErrorCode);
            Assert.Equal("Y10", product.ProductRelease);

            long hashed = new ProblemReport(new OverrideException(0, false, inner), product).ErrorCode;
            Assert.Equal(ErrorCodeHash.GenerateHashCode(inner, ErrorCodeMask.MANAGEDMASK), hashed);
            Assert.NotEqual(hashed, ErrorCodeHash.GenerateHashCode(Thrown(new ArgumentException("other")), ErrorCodeMask.MANAGEDMASK));
        }

        [Fact]
        public void CancelWaitsUntilTheSendStopsAtItsNextCheckpoint()
        {
            string product = "C" + Guid.NewGuid().ToString("N");
            ProblemReport report = new ProblemReport(1603, new ProductInfo(product, "Installer", "2012", "1.0"));
            QuickBaseReportSender sender = SetupSender(report);
            Stopwatch cancelTime = new Stopwatch();
            bool cancelResult = false;
            Thread canceller = null;
            List<SendStatus> statuses = new List<SendStatus>();
            sender.SendCallback += (s, e) =>
            {
                statuses.Add(e.Status);
                if (canceller == null)
                {
                    canceller = new Thread(() => { cancelTime.Start(); cancelResult = sender.Cancel(); cancelTime.Stop(); });
                    canceller.Start();
                    Thread.Sleep(500);
                }
            };

            bool cancelled;
            sender.Send(report, out cancelled);
            canceller.Join();

            Assert.True(cancelled);
            Assert.True(cancelResult);
            Assert.True(cancelTime.ElapsedMilliseconds >= 300, "Cancel returned before the send stopped");
            Assert.Equal(new[] { SendStatus.Initializing, SendStatus.Canceled }, statuses.ToArray());
            Assert.Empty(mServer.Query(QuickBaseServer.ReportsTable, 8, product));
        }
    }
}
