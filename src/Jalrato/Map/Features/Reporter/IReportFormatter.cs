namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Packs a report into the bytes a sender transmits.
    /// </summary>
    public interface IReportFormatter
    {
        byte[] GetPackagedContent(Report report);
    }
}
