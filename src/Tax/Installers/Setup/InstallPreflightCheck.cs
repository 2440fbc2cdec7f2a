/*
 * Shows a summary of the chosen update mode and install folder, and starts the install when its
 * button is clicked. The constructor fills the folder label from the owner's INSTALLDIR variable
 * and routes the Install button through the base next-screen handler. Each time the screen gets a
 * new parent, onParentChanged rereads INSTALLDIR, makes sure the folder exists and refreshes both
 * summary texts. Clicking an icon or link label sends the owner to the screen named in that
 * control's Tag.
 */
namespace Intuit.Tax.Installers.Setup
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using System.IO;
  using System.Diagnostics;

  /// <summary>
  /// Installer screen that summarizes the chosen update and install location options and starts the install on click.
  /// </summary>
  public class InstallPreflightCheck : InstallerScreen
  {
    #region Private Member Variables
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private PictureBox m_updateIconView;
    private PictureBox m_folderIconView;
    private TransparentLabel m_updateLink;
    private TransparentLabel m_installLocationLink;

    /// <summary>
    /// Cache the hover color.
    /// </summary>
    private System.Drawing.Color m_linkHoverColor;

    /// <summary>
    /// Cache the forecolor.
    /// </summary>
    private System.Drawing.Color m_linkForeColor;

    private TransparentLabel m_installLocationLabel;
    private BitmapButton m_installButton;
    #endregion Private Member Variables

    /// <summary>
    /// Initializes a new instance of the InstallPreflightCheck class.
    /// </summary>
    /// <param name="name">of the screen</param>
    /// <param name="owner">of this screen</param>
    /// <param name="prev">name</param>
    /// <param name="next">name</param>
    public InstallPreflightCheck(IInstallerScreenOwner owner, string name, string prev, string next)
      : base(owner, name, prev, next)
    {
      InitializeComponent();

      // The folder label is capped at a third of the content panel's width and an eighth of its
      // height. The division is integer, so a 600 by 400 panel gives 200 by 50. This replaces the
      // 450-pixel width limit set in InitializeComponent, which runs first.
      Size contentSize = this.m_screenContentPanel.Size;
      int maxWidth = Convert.ToInt32(contentSize.Width / 3);
      contentSize = this.m_screenContentPanel.Size;
      int maxheight = Convert.ToInt32(contentSize.Height / 8);
      this.m_installLocationLabel.MaximumSize = new Size(maxWidth, maxheight);

      m_linkHoverColor = System.Drawing.Color.SkyBlue;
      m_linkForeColor = System.Drawing.Color.Black;

      // Next is hidden and the Install button is made the default control, so a click on it
      // advances through the same base handler Next would use.
      showControlWithTag(m_buttonAreaBackground, "Next", false);
      m_installButton.Click += installButton_Click;
      m_defaultControl = m_installButton;
      m_installLocationLabel.Text = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
    }

    private void installButton_Click(object sender, EventArgs e)
    {
      base.nextButton_Click(sender, e);
    }

    #region Private Methods

    /// <summary>
    /// Both icons and both link labels route here. The Tag string, UpdateOptionsScreen or
    /// DestinationFolder, is passed as the name of the screen to show, so a sender without a string
    /// Tag passes null.
    /// </summary>
    private void screenLinkClicked(object sender, EventArgs e)
    {
      Control sendingControl = sender as Control;
      if (sendingControl != null)
      {
        string screenTag = sendingControl.Tag as string;
        Owner.displayInstallerScreen(this, screenTag, true);
      }
    }

    /// <summary>
    /// Only senders that are Labels are recolored. linkMouseLeave restores the cached foreground
    /// color.
    /// </summary>
    private void linkMouseHover(object sender, EventArgs e)
    {
      Label hoverControl = sender as Label;
      if (hoverControl != null)
      {
        hoverControl.ForeColor = m_linkHoverColor;
      }
    }

    private void linkMouseLeave(object sender, EventArgs e)
    {
      Label hoverControl = sender as Label;
      if (hoverControl != null)
      {
        hoverControl.ForeColor = m_linkForeColor;
      }
    }

    /// <summary>
    /// This handler runs on every parent change, not only the first, so the directory check and the
    /// label refresh repeat each time the screen is re-parented.
    /// </summary>
    private void onParentChanged(object sender, System.EventArgs e)
    {
      Trace.WriteLine(string.Format("{0} loaded", ScreenName));
      string installDir = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;

      // The constructor is inside the try, so its exceptions are handled below.
      try
      {
        DirectoryInfo installDirectory = new DirectoryInfo(installDir);
        if (!installDirectory.Exists)
        {
          installDirectory.Create();
        }
      }
      catch (Exception ex)
      {
        // The listed path and access errors are only traced, so the screen still fills in its
        // labels. A null INSTALLDIR lands here as ArgumentNullException. Any other exception type
        // is rethrown.
        if (ex is DirectoryNotFoundException ||
            ex is NotSupportedException ||
            ex is IOException ||
            ex is ArgumentNullException ||
            ex is ArgumentException ||
            ex is UnauthorizedAccessException ||
            ex is PathTooLongException)
        {
          Trace.WriteLine(string.Format("InstallerUIController: Failed to create diretcory at {0} with exception {1}", installDir, ex.Message));
        }
        else
        {
          throw;
        }
      }

      // Ampersands are doubled so the label shows them literally instead of as mnemonic markers.
      // For example, C:\A&B becomes C:\A&&B and displays as C:\A&B. A null path becomes empty.
      installDir = (installDir ?? string.Empty).Replace("&", "&&");
      this.m_installLocationLabel.Text = installDir;

      // An unrecognized update type leaves the designer's placeholder text in place.
      switch (ApplicationUtils.UpdateType)
      {
        case ApplicationUtils.UPDATE_TYPE.Automatic:
          this.m_updateLink.Text = "Automatic";
          break;
        case ApplicationUtils.UPDATE_TYPE.AskFirst:
          this.m_updateLink.Text = "Ask me first";
          break;
        case ApplicationUtils.UPDATE_TYPE.Manual:
          this.m_updateLink.Text = "I want to get updates on my own";
          break;
        default:
          break;
      }
    }
    #endregion Private Methods

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise false</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_updateIconView = new System.Windows.Forms.PictureBox();
      this.m_folderIconView = new System.Windows.Forms.PictureBox();
      this.m_updateLink = new Intuit.Tax.Installers.Setup.TransparentLabel();
      this.m_installLocationLink = new Intuit.Tax.Installers.Setup.TransparentLabel();
      this.m_installLocationLabel = new Intuit.Tax.Installers.Setup.TransparentLabel();
      this.m_installButton = new Intuit.Tax.Installers.Setup.BitmapButton();
      var m_preflightHeading = new Intuit.Tax.Installers.Setup.TransparentLabel();
      this.m_buttonAreaBackground.SuspendLayout();
      this.m_screenContentPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_updateIconView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_folderIconView)).BeginInit();
      this.SuspendLayout();
      // 
      // m_buttonAreaBackground
      // 
      this.m_buttonAreaBackground.Controls.Add(this.m_installButton);
      this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_installButton, 0);
      this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_defaultControl, 0);
      this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_backButton, 0);
      this.m_buttonAreaBackground.Controls.SetChildIndex(this.m_cancelButton, 0);
      // 
      // m_screenContentPanel
      // 
      this.m_screenContentPanel.Controls.Add(this.m_installLocationLabel);
      this.m_screenContentPanel.Controls.Add(this.m_updateLink);
      this.m_screenContentPanel.Controls.Add(this.m_installLocationLink);
      // 
      // m_preflightHeading
      // 
      m_preflightHeading.AutoSize = true;
      m_preflightHeading.BackColor = System.Drawing.Color.Transparent;
      m_preflightHeading.Font =  FontManager.Instance.GetUIFont("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      m_preflightHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
      m_preflightHeading.Location = new System.Drawing.Point(82, 38);
      m_preflightHeading.Name = "m_preflightTextDetail";
      m_preflightHeading.Size = new System.Drawing.Size(213, 25);
      m_preflightHeading.TabIndex = 34;
      m_preflightHeading.Text = "What You've Chosen";
      m_preflightHeading.TransparentBackColor = System.Drawing.Color.Transparent;
      // 
      // m_updateIconView
      // 
      this.m_updateIconView.BackColor = System.Drawing.Color.White;
      this.m_updateIconView.BackgroundImage = Properties.Resources.UpdateIcon;
      this.m_updateIconView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.m_updateIconView.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_updateIconView.Location = new System.Drawing.Point(105, 98);
      this.m_updateIconView.Name = "m_updateIconView";
      this.m_updateIconView.Size = new System.Drawing.Size(36, 36);
      this.m_updateIconView.TabIndex = 37;
      this.m_updateIconView.TabStop = false;
      this.m_updateIconView.Tag = "UpdateOptionsScreen";
      this.m_updateIconView.Click += new System.EventHandler(this.screenLinkClicked);
      //
      // m_folderIconView
      //
      this.m_folderIconView.BackColor = System.Drawing.Color.White;
      this.m_folderIconView.BackgroundImage = Properties.Resources.Harddisk;
      this.m_folderIconView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.m_folderIconView.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_folderIconView.Location = new System.Drawing.Point(105, 172);
      this.m_folderIconView.Name = "m_folderIconView";
      this.m_folderIconView.Size = new System.Drawing.Size(39, 33);
      this.m_folderIconView.TabIndex = 38;
      this.m_folderIconView.TabStop = false;
      this.m_folderIconView.Tag = "DestinationFolder";
      this.m_folderIconView.Click += new System.EventHandler(this.screenLinkClicked);
      // 
      // m_updateLink
      // 
      this.m_updateLink.AutoSize = true;
      this.m_updateLink.BackColor = System.Drawing.Color.Transparent;
      this.m_updateLink.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_updateLink.Font =  FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_updateLink.ForeColor = System.Drawing.Color.Black;
      this.m_updateLink.Location = new System.Drawing.Point(158, 107);
      this.m_updateLink.MinimumSize = new System.Drawing.Size(348, 0);
      this.m_updateLink.Name = "m_updateLink";
      this.m_updateLink.Size = new System.Drawing.Size(348, 32);
      this.m_updateLink.TabIndex = 3;
      this.m_updateLink.Tag = "UpdateOptionsScreen";
      this.m_updateLink.Text = "Update automatically [OR I\'ll check for updates myself OR \r\n                                   " +
    "I don\'t have an Internet connection]";
      this.m_updateLink.TransparentBackColor = System.Drawing.Color.Transparent;
      this.m_updateLink.MouseLeave += new System.EventHandler(this.linkMouseLeave);
      this.m_updateLink.Click += new System.EventHandler(this.screenLinkClicked);
      this.m_updateLink.MouseHover += new System.EventHandler(this.linkMouseHover);
      // 
      // m_installLocationLink
      // 
      this.m_installLocationLink.AutoSize = true;
      this.m_installLocationLink.BackColor = System.Drawing.Color.Transparent;
      this.m_installLocationLink.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_installLocationLink.Font =  FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_installLocationLink.Location = new System.Drawing.Point(158, 172);
      this.m_installLocationLink.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
      this.m_installLocationLink.MaximumSize = new System.Drawing.Size(400, 0);
      this.m_installLocationLink.MinimumSize = new System.Drawing.Size(114, 0);
      this.m_installLocationLink.Name = "m_installLocationLink";
      this.m_installLocationLink.Size = new System.Drawing.Size(114, 16);
      this.m_installLocationLink.TabIndex = 4;
      this.m_installLocationLink.Tag = "DestinationFolder";
      this.m_installLocationLink.Text = "TurboTax location:";
      this.m_installLocationLink.TransparentBackColor = System.Drawing.Color.Transparent;
      this.m_installLocationLink.MouseLeave += new System.EventHandler(this.linkMouseLeave);
      this.m_installLocationLink.Click += new System.EventHandler(this.screenLinkClicked);
      this.m_installLocationLink.MouseHover += new System.EventHandler(this.linkMouseHover);
      // 
      // m_installLocationLabel
      // 
      this.m_installLocationLabel.AutoEllipsis = true;
      this.m_installLocationLabel.AutoSize = true;
      this.m_installLocationLabel.BackColor = System.Drawing.Color.Transparent;
      this.m_installLocationLabel.Font =  FontManager.Instance.GetUIFont("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_installLocationLabel.Location = new System.Drawing.Point(158, 195);
      this.m_installLocationLabel.MaximumSize = new System.Drawing.Size(450, 0);
      this.m_installLocationLabel.MinimumSize = new System.Drawing.Size(364, 0);
      this.m_installLocationLabel.Name = "m_installLocationLabel";
      this.m_installLocationLabel.Size = new System.Drawing.Size(364, 15);
      this.m_installLocationLabel.TabIndex = 49;
      this.m_installLocationLabel.Text = "C:\\Program Files";
      this.m_installLocationLabel.TransparentBackColor = System.Drawing.Color.Transparent;
      // 
      // m_installButton
      // 
      this.m_installButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.m_installButton.AutoSize = true;
      this.m_installButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.m_installButton.BackColor = System.Drawing.Color.LightSkyBlue;
      this.m_installButton.BorderColor = System.Drawing.Color.SteelBlue;
      this.m_installButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
      this.m_installButton.ButtonValue = 0;
      this.m_installButton.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_installButton.DrawTextTitle = true;
      this.m_installButton.FocusRectangleEnabled = true;
      this.m_installButton.Font =  FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_installButton.ForeColor = System.Drawing.Color.Black;
      this.m_installButton.Image = null;
      this.m_installButton.ImageBorderColor = System.Drawing.Color.SteelBlue;
      this.m_installButton.ImageBorderEnabled = false;
      this.m_installButton.ImageDropShadow = false;
      this.m_installButton.ImageFocused = null;
      this.m_installButton.ImageInactive = null;
      this.m_installButton.ImageMouseOver = null;
      this.m_installButton.ImageNormal = null;
      this.m_installButton.ImagePressed = null;
      this.m_installButton.InnerBorderColor = System.Drawing.Color.SteelBlue;
      this.m_installButton.InnerBorderColor_Focus = System.Drawing.Color.SteelBlue;
      this.m_installButton.InnerBorderColor_MouseOver = System.Drawing.Color.SteelBlue;
      this.m_installButton.Location = new System.Drawing.Point(587, 18);
      this.m_installButton.MinimumSize = new System.Drawing.Size(74, 29);
      this.m_installButton.Name = "m_installButton";
      this.m_installButton.OffsetPressedContent = false;
      this.m_installButton.Size = new System.Drawing.Size(74, 29);
      this.m_installButton.StretchImage = false;
      this.m_installButton.TabIndex = 0;
      this.m_installButton.Tag = "Install";
      this.m_installButton.Text = "&Install";
      this.m_installButton.TextDropShadow = false;
      this.m_installButton.UseVisualStyleBackColor = false;
      // 
      // InstallPreflightCheck
      // 
      this.Controls.Add(this.m_folderIconView);
      this.Controls.Add(this.m_updateIconView);
      this.Controls.Add(m_preflightHeading);
      this.Name = "InstallPreflightCheck";
      this.ParentChanged += new System.EventHandler(this.onParentChanged);
      this.Controls.SetChildIndex(this.m_buttonAreaBackground, 0);
      this.Controls.SetChildIndex(this.m_screenContentPanel, 0);
      this.Controls.SetChildIndex(m_preflightHeading, 0);
      this.Controls.SetChildIndex(this.m_updateIconView, 0);
      this.Controls.SetChildIndex(this.m_folderIconView, 0);
      this.m_buttonAreaBackground.ResumeLayout(false);
      this.m_buttonAreaBackground.PerformLayout();
      this.m_screenContentPanel.ResumeLayout(false);
      this.m_screenContentPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_updateIconView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_folderIconView)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout(); 
    }
  } //// class InstallPreflightCheck
}
