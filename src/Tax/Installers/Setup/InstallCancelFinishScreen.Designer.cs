namespace Intuit.Tax.Installers.Setup
{
    partial class InstallCancelFinishScreen
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_cancelInstallLabel;
        private System.Windows.Forms.PictureBox m_warningIconPictureBox;
        private TransparentLabel m_exitMessageLabel;
        private System.Windows.Forms.Label m_rollbackErrorDescriptionLabel;
        protected BitmapButton m_exitButton;
        private System.Windows.Forms.Label m_errorCodeLabel;
        protected BitmapButton m_showLogFilesButton;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_cancelInstallLabel = new System.Windows.Forms.Label();
            this.m_warningIconPictureBox = new System.Windows.Forms.PictureBox();
            this.m_exitMessageLabel = new Intuit.Tax.Installers.Setup.TransparentLabel();
            this.m_rollbackErrorDescriptionLabel = new System.Windows.Forms.Label();
            this.m_exitButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_errorCodeLabel = new System.Windows.Forms.Label();
            this.m_showLogFilesButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningIconPictureBox)).BeginInit();
            this.SuspendLayout();
            //
            // m_buttonAreaBackground
            // 
            this.m_buttonAreaBackground.Controls.Add(this.m_exitButton);
            this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_defaultControl, 0);
            this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_exitButton, 0);
            this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_backButton, 0);
            this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_cancelButton, 0);
            //
            // m_screenContentPanel
            // 
            this.m_screenContentPanel.Controls.Add(this.m_showLogFilesButton);
            this.m_screenContentPanel.Controls.Add(this.m_errorCodeLabel);
            this.m_screenContentPanel.Controls.Add(this.m_rollbackErrorDescriptionLabel);
            this.m_screenContentPanel.Controls.Add(this.m_exitMessageLabel);
            this.m_screenContentPanel.Controls.Add(this.m_warningIconPictureBox);
            //
            // m_cancelInstallLabel
            //
            this.m_cancelInstallLabel.Location = new System.Drawing.Point(54, 110);
            this.m_cancelInstallLabel.Name = "m_cancelInstallLabel";
            this.m_cancelInstallLabel.Size = new System.Drawing.Size(400, 35);
            this.m_cancelInstallLabel.TabIndex = 3;
            this.m_cancelInstallLabel.Text = "TurboTax successfully rolled back its installation. You can safely exit the insta" +
    "ller...";
            //
            // m_warningIconPictureBox
            //
            this.m_warningIconPictureBox.BackColor = System.Drawing.Color.White;
            this.m_warningIconPictureBox.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.ErrorIcon;
            this.m_warningIconPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_warningIconPictureBox.Location = new System.Drawing.Point(82, 37);
            this.m_warningIconPictureBox.Name = "m_warningIconPictureBox";
            this.m_warningIconPictureBox.Size = new System.Drawing.Size(36, 36);
            this.m_warningIconPictureBox.TabIndex = 3;
            this.m_warningIconPictureBox.TabStop = false;
            //
            // m_exitMessageLabel
            //
            this.m_exitMessageLabel.AutoSize = true;
            this.m_exitMessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_exitMessageLabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 16F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_exitMessageLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
            this.m_exitMessageLabel.Location = new System.Drawing.Point(146, 37);
            this.m_exitMessageLabel.MaximumSize = new System.Drawing.Size(this.m_screenContentPanel.Size.Width, 0);
            this.m_exitMessageLabel.Name = "m_exitMessageLabel";
            this.m_exitMessageLabel.Size = new System.Drawing.Size(221, 22);
            this.m_exitMessageLabel.TabIndex = 4;
            this.m_exitMessageLabel.Text = "Installation Interrupted";
            this.m_exitMessageLabel.TransparentBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(253)))));
            //
            // m_rollbackErrorDescriptionLabel
            //
            this.m_rollbackErrorDescriptionLabel.AutoEllipsis = true;
            this.m_rollbackErrorDescriptionLabel.AutoSize = true;
            this.m_rollbackErrorDescriptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_rollbackErrorDescriptionLabel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_rollbackErrorDescriptionLabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_rollbackErrorDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(67)))), ((int)(((byte)(67)))));
            this.m_rollbackErrorDescriptionLabel.Location = new System.Drawing.Point(146, 89);
            this.m_rollbackErrorDescriptionLabel.MaximumSize = new System.Drawing.Size(520, 82);
            this.m_rollbackErrorDescriptionLabel.Name = "m_rollbackErrorDescriptionLabel";
            this.m_rollbackErrorDescriptionLabel.Size = new System.Drawing.Size(390, 45);
            this.m_rollbackErrorDescriptionLabel.TabIndex = 6;
            this.m_rollbackErrorDescriptionLabel.Text = "The process was interrupted before TurboTax 2012 could be installed.\r\n\r\nThe error" +
    " message below indicates the reason for installation failure.";
            //
            // m_exitButton
            //
            this.m_exitButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_exitButton.AutoSize = true;
            this.m_exitButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_exitButton.BackColor = System.Drawing.Color.LightSkyBlue;
            this.m_exitButton.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_exitButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_exitButton.ButtonValue = 0;
            this.m_exitButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_exitButton.DrawTextTitle = true;
            this.m_exitButton.FocusRectangleEnabled = true;
            this.m_exitButton.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_exitButton.ForeColor = System.Drawing.Color.Black;
            this.m_exitButton.Image = null;
            this.m_exitButton.ImageBorderColor = System.Drawing.Color.SteelBlue;
            this.m_exitButton.ImageBorderEnabled = false;
            this.m_exitButton.ImageDropShadow = false;
            this.m_exitButton.ImageFocused = null;
            this.m_exitButton.ImageInactive = null;
            this.m_exitButton.ImageMouseOver = null;
            this.m_exitButton.ImageNormal = null;
            this.m_exitButton.ImagePressed = null;
            this.m_exitButton.InnerBorderColor = System.Drawing.Color.SteelBlue;
            this.m_exitButton.InnerBorderColor_Focus = System.Drawing.Color.SteelBlue;
            this.m_exitButton.InnerBorderColor_MouseOver = System.Drawing.Color.SteelBlue;
            this.m_exitButton.Location = new System.Drawing.Point(587, 18);
            this.m_exitButton.MinimumSize = new System.Drawing.Size(74, 29);
            this.m_exitButton.Name = "m_exitButton";
            this.m_exitButton.OffsetPressedContent = false;
            this.m_exitButton.Size = new System.Drawing.Size(74, 29);
            this.m_exitButton.StretchImage = false;
            this.m_exitButton.TabIndex = 0;
            this.m_exitButton.Tag = "Finish";
            this.m_exitButton.Text = "&Finish";
            this.m_exitButton.TextDropShadow = false;
            this.m_exitButton.UseVisualStyleBackColor = false;
            this.m_exitButton.Click += new System.EventHandler(this.exitRollbackButton_Click);
            //
            // m_errorCodeLabel
            //
            this.m_errorCodeLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_errorCodeLabel.AutoSize = true;
            this.m_errorCodeLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_errorCodeLabel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_errorCodeLabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_errorCodeLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(67)))), ((int)(((byte)(67)))));
            this.m_errorCodeLabel.Location = new System.Drawing.Point(147, 164);
            this.m_errorCodeLabel.MaximumSize = new System.Drawing.Size(520, 82);
            this.m_errorCodeLabel.Name = "m_errorCodeLabel";
            this.m_errorCodeLabel.Size = new System.Drawing.Size(98, 15);
            this.m_errorCodeLabel.TabIndex = 14;
            this.m_errorCodeLabel.Text = "Error code: 1601";
            //
            // m_showLogFilesButton
            //
            this.m_showLogFilesButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_showLogFilesButton.AutoSize = true;
            this.m_showLogFilesButton.BackColor = System.Drawing.Color.LightSkyBlue;
            this.m_showLogFilesButton.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_showLogFilesButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_showLogFilesButton.ButtonValue = 0;
            this.m_showLogFilesButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_showLogFilesButton.DrawTextTitle = true;
            this.m_showLogFilesButton.FocusRectangleEnabled = true;
            this.m_showLogFilesButton.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 8.25F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_showLogFilesButton.ForeColor = System.Drawing.Color.Black;
            this.m_showLogFilesButton.Image = null;
            this.m_showLogFilesButton.ImageBorderColor = System.Drawing.Color.SteelBlue;
            this.m_showLogFilesButton.ImageBorderEnabled = false;
            this.m_showLogFilesButton.ImageDropShadow = false;
            this.m_showLogFilesButton.ImageFocused = null;
            this.m_showLogFilesButton.ImageInactive = null;
            this.m_showLogFilesButton.ImageMouseOver = null;
            this.m_showLogFilesButton.ImageNormal = null;
            this.m_showLogFilesButton.ImagePressed = null;
            this.m_showLogFilesButton.InnerBorderColor = System.Drawing.Color.SteelBlue;
            this.m_showLogFilesButton.InnerBorderColor_Focus = System.Drawing.Color.SteelBlue;
            this.m_showLogFilesButton.InnerBorderColor_MouseOver = System.Drawing.Color.SteelBlue;
            this.m_showLogFilesButton.Location = new System.Drawing.Point(149, 250);
            this.m_showLogFilesButton.Name = "m_showLogFilesButton";
            this.m_showLogFilesButton.OffsetPressedContent = false;
            this.m_showLogFilesButton.Size = new System.Drawing.Size(174, 26);
            this.m_showLogFilesButton.StretchImage = false;
            this.m_showLogFilesButton.TabIndex = 10;
            this.m_showLogFilesButton.Tag = "Show Log Files";
            this.m_showLogFilesButton.Text = "&Show Log Files Folder";
            this.m_showLogFilesButton.TextDropShadow = false;
            this.m_showLogFilesButton.UseVisualStyleBackColor = false;
            this.m_showLogFilesButton.Visible = false;
            this.m_showLogFilesButton.Click += new System.EventHandler(this.showLogFolderInExplorer);
            //
            // InstallCancelFinishScreen
            //
            this.Controls.Add(this.m_cancelInstallLabel);
            this.Name = "InstallCancelFinishScreen";
            this.Tag = "InstallCancelFinishScreen";
            this.Controls.SetChildIndex(this.m_cancelInstallLabel, 0);
            this.Controls.SetChildIndex(this.m_buttonAreaBackground, 0);
            this.Controls.SetChildIndex(this.m_screenContentPanel, 0);
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningIconPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
