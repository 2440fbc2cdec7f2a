using System;
using System.Threading;
using Intuit.Jalrato.Map.Core.ExceptionHandling;
using System.IO;
using System.Globalization;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Defines an implementation of the <c>ReportSender</c> to direct the report to a zip file.
    /// </summary>
    public class FileReportSender : ReportSender
    {
        private string mDirectory;
        /// <summary>
        /// The default name; the FileName setter rejects null or empty, so a file name is always
        /// present.
        /// </summary>
        private string mFileName = "Report.zip";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="directory">The directory to store the zip file.</param>
        public FileReportSender( DirectoryInfo directory )
        {
            ReporterTraceSource.Instance.Enter( directory );
            ErrorUtilities.ValidateArgumentsNotNull( "directory", directory );
            // Only the full path string is kept, so later changes through DirectoryName replace it
            // without checking that it exists.
            mDirectory = directory.FullName;
            ReporterTraceSource.Instance.Exit();
        }

        #region Public properties
        /// <summary>
        /// The name of the zip file. By default this is set to <c>Report.zip</c>.
        /// </summary>
        public string FileName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn( mFileName );
                return (mFileName);
            }
            set
            {
                ReporterTraceSource.Instance.Enter( value );
                ErrorUtilities.ValidateArgumentsNotEmptyOrNull( "value", value );
                mFileName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// The directory to create the zip file in.
        /// </summary>
        public string DirectoryName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn( mDirectory );
                return (mDirectory);
            }
            set
            {
                ReporterTraceSource.Instance.Enter( value );
                ErrorUtilities.ValidateArgumentsNotEmptyOrNull( "value", value );
                mDirectory = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Returns the full path of the zip file.
        /// </summary>
        public string FullPath
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                // If FileName is rooted, Path.Combine returns it and ignores DirectoryName.
                // Example: "C:\Temp" with "Report.zip" gives "C:\Temp\Report.zip".
                string fullPath = Path.Combine( DirectoryName, FileName );
                ReporterTraceSource.Instance.ExitReturn( fullPath );
                return (fullPath);
            }
        }
        #endregion

        /// <summary>
        /// Performs the actual sending of the report.
        /// </summary>
        /// <param name="contents">The file contents to send.</param>
        protected override void DoSend( byte[] contents )
        {
            ReporterTraceSource.Instance.Enter();
            // A cancel checkpoint at 60, between the base class's 40 before DoSend and 100 after
            // it.
            OnStatusUpdated( ResourceStrings.FileReportSender_SavingReport, SendStatus.Sending, 60 );

            if( !Directory.Exists( DirectoryName ) )
            {
                // Also creates any missing parent directories.
                Directory.CreateDirectory( DirectoryName );
            }

            // FileMode.Create truncates an existing file, so each send overwrites the previous
            // report with the same path.
            using (FileStream fileStream = new FileStream(FullPath, FileMode.Create, FileAccess.Write))
            {
                using( BinaryWriter writer = new BinaryWriter( fileStream ) )
                {
                    writer.Write( contents );
                    writer.Close();
                    fileStream.Close();
                }
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Performs the actual check for report solution.
        /// </summary>
        /// <param name="contents">The file contents to send.</param>
        protected override ReportSolution DoCheckForSolution( byte[] contents )
        {
            ReporterTraceSource.Instance.Enter();
            // These pauses block the calling thread. A cancel is noticed only at the progress call
            // after each pause, so up to about a second later.
            Thread.Sleep( 1000 );
            OnCheckStatusUpdated( ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Connecting, 30 );
            Thread.Sleep( 1000 );
            OnCheckStatusUpdated( ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Checking, 70 );
            ReportSolution returnValue = new ReportSolution();
            returnValue.MoreDiagnostics = true;
            returnValue.SolutionExists = true;
            returnValue.SolutionURI = new Uri( "http://www.vendor.example" );
            ReporterTraceSource.Instance.ExitReturn( returnValue );
            return (returnValue);
        }

        /// <summary>
        /// The response to give the user about where the report is saved.
        /// </summary>
        protected override string Response
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                // The resource string's {0} receives the full path and is formatted for the
                // current UI culture.
                string response = string.Format( CultureInfo.CurrentUICulture,
                    ResourceStrings.FileReportSender_Response, FullPath );
                ReporterTraceSource.Instance.ExitReturn( response );
                return (response);
            }
        }
    }
}
