/*
 * Shows progress while the owner runs an install, then moves to the next screen when the install
 * is nearly complete. Loading the screen calls startInstallProcess, which disables the window's
 * close button, resets the bar and the finish flag, then asks the owner to start. Progress events
 * update the bar. The first event that brings it within 5 of the maximum reports completion to the
 * owner, advances the screen and re-enables the close button. No navigation buttons are shown
 * meanwhile.
 */
namespace Intuit.Tax.Installers.Setup
{
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.Windows.Forms;
  using Intuit.Dalvevik.Esd.Core.Specific.Installation;

  /// <summary>
  /// Autoupdate installation progress UI Screen.
  /// </summary>
  public class SuperPatchProgressScreen : InstallerScreen, IInstallProcessOwner
  {
    #region Private member variables
    
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private HBProgressBar m_superPatchInstallProgressBar;
    private Label m_superPatchInstallStatusLabel;
    /// <summary>
    /// Keeps repeated progress events at or above the threshold from reporting completion and
    /// advancing more than once. It is reset at each start.
    /// </summary>
    private bool m_installFinishedReported;
    #endregion Private member variables

    /// <summary>
    /// Initializes a new instance of the SuperPatchProgressScreen class.
    /// </summary>
    /// <param name="name">of the screen</param>
    /// <param name="owner">of this screen</param>
    /// <param name="prev">name</param>
    /// <param name="next">name</param>
    public SuperPatchProgressScreen(IInstallerScreenOwner owner, string name, string prev, string next)
      : base(owner, name, prev, next)
    {
      InitializeComponent();
      //
      // clear all buttons form this screen
      // 
      showControlWithTag(m_buttonAreaBackground, "Back", false);
      showControlWithTag(m_buttonAreaBackground, "Next", false);
      showControlWithTag(m_buttonAreaBackground, "Cancel", false);
      // The status label may grow to the screen width minus 10 pixels while keeping its designer
      // height limit.
      m_superPatchInstallStatusLabel.MaximumSize = new Size(this.Size.Width - 10, m_superPatchInstallStatusLabel.MaximumSize.Height);
    }

    #region Public Methods

    public void startInstallProcess()
    {
      Owner.ParentWindow.toggleFormCloseButton(false);
      m_superPatchInstallProgressBar.Value = 0;
      m_installFinishedReported = false;
      Owner.ParentWindow.Refresh();
      Owner.startInstallProcess();
    }

    public void cancelInstallProcess()
    {
      Owner.cancelInstallProcess();
    }

