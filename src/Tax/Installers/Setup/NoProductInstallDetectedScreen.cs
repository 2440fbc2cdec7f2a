using System;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Shown instead of the next screen when a setup that adds to the installed program (states
    /// or an update) finds no such program: Exit is the only way on.
    /// </summary>
    public class NoProductInstallDetectedScreen : InstallerScreen
    {
        private BitmapButton m_exitButton;

        public NoProductInstallDetectedScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            addContentLabel("Program Not Found", 82, 38, 16F);
            addContentLabel("This setup adds to a program that is not installed on this computer.\r\n\r\nInstall the program first, then run this setup again.", 92, 82, 9.75F);
            m_exitButton = addAreaButton("Exit", 587, exitButton_Click);
            showControlWithTag(m_buttonAreaBackground, "Back", false);
            showControlWithTag(m_buttonAreaBackground, "Next", false);
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);
            m_defaultControl = m_exitButton;
        }

        private void exitButton_Click(object sender, EventArgs e)
        {
            Owner.exitUI(true);
        }

        public override void screenAddedToForm(Form owner)
        {
            base.screenAddedToForm(owner);
            Owner.ForceClose = true;
        }
    }
}
