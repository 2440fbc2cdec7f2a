using System;
using System.Threading;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Joins a problem-report view to a sender: shows the view for one operation and runs the
    /// sender's check and send on a worker thread, reporting their progress to the view.
    /// </summary>
    public class ProblemReportController
    {
        private IReportView mView;
        private Report mReport;
        private ReportSender mSender;
        private Thread mWorker;
        private ReportSolution mSolution;

        public ProblemReportController(IReportView view, Report report, ReportSender sender)
        {
            ErrorUtilities.ValidateArgumentsNotNull("view", view);
            ErrorUtilities.ValidateArgumentsNotNull("report", report);
            ErrorUtilities.ValidateArgumentsNotNull("sender", sender);
            ReporterTraceSource.Instance.Enter(view, report, sender);
            mView = view;
            mReport = report;
            mSender = sender;
            ReporterTraceSource.Instance.Exit();
        }

        #region Unhandled exception handlers

        /// <summary>
        /// True once unhandled-exception handlers (which take minidumps) are installed. This
        /// controller installs none, so errors are reported as managed and without a dump.
        /// </summary>
        public static bool UnhandledExceptionHandlersInstalledIndicator
        {
            get { return false; }
        }

        public static ErrorType GetErrorType(Exception exception)
        {
            return ErrorType.ManagedException;
        }

        public static bool GetUnhandledExceptionInfo(Exception exception, out string code, out string description, out string address)
        {
            code = description = address = null;
            return false;
        }

        public static string GetMiniDumpFullName(Exception exception)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Shows the view for the operation: for CheckForSolutionAndSend the check dialog first,
        /// opening a found solution and going on to the report dialog when the solution asks for
        /// more diagnostics or none was found.
        /// </summary>
        public DialogResult ShowModal(ProblemReportOperation operation)
        {
            ReporterTraceSource.Instance.Enter(operation);
            mView.SendClicked += View_SendClicked;
            mView.CancelClicked += View_CancelClicked;
            mView.CheckForSolution += View_CheckForSolution;
            try
            {
                bool solutionExists = false;
                if (operation == ProblemReportOperation.CheckForSolutionAndSend)
                {
                    mSolution = null;
                    DialogResult checkResult = mView.DoCheckForSolution(mReport);
                    if (checkResult == DialogResult.Abort)
                    {
                        WaitForWorker();
                        mSender.OnHandleCheckForSolutionFailure();
                        ReporterTraceSource.Instance.ExitReturn(checkResult);
                        return checkResult;
                    }
                    if (checkResult != DialogResult.OK)
                    {
                        ReporterTraceSource.Instance.ExitReturn(checkResult);
                        return checkResult;
                    }
                    WaitForWorker();
                    if (mSolution != null && mSolution.SolutionExists)
                    {
                        solutionExists = true;
                        OpenSolution(mSolution.SolutionURI);
                        if (!mSolution.MoreDiagnostics)
                        {
                            ReporterTraceSource.Instance.ExitReturn(checkResult);
                            return checkResult;
                        }
                    }
                }

                DialogResult result = mView.ShowModal(mReport, solutionExists);
                WaitForWorker();
                ReporterTraceSource.Instance.ExitReturn(result);
                return result;
            }
            finally
            {
                mView.SendClicked -= View_SendClicked;
                mView.CancelClicked -= View_CancelClicked;
                mView.CheckForSolution -= View_CheckForSolution;
            }
        }

        private void View_SendClicked(object sender, SendEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            StartWorker(delegate
            {
                bool cancelled;
                mSender.SendCallback += e.StatusCallback;
                try
                {
                    mSender.Send(mReport, out cancelled);
                }
                finally
                {
                    mSender.SendCallback -= e.StatusCallback;
                }
            });
            ReporterTraceSource.Instance.Exit();
        }

        private void View_CheckForSolution(object sender, CheckEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            StartWorker(delegate
            {
                bool cancelled;
                mSender.CheckCallback += e.StatusCallback;
                try
                {
                    mSolution = mSender.CheckForSolution(mReport, out cancelled);
                }
                finally
                {
                    mSender.CheckCallback -= e.StatusCallback;
                }
            });
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Cancel waits for the worker to reach a checkpoint, and the worker may be waiting on
        /// the UI thread, so it is called from the thread pool.
        /// </summary>
        private void View_CancelClicked(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if (mWorker != null && mWorker.IsAlive)
            {
                ThreadPool.QueueUserWorkItem(delegate { mSender.Cancel(); });
            }
            ReporterTraceSource.Instance.Exit();
        }

        private void StartWorker(ThreadStart work)
        {
            mWorker = new Thread(delegate()
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    // The sender has already reported the error to the view through its status.
                    ReporterTraceSource.Instance.Error(ex);
                }
            });
            mWorker.IsBackground = true;
            mWorker.Start();
        }

        /// <summary>
        /// Waits for the worker while still handling the calls it marshals to this thread.
        /// </summary>
        private void WaitForWorker()
        {
            if (mWorker != null)
            {
                while (!mWorker.Join(50))
                {
                    Application.DoEvents();
                }
                mWorker = null;
            }
        }

        private static void OpenSolution(Uri solutionUri)
        {
            try
            {
                BrowserUtilities.OpenUrlInDefaultViewer(solutionUri);
            }
            catch (Exception ex)
            {
                ReporterTraceSource.Instance.Error(ex);
            }
        }
    }
}
