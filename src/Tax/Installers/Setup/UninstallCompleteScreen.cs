/*
 * Final uninstaller screen: shows a completion message and a single exit button that ends the UI,
 * restarting the machine first when ApplicationUtils reports a reboot is required. SetRebootText
 * swaps the description and the button caption to restart wording.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;

namespace Intuit.Tax.Installers.Setup
{
    public class UninstallCompleteScreen : InstallerScreen
    {
        private IContainer components;
        private Label m_uninstallCompleteHeaderLabel;
        private Label m_uninstallDescriptionText;
        private BitmapButton m_exitButton;
        private PictureBox m_importantFlagIconView;
        private Label m_taxfileNotRemovedlabel;

        public UninstallCompleteScreen(IInstallerScreenOwner owner, string name,
            string prev, string next)
            : base(owner, name, prev, next)
        {
            InitializeComponent();

            // Passes false for the Back, Next and Cancel tags in the button area, leaving
            // m_exitButton, which InitializeComponent adds there, as the screen's action and its
            // default control.
            showControlWithTag(m_buttonAreaBackground, "Back", false);
            showControlWithTag(m_buttonAreaBackground, "Next", false);
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);

            m_defaultControl = m_exitButton;
        }

        public void SetRebootText()
        {
            m_uninstallDescriptionText.Text = "We need to restart your computer to ensure the uninstallation of TurboTax is complete.  Be sure to save anything you've been working on before restarting.";
            m_exitButton.Tag = "Restart Now";
            m_exitButton.Text = "&Restart Now";
        }

        private void m_exitButton_Click(object sender, EventArgs e)
        {
            // The restart depends on RebootRequired at click time, not on whether SetRebootText
            // ran. shutdown /r /t 0 restarts Windows with no delay, and exitUI(true) is still
            // called afterward.
            if (ApplicationUtils.RebootRequired)
            {
                Process.Start("ShutDown", "/r /t 0");
            }

            Owner.exitUI(true);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.m_uninstallCompleteHeaderLabel = new System.Windows.Forms.Label();
            this.m_uninstallDescriptionText = new System.Windows.Forms.Label();
            this.m_exitButton = new BitmapButton();
            this.m_importantFlagIconView = new System.Windows.Forms.PictureBox();
            this.m_taxfileNotRemovedlabel = new System.Windows.Forms.Label();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_importantFlagIconView)).BeginInit();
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
            this.m_screenContentPanel.Controls.Add(this.m_taxfileNotRemovedlabel);
            this.m_screenContentPanel.Controls.Add(this.m_importantFlagIconView);
            this.m_screenContentPanel.Controls.Add(this.m_uninstallDescriptionText);
            // 
            // m_uninstallCompleteHeaderLabel
            // 
            this.m_uninstallCompleteHeaderLabel.AutoSize = true;
            this.m_uninstallCompleteHeaderLabel.BackColor = System.Drawing.Color.White;
            this.m_uninstallCompleteHeaderLabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_uninstallCompleteHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
            this.m_uninstallCompleteHeaderLabel.Location = new System.Drawing.Point(82, 38);
            this.m_uninstallCompleteHeaderLabel.Name = "m_uninstallCompleteHeaderLabel";
            this.m_uninstallCompleteHeaderLabel.Size = new System.Drawing.Size(191, 25);
            this.m_uninstallCompleteHeaderLabel.TabIndex = 45;
            this.m_uninstallCompleteHeaderLabel.Text = "Uninstall Complete";
            // 
            // m_uninstallDescriptionText
            // 
            this.m_uninstallDescriptionText.AutoSize = true;
            this.m_uninstallDescriptionText.BackColor = System.Drawing.Color.White;
            this.m_uninstallDescriptionText.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_uninstallDescriptionText.Location = new System.Drawing.Point(92, 82);
            this.m_uninstallDescriptionText.MaximumSize = new System.Drawing.Size(550, 0);
            this.m_uninstallDescriptionText.MinimumSize = new System.Drawing.Size(404, 16);
            this.m_uninstallDescriptionText.Name = "m_uninstallDescriptionText";
            this.m_uninstallDescriptionText.Size = new System.Drawing.Size(404, 16);
            this.m_uninstallDescriptionText.TabIndex = 46;
            this.m_uninstallDescriptionText.Text = "Your TurboTax 2012 program has been removed from your computer.";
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
            this.m_exitButton.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.m_exitButton.MinimumSize = new System.Drawing.Size(74, 26);
            this.m_exitButton.Name = "m_exitButton";
            this.m_exitButton.OffsetPressedContent = false;
            this.m_exitButton.Size = new System.Drawing.Size(74, 26);
            this.m_exitButton.StretchImage = false;
            this.m_exitButton.TabIndex = 0;
            this.m_exitButton.Tag = "Done";
            this.m_exitButton.Text = "&Done";
            this.m_exitButton.TextDropShadow = false;
            this.m_exitButton.UseVisualStyleBackColor = false;
            this.m_exitButton.Click += new System.EventHandler(this.m_exitButton_Click);
            // 
            // m_importantFlagIconView
            // 
            this.m_importantFlagIconView.BackColor = System.Drawing.Color.Transparent;
            this.m_importantFlagIconView.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.RedFlag;
            this.m_importantFlagIconView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_importantFlagIconView.Location = new System.Drawing.Point(95, 120);
            this.m_importantFlagIconView.Name = "m_importantFlagIconView";
            this.m_importantFlagIconView.Size = new System.Drawing.Size(35, 41);
            this.m_importantFlagIconView.TabIndex = 47;
            this.m_importantFlagIconView.TabStop = false;
            // 
            // m_taxfileNotRemovedlabel
            // 
            this.m_taxfileNotRemovedlabel.AutoSize = true;
            this.m_taxfileNotRemovedlabel.BackColor = System.Drawing.Color.White;
            this.m_taxfileNotRemovedlabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_taxfileNotRemovedlabel.Location = new System.Drawing.Point(137, 133);
            this.m_taxfileNotRemovedlabel.MaximumSize = new System.Drawing.Size(600, 0);
            this.m_taxfileNotRemovedlabel.Name = "m_taxfileNotRemovedlabel";
            this.m_taxfileNotRemovedlabel.Size = new System.Drawing.Size(269, 16);
            this.m_taxfileNotRemovedlabel.TabIndex = 48;
            this.m_taxfileNotRemovedlabel.Text = "Your tax file is safe and hasn\'t been removed.";
            // 
            // UninstallCompleteScreen
            // 
            this.Controls.Add(this.m_uninstallCompleteHeaderLabel);
            this.Name = "UninstallCompleteScreen";
            this.Controls.SetChildIndex(this.m_buttonAreaBackground, 0);
            this.Controls.SetChildIndex(this.m_screenContentPanel, 0);
            this.Controls.SetChildIndex(this.m_uninstallCompleteHeaderLabel, 0);
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_importantFlagIconView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
