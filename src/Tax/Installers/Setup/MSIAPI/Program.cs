/*
 * Declares fixed string identifiers for two update-downloader commands and four events, named as
 * started and completed pairs for those commands.
 */
using System.Security.Principal;
using System.ServiceProcess;

namespace Intuit.Tax.Installers.Setup.MSIAPI
{
    /// <summary>
    /// Each value is a literal dotted path ending in the constant's own name, so renaming or moving
    /// this class leaves the strings unchanged.
    /// </summary>
    class InstallerUpdateDownloaderCommands
    {
        public const string CheckForUpdates = "Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderCommands.CheckForUpdates";
        public const string DownloadUpdates = "Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderCommands.DownloadUpdates";
    }

    /// <summary>
    /// Event names pair up as started and completed for each command above.
    /// </summary>
    class InstallerUpdateDownloaderEvents
    {
        public const string CheckForUpdatesStartedEvent = "Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderEvents.CheckForUpdatesStartedEvent";
        public const string CheckForUpdatesCompletedEvent = "Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderEvents.CheckForUpdatesCompletedEvent";
        public const string DownloadUpdatesStartedEvent = "Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderEvents.DownloadUpdatesStartedEvent";
        public const string DownloadUpdatesCompletedEvent = "Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderEvents.DownloadUpdatesCompletedEvent";
    }
}