    public void installProgressChanged(object obj, MsiProgressChangedEventArgs arg)
    {
      Trace.WriteLine(string.Format("Incrementing Progress Bar {0}", arg.ProgressPercentage));

      // Values above MaxValue are clamped; for example, 120 with a maximum of 100 sets 100.
      // Smaller values pass through unchanged.
      m_superPatchInstallProgressBar.Value = arg.ProgressPercentage <= m_superPatchInstallProgressBar.MaxValue ? arg.ProgressPercentage : m_superPatchInstallProgressBar.MaxValue;
      Trace.WriteLine(string.Format("Current Progress Bar Value {0}", m_superPatchInstallProgressBar.Value));
      // Completion triggers at MaxValue - 5 rather than at the maximum, so with a maximum of 100 a
      // report of 95 finishes the screen. The owner is told first, and then the screen advances.
      if (!m_installFinishedReported && m_superPatchInstallProgressBar.Value >= (m_superPatchInstallProgressBar.MaxValue - 5))
      {
        m_installFinishedReported = true;
        installProcessFinished(obj, arg);
        transitionToNextScreen(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// This handler only traces; the install is not stopped or retried here.
    /// </summary>
    public void installFilesInUseDetected(object sender, FilesInUseDetectedEventArgs e)
    {
      Trace.WriteLine("Can't install, file is in use by other processes");
    }

    public void installProcessFinished(object obj, EventArgs args)
    {
      Trace.WriteLine("SuperPatch Install Screen: State Install is done");

      Owner.installProcessFinished(obj, args);
    }
    #endregion Public Methods

    private void transitionToNextScreen(object sender, EventArgs e)
    {
      Trace.WriteLine("Timer event: Transition to the next screen");

      Trace.WriteLine("Source of the event" + sender.ToString());

      base.nextButton_Click(this, e);
      Owner.ParentWindow.toggleFormCloseButton(true);
    }

    /// <summary>
    /// This method only traces; it performs no rollback itself.
    /// </summary>
    public void startUninstallProcess()
    {
      Trace.WriteLine("User decided to cancel install; rolling back installation");
    }
    
    private void superPatchScreenLoaded(object sender, EventArgs e)
    {
      startInstallProcess();
    }

    #region Private Methods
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
      this.m_superPatchInstallProgressBar = new Intuit.Tax.Installers.Setup.HBProgressBar();
      this.m_superPatchInstallStatusLabel = new System.Windows.Forms.Label();
      this.m_buttonAreaBackground.SuspendLayout();
      this.m_screenContentPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_screenContentPanel
      // 
      this.m_screenContentPanel.Controls.Add(this.m_superPatchInstallStatusLabel);
      // 
      // m_superPatchInstallProgressBar
      // 
      this.m_superPatchInstallProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right) | System.Windows.Forms.AnchorStyles.Left)));
      this.m_superPatchInstallProgressBar.BackColor = System.Drawing.Color.Transparent;
      this.m_superPatchInstallProgressBar.BackgroundColor = System.Drawing.Color.Gainsboro;
      this.m_superPatchInstallProgressBar.Location = new System.Drawing.Point(138, 78);
      this.m_superPatchInstallProgressBar.Name = "m_superPatchInstallProgressBar";
      this.m_superPatchInstallProgressBar.ShowProgressText = false;
      this.m_superPatchInstallProgressBar.Size = new System.Drawing.Size(400, 20);
      this.m_superPatchInstallProgressBar.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(211)))), ((int)(((byte)(40)))));
      this.m_superPatchInstallProgressBar.TabIndex = 37;
      this.m_superPatchInstallProgressBar.Tag = "Progress Bar";
      // 
      // m_superPatchInstallStatusLabel
      // 
      this.m_superPatchInstallStatusLabel.AutoSize = true;
      this.m_superPatchInstallStatusLabel.BackColor = System.Drawing.Color.White;
      this.m_superPatchInstallStatusLabel.Font =  FontManager.Instance.GetUIFont("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_superPatchInstallStatusLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
      this.m_superPatchInstallStatusLabel.Location = new System.Drawing.Point(82, 38);
      this.m_superPatchInstallStatusLabel.MaximumSize = new System.Drawing.Size(269, 0);
      this.m_superPatchInstallStatusLabel.Name = "m_superPatchInstallStatusLabel";
      this.m_superPatchInstallStatusLabel.Size = new System.Drawing.Size(269, 25);
      this.m_superPatchInstallStatusLabel.TabIndex = 38;
      this.m_superPatchInstallStatusLabel.Text = "Updating TurboTax 2012...";
      // 
      // SuperPatchProgressScreen
      // 
      this.Controls.Add(this.m_superPatchInstallProgressBar);
      this.Name = "SuperPatchProgressScreen";
      this.Load += this.superPatchScreenLoaded;
      this.Controls.SetChildIndex(this.m_screenContentPanel, 0);
      this.Controls.SetChildIndex(this.m_buttonAreaBackground, 0);
      this.Controls.SetChildIndex(this.m_superPatchInstallProgressBar, 0);
      this.m_buttonAreaBackground.ResumeLayout(false);
      this.m_buttonAreaBackground.PerformLayout();
      this.m_screenContentPanel.ResumeLayout(false);
      this.m_screenContentPanel.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion Private Methods
  }
}
