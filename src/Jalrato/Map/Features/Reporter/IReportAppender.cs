namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Adds its own content to a report (an exception in the reported chain, or a caller).
    /// </summary>
    public interface IReportAppender
    {
        void AppendToReport(Report report);
    }
}
