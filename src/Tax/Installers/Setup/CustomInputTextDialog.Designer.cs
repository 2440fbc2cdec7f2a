namespace Intuit.Tax.Installers.Setup
{
    partial class CustomInputTextDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomInputTextDialog));
            this.m_folderNameLabel = new System.Windows.Forms.Label();
            this.m_errorInputLabel = new System.Windows.Forms.Label();
            this.m_customInputTaskBar = new System.Windows.Forms.PictureBox();
            this.m_cancelButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_createButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_inputBox = new Intuit.Tax.Installers.Setup.RegexEditTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_customInputTaskBar)).BeginInit();
            this.SuspendLayout();
            // 
            // m_folderNameLabel
            // 
            this.m_folderNameLabel.AutoSize = true;
            this.m_folderNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_folderNameLabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_folderNameLabel.ForeColor = System.Drawing.Color.FromArgb(0, 57, 166);
            this.m_folderNameLabel.Location = new System.Drawing.Point(25, 38);
            this.m_folderNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_folderNameLabel.Name = "m_folderNameLabel";
            this.m_folderNameLabel.Size = new System.Drawing.Size(114, 19);
            this.m_folderNameLabel.TabIndex = 3;
            this.m_folderNameLabel.Text = "Folder Name:";
            // 
            // m_errorInputLabel
            // 
            this.m_errorInputLabel.AutoSize = true;
            this.m_errorInputLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_errorInputLabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_errorInputLabel.ForeColor = System.Drawing.Color.Red;
            this.m_errorInputLabel.Location = new System.Drawing.Point(25, 78);
            this.m_errorInputLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_errorInputLabel.Name = "m_errorInputLabel";
            this.m_errorInputLabel.Size = new System.Drawing.Size(241, 17);
            this.m_errorInputLabel.TabIndex = 4;
            this.m_errorInputLabel.Text = "Folder with that name already exists";
            this.m_errorInputLabel.Visible = false;
            // 
            // m_customInputTaskBar
            // 
            this.m_customInputTaskBar.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.CustomInputTaskbar;
            this.m_customInputTaskBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_customInputTaskBar.Location = new System.Drawing.Point(-1, 114);
            this.m_customInputTaskBar.Margin = new System.Windows.Forms.Padding(0);
            this.m_customInputTaskBar.Name = "m_customInputTaskBar";
            this.m_customInputTaskBar.Size = new System.Drawing.Size(588, 64);
            this.m_customInputTaskBar.TabIndex = 10;
            this.m_customInputTaskBar.TabStop = false;
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cancelButton.AutoSize = true;
            this.m_cancelButton.BackColor = System.Drawing.Color.LightGray;
            this.m_cancelButton.BorderColor = System.Drawing.Color.DarkGray;
            this.m_cancelButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_cancelButton.ButtonValue = 0;
            this.m_cancelButton.CausesValidation = false;
            this.m_cancelButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.DrawTextTitle = true;
            this.m_cancelButton.FocusRectangleEnabled = true;
            this.m_cancelButton.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cancelButton.ForeColor = System.Drawing.Color.Black;
            this.m_cancelButton.Image = null;
            this.m_cancelButton.ImageBorderColor = System.Drawing.Color.DarkGray;
            this.m_cancelButton.ImageBorderEnabled = false;
            this.m_cancelButton.ImageDropShadow = false;
            this.m_cancelButton.ImageFocused = null;
            this.m_cancelButton.ImageInactive = null;
            this.m_cancelButton.ImageMouseOver = null;
            this.m_cancelButton.ImageNormal = null;
            this.m_cancelButton.ImagePressed = null;
            this.m_cancelButton.InnerBorderColor = System.Drawing.Color.DarkGray;
            this.m_cancelButton.InnerBorderColor_Focus = System.Drawing.Color.DarkGray;
            this.m_cancelButton.InnerBorderColor_MouseOver = System.Drawing.Color.DarkGray;
            this.m_cancelButton.Location = new System.Drawing.Point(364, 135);
            this.m_cancelButton.Margin = new System.Windows.Forms.Padding(4);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.OffsetPressedContent = false;
            this.m_cancelButton.Size = new System.Drawing.Size(99, 32);
            this.m_cancelButton.StretchImage = false;
            this.m_cancelButton.TabIndex = 2;
            this.m_cancelButton.Tag = "Cancel";
            this.m_cancelButton.Text = "&Cancel";
            this.m_cancelButton.TextDropShadow = false;
            this.m_cancelButton.UseVisualStyleBackColor = false;
            this.m_cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // m_createButton
            // 
            this.m_createButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_createButton.AutoSize = true;
            this.m_createButton.BackColor = System.Drawing.Color.LightSkyBlue;
            this.m_createButton.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_createButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_createButton.ButtonValue = 0;
            this.m_createButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_createButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_createButton.DrawTextTitle = true;
            this.m_createButton.FocusRectangleEnabled = true;
            this.m_createButton.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_createButton.ForeColor = System.Drawing.Color.Black;
            this.m_createButton.Image = null;
            this.m_createButton.ImageBorderColor = System.Drawing.Color.SteelBlue;
            this.m_createButton.ImageBorderEnabled = false;
            this.m_createButton.ImageDropShadow = false;
            this.m_createButton.ImageFocused = null;
            this.m_createButton.ImageInactive = null;
            this.m_createButton.ImageMouseOver = null;
            this.m_createButton.ImageNormal = null;
            this.m_createButton.ImagePressed = null;
            this.m_createButton.InnerBorderColor = System.Drawing.Color.SteelBlue;
            this.m_createButton.InnerBorderColor_Focus = System.Drawing.Color.SteelBlue;
            this.m_createButton.InnerBorderColor_MouseOver = System.Drawing.Color.SteelBlue;
            this.m_createButton.Location = new System.Drawing.Point(471, 135);
            this.m_createButton.Margin = new System.Windows.Forms.Padding(4);
            this.m_createButton.Name = "m_createButton";
            this.m_createButton.OffsetPressedContent = false;
            this.m_createButton.Size = new System.Drawing.Size(99, 32);
            this.m_createButton.StretchImage = false;
            this.m_createButton.TabIndex = 1;
            this.m_createButton.Tag = "Create";
            this.m_createButton.Text = "&Create";
            this.m_createButton.TextDropShadow = false;
            this.m_createButton.UseVisualStyleBackColor = false;
            this.m_createButton.Click += new System.EventHandler(this.createButton_Click);
            // 
            // m_inputBox
            // 
            this.m_inputBox.AcceptsReturn = true;
            this.m_inputBox.ErrorColor = System.Drawing.Color.Red;
            this.m_inputBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_inputBox.Location = new System.Drawing.Point(161, 37);
            this.m_inputBox.Margin = new System.Windows.Forms.Padding(4);
            this.m_inputBox.Name = "m_inputBox";
            this.m_inputBox.NegateRegEx = true;
            this.m_inputBox.RegularExpression = "[\\\\/:*?\"<>|]";
            this.m_inputBox.Size = new System.Drawing.Size(407, 22);
            this.m_inputBox.TabIndex = 0;
            this.m_inputBox.TextChanged += new System.EventHandler(this.CheckIfFoldernameValid);
            // 
            // CustomInputTextDialog
            // 
            this.AcceptButton = this.m_createButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = new System.Drawing.Size(585, 176);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_createButton);
            this.Controls.Add(this.m_inputBox);
            this.Controls.Add(this.m_errorInputLabel);
            this.Controls.Add(this.m_folderNameLabel);
            this.Controls.Add(this.m_customInputTaskBar);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(851, 791);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(585, 176);
            this.Name = "CustomInputTextDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create New Folder";
            ((System.ComponentModel.ISupportInitialize)(this.m_customInputTaskBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_folderNameLabel;
        private System.Windows.Forms.Label m_errorInputLabel;
        private RegexEditTextBox m_inputBox;
        private System.Windows.Forms.PictureBox m_customInputTaskBar;
    }
}
