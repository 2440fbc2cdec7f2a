namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The stage a check for a solution has reached.
    /// </summary>
    public enum CheckStatus
    {
        Initializing,
        Connecting,
        Checking,
        Finished,
        Canceled,
        Error
    }
}
