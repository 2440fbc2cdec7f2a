/*
 * Shows a modal installation-error dialog whose result tells the caller the choice: More Info
 * closes it with OK and Close with Cancel, each handler overriding the OK result the designer
 * gives both buttons.
 */
namespace Intuit.Tax.Installers.Setup
{
    using System;
    using System.Windows.Forms;

    public partial class ClickForSolutionErrorMessageBox : Form
    {
        public ClickForSolutionErrorMessageBox()
        {
            this.InitializeComponent();
        }

        private void moreInfo_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void close_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
