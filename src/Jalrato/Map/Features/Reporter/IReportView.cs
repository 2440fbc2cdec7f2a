/*
 * The controller subscribes to SendClicked, CancelClicked and CheckForSolution only for the span
 * of one ShowModal call, and it answers them by starting or cancelling a worker thread. From
 * DoCheckForSolution, OK lets it go on to ShowModal and Abort marks a failed check.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The problem-report dialog as the controller drives it.
    /// </summary>
    public interface IReportView
    {
        UIElementReference EmailElementReference { get; }
        UIElementReference ProblemDescriptionElementReference { get; }

        event EventHandler<SendEventArgs> SendClicked;
        event EventHandler CancelClicked;
        event EventHandler CollectingDiagnosticsCanceled;
        event EventHandler<CheckEventArgs> CheckForSolution;
        event EventHandler<CollectingDiagnosticsEventArgs> CollectDiagnostics;

        DialogResult ShowModal(Report report, bool solutionExists);
        DialogResult DoCheckForSolution(Report report);
        void ResetReport(Report report);
        void AbortCollectDiagnosticsThread();
    }
}
