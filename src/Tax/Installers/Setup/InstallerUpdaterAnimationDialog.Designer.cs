namespace Intuit.Tax.Installers.Setup
{
    partial class InstallerUpdaterAnimationDialog
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallerUpdaterAnimationDialog));
            this.m_errorBannerPict = new System.Windows.Forms.PictureBox();
            this.m_infoMessageLabel = new System.Windows.Forms.Label();
            this.m_loadingAnimation = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorBannerPict)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_loadingAnimation)).BeginInit();
            this.SuspendLayout();
            // 
            // m_errorBannerPict
            // 
            this.m_errorBannerPict.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_errorBannerPict.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.InfoBanner;
            this.m_errorBannerPict.Location = new System.Drawing.Point(-4, 0);
            this.m_errorBannerPict.Margin = new System.Windows.Forms.Padding(0);
            this.m_errorBannerPict.Name = "m_errorBannerPict";
            this.m_errorBannerPict.Size = new System.Drawing.Size(473, 50);
            this.m_errorBannerPict.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_errorBannerPict.TabIndex = 12;
            this.m_errorBannerPict.TabStop = false;
            // 
            // m_infoMessageLabel
            // 
            this.m_infoMessageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_infoMessageLabel.AutoEllipsis = true;
            this.m_infoMessageLabel.AutoSize = true;
            this.m_infoMessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_infoMessageLabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_infoMessageLabel.ForeColor = System.Drawing.Color.Black;
            this.m_infoMessageLabel.Location = new System.Drawing.Point(82, 86);
            this.m_infoMessageLabel.MaximumSize = new System.Drawing.Size(340, 0);
            this.m_infoMessageLabel.Name = "m_infoMessageLabel";
            this.m_infoMessageLabel.Size = new System.Drawing.Size(226, 16);
            this.m_infoMessageLabel.TabIndex = 14;
            this.m_infoMessageLabel.Text = "Applying Updates to the Installer...";
            // 
            // m_loadingAnimation
            // 
            this.m_loadingAnimation.BackColor = System.Drawing.Color.Transparent;
            this.m_loadingAnimation.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.LoadingAnimation;
            this.m_loadingAnimation.Location = new System.Drawing.Point(327, 70);
            this.m_loadingAnimation.Name = "m_loadingAnimation";
            this.m_loadingAnimation.Size = new System.Drawing.Size(50, 50);
            this.m_loadingAnimation.TabIndex = 8;
            this.m_loadingAnimation.TabStop = false;
            // 
            // InstallerUpdaterAnimationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(467, 152);
            this.ControlBox = false;
            this.Controls.Add(this.m_infoMessageLabel);
            this.Controls.Add(this.m_errorBannerPict);
            this.Controls.Add(this.m_loadingAnimation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "InstallerUpdaterAnimationDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TurboTax 2012 Updater";
            ((System.ComponentModel.ISupportInitialize)(this.m_errorBannerPict)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_loadingAnimation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox m_errorBannerPict;
        private System.Windows.Forms.Label m_infoMessageLabel;
        private System.Windows.Forms.PictureBox m_loadingAnimation;
    }
}
