namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// An exception that gives its own error code and product fields instead of a hashed code.
    /// </summary>
    public interface IReportErrorOverride
    {
        int ErrorCode { get; set; }
        bool Handled { get; set; }
        string ProductName { get; set; }
        string SubProductName { get; set; }
        string Version { get; set; }
        string Release { get; set; }
    }
}
