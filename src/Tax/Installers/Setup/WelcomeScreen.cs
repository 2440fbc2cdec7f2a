/*
 * Runs the installer wizard's welcome page. The constructor hides the Back button and picks a
 * picture and message from install variables read through the owner: ADDFEATURE first, otherwise
 * TTAPPHOME and EASYSTART. On Next, systems older than Windows XP get an error message and exit.
 * Otherwise header controls are revealed and ADDFEATURE decides the route: when it is absent or
 * "0", base navigation runs. For other values the owner may supply an alternate screen, and
 * without one, values "1" and "2" divert to TTAppDetectedScreen while a related program is
 * running. screenAddedToForm shows the tick-count label and hides the logo when the page appears.
 */
#region Using directives

using System;
using System.Windows.Forms;


using System.Drawing;
using System.Drawing.Printing;
using System.Resources;
using System.Diagnostics;

using Microsoft.Win32;

using Intuit.Tax.Installers.Setup.Properties;

#endregion

namespace Intuit.Tax.Installers.Setup
{
    public class WelcomeScreen : InstallerScreen
    {
        /// <summary>
        /// Designer component container, released in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;        
        
        private PictureBox m_flavorPictureBox;
        private Label m_stateWelcomTextLabel;
        private Label m_welcomeTextLabel;

        public WelcomeScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            InitializeComponent();
            // Caps the auto-sized state label at five-sixths of the content panel's width and
            // one-sixth of its height, so long text wraps inside that box. For example, a 600×300
            // panel gives a 500×50 maximum.
            m_stateWelcomTextLabel.MaximumSize = new Size(Convert.ToInt32(m_screenContentPanel.Size.Width - (m_screenContentPanel.Size.Width/6)), Convert.ToInt32((m_screenContentPanel.Size.Height/6)));
            // Default picture, which stays unless the install variables below select another.
            m_flavorPictureBox.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.DeluxeFlavor;
            // do not show "back" button on this screen
            showControlWithTag(m_buttonAreaBackground,
                               "Back",
                               false);
            m_welcomeTextLabel.Visible = false;
            Point locationOfText = m_welcomeTextLabel.Location;
            float locationFactor = 0.5f;
            // Centres the label horizontally in the screen's bounds and keeps its Y. With factor
            // 0.5, a 700-wide screen and a 400-wide label give X = 150.
            m_welcomeTextLabel.Location = new Point(Convert.ToInt32(locationFactor * (Bounds.Width - m_welcomeTextLabel.Bounds.Width)), m_welcomeTextLabel.Location.Y);


            int _screenWidth = m_welcomeTextLabel.Size.Width;

            // When ADDFEATURE exists, the state picture is always shown, only the label text and
            // position vary, and TTAPPHOME and EASYSTART are not consulted.
            RuntimeVariable runtimeVirableAddFeatures = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
            if (runtimeVirableAddFeatures != null)
            {
                // For "2", the label gets the update message and an indent of one-eighth of the
                // panel width. Any other value keeps the designer text and indents by one-sixth.
                // With the panel at X = 10 and 640 wide, that gives X = 90 or X = 116, because
                // integer division makes 640/6 = 106.
                if (runtimeVirableAddFeatures.Value.ToString() == "2")
                {
                    m_flavorPictureBox.Visible = true;
                    m_stateWelcomTextLabel.Visible = true;
                    m_stateWelcomTextLabel.Location = new Point(Convert.ToInt32(m_screenContentPanel.Location.X + (m_screenContentPanel.Size.Width/8)), m_stateWelcomTextLabel.Location.Y);
                    m_stateWelcomTextLabel.Text = "This application will update your TurboTax 2012 program. We recommend that you save your tax forms and close your TurboTax 2012 program before running this updater.";
                    m_flavorPictureBox.BackgroundImage = Resources.StateFlavor;
                }
                else
                {
                    m_flavorPictureBox.Visible = true;
                    m_stateWelcomTextLabel.Visible = true;
                    m_stateWelcomTextLabel.Location = new Point(Convert.ToInt32(m_screenContentPanel.Location.X + (m_screenContentPanel.Size.Width/6)), m_stateWelcomTextLabel.Location.Y);
                    m_flavorPictureBox.BackgroundImage = Resources.StateFlavor;
                }
            }
            else
            {
                // Without ADDFEATURE, EASYSTART is consulted only when TTAPPHOME exists. If
                // TTAPPHOME is missing, the default picture remains even when EASYSTART is set.
                MsiInstallVariable variable = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("TTAPPHOME") as MsiInstallVariable;
                RuntimeVariable rVariable = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("EASYSTART") as RuntimeVariable;
               
                if (variable != null)
                {
                    string eduction = variable.Value.ToString();
                    // Any EASYSTART value containing the character "1" selects the easy-start
                    // picture, ahead of the TTAPPHOME checks.
                    if (rVariable != null && rVariable.Value.ToString().Contains("1"))
                    {
                        
                        m_flavorPictureBox.BackgroundImage = Resources.EasyStartFlavor;
                    }
                    else
                    {                    
                        // The substring tests run in order and are case-sensitive, so a value
                        // containing both "Home" and "Business" gets the Home picture. A value
                        // that matches none of them keeps the default picture.
                        if (eduction.Contains("Basic"))
                            m_flavorPictureBox.BackgroundImage = Resources.BasicFlavor;
                        else if (eduction.Contains("Home"))
                            m_flavorPictureBox.BackgroundImage = Resources.HomeAndBizFlavor;
                        else if (eduction.Contains("Business"))
                            m_flavorPictureBox.BackgroundImage = Resources.BusinessFlavor;
                        else if (eduction.Contains("Premier"))
                            m_flavorPictureBox.BackgroundImage = Resources.PremierFlavor;

                    }
                }
            }

            
        }

