namespace Intuit.Jalrato.Map.Core.Tracing
{
    /// <summary>
    /// Parts of a LogEntry that RollingLogFile writes to a log line.
    /// </summary>
    public enum TraceElement
    {
        AppDomainName,
        ClassName,
        DateTime,
        EventId,
        EventType,
        Message,
        MethodName,
        ProcessId,
        ThreadId,
        TraceSourceName
    }
}
