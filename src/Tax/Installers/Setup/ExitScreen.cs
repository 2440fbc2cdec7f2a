using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Shown when the user asks to leave (Cancel, or the title bar's close button): Back returns
    /// to the screen the user came from, Exit leaves the installer.
    /// </summary>
    public class ExitScreen : InstallerScreen
    {
        private BitmapButton m_exitButton;

        public ExitScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            addContentLabel("Are You Sure You Want to Exit?", 82, 38, 16F);
            addContentLabel("If you exit now, the installer stops and nothing more is changed on your computer.\r\n\r\nSelect Back to return to the installer, or Exit to close it.", 92, 82, 9.75F);
            m_exitButton = addAreaButton("Exit", 587, exitButton_Click);
            showControlWithTag(m_buttonAreaBackground, "Next", false);
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);
            m_defaultControl = m_exitButton;
        }

        private void exitButton_Click(object sender, EventArgs e)
        {
            Owner.exitUI(true);
        }
    }
}
