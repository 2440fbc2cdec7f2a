namespace Intuit.Tax.Installers.Setup
{
    partial class CustomTitleBarWindow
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomTitleBarWindow));
            this.m_exitButton = new FormControlBoxButton();
            this.SuspendLayout();
            // 
            // m_exitButton
            // 
            this.m_exitButton.BackColor = System.Drawing.Color.Transparent;
            this.m_exitButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.m_exitButton.BorderColor = System.Drawing.Color.Transparent;
            this.m_exitButton.BtnState = BtnState.Normal;
            this.m_exitButton.ButtonValue = 0;
            this.m_exitButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_exitButton.DrawTextTitle = false;
            this.m_exitButton.FlatAppearance.BorderSize = 0;
            this.m_exitButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_exitButton.FocusRectangleEnabled = false;
            this.m_exitButton.Image = null;
            this.m_exitButton.ImageBorderColor = System.Drawing.Color.Transparent;
            this.m_exitButton.ImageBorderEnabled = false;
            this.m_exitButton.ImageDropShadow = false;
            this.m_exitButton.ImageFocused = null;
            this.m_exitButton.ImageInactive = null;
            this.m_exitButton.ImageMouseOver = global::Intuit.Tax.Installers.Setup.Properties.Resources.ExitButtonDown;
            this.m_exitButton.ImageNormal = global::Intuit.Tax.Installers.Setup.Properties.Resources.ExitButtonUp;
            this.m_exitButton.ImagePressed = global::Intuit.Tax.Installers.Setup.Properties.Resources.ExitButtonUp;
            this.m_exitButton.InnerBorderColor = System.Drawing.Color.Transparent;
            this.m_exitButton.InnerBorderColor_Focus = System.Drawing.Color.Transparent;
            this.m_exitButton.InnerBorderColor_MouseOver = System.Drawing.Color.Transparent;
            this.m_exitButton.Location = new System.Drawing.Point(305, 1);
            this.m_exitButton.Margin = new System.Windows.Forms.Padding(0);
            this.m_exitButton.Name = "m_exitButton";
            this.m_exitButton.OffsetPressedContent = false;
            this.m_exitButton.Size = new System.Drawing.Size(31, 18);
            this.m_exitButton.StretchImage = true;
            this.m_exitButton.TabIndex = 2;
            this.m_exitButton.TextDropShadow = false;
            this.m_exitButton.UseVisualStyleBackColor = false;
            this.m_exitButton.Click += new System.EventHandler(this.formClose);
            // 
            // CustomTitleBarWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(339, 364);
            this.ControlBox = false;
            this.Controls.Add(this.m_exitButton);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CustomTitleBarWindow";
            this.ResumeLayout(false);
        }

        protected FormControlBoxButton m_exitButton;
    }
}
