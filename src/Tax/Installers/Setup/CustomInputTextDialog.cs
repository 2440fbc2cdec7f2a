/*
 * Form that asks for a new folder name under a parent directory and checks it before closing with
 * OK. The caller must set the parent path with setParentDirectory before Create is clicked,
 * because createButton_Click lists that directory. newFolderName returns the typed text
 * afterwards. The name is checked on every text change through the input box's regex check. It is
 * checked again on Create, where a case-insensitive match against the existing entries also
 * rejects it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Intuit.Tax.Installers.Setup.Properties;

namespace Intuit.Tax.Installers.Setup
{
    public partial class CustomInputTextDialog : Form
    {
        private string m_parentDirectoryFullPath;
        protected BitmapButton m_createButton;
        protected BitmapButton m_cancelButton;
        private Form m_owner;
        public CustomInputTextDialog(Form owner)
        {
            m_owner = owner;
            InitializeComponent();
            this.AcceptButton = m_createButton;       
        }

        public void setParentDirectory(string dir)
        {
            m_parentDirectoryFullPath = dir;
        }

        public string newFolderName()
        {
            return m_inputBox.Text;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void createButton_Click(object sender, EventArgs e)
        {
            bool validName = m_inputBox.ValidContents();
            string normalizedName = m_inputBox.Text;
            if (!validName)
            {
                m_errorInputLabel.Text = "Invalid Folder Name Specified";
                m_errorInputLabel.Visible = true;
            }
            // DirectoryInfo throws on a null path, and GetFileSystemInfos throws if the directory
            // is missing or cannot be listed.
            DirectoryInfo parentDirectoryInfo = new DirectoryInfo(m_parentDirectoryFullPath);
            
            FileSystemInfo[] childInfos = parentDirectoryInfo.GetFileSystemInfos();
            // Compares against files as well as folders, ignoring case under the current culture,
            // so "Data" clashes with an existing "data" file.
            foreach (FileSystemInfo childInfo in childInfos)
            {
                //First check if the dir already exists
                if (String.Compare(childInfo.Name, normalizedName, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    m_errorInputLabel.Text = "Folder with that name already exists";
                    m_errorInputLabel.Visible = true;
                    validName = false;
                }
            }

            if (validName)
            {
                m_errorInputLabel.Visible = false;
                Close();
                this.DialogResult = DialogResult.OK;
                m_createButton.DialogResult = DialogResult.OK;                
            }
            else
            {
                // Retry marks a rejected name; when both checks fail, the label shows the
                // duplicate-name message because it is set last.
                this.DialogResult = DialogResult.Retry;
                m_createButton.DialogResult = DialogResult.Retry;
            }
        }

        private void CheckIfFoldernameValid(object sender, EventArgs e)
        {
            bool valid = m_inputBox.ValidContents();
            if (valid == true)
            {
                m_errorInputLabel.Visible = false;
            }
            else
            {
                m_errorInputLabel.Text = "Invalid Folder Name Specified";
                m_errorInputLabel.Visible = true;        
            }
        }

        /// <summary>
        /// Escape takes the same path as Cancel and is reported as handled, so it is not processed
        /// further.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keydata)
        {
            if (keydata == Keys.Escape)
            {
                cancelButton_Click(this, EventArgs.Empty);
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keydata);
            }
        }
    }
}
