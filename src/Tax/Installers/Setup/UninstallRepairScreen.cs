using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// First screen when the program is installed: Repair goes on to the repair screens; Remove
    /// uninstalls it here, showing the progress in the bar tagged "RollbackProgress"; a full bar
    /// goes on to the next screen, the uninstall-complete one.
    /// </summary>
    public class UninstallRepairScreen : InstallerScreen, IInstallProcessOwner
    {
        private RadioButton m_repairOption;
        private RadioButton m_removeOption;
        private Label m_statusLabel;
        private HBProgressBar m_uninstallProgressBar;

        public UninstallRepairScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            addContentLabel("Repair or Remove the Program?", 82, 38, 16F);
            addContentLabel("The program is already installed on this computer. What do you want to do?", 92, 82, 9.75F);
            m_repairOption = addOption("Repair", "&Repair: reinstall the program's files and settings", 118);
            m_removeOption = addOption("Remove", "Re&move: uninstall the program from this computer (your tax files stay)", 148);
            m_repairOption.Checked = true;

            m_statusLabel = addContentLabel("", 92, 190, 9.75F);
            m_uninstallProgressBar = new HBProgressBar();
            m_uninstallProgressBar.Location = new Point(92, 220);
            m_uninstallProgressBar.Size = new Size(450, 20);
            m_uninstallProgressBar.Tag = "RollbackProgress";
            m_uninstallProgressBar.Visible = false;
            m_screenContentPanel.Controls.Add(m_uninstallProgressBar);

            showControlWithTag(m_buttonAreaBackground, "Back", false);
        }

        private RadioButton addOption(string tag, string text, int y)
        {
            RadioButton option = new RadioButton();
            option.AutoSize = true;
            option.BackColor = Color.White;
            option.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            option.Location = new Point(92, y);
            option.Tag = tag;
            option.Text = text;
            m_screenContentPanel.Controls.Add(option);
            return option;
        }

        /// <summary>
        /// Repair goes to the repair screen; Remove starts the uninstall on this screen.
        /// </summary>
        protected override void nextButton_Click(object sender, EventArgs e)
        {
            if (m_repairOption.Checked)
            {
                Owner.displayInstallerScreen(this, "RepairProgressScreen", false);
                return;
            }
            m_repairOption.Enabled = false;
            m_removeOption.Enabled = false;
            showControlWithTag(m_buttonAreaBackground, "Next", false);
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);
            m_statusLabel.Text = "Removing...";
            m_uninstallProgressBar.Value = 0;
            m_uninstallProgressBar.Visible = true;
            Owner.startUninstallProcess();
        }

        #region IInstallProcessOwner Methods

        public void startInstallProcess()
        {
            Trace.WriteLine("Uninstall Repair Screen: Nothing to do");
        }

        public void startUninstallProcess()
        {
            Trace.WriteLine("Uninstall Repair Screen: Nothing to do");
        }

        public void cancelInstallProcess()
        {
            Trace.WriteLine("Uninstall Repair Screen: Nothing to do");
        }

        public void installProgressChanged(Object obj, MsiProgressChangedEventArgs arg)
        {
            m_uninstallProgressBar.Value = arg.ProgressPercentage;
            m_uninstallProgressBar.Refresh();
            if (!String.IsNullOrEmpty(arg.Description))
                m_statusLabel.Text = arg.Description;
            // A full bar ends the uninstall: the owner cleans up, then the next screen shows.
            if (m_uninstallProgressBar.Value >= m_uninstallProgressBar.MaxValue)
            {
                installProcessFinished(obj, arg);
                base.nextButton_Click(this, EventArgs.Empty);
            }
        }

        public void installFilesInUseDetected(Object sender, FilesInUseDetectedEventArgs e)
        {
            Trace.WriteLine("Uninstall Repair Screen: file is in use by other processes");
        }

        public void installProcessFinished(Object obj, EventArgs args)
        {
            Owner.installProcessFinished(obj, args);
        }

        #endregion
    }
}
