namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{
    /// <summary>
    /// The level of an Esd log entry.
    /// </summary>
    public enum EsdLogEntryType
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
