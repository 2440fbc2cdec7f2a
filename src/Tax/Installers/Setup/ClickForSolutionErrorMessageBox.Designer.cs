namespace Intuit.Tax.Installers.Setup
{
    partial class ClickForSolutionErrorMessageBox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClickForSolutionErrorMessageBox));
            this.m_errorMessageBoxTaskBar = new System.Windows.Forms.PictureBox();
            this.m_errorBannerPict = new System.Windows.Forms.PictureBox();
            this.m_errorIconPictureBox = new System.Windows.Forms.PictureBox();
            this.m_errorMessageLabel = new System.Windows.Forms.Label();
            this.m_errorMessageDetailLabel1 = new System.Windows.Forms.Label();
            this.m_errorMessageDetailLabel2 = new System.Windows.Forms.Label();
            this.m_close = new BitmapButton();
            this.m_moreInfo = new BitmapButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorMessageBoxTaskBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorBannerPict)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorIconPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_errorMessageBoxTaskBar
            // 
            this.m_errorMessageBoxTaskBar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_errorMessageBoxTaskBar.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.ErrorTaskbar;
            this.m_errorMessageBoxTaskBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_errorMessageBoxTaskBar.Location = new System.Drawing.Point(0, 224);
            this.m_errorMessageBoxTaskBar.Margin = new System.Windows.Forms.Padding(0);
            this.m_errorMessageBoxTaskBar.Name = "m_errorMessageBoxTaskBar";
            this.m_errorMessageBoxTaskBar.Size = new System.Drawing.Size(396, 51);
            this.m_errorMessageBoxTaskBar.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_errorMessageBoxTaskBar.TabIndex = 11;
            this.m_errorMessageBoxTaskBar.TabStop = false;
            // 
            // m_errorBannerPict
            // 
            this.m_errorBannerPict.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_errorBannerPict.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_errorBannerPict.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.ErrorBanner;
            this.m_errorBannerPict.Location = new System.Drawing.Point(-4, 0);
            this.m_errorBannerPict.Margin = new System.Windows.Forms.Padding(0);
            this.m_errorBannerPict.Name = "m_errorBannerPict";
            this.m_errorBannerPict.Size = new System.Drawing.Size(400, 50);
            this.m_errorBannerPict.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_errorBannerPict.TabIndex = 12;
            this.m_errorBannerPict.TabStop = false;
            // 
            // m_errorIconPictureBox
            // 
            this.m_errorIconPictureBox.BackColor = System.Drawing.Color.White;
            this.m_errorIconPictureBox.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.ErrorIcon;
            this.m_errorIconPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_errorIconPictureBox.Location = new System.Drawing.Point(12, 64);
            this.m_errorIconPictureBox.Name = "m_errorIconPictureBox";
            this.m_errorIconPictureBox.Size = new System.Drawing.Size(36, 36);
            this.m_errorIconPictureBox.TabIndex = 13;
            this.m_errorIconPictureBox.TabStop = false;
            // 
            // m_errorMessageLabel
            // 
            this.m_errorMessageLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_errorMessageLabel.AutoEllipsis = true;
            this.m_errorMessageLabel.AutoSize = true;
            this.m_errorMessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_errorMessageLabel.Font = FontManager.Instance.GetUIFont("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_errorMessageLabel.ForeColor = System.Drawing.Color.FromArgb(13, 54, 141);
            this.m_errorMessageLabel.Location = new System.Drawing.Point(54, 73);
            this.m_errorMessageLabel.MaximumSize = new System.Drawing.Size(340, 0);
            this.m_errorMessageLabel.Name = "m_errorMessageLabel";
            this.m_errorMessageLabel.Size = new System.Drawing.Size(307, 54);
            this.m_errorMessageLabel.TabIndex = 14;
            this.m_errorMessageLabel.Text = "TurboTax installation has encountered an unrecoverable error. Would you like more information on this error?";
            // 
            // m_errorMessageDetailLabel1
            // 
            this.m_errorMessageDetailLabel1.AutoEllipsis = true;
            this.m_errorMessageDetailLabel1.BackColor = System.Drawing.Color.Transparent;
            this.m_errorMessageDetailLabel1.Font = FontManager.Instance.GetUIFont("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_errorMessageDetailLabel1.ForeColor = System.Drawing.Color.Black;
            this.m_errorMessageDetailLabel1.Location = new System.Drawing.Point(10, 137);
            this.m_errorMessageDetailLabel1.Name = "m_errorMessageDetailLabel1";
            this.m_errorMessageDetailLabel1.Size = new System.Drawing.Size(372, 34);
            this.m_errorMessageDetailLabel1.TabIndex = 15;
            // 
            // m_errorMessageDetailLabel2
            // 
            this.m_errorMessageDetailLabel2.AutoEllipsis = true;
            this.m_errorMessageDetailLabel2.BackColor = System.Drawing.Color.Transparent;
            this.m_errorMessageDetailLabel2.Font = FontManager.Instance.GetUIFont("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_errorMessageDetailLabel2.ForeColor = System.Drawing.Color.Black;
            this.m_errorMessageDetailLabel2.Location = new System.Drawing.Point(13, 158);
            this.m_errorMessageDetailLabel2.Name = "m_errorMessageDetailLabel2";
            this.m_errorMessageDetailLabel2.Size = new System.Drawing.Size(369, 53);
            this.m_errorMessageDetailLabel2.TabIndex = 18;
            // 
            // m_close
            // 
            this.m_close.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_close.AutoSize = true;
            this.m_close.BackColor = System.Drawing.Color.LightGray;
            this.m_close.BorderColor = System.Drawing.Color.DarkGray;
            this.m_close.BtnState = BtnState.Normal;
            this.m_close.ButtonValue = 0;
            this.m_close.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_close.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_close.DrawTextTitle = true;
            this.m_close.FocusRectangleEnabled = true;
            this.m_close.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_close.ForeColor = System.Drawing.Color.Black;
            this.m_close.Image = null;
            this.m_close.ImageBorderColor = System.Drawing.Color.DarkGray;
            this.m_close.ImageBorderEnabled = false;
            this.m_close.ImageDropShadow = false;
            this.m_close.ImageFocused = null;
            this.m_close.ImageInactive = null;
            this.m_close.ImageMouseOver = null;
            this.m_close.ImageNormal = null;
            this.m_close.ImagePressed = null;
            this.m_close.InnerBorderColor = System.Drawing.Color.DarkGray;
            this.m_close.InnerBorderColor_Focus = System.Drawing.Color.DarkGray;
            this.m_close.InnerBorderColor_MouseOver = System.Drawing.Color.DarkGray;
            this.m_close.Location = new System.Drawing.Point(181, 236);
            this.m_close.Name = "m_close";
            this.m_close.OffsetPressedContent = false;
            this.m_close.Size = new System.Drawing.Size(99, 26);
            this.m_close.StretchImage = false;
            this.m_close.TabIndex = 17;
            this.m_close.Tag = "Close";
            this.m_close.Text = "Close";
            this.m_close.TextDropShadow = false;
            this.m_close.UseVisualStyleBackColor = false;
            this.m_close.Click += new System.EventHandler(this.close_Click);
            // 
            // m_moreInfo
            // 
            this.m_moreInfo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_moreInfo.AutoSize = true;
            this.m_moreInfo.BackColor = System.Drawing.Color.LightSkyBlue;
            this.m_moreInfo.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_moreInfo.BtnState = BtnState.Normal;
            this.m_moreInfo.ButtonValue = 0;
            this.m_moreInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_moreInfo.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_moreInfo.DrawTextTitle = true;
            this.m_moreInfo.FocusRectangleEnabled = true;
            this.m_moreInfo.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_moreInfo.ForeColor = System.Drawing.Color.Black;
            this.m_moreInfo.Image = null;
            this.m_moreInfo.ImageBorderColor = System.Drawing.Color.SteelBlue;
            this.m_moreInfo.ImageBorderEnabled = false;
            this.m_moreInfo.ImageDropShadow = false;
            this.m_moreInfo.ImageFocused = null;
            this.m_moreInfo.ImageInactive = null;
            this.m_moreInfo.ImageMouseOver = null;
            this.m_moreInfo.ImageNormal = null;
            this.m_moreInfo.ImagePressed = null;
            this.m_moreInfo.InnerBorderColor = System.Drawing.Color.SteelBlue;
            this.m_moreInfo.InnerBorderColor_Focus = System.Drawing.Color.SteelBlue;
            this.m_moreInfo.InnerBorderColor_MouseOver = System.Drawing.Color.SteelBlue;
            this.m_moreInfo.Location = new System.Drawing.Point(306, 236);
            this.m_moreInfo.Name = "m_moreInfo";
            this.m_moreInfo.OffsetPressedContent = false;
            this.m_moreInfo.Size = new System.Drawing.Size(78, 26);
            this.m_moreInfo.StretchImage = false;
            this.m_moreInfo.TabIndex = 16;
            this.m_moreInfo.Tag = "More Info";
            this.m_moreInfo.Text = "&More Info";
            this.m_moreInfo.TextDropShadow = false;
            this.m_moreInfo.UseVisualStyleBackColor = false;
            this.m_moreInfo.Click += new System.EventHandler(this.moreInfo_Click);
            // 
            // ClickForSolutionErrorMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(394, 271);
            this.Controls.Add(this.m_errorMessageDetailLabel2);
            this.Controls.Add(this.m_close);
            this.Controls.Add(this.m_moreInfo);
            this.Controls.Add(this.m_errorMessageDetailLabel1);
            this.Controls.Add(this.m_errorMessageLabel);
            this.Controls.Add(this.m_errorIconPictureBox);
            this.Controls.Add(this.m_errorBannerPict);
            this.Controls.Add(this.m_errorMessageBoxTaskBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(400, 303);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 270);
            this.Name = "ClickForSolutionErrorMessageBox";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Installation Error";
            ((System.ComponentModel.ISupportInitialize)(this.m_errorMessageBoxTaskBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorBannerPict)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorIconPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox m_errorMessageBoxTaskBar;
        private System.Windows.Forms.PictureBox m_errorBannerPict;
        private System.Windows.Forms.PictureBox m_errorIconPictureBox;
        private System.Windows.Forms.Label m_errorMessageLabel;
        private System.Windows.Forms.Label m_errorMessageDetailLabel1;
        protected BitmapButton m_moreInfo;
        protected BitmapButton m_close;
        private System.Windows.Forms.Label m_errorMessageDetailLabel2;
    }
}