        protected override void nextButton_Click(object sender, EventArgs e)
        {
            WinOSVersionsUtility.OSVersionInfo osInfo = ApplicationUtils.getCurrentOSVersionInfo();
            // Relies on OSVersionInfo values being ordered, so every version below WinXP takes the
            // exit path.
            if (osInfo < WinOSVersionsUtility.OSVersionInfo.WinXP)
            {
                // block installation on windows 2000
                Owner.displayRuntimeErrorMessageAndExit(
                    "TurboTax 2012 does not support Windows 2000. It requires Windows XP or higher system.",
                    "Not Supported System");                
            }
            else
            {
                // show the other top labels
                Control proxyControl = Owner.ParentWindow.getControlWithTag("Tick Count Text Label");
                // Header controls are found by tag on the parent window, and a tag that finds
                // nothing is skipped.
                if (proxyControl != null)
                {
                    proxyControl.Visible = true;
                }

                proxyControl = Owner.ParentWindow.getControlWithTag("TurboTax Logo Icon");
                if (proxyControl != null)
                {
                    proxyControl.Visible = true;
                }

                // ADDFEATURE is read again at click time rather than reusing the constructor's
                // lookup.
                RuntimeVariable runtimeVariable = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                
                // Without ADDFEATURE, or with "0", normal navigation runs with no running-program check.
                if (runtimeVariable == null || runtimeVariable.Value.ToString() == "0")
                {
                    base.nextButton_Click(sender, e);
                    return;
                }
                if (runtimeVariable.Value.ToString() != "0"
                   )
                {
                    // The owner may map the next screen to an alternate name. Only when the name
                    // comes back unchanged do the value-specific running-program checks run.
                    // Otherwise the alternate screen is displayed directly with no check.
                    string _alternateScreenName = Owner.getAlternateScreenFromOwner(this.NextScreenName);
                    // if alternate screen name is the same...execute the default behavior...
                    if (_alternateScreenName == this.NextScreenName)
                    {
                        // Run the correct Screen based on selection...                   
                        if (runtimeVariable.Value.ToString() == "1")
                        {
                            // Value "1" uses the associated-program check, while value "2" below
                            // uses a separate ApplicationUtils check. Either one, when true, sends
                            // the user to TTAppDetectedScreen instead of the next screen.
                            if (ApplicationUtils.IsAssociatedTurboTaxRunning())
                            {                                
                                // Passes null rather than this as the first argument, unlike the
                                // alternate-screen call below.
                                Owner.displayInstallerScreen(null, "TTAppDetectedScreen", false);
                            }
                            else
                            {                                                                
                                base.nextButton_Click(sender, e);
                               
                            }
                        }
                        else if (runtimeVariable.Value.ToString() == "2")
                        {
                            if (ApplicationUtils.IsATurboTaxRunning())
                            {                               
                                Owner.displayInstallerScreen(null, "TTAppDetectedScreen", false);
                            }
                            else
                            {                                
                                base.nextButton_Click(sender, e);                             
                            }
                        }
                        else
                        {
                            // Values other than "0", "1" and "2" navigate normally without
                            // checking for running programs.
                            base.nextButton_Click(sender, e);
                        }
                    }
                    else
                    {
                        // Run the correct Screen based on Selection
                        Owner.displayInstallerScreen(this, _alternateScreenName, false);
                    }
                    

                }

            }
            
        }
        /// <summary>
        /// Returns true at the first process whose name contains the given text as a case-sensitive
        /// substring. A short name can therefore match many processes, and the method returns false
        /// when none match.
        /// </summary>
        public bool IsProcessOpen(string name)
        {

                //here we're going to get a list of all running processes on
                //the computer
                foreach (Process clsProcess in Process.GetProcesses())
                {
                    //now we're going to see if any of the running processes
                    //match the name provided
                    if (clsProcess.ProcessName.Contains(name))
                    {
                        //if the process is found to be running then we
                        //return a true
                        return true;
                    }
                }
                //otherwise we return a false
                return false;
            }
      

