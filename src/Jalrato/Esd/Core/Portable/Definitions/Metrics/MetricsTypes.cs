using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    /// <summary>
    /// Names the package a metrics event refers to.
    /// </summary>
    [Serializable]
    public class PackageIdentifier
    {
    }

    /// <summary>
    /// Marks download failure events: a failure about one package.
    /// </summary>
    public interface IDownloadFailureEvent : IFailureEvent, IPackageEvent
    {
    }

    /// <summary>
    /// Reported under the event name "CheckForUpdatesFailureEvent".
    /// </summary>
    [Serializable]
    public class CheckForUpdatesFailureEvent : ApplicationEvent, IFailureEvent
    {
        public ErrorResult ErrorResult { get; set; }

        protected override string EventName
        {
            get { return "CheckForUpdatesFailureEvent"; }
        }
    }

    /// <summary>
    /// Reported under the event name "DownloadPackageSuccessEvent".
    /// </summary>
    [Serializable]
    public class DownloadPackageSuccessEvent : ApplicationEvent, IPackageEvent
    {
        public PackageIdentifier PackageIdentifier { get; set; }

        protected override string EventName
        {
            get { return "DownloadPackageSuccessEvent"; }
        }
    }

    /// <summary>
    /// The operating system part of the computer information.
    /// </summary>
    [Serializable]
    public class OSInfo
    {
    }

    /// <summary>
    /// The client settings part of the client information.
    /// </summary>
    [Serializable]
    public class Settings
    {
    }
}
