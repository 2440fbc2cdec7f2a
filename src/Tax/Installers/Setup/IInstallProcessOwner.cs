using System;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Takes part in an install or uninstall session: starts, cancels, follows and ends it.
    /// </summary>
    public interface IInstallProcessOwner
    {
        void startInstallProcess();
        void startUninstallProcess();
        void cancelInstallProcess();
        void installProgressChanged(object obj, MsiProgressChangedEventArgs arg);
        void installFilesInUseDetected(object sender, FilesInUseDetectedEventArgs e);
        void installProcessFinished(object obj, EventArgs args);
    }
}