        /// <summary>
        /// Runs after base setup. It hides the logo icon that nextButton_Click makes visible again
        /// when the user moves on.
        /// </summary>
        public override void screenAddedToForm(Form owner)
        {
            base.screenAddedToForm(owner);
            Control proxyControl = Owner.ParentWindow.getControlWithTag("Tick Count Text Label");
            if (proxyControl != null)
            {
                proxyControl.Visible = true;
            }
  
            proxyControl = Owner.ParentWindow.getControlWithTag("TurboTax Logo Icon");
            if (proxyControl != null)
            {
                proxyControl.Visible = false;
            }
        }

        #region Designer Generated
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeScreen));
            this.m_flavorPictureBox = new System.Windows.Forms.PictureBox();
            this.m_stateWelcomTextLabel = new System.Windows.Forms.Label();
            this.m_welcomeTextLabel = new System.Windows.Forms.Label();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_flavorPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_screenContentPanel
            // 
            this.m_screenContentPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_screenContentPanel.BackgroundImage")));
            this.m_screenContentPanel.Controls.Add(this.m_welcomeTextLabel);
            this.m_screenContentPanel.Controls.Add(this.m_stateWelcomTextLabel);
            this.m_screenContentPanel.Controls.Add(this.m_flavorPictureBox);
            // 
            // m_flavorPictureBox
            // 
            this.m_flavorPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_flavorPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.m_flavorPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_flavorPictureBox.Location = new System.Drawing.Point(191, 52);
            this.m_flavorPictureBox.Name = "m_flavorPictureBox";
            this.m_flavorPictureBox.Size = new System.Drawing.Size(294, 219);
            this.m_flavorPictureBox.TabIndex = 11;
            this.m_flavorPictureBox.TabStop = false;
            // 
            // m_stateWelcomTextLabel
            // 
            this.m_stateWelcomTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stateWelcomTextLabel.AutoSize = true;
            this.m_stateWelcomTextLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_stateWelcomTextLabel.Font = FontManager.Instance.GetUIFont( "Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_stateWelcomTextLabel.Location = new System.Drawing.Point(47, 269);
            this.m_stateWelcomTextLabel.Name = "m_stateWelcomTextLabel";
            this.m_stateWelcomTextLabel.Size = new System.Drawing.Size(583, 19);
            this.m_stateWelcomTextLabel.TabIndex = 12;
            this.m_stateWelcomTextLabel.Text = "The TurboTax State setup program will install a state product on your computer.";
            this.m_stateWelcomTextLabel.Visible = false;
            // 
            // m_welcomeTextLabel
            // 
            this.m_welcomeTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)); 
            this.m_welcomeTextLabel.AutoSize = true;
            this.m_welcomeTextLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_welcomeTextLabel.Font = FontManager.Instance.GetUIFont( "Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_welcomeTextLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(54)))), ((int)(((byte)(141)))));
            this.m_welcomeTextLabel.Location = new System.Drawing.Point(176, 22);
            this.m_welcomeTextLabel.Name = "m_welcomeTextLabel";
            this.m_welcomeTextLabel.Size = new System.Drawing.Size(403, 35);
            this.m_welcomeTextLabel.TabIndex = 10;
            this.m_welcomeTextLabel.Tag = "";
            this.m_welcomeTextLabel.Text = "Welcome to TurboTax 2012";
            this.m_welcomeTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // WelcomeScreen
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Name = "WelcomeScreen";
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_flavorPictureBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
