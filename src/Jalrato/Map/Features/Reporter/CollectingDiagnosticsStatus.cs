namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The stage a diagnostics collection has reached.
    /// </summary>
    public enum CollectingDiagnosticsStatus
    {
        Collecting,
        Finished,
        Canceled,
        Error
    }
}
