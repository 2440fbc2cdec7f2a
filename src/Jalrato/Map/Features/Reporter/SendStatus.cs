namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The stage a send has reached.
    /// </summary>
    public enum SendStatus
    {
        Initializing,
        Connecting,
        Sending,
        Finished,
        Canceled,
        Error
    }
}
