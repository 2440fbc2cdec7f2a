namespace Intuit.Tax.Installers.Setup
{
    partial class TTAppDetectedScreen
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
            this.m_appInUselDescriptionText = new System.Windows.Forms.Label();
            this.m_welcomeTextTitleLabel = new System.Windows.Forms.Label();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_screenContentPanel
            // 
            this.m_screenContentPanel.Controls.Add(this.m_welcomeTextTitleLabel);
            this.m_screenContentPanel.Controls.Add(this.m_appInUselDescriptionText);
            // 
            // m_appInUselDescriptionText
            // 
            this.m_appInUselDescriptionText.AutoSize = true;
            this.m_appInUselDescriptionText.BackColor = System.Drawing.Color.White;
            this.m_appInUselDescriptionText.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_appInUselDescriptionText.Location = new System.Drawing.Point(92, 85);
            this.m_appInUselDescriptionText.MaximumSize = new System.Drawing.Size(560, 0);
            this.m_appInUselDescriptionText.MinimumSize = new System.Drawing.Size(560, 0);
            this.m_appInUselDescriptionText.Name = "m_appInUselDescriptionText";
            this.m_appInUselDescriptionText.Size = new System.Drawing.Size(560, 32);
            this.m_appInUselDescriptionText.TabIndex = 35;
            this.m_appInUselDescriptionText.Text = "To repair/uninstall TurboTax 2012, exit your TurboTax program, then select Next and choose your option.";
            // 
            // m_welcomeTextTitleLabel
            // 
            this.m_welcomeTextTitleLabel.AutoSize = true;
            this.m_welcomeTextTitleLabel.BackColor = System.Drawing.Color.White;
            this.m_welcomeTextTitleLabel.Font = FontManager.Instance.GetUIFont("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_welcomeTextTitleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 57, 166);
            this.m_welcomeTextTitleLabel.Location = new System.Drawing.Point(82, 38);
            this.m_welcomeTextTitleLabel.Name = "m_welcomeTextTitleLabel";
            this.m_welcomeTextTitleLabel.Size = new System.Drawing.Size(264, 25);
            this.m_welcomeTextTitleLabel.TabIndex = 36;
            this.m_welcomeTextTitleLabel.Text = "TurboTax 2012 is Running";
            // 
            // TTAppDetectedScreen
            // 
            this.Name = "TTAppDetectedScreen";
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label m_appInUselDescriptionText;
        private System.Windows.Forms.Label m_welcomeTextTitleLabel;
    }
}
