namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{
    /// <summary>
    /// The level switches of an Esd log (EsdLog, EsdLog4NetLog).
    /// </summary>
    public interface ILog
    {
        bool IsInfoEnabled { get; }

        bool IsDebugEnabled { get; }

        bool IsTraceEnabled { get; }
    }
}
