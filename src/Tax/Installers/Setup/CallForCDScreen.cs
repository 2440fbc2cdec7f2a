using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Shown between the update options and the destination folder when the user chose to get
    /// updates on their own: how to get them on a CD. Next goes on to the destination folder.
    /// </summary>
    public class CallForCDScreen : InstallerScreen
    {
        public CallForCDScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            addContentLabel("Getting Updates on Your Own", 82, 38, 16F);
            addContentLabel("You chose to get program updates on your own. The program will not download them for you.\r\n\r\nTo get the updates on a CD, call customer service. Select Next to continue the installation.", 92, 82, 9.75F);
        }

        /// <summary>
        /// Goes straight to the next screen: asking the owner again would bring this screen back.
        /// </summary>
        protected override void nextButton_Click(object sender, EventArgs e)
        {
            Owner.displayInstallerScreen(this, NextScreenName, false);
        }
    }
}
