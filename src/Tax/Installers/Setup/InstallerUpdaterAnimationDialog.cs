using System.Windows.Forms;


namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// This is the loading animation dialog that is displayed by the DownloadInstaller program
    /// and the Messaging SDK launcher program to give the user instant-feedback upon program launch.
    /// Since we don't want to make the WPF loading animation dialog a build component (that we need to bootstrap it
    /// when building) this dialog is simply a plain vanilla Windows Form display.
    /// </summary>
    public partial class InstallerUpdaterAnimationDialog : Form
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the InstallerUpdaterAnimationDialog class.
        /// </summary>
        public InstallerUpdaterAnimationDialog()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the InstallerUpdaterAnimationDialog class.
        /// </summary>
        /// <param name="caption">window title</param>
        /// <param name="message">message to display</param>
        public InstallerUpdaterAnimationDialog(Form owner, string caption, string message, string detail)
            : base()
        {
            InitializeComponent();
            // The caption replaces the designer's title. The message wraps within 340 px, and the
            // label grows in height to fit it.
            Text = caption;
            m_infoMessageLabel.Text = message;
        }
        #endregion
    }
}
