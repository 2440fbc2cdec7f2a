/*
 * Chooses which offered update packages to download by comparing each package's Version extension
 * property with the file version of the running assembly. InstallerUpdateDownloader registers an
 * instance with its UpdateRetriever, which passes the offered packages to
 * DetermineApplicableUpdates. In critical mode the handler reports non-required packages back
 * through NonCriticalUpdateAvailable. For each selected package it narrows the download to the
 * installer executable and, when the local copy differs, its config file.
 */
using System;
using Intuit.Jalrato.Esd.WinClient.Api.Install;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Diagnostics;

namespace Intuit.Tax.Installers.Setup
{
    public class CustomApplicabilityHandler : CustomUpdatePackageApplicabilityHandler
    {
        private bool mCritical;
        private InstallerUpdateDownloader mCaller;

        public CustomApplicabilityHandler(InstallerUpdateDownloader caller, bool critical)
        {
            mCaller = caller;
            mCritical = critical;
        }

        private enum VersionComparisonType
        {
            EqualTo,
            GreaterThan
        };

        public override Collection<CustomUpdatePackage> DetermineApplicableUpdates(ReadOnlyCollection<CustomUpdatePackage> customUpdatePackages)
        {
            Collection<CustomUpdatePackage> applicableUpdates = new Collection<CustomUpdatePackage>();

            foreach (CustomUpdatePackage customUpdatePackage in customUpdatePackages)
            {
                // In critical mode the first package whose Importance is not 0 sets the
                // downloader's flag and ends the loop, so no later package is examined; packages
                // selected before it stay in the result. Importances 0, 1, 0 yield at most the
                // first package.
                if (mCritical == true && customUpdatePackage.Importance != 0)  // 0 means required
                {	//If it's supposed to be a critical download and the update package isn't critical, don't add it to the list of files to download
                    //But, set a flag on the calling object that DOES mean that there are non-critical updates available
                    mCaller.NonCriticalUpdateAvailable();
                    break;
                }
                bool selected = false;

                string versionString = customUpdatePackage.ExtensionProperties["Version"];
                // A missing or empty Version stops processing and returns only the packages
                // already selected.
                if (String.IsNullOrEmpty(versionString)) return applicableUpdates;

                string versionComparisonTypeString = customUpdatePackage.ExtensionProperties["VersionComparisonType"];
                if (String.IsNullOrEmpty(versionComparisonTypeString)) return applicableUpdates;

                // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown
                // name. A numeric string such as "5" parses to an undefined value that matches no
                // case, so the package stays unselected.
                VersionComparisonType versionComparisonType = (VersionComparisonType)Enum.Parse(typeof(VersionComparisonType), versionComparisonTypeString);

                switch (versionComparisonType)
                {
                    case VersionComparisonType.EqualTo:
                        if (new Version(versionString) == GetCurrentInstallerVersion())
                        {
                            selected = true;
                        }
                        break;
                    case VersionComparisonType.GreaterThan:
                        if (new Version(versionString) > GetCurrentInstallerVersion())
                        {
                            selected = true;
                        }
                        break;
                }
                if (selected)
                {
                    applicableUpdates.Add(customUpdatePackage);

                    // by default, only require the new exe for download. We don't overwrite the config (and may not even need the new version of the exe)
                    // but this is managed/changed later.
                    customUpdatePackage.UnrequireAllFilesForDownload();
                    // Once every file is unrequired, only the executable is required again, and
                    // only if the package lists it.
                    BasicFileInfo exeFileInfo = customUpdatePackage.GetBasicFileInfo("TurboTax 2009 Installer.exe");
                    if (exeFileInfo != null)
                    {
                        exeFileInfo.RequiredForDownload = true;
                    }

                    BasicFileInfo configFileInfo = customUpdatePackage.GetBasicFileInfo("TurboTax 2009 Installer.exe.config");
                    // The config file is required only when the package lists it and
                    // IsDifferentThanFile reports a difference from the local file of that name.
                    if (configFileInfo != null && configFileInfo.IsDifferentThanFile("TurboTax 2009 Installer.exe.config"))
                    {
                        configFileInfo.RequiredForDownload = true;
                    }
                }
            }

            return applicableUpdates;
        }

        /// <summary>
        /// Reads the file version of the assembly that contains this code, or returns null when the
        /// file has no version resource.
        /// </summary>
        internal static Version GetCurrentInstallerVersion()
        {
            string exePath = Assembly.GetExecutingAssembly().Location;
            System.Diagnostics.FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(exePath);
            if (fileVersionInfo.FileVersion == null)
            {
                return null;
            }
            return new Version(fileVersionInfo.FileVersion);
        }
    }
}
