using System;
using System.Diagnostics;
using System.Drawing;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Shown while a canceled install is rolled back. The bar tagged "RollbackProgress" starts
    /// full and empties as the installed items are removed.
    /// </summary>
    public class MsiInstallRollbackScreen : InstallerScreen, IInstallProcessOwner
    {
        private HBProgressBar m_rollbackProgressBar;

        public MsiInstallRollbackScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            addContentLabel("Canceling the Installation", 82, 38, 16F);
            addContentLabel("Please wait while the items installed so far are removed.", 92, 82, 9.75F);
            m_rollbackProgressBar = new HBProgressBar();
            m_rollbackProgressBar.Location = new Point(92, 120);
            m_rollbackProgressBar.Size = new Size(450, 20);
            m_rollbackProgressBar.Tag = "RollbackProgress";
            Controls.Add(m_rollbackProgressBar);
            m_rollbackProgressBar.BringToFront();
            showControlWithTag(m_buttonAreaBackground, "Back", false);
            showControlWithTag(m_buttonAreaBackground, "Next", false);
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);
        }

        #region IInstallProcessOwner Methods

        public void startInstallProcess()
        {
            Trace.WriteLine("Rollback Screen: Nothing to do");
        }

        public void startUninstallProcess()
        {
            Trace.WriteLine("Rollback Screen: Nothing to do");
        }

        public void cancelInstallProcess()
        {
            Trace.WriteLine("Rollback Screen: Nothing to do");
        }

        public void installProgressChanged(Object obj, MsiProgressChangedEventArgs arg)
        {
            m_rollbackProgressBar.Value = m_rollbackProgressBar.MaxValue - arg.ProgressPercentage;
            m_rollbackProgressBar.Refresh();
        }

        public void installFilesInUseDetected(Object sender, FilesInUseDetectedEventArgs e)
        {
            Trace.WriteLine("Rollback Screen: file is in use by other processes");
        }

        public void installProcessFinished(Object obj, EventArgs args)
        {
            Owner.installProcessFinished(obj, args);
        }

        #endregion
    }
}
