using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Display the result of an 'install cancel' operation
    /// </summary>
    public partial class InstallCancelFinishScreen : InstallerScreen
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">form owner</param>
        /// <param name="name">name of this screen</param>
        /// <param name="prev">name of the previous screen</param>
        /// <param name="next">name of the next screen</param>
        public InstallCancelFinishScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next)
        {
            // InitializeComponent must run first: it caps the heading at the full panel width, and
            // the next line narrows that cap by 134 px. A height of 0 leaves AutoSize free to grow
            // the label downward.
            InitializeComponent();

            // Set the message label's width limit
            m_exitMessageLabel.MaximumSize = new System.Drawing.Size(m_screenContentPanel.Size.Width - 134, 0);

            // Back, Next and Cancel are hidden, so Finish is the only button left.
            showControlWithTag(m_buttonAreaBackground, "Back", false);
            showControlWithTag(m_buttonAreaBackground, "Next", false);
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);

            // A missing ADDFEATURE variable keeps the default heading. Only the value "2" switches
            // to the update wording.
            RuntimeVariable addfeatureVariable = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
            if (addfeatureVariable != null && addfeatureVariable.Value.ToString() == "2") 
            {
                m_exitMessageLabel.Text = "TurboTax 2012 Update Process Interrupted";
            }

            // The log-folder button shows only when MSILOGLEVEL counts as verbose logging. With no
            // owner it stays hidden.
            if (Owner != null &&
                ApplicationUtils.isVerboseLoggingMode(((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("MSILOGLEVEL") as MsiInstallVariable))
            {
                m_showLogFilesButton.Visible = true;
            }
            else
            {
                m_showLogFilesButton.Visible = false;
            }

            // Finish becomes the default control because the other buttons are hidden.
            m_defaultControl = m_exitButton;

        }

        /// <summary>
        /// Set the error description for the rollback operation; this is specifc to the rollback screen
        /// </summary>
        /// <param name="error">the error object specifying the description.</param>
        public void setErrorDescription(InstallationError error)
        {
            // This also replaces the heading. Call setMessageLabel afterwards if a different
            // heading is wanted.
            m_exitMessageLabel.Text = error.ErrorDescription;
            m_rollbackErrorDescriptionLabel.Text = error.ErrorDetails;
            // Update the error exit code label Text field
            m_errorCodeLabel.Text = "Error Code: " + error.ErrorCode;
        }
       
        /// <summary>
        /// Set the error description for the cancel operation; this is specifc to the cancel screen
        /// </summary>
        /// <param name="label">the label for the cancel screen.</param>
        public void setErrorDescription(string label)
        {
            // Only the detail text changes. The heading and the error code label keep their
            // current text, including the designer's sample code.
            m_rollbackErrorDescriptionLabel.Text = label;
        }

        /// <summary>
        /// Set the exit button label
        /// </summary>
        /// <param name="label">label to display</param>
        public void setExitButtonLabel(string label)
        {
            // Tag keeps the plain text because buttons are looked up by tag. Text gets '&' so the
            // first letter is the access key, e.g. "Finish" gives "&Finish" and Alt+F.
            m_exitButton.Tag = label;
            m_exitButton.Text = "&" + label;
        }

        /// <summary>
        /// Set the exit message label
        /// </summary>
        /// <param name="label">label to display</param>
        public void setMessageLabel(string label)
        {
            m_exitMessageLabel.Text = label;
        }

        /// <summary>
        /// Set the error code label
        /// </summary>
        /// <param name="error">error code to display</param>
        /// <param name="label">label to display</param>
        public void setCodeLabel(uint error, string label)
        {
            // There is no space before the parenthesis, e.g. (5, "label") gives "Error Code:
            // 5(label)".
            m_errorCodeLabel.Text = "Error Code: " + error + "("+ label+")";
        }

        /// <summary>
        /// hides the warning icon
        /// </summary>
        public void hideWarningIcon()
        {
            m_warningIconPictureBox.Hide();
        }

        /// <summary>
        /// hides the Error Description
        /// </summary>
        public void hideErrorDescription()
        {
            m_rollbackErrorDescriptionLabel.Hide();
        }

        #region Event Handlers

        /// <summary>
        /// Handle the button that will exit the installer.
        /// Simply close our app.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void exitRollbackButton_Click(object sender, EventArgs e)
        {
            // This is to address "press enter twice to exit" issue when we exit install 
            // immediately after showing the feature screens
            Owner.exitUI(true);
        }

        /// <summary>
        /// Allow the owner form to be closed when this screen is active
        /// </summary>
        /// <param name="owner">form owner</param>
        public override void screenAddedToForm(Form owner)
        {
            base.screenAddedToForm(owner);
            // This screen is the lousy part that we stay on after almost everything is rolled back
            // Let the user close without affecting the admin part of the install
            Owner.ForceClose = true;
            Owner.ParentWindow.toggleFormCloseButton(true);
            m_exitButton.Visible = true;

        }

        /// <summary>
        /// Show the folder containing our verbose log files in Windows Explorer after flushing the Trace listeners.
        /// </summary>
        private void showLogFolderInExplorer(object sender, EventArgs e)
        {
            // Flushing first writes buffered trace output to the log files before Explorer shows
            // them.
            Trace.Flush();
            Process.Start("explorer.exe", ApplicationUtils.getLogFilesParentFolder());
        }

        #endregion
    }
}
