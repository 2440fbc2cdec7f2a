/*
 * Installer screen that asks the user to exit a running TurboTax program before continuing. The
 * constructor picks add-feature wording when the ADDFEATURE install variable is "1" and hides
 * Back. Each Next press checks for running programs again and either moves on through the base
 * handler or rewrites the title and description for the detected product.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    public partial class TTAppDetectedScreen : InstallerScreen
    {
        private RuntimeVariable addFeatureVal;

        public TTAppDetectedScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            InitializeComponent();

            // Read from the owner's install data; when it is missing or not "1", the designer's
            // repair/uninstall text stays.
            addFeatureVal = ((IInstallerDataDictionary)this.Owner).getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
            if (addFeatureVal != null && addFeatureVal.Value.ToString() == "1")
            {
                m_appInUselDescriptionText.Text = "To add your state(s) to TurboTax 2012, exit your TurboTax program, then select Next to continue.";
            }
            // Back is hidden whichever text applies.
            this.showControlWithTag(m_buttonAreaBackground, "Back", false);
        }

        public void SetInUseDescriptionText(string text)
        {
            this.m_appInUselDescriptionText.Text = text;
        }

        public void SetWelcomeText(string text)
        {
            this.m_welcomeTextTitleLabel.Text = text;
        }

        protected override void nextButton_Click(object sender, EventArgs e)
        {
            // The base next handler runs only when no TurboTax is detected. Otherwise the screen
            // stays and its texts name the running product, so the user can exit it and press Next
            // again.
            if (!ApplicationUtils.IsATurboTaxRunning())
            {
                base.nextButton_Click(sender, e);
            }
            else if (ApplicationUtils.TtAppRunning.Contains(ApplicationUtils.PER_IS_RUNNING))
            {
                // The first marker found in TtAppRunning wins, and its texts replace any
                // add-feature wording; if a program is running but none of the three markers
                // matches, the screen and its texts stay as they were.
                this.SetInUseDescriptionText("To update TurboTax 2012, exit your TurboTax program, then select Next to continue.");
                this.SetWelcomeText("TurboTax 2012 is Running");
            }
            else if (ApplicationUtils.TtAppRunning.Contains(ApplicationUtils.BIZ_IS_RUNNING))
            {
                this.SetInUseDescriptionText("To update TurboTax Business 2012, exit your TurboTax program, then select Next to continue.");
                this.SetWelcomeText("TurboTax Business 2012 is Running");
            }
            else if (ApplicationUtils.TtAppRunning.Contains(ApplicationUtils.PER_AND_BIZ_ARE_RUNNING))
            {
                this.SetInUseDescriptionText("To update TurboTax 2012, exit both TurboTax and TurboTax Business, then select Next to continue.");
                this.SetWelcomeText("TurboTax and TurboTax Business 2012 are Running");
            }
        }
    }
}
