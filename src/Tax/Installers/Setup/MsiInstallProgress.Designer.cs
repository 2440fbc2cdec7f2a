using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;
using Intuit.Tax.Installers.Setup.Properties;

namespace Intuit.Tax.Installers.Setup
{
    public partial class MsiInstallProgress : InstallerScreen, IInstallProcessOwner
    {
        /// <summary>
        /// Not created by this screen: the constructor looks it up on the parent window by the tag
        /// "Progress Bar". It stays null if that control is not an HBProgressBar.
        /// </summary>
        private HBProgressBar m_installProgressBar;
        
        /// <summary>
        /// The total install MSI size 
        /// </summary>
        private readonly int m_totalInstallSize;
        
        /// <summary>  
        /// Required designer variable.  
        /// </summary>  
        private System.ComponentModel.IContainer components;
        private Label m_currentInstallItemLabel;
        private System.Windows.Forms.Timer m_backticks;
        private System.Windows.Forms.Timer m_screenTransitionTimer;
        /// <summary>
        /// Hidden until installProcessFinished shows it in place of the progress bar.
        /// </summary>
        private BitmapButton m_launchButton;
        private Label m_confidenceMessageLabel;        
        private PictureBox m_purpleIconPictureBox;
        private PictureBox m_greenBall;
        private PictureBox m_bluePictureBox;
        private Label m_easystepLabel;
        private Label m_doubleChecklabel;
        private Label m_visaCardlabel;
        private Label m_freeEfilelabel;
        private DoubleBufferedTableLayoutPanel m_LastPageTableLayoutPanel;
        private Intuit.Tax.Installers.Setup.Controllers.LabelBold m_accuracyLabel;
        private Intuit.Tax.Installers.Setup.Controllers.LabelBold m_accuracyLabe2;
        private Intuit.Tax.Installers.Setup.Controllers.LabelBold m_uptoDateLabel;
        private Intuit.Tax.Installers.Setup.Controllers.LabelBold m_uptoDateLabel2;
        private Intuit.Tax.Installers.Setup.Controllers.LabelBold m_efileLabel;
        private Intuit.Tax.Installers.Setup.Controllers.LabelBold m_efileLabel2;
        private Label label1;
        /// <summary>  
        /// Disposes the control and its children.  
        /// </summary>  
        /// <param name="disposing">true if Dispose was called explicitly, false otherwise</param>  
        protected override void Dispose(bool disposing)
        {
            // Only controls created with the container are disposed here. The m_backticks timer is
            // created without it, so it is not disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>  
        /// Designer method for initializing the child components of this control.  
        /// </summary>  
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_currentInstallItemLabel = new System.Windows.Forms.Label();
            this.m_screenTransitionTimer = new System.Windows.Forms.Timer(this.components);
            this.m_launchButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_confidenceMessageLabel = new System.Windows.Forms.Label();
            this.m_purpleIconPictureBox = new System.Windows.Forms.PictureBox();
            this.m_bluePictureBox = new System.Windows.Forms.PictureBox();
            this.m_greenBall = new System.Windows.Forms.PictureBox();
            this.m_easystepLabel = new System.Windows.Forms.Label();
            this.m_doubleChecklabel = new System.Windows.Forms.Label();
            this.m_freeEfilelabel = new System.Windows.Forms.Label();
            this.m_visaCardlabel = new System.Windows.Forms.Label();
            this.m_LastPageTableLayoutPanel = new Intuit.Tax.Installers.Setup.DoubleBufferedTableLayoutPanel();
            this.m_accuracyLabel = new Intuit.Tax.Installers.Setup.Controllers.LabelBold();
            this.m_accuracyLabe2 = new Intuit.Tax.Installers.Setup.Controllers.LabelBold();
            this.m_uptoDateLabel = new Intuit.Tax.Installers.Setup.Controllers.LabelBold();
            this.m_uptoDateLabel2 = new Intuit.Tax.Installers.Setup.Controllers.LabelBold();
            this.m_efileLabel = new Intuit.Tax.Installers.Setup.Controllers.LabelBold();
            this.m_efileLabel2 = new Intuit.Tax.Installers.Setup.Controllers.LabelBold();
            this.label1 = new System.Windows.Forms.Label();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_purpleIconPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bluePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_greenBall)).BeginInit();
            this.m_LastPageTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_buttonAreaBackground
            // 
            this.m_buttonAreaBackground.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.m_buttonAreaBackground.Controls.Add(this.m_launchButton);
            this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_launchButton, 0);
            this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_defaultControl, 0);
            this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_backButton, 0);
            this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_cancelButton, 0);
            // 
            // m_screenContentPanel
            // 
            this.m_screenContentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.m_screenContentPanel.Controls.Add(this.m_LastPageTableLayoutPanel);
            this.m_screenContentPanel.Controls.Add(this.m_visaCardlabel);
            this.m_screenContentPanel.Controls.Add(this.m_freeEfilelabel);
            this.m_screenContentPanel.Controls.Add(this.m_doubleChecklabel);
            this.m_screenContentPanel.Controls.Add(this.m_easystepLabel);
             // 
            // current install item message label
            // 
            this.m_currentInstallItemLabel.AutoSize = true;
            this.m_currentInstallItemLabel.Location = new System.Drawing.Point(12, 91);
            this.m_currentInstallItemLabel.Name = "m_currentInstallItemLabel";
            this.m_currentInstallItemLabel.Size = new System.Drawing.Size(0, 13);
            this.m_currentInstallItemLabel.TabIndex = 5;
            // 
            // m_launchButton
            // 
            this.m_launchButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_launchButton.AutoSize = true;
            this.m_launchButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_launchButton.BackColor = Color.LightSkyBlue;
            this.m_launchButton.BorderColor = Color.SteelBlue;
            this.m_launchButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_launchButton.ButtonValue = 0;
            this.m_launchButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_launchButton.DrawTextTitle = true;
            this.m_launchButton.FocusRectangleEnabled = true;
            this.m_launchButton.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.m_launchButton.ForeColor = System.Drawing.Color.Black;
            this.m_launchButton.Image = null;
            this.m_launchButton.ImageBorderColor = Color.SteelBlue;
            this.m_launchButton.ImageBorderEnabled = false;
            this.m_launchButton.ImageDropShadow = false;
            this.m_launchButton.ImageFocused = null;
            this.m_launchButton.ImageInactive = null;
            this.m_launchButton.ImageMouseOver = null;
            this.m_launchButton.ImageNormal = null;
            this.m_launchButton.ImagePressed = null;
            this.m_launchButton.InnerBorderColor = Color.SteelBlue;
            this.m_launchButton.InnerBorderColor_Focus = Color.SteelBlue;
            this.m_launchButton.InnerBorderColor_MouseOver = Color.SteelBlue;
            this.m_launchButton.Location = new System.Drawing.Point(463, 18);
            this.m_launchButton.MinimumSize = new System.Drawing.Size(197, 29);
            this.m_launchButton.Name = "m_launchButton";
            this.m_launchButton.OffsetPressedContent = false;
            this.m_launchButton.Size = new System.Drawing.Size(197, 29);
            this.m_launchButton.StretchImage = false;
            this.m_launchButton.TabIndex = 0;
            this.m_launchButton.Tag = "Launch TurboTax Now";
            this.m_launchButton.Text = "&Launch TurboTax Now";
            this.m_launchButton.TextDropShadow = false;
            this.m_launchButton.UseVisualStyleBackColor = false;
            this.m_launchButton.Visible = false;
            this.m_launchButton.Click += new System.EventHandler(this.launchButton_Clicked);
            // 
            // m_confidenceMessageLabel
            // 
            this.m_confidenceMessageLabel.AutoSize = true;
            this.m_confidenceMessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_LastPageTableLayoutPanel.SetColumnSpan(this.m_confidenceMessageLabel, 2);
            this.m_confidenceMessageLabel.Font = new Font("Arial", 16.0F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_confidenceMessageLabel.ForeColor = Color.FromArgb(0, 57, 166);
            this.m_confidenceMessageLabel.Location = new System.Drawing.Point(3, 0);
            this.m_confidenceMessageLabel.Name = "m_confidenceMessageLabel";
            this.m_confidenceMessageLabel.Size = new System.Drawing.Size(312, 25);
            this.m_confidenceMessageLabel.TabIndex = 4;
            this.m_confidenceMessageLabel.Text = "Prepare Your Return With Ease";
            // 
            // m_purpleIconPictureBox
            // 
            this.m_purpleIconPictureBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            this.m_purpleIconPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.m_purpleIconPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.m_purpleIconPictureBox.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.GpsIcon;
            this.m_purpleIconPictureBox.Location = new System.Drawing.Point(0, 44);
            this.m_purpleIconPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.m_purpleIconPictureBox.Name = "m_purpleIconPictureBox";
            this.m_purpleIconPictureBox.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.m_LastPageTableLayoutPanel.SetRowSpan(this.m_purpleIconPictureBox, 2);
            this.m_purpleIconPictureBox.Size = new System.Drawing.Size(66, 86);
            this.m_purpleIconPictureBox.TabIndex = 5;
            this.m_purpleIconPictureBox.TabStop = false;
            // 
            // m_bluePictureBox
            // 
            this.m_bluePictureBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            this.m_bluePictureBox.BackColor = System.Drawing.Color.Transparent;
            this.m_bluePictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_bluePictureBox.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.DoubleCheckIcon;
            this.m_bluePictureBox.Location = new System.Drawing.Point(3, 130);
            this.m_bluePictureBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.m_bluePictureBox.Name = "m_bluePictureBox";
            this.m_bluePictureBox.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.m_LastPageTableLayoutPanel.SetRowSpan(this.m_bluePictureBox, 2);
            this.m_bluePictureBox.Size = new System.Drawing.Size(60, 83);
            this.m_bluePictureBox.TabIndex = 6;
            this.m_bluePictureBox.TabStop = false;
            // 
            // m_greenBall
            // 
            this.m_greenBall.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            this.m_greenBall.BackColor = System.Drawing.Color.Transparent;
            this.m_greenBall.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_greenBall.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.InstallerEfile;
            this.m_greenBall.Location = new System.Drawing.Point(3, 216);
            this.m_greenBall.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.m_greenBall.Name = "m_greenBall";
            this.m_greenBall.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.m_LastPageTableLayoutPanel.SetRowSpan(this.m_greenBall, 2);
            this.m_greenBall.Size = new System.Drawing.Size(60, 86);
            this.m_greenBall.TabIndex = 7;
            this.m_greenBall.TabStop = false;
            // 
            // m_easystepLabel
            // 
            this.m_easystepLabel.AutoEllipsis = true;
            this.m_easystepLabel.AutoSize = true;            
            this.m_easystepLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_easystepLabel.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_easystepLabel.ForeColor = Color.Black;
            this.m_easystepLabel.Location = new System.Drawing.Point(311, 85);
            this.m_easystepLabel.Name = "m_easystepLabel";
            this.m_easystepLabel.Size = new System.Drawing.Size(0, 16);
            this.m_easystepLabel.TabIndex = 17;
            // 
            // m_doubleChecklabel
            // 
            this.m_doubleChecklabel.AutoEllipsis = true;
            this.m_doubleChecklabel.AutoSize = true;
            this.m_doubleChecklabel.BackColor = System.Drawing.Color.Transparent;
            this.m_doubleChecklabel.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_doubleChecklabel.ForeColor = Color.Black;
            this.m_doubleChecklabel.Location = new System.Drawing.Point(385, 149);
            this.m_doubleChecklabel.Name = "m_doubleChecklabel";
            this.m_doubleChecklabel.Size = new System.Drawing.Size(0, 16);
            this.m_doubleChecklabel.TabIndex = 18;
            // 
            // m_freeEfilelabel
            // 
            this.m_freeEfilelabel.AutoEllipsis = true;
            this.m_freeEfilelabel.AutoSize = true;           
            this.m_freeEfilelabel.BackColor = System.Drawing.Color.Transparent;
            this.m_freeEfilelabel.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_freeEfilelabel.ForeColor = Color.Black;
            this.m_freeEfilelabel.Location = new System.Drawing.Point(381, 214);
            this.m_freeEfilelabel.Name = "m_freeEfilelabel";
            this.m_freeEfilelabel.Size = new System.Drawing.Size(0, 16);
            this.m_freeEfilelabel.TabIndex = 19;
            // 
            // m_visaCardlabel
            // 
            this.m_visaCardlabel.AutoEllipsis = true;
            this.m_visaCardlabel.AutoSize = true;
            this.m_visaCardlabel.BackColor = System.Drawing.Color.Transparent;
            this.m_visaCardlabel.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.m_visaCardlabel.ForeColor = System.Drawing.Color.Black;
            this.m_visaCardlabel.Location = new System.Drawing.Point(421, 270);
            this.m_visaCardlabel.Name = "m_visaCardlabel";
            this.m_visaCardlabel.Size = new System.Drawing.Size(0, 16);
            this.m_visaCardlabel.TabIndex = 20;
            // 
            // m_LastPageTableLayoutPanel
            // 
            this.m_LastPageTableLayoutPanel.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left));
            this.m_LastPageTableLayoutPanel.ColumnCount = 2;
            this.m_LastPageTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10.67323F));
            this.m_LastPageTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 89.32677F));
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_greenBall, 0, 5);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_bluePictureBox, 0, 3);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_confidenceMessageLabel, 0, 0);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_purpleIconPictureBox, 0, 1);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_accuracyLabel, 1, 1);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_accuracyLabe2, 1, 2);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_uptoDateLabel, 1, 3);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_uptoDateLabel2, 1, 4);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_efileLabel, 1, 5);
            this.m_LastPageTableLayoutPanel.Controls.Add(this.m_efileLabel2, 1, 6);
            this.m_LastPageTableLayoutPanel.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_LastPageTableLayoutPanel.Location = new System.Drawing.Point(50, 22);
            this.m_LastPageTableLayoutPanel.Name = "m_LastPageTableLayoutPanel";
            this.m_LastPageTableLayoutPanel.RowCount = 7;
            this.m_LastPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 14.53115F));
            this.m_LastPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8.446763F));
            this.m_LastPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20.04285F));
            this.m_LastPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8.446763F));
            this.m_LastPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20.04285F));
            this.m_LastPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8.446763F));
            this.m_LastPageTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20.04285F));
            this.m_LastPageTableLayoutPanel.Size = new System.Drawing.Size(623, 305);
            this.m_LastPageTableLayoutPanel.TabIndex = 21;
            // 
            // m_accuracyLabel
            // 
            this.m_accuracyLabel.AutoSize = true;
            this.m_accuracyLabel.Location = new System.Drawing.Point(69, 51);
            this.m_accuracyLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.m_accuracyLabel.Name = "m_accuracyLabel";
            this.m_accuracyLabel.Size = new System.Drawing.Size(500, 16);
            this.m_accuracyLabel.TabIndex = 13;
            this.m_accuracyLabel.Text = "Let us lead the way.We'll guide you step-by-step like a GPS and make sure you get " +
                ".";
            // 
            // m_accuracyLabe2
            // 
            this.m_accuracyLabe2.AutoSize = true;
            this.m_accuracyLabe2.Location = new System.Drawing.Point(69, 69);
            this.m_accuracyLabe2.Name = "m_accuracyLabe2";
            this.m_accuracyLabe2.Size = new System.Drawing.Size(231, 16);
            this.m_accuracyLabe2.TabIndex = 14;
            this.m_accuracyLabe2.Text = "get your maximum refund, guaranteed.";
            // 
            // m_uptoDateLabel
            // 
            this.m_uptoDateLabel.AutoSize = true;
            this.m_uptoDateLabel.Location = new System.Drawing.Point(69, 137);
            this.m_uptoDateLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.m_uptoDateLabel.Name = "m_uptoDateLabel";
            this.m_uptoDateLabel.Size = new System.Drawing.Size(478, 16);
            this.m_uptoDateLabel.TabIndex = 15;
            this.m_uptoDateLabel.Text = "Automatically double checks as you go to help make sure your return is accurate";
            // 
            // m_uptoDateLabel2
            // 
            this.m_uptoDateLabel2.AutoSize = true;
            this.m_uptoDateLabel2.Location = new System.Drawing.Point(69, 155);
            this.m_uptoDateLabel2.Name = "m_uptoDateLabel2";
            this.m_uptoDateLabel2.Size = new System.Drawing.Size(296, 16);
            this.m_uptoDateLabel2.TabIndex = 16;
            this.m_uptoDateLabel2.Text = "and you’re getting your maximum refund possible.";
            // 
            // m_efileLabel
            // 
            this.m_efileLabel.AutoSize = true;
            this.m_efileLabel.Location = new System.Drawing.Point(69, 223);
            this.m_efileLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.m_efileLabel.Name = "m_efileLabel";
            this.m_efileLabel.Size = new System.Drawing.Size(499, 16);
            this.m_efileLabel.TabIndex = 17;
            this.m_efileLabel.Text = "Free Federal E-File Included. Receive IRS confirmation and get your maximum refun" +
                "d";
            // 
            // m_efileLabel2
            // 
            this.m_efileLabel2.AutoSize = true;
            this.m_efileLabel2.Location = new System.Drawing.Point(69, 241);
            this.m_efileLabel2.Name = "m_efileLabel2";
            this.m_efileLabel2.Size = new System.Drawing.Size(124, 16);
            this.m_efileLabel2.TabIndex = 18;
            this.m_efileLabel2.Text = "in as few as 7 days.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(122, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "label1";
            // 
            // MsiInstallProgress
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_currentInstallItemLabel);
            this.Name = "MsiInstallProgress";
            this.Size = new System.Drawing.Size(679, 394);
            this.Load += new System.EventHandler(this.progressScreenLoaded);
            this.ParentChanged += new System.EventHandler(this.progressScreenParent_Changed);
            this.Controls.SetChildIndex(this.m_buttonAreaBackground, 0);
            this.Controls.SetChildIndex(this.m_screenContentPanel, 0);
            this.Controls.SetChildIndex(this.m_currentInstallItemLabel, 0);
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_purpleIconPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bluePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_greenBall)).EndInit();
            this.m_LastPageTableLayoutPanel.ResumeLayout(false);
            this.m_LastPageTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
