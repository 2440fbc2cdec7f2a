namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// What the problem-report dialog does: send at once, or check for a known solution first.
    /// </summary>
    public enum ProblemReportOperation
    {
        Send,
        CheckForSolutionAndSend
    }
}
