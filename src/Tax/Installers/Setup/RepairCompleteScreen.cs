using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Last screen of a repair. Its single button either exits, or restarts and then exits.
    /// </summary>
    public class RepairCompleteScreen : InstallerScreen
    {
        private Label m_descriptionLabel;
        private BitmapButton m_exitButton;

        public RepairCompleteScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            addContentLabel("Repair Complete", 82, 38, 16F);
            m_descriptionLabel = addContentLabel("Your program has been repaired.", 92, 82, 9.75F);
            m_exitButton = addAreaButton("Done", 587, exitButton_Click);
            showControlWithTag(m_buttonAreaBackground, "Back", false);
            showControlWithTag(m_buttonAreaBackground, "Next", false);
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);
            m_defaultControl = m_exitButton;
        }

        /// <summary>
        /// Changes only the wording; ApplicationUtils.RebootRequired decides at click time.
        /// </summary>
        public void SetRebootText()
        {
            m_descriptionLabel.Text = "We need to restart your computer to complete the repair.  Be sure to save anything you've been working on before restarting.";
            m_exitButton.Tag = "Restart Now";
            m_exitButton.Text = "&Restart Now";
        }

        private void exitButton_Click(object sender, EventArgs e)
        {
            if (ApplicationUtils.RebootRequired)
            {
                Process.Start("ShutDown", "/r /t 0");
            }
            Owner.exitUI(true);
        }

        public override void screenAddedToForm(Form owner)
        {
            base.screenAddedToForm(owner);
            Owner.ForceClose = true;
        }
    }
}
