/*
 * Lets the user pick one of three update modes from a drop-down list. Each selection sets
 * ApplicationUtils.UpdateType and swaps which explanatory control is visible. For the BIZ product
 * class, a selection also replaces the ConnectionPref INI variable in the owner's dictionary with
 * "0", "1" or "2". One link shows fixed text in an info window through the owner. The other link
 * first checks for a network, then opens the manual-update page in the default browser. Next and
 * Back only defer to the base screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Dalvevik.Esd.Core.Specific;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Describes the screen on which the user chooses how product updates
    /// are obtained.
    /// </summary>
    public partial class UpdateOptionsScreen : InstallerScreen
    {
        public UpdateOptionsScreen(IInstallerScreenOwner owner, string name, string prev, string next) 
            : base(owner, name, prev, next) 
        {
            InitializeComponent();
            // DropDownList stops free typing, so the selection handler only sees indexes 0 to 2,
            // or -1.
            this.m_comboBox.DropDownStyle =
                ComboBoxStyle.DropDownList;
            // The manual-update link is moved to the details label's spot (93,173), so the two
            // controls can swap visibility in one place.
            m_autoDetailslinkLabel.Location = new Point(93, 173);
            // Starts in the Automatic state, with the details label shown and the manual link
            // hidden.
            m_autoDnldDetails.Visible = true;
            m_autoDetailslinkLabel.Visible = false;
        }

        #region Callbacks for UI driven events
        private void aboutUpdates_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("About Programs Link clicked");
            Owner.displayInfoWindowText("About Updates",
                "The Updater sends anonymous system information to help us make updating easier for you. You can turn off this feature in your TurboTax preferences after installation.");
        }
        /// <summary>
        /// Both overrides only call the base handlers and add nothing of their own.
        /// </summary>
        protected override void nextButton_Click(object sender, EventArgs e)
        {
            base.nextButton_Click(sender, e);
        }
        protected override void backButton_Click(object sender, EventArgs e)
        {
            base.backButton_Click(sender, e);
        }
        private void ResizeAndRepositionContents(object sender, EventArgs e)
        {
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // PRODUCTCLASS is read again on every change, and its value decides whether
            // ConnectionPref is also rewritten.
            RuntimeVariable productClass = (Owner as IInstallerDataDictionary).getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
            // Index to mode and ConnectionPref value: 0 is Automatic with "0", 1 is AskFirst with
            // "1", and 2 is Manual with "2". Any other index falls to default and changes nothing.
            switch (comboBox.SelectedIndex)
            {
                case 0:
                    //Sets the automatic mode in INI file in App Data
                    m_autoDnldDetails.Visible = true;
                    m_autoDetailslinkLabel.Visible = false;
                    m_autoDnldDetails.Text = "Download updates without interrupting you, even when you’re not using TurboTax.(Recommended)";
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.Automatic;
                    if (productClass.Value.ToString() == "BIZ")
                    {
                        IniVariable HKCUItem = (Owner as IInstallerDataDictionary).getInstallVariableForKey<IniVariable>("ConnectionPref") as IniVariable;
                        // A new IniVariable replaces the stored one, copying its file and section,
                        // so only the value differs. For example, choosing "Ask me first" stores
                        // "1".
                        Owner.setInstallVariableForKey("ConnectionPref", new IniVariable("ConnectionPref", "0", HKCUItem.IniFile, HKCUItem.Section));
                    }
                    break;
                case 1:
                    //Sets the AskFirst mode in INI file in App Data
                    m_autoDnldDetails.Visible = true;
                    m_autoDetailslinkLabel.Visible = false;
                    m_autoDnldDetails.Text = "Prompt you to check for updates at launch. You choose when to download.";
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.AskFirst;
                    if (productClass.Value.ToString() == "BIZ")
                    {
                        IniVariable HKCUItem = (Owner as IInstallerDataDictionary).getInstallVariableForKey<IniVariable>("ConnectionPref") as IniVariable;
                        Owner.setInstallVariableForKey("ConnectionPref", new IniVariable("ConnectionPref", "1", HKCUItem.IniFile, HKCUItem.Section));
                    }
                    break;
                case 2:
                    //Sets the ManualMode mode in INI file in App Data
                    m_autoDnldDetails.Visible = false;
                    m_autoDetailslinkLabel.Visible = true;
                    // This text goes onto the label that was just hidden; in this state the
                    // visible wording comes from the link label's designer text.
                    m_autoDnldDetails.Text = "To get updates on your own, you'll need to manually download and store them on an external storage device, such as a Flash drive. Learn More.";
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.Manual;
                    if (productClass.Value.ToString() == "BIZ")
                    {
                        IniVariable HKCUItem = (Owner as IInstallerDataDictionary).getInstallVariableForKey<IniVariable>("ConnectionPref") as IniVariable;
                        Owner.setInstallVariableForKey("ConnectionPref", new IniVariable("ConnectionPref", "2", HKCUItem.IniFile, HKCUItem.Section));
                    }
                    break;
                default:
                    break;
            }
        }

        private void m_autoDetailslinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //Launch the Manual update URL here
            if (CheckInternetConnection())
            {
                try
                {
                    System.Diagnostics.Process.Start("http://support.example/in-product/435-manual-update-2012-win/");
                }
                catch (Exception Ex)
                {
                    System.Diagnostics.Trace.WriteLine(String.Format("Failed to open url using default browser with error {0}", Ex.Message));
                }
            }
            else
            {
                // Reached only when the user clicks Cancel on the connection prompt.
                ApplicationUtils.WriteLiteLog("CheckInternetConnection function faield");
            }
             
        }

        private bool CheckInternetConnection()
        {

            // Returns true if a network is available, or if the user clicks OK on the prompt,
            // without checking again. Only Cancel returns false, and the prompt is shown at most
            // once.
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                DialogResult retVal = MessageBox.Show(this, "Please connect to Internet, then click OK.",
                    "Internet Connection Required", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                if (retVal == DialogResult.Cancel)
                {
                    return false;

                }
            }
            return true;
        }
        #endregion
    }
}
