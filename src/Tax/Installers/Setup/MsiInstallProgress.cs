/*
 * Runs the install-progress screen of the setup wizard. The constructor fills in the promotional
 * labels, choosing a second set when the product class is "BIZ", and hides the navigation buttons.
 * It also takes the progress bar from the parent window by its tag. On Load, a 400 ms timer starts
 * animating dots on the parent window's status label, and the install begins through Owner.
 * installProgressChanged moves the bar and, near the end, calls installProcessFinished once, which
 * reveals the launch button. The dot timer stops when the label shows the finished text or when
 * the screen leaves its parent.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

namespace Intuit.Tax.Installers.Setup
{
    public partial class MsiInstallProgress : InstallerScreen, IInstallProcessOwner
    {
        #region MsiInstallProgress Methods   

        /// <summary>
        /// Reset to false in startInstallProcess and set true when the threshold is first crossed,
        /// so installProcessFinished runs once even though later progress events also sit at or
        /// above the threshold.
        /// </summary>
        private bool m_installFinished;

        /// <summary>
        /// InitializeComponent has to come first because every later line sets properties on the
        /// controls it creates.
        /// </summary>
        public MsiInstallProgress(IInstallerScreenOwner owner, string name, string prev, string next) : base(owner, name, prev, next)
        {
            InitializeComponent();
            m_accuracyLabel.Dock = DockStyle.Top;
            m_accuracyLabe2.Dock = DockStyle.Top;
            m_uptoDateLabel.Dock = DockStyle.Top;
            m_uptoDateLabel2.Dock = DockStyle.Top;
            m_efileLabel.Dock = DockStyle.Top;
            m_efileLabel2.Dock = DockStyle.Top;

            // These texts replace the designer's text and are the default set; the BIZ branch
            // below overwrites all six.
            m_accuracyLabel.Text = "Let us lead the way.|We'll guide you step-by-step like a GPS and make";
            m_accuracyLabe2.Text = "sure you get your maximum refund, guaranteed.";
            m_uptoDateLabel.Text = "Automatically double checks|as you go to help make sure your return is";
            m_uptoDateLabel2.Text = "accurate and you're getting your maximum refund possible.";
            m_efileLabel.Text = "Free Federal E-File Included.|Receive IRS confirmation and get your";
            m_efileLabel2.Text = "maximum refund guaranteed in as few as 7 days."; 

            MsiInstallVariable turboTaxHome = null;
            RuntimeVariable productClass = null;

            this.Owner.getInstallVariableForKey<RuntimeVariable>("JALVAVIA");
           
            turboTaxHome = Owner.getInstallVariableForKey<MsiInstallVariable>("TTAPPHOME") as MsiInstallVariable; 
            productClass = Owner.getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;

            // The business texts and images are used only when TTAPPHOME resolves and the
            // PRODUCTCLASS value converts to exactly "BIZ"; in every other case the defaults above
            // remain.
            if ((turboTaxHome != null) && (productClass.Value.ToString() == "BIZ"))
            {
                m_confidenceMessageLabel.Text = "Your Business Taxes Done Right";
                m_accuracyLabel.Text = "";
                m_accuracyLabe2.Text = "";
                m_uptoDateLabel.Text = ""; 
                m_uptoDateLabel2.Text = "";
                m_efileLabel.Text = ""; 
                m_efileLabel2.Text = ""; 

                m_accuracyLabel.Text = "Let us lead the way.|Just like a GPS, we'll guide you step-by-step"; 
                m_accuracyLabe2.Text = "to get your taxes done right.";
                m_uptoDateLabel.Text = "100% accurate.|Our calculations are guaranteed to be accurate.";
                // In this variant the second line of the middle row is left empty.
                m_uptoDateLabel2.Text = "";
                m_efileLabel.Text = "Industry-specific deductions.| No matter what kind of business you";
                m_efileLabel2.Text = "own, we'll help you get the maximum tax savings.";
                
                m_bluePictureBox.Image = Properties.Resources.InstallerCheckBallBiz;
                m_greenBall.Image = Properties.Resources.InstallerMoneyBiz;
            }

            // Next, Back and Cancel are found by tag in the button area and hidden for the whole
            // install; the only button shown later is the launch button, in
            // installProcessFinished.
            showControlWithTag(this.m_buttonAreaBackground, "Next", false);
            showControlWithTag(this.m_buttonAreaBackground, "Back", false);
            showControlWithTag(this.m_buttonAreaBackground, "Cancel", false);

            m_launchButton.Visible = false;
            
            // The progress bar belongs to the parent window and is looked up by its tag; `as`
            // yields null if the tagged control is not an HBProgressBar.
            InstallerParentForm parentForm = this.Owner.ParentWindow;
            Control progressControl = parentForm.getControlWithTag("Progress Bar");
            this.m_installProgressBar = progressControl as HBProgressBar;

            // The size is parsed only when the variable holds a string, and int.Parse throws on
            // non-numeric text; without a value the readonly field keeps 0.
            string totalInstallSizeStr = this.Owner.getInstallVariableForKey<MsiInstallVariable>("TTMSISIZE").Value as string;
            if (totalInstallSizeStr!=null)
            {
                m_totalInstallSize = int.Parse( totalInstallSizeStr );
            }
        }

        private void cancelInstallButton_Click(object sender, System.EventArgs e)
        {
            // The form close button is disabled here, and installProcessFinished turns it back on.
            this.Owner.ParentWindow.toggleFormCloseButton(false);
            // when the user clicks cancel, we tell the Owner to clean up
            this.cancelInstallProcess();
        }

        /// <summary>
        /// Prepares the parent window's logo and status label, resets the bar to 0 and clears
        /// m_installFinished. The Refresh paints that reset state before Owner.startInstallProcess
        /// starts the real work.
        /// </summary>
        public void startInstallProcess()
        {
            Control turboTaxIcon = Owner.ParentWindow.getControlWithTag("TurboTax Logo Icon");
            if (turboTaxIcon != null)
                turboTaxIcon.Visible = true;
            
            Label progressLabel = Owner.ParentWindow.getControlWithTag("Tick Count Text Label") as Label;
            if (progressLabel != null)
            {
                progressLabel.Visible = true;
                progressLabel.Font = FontManager.Instance.GetUIFont("Verdana", 18, FontStyle.Regular, GraphicsUnit.Point, 0);
                // Retry mode picks "Resuming Installation" over "Preparing Installation"; the dot
                // timer then appends dots to whichever text is set.
                if (!ApplicationUtils.retryInstallMode())
                    progressLabel.Text = "Preparing Installation";
                else
                    progressLabel.Text = "Resuming Installation";
            }

            m_installProgressBar.Visible = true;
            m_installProgressBar.Value = 0;
            m_installFinished = false;
            Owner.ParentWindow.Refresh();

            Owner.startInstallProcess();
        }

        public void cancelInstallProcess()
        {
            Owner.cancelInstallProcess();
        }

        /// <summary>
        /// Clamps the reported percentage to MaxValue: with MaxValue 100, a report of 120 sets 100
        /// and a report of 40 sets 40.
        /// </summary>
        public void installProgressChanged(object obj, MsiProgressChangedEventArgs arg)
        {
            Trace.WriteLine(string.Format("Incrementing Progress Bar {0}", arg.ProgressPercentage));
            this.m_installProgressBar.Value = arg.ProgressPercentage <= m_installProgressBar.MaxValue ? arg.ProgressPercentage : m_installProgressBar.MaxValue;
            Trace.WriteLine(string.Format("Current Progress Bar Value {0}", this.m_installProgressBar.Value));
            this.m_installProgressBar.Refresh();

            Label tickLabel = Owner.ParentWindow.getControlWithTag("Tick Count Text Label") as Label;
            if (tickLabel != null)
                tickLabel.Refresh();

            // The StartsWith test lets the animated variants such as "Installing.." pass, so the
            // text is reset to "Installing" only once, the first time the value exceeds 2.
            if (m_installProgressBar.Value > 2 && !tickLabel.Text.StartsWith("Installing"))
            {
                tickLabel.Font = FontManager.Instance.GetUIFont("Verdana", 18, FontStyle.Regular, GraphicsUnit.Point, 0);
                tickLabel.Text = "Installing";
                Owner.ParentWindow.Refresh();
            }

            // keep inspecting the progress bar to determine when it is done	
            if (!m_installFinished && m_installProgressBar.Value >= (m_installProgressBar.MaxValue - 5))
            {
                // With MaxValue 100 the first event at 95 or above finishes the screen, without
                // waiting for 100.
                m_installFinished = true;
                installProcessFinished(obj, arg);

                if (tickLabel != null)
                {
                    tickLabel.Font = FontManager.Instance.GetUIFont("Verdana", 18, FontStyle.Regular, GraphicsUnit.Point, 0);
                    // This text must match the terminator built in AnimateBackTicks, because
                    // equality with it is what stops the dot timer.
                    tickLabel.Text = string.Format("TurboTax {0} Is Installed", "2012");
                    tickLabel.Refresh();
                }                
            }
        }

        /// <summary>
        /// Only logs; the install is not paused or stopped here.
        /// </summary>
        public void installFilesInUseDetected(object sender, FilesInUseDetectedEventArgs e)
        {
            Trace.WriteLine("Can't install, file is in use by other processes");            
        }

        /// <summary>
        /// Show launch button.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        public void installProcessFinished(object obj, System.EventArgs args)
        {
            // when the progress bar is completed, notify the containing page
            // and make the appropriate buttons visible  
            Owner.ParentWindow.toggleFormCloseButton(true);
            // Owner is told first, then the window is repainted. On Vista or later, with both path
            // variables set, CreateProcessNonElevated is called, and an InstallerException from it
            // only relabels the launch button "Done".
            Owner.installProcessFinished(obj, args);
            Owner.ParentWindow.Refresh();
            WinOSVersionsUtility.OSVersionInfo vi = ApplicationUtils.getCurrentOSVersionInfo();
            if (vi >= WinOSVersionsUtility.OSVersionInfo.Vista)
            {
                string exeName = Owner.getInstallVariableForKey<MsiInstallVariable>("TTEXERELPATH").Value as string;
                string installFolder = Owner.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                if (exeName != null && installFolder != null)
                {
                    try
                    {
                        ApplicationUtils.CreateProcessNonElevated();                        
                        
                    }
                    catch (InstallerException)
                    {                                                
                        m_launchButton.Text = "Done";
                    }


                }
            }

            // Whatever the OS branch did, the launch button is shown and focused and the progress
            // bar hidden.
            m_launchButton.Visible = true;
            m_launchButton.Focus();
            m_installProgressBar.Visible = false;
          }

        /// <summary>
        /// The dot timer is created here, not in the designer, so m_backticks stays null until
        /// Load.
        /// </summary>
        private void progressScreenLoaded(object sender, System.EventArgs e)
        {
            m_installProgressBar.Visible = true;

            // At 400 ms a tick cycles "Installing" through ".", "..", "..." and back to no dots,
            // one full cycle every 1.6 s.
            m_backticks = new Timer();
            m_backticks.Interval = 400;
            m_backticks.Tick += new System.EventHandler(this.AnimateBackTicks);
            m_backticks.Start();

            startInstallProcess();
        }      

        private void transitionToNextScreen(object sender, System.EventArgs e)
        {
            Trace.WriteLine("Timer event: Transition to the next screen");
            Trace.WriteLine("Source of the event " + sender.ToString());

            // The handler unhooks itself and stops its timer after moving to the next screen, so
            // one timer fires it at most once.
            base.nextButton_Click(this, e);
            Timer activeTimer = sender as Timer;
            if (activeTimer != null)
            {
                activeTimer.Tick -= transitionToNextScreen;
                activeTimer.Stop();
            }            
        }
     
        public void startUninstallProcess()
        {
            // Only logs the rollback message.
            Trace.WriteLine("User decided to cancel install; rolling back installation");
        }

        /// <summary>
        /// Animates trailing dots on the progress status label until the
        /// installation is reported as finished.
        /// </summary>
        private void AnimateBackTicks(object sender, System.EventArgs e)
        {
            InstallerParentForm parentForm = this.Owner.ParentWindow;
            Label progressLabel = parentForm.getControlWithTag("Tick Count Text Label") as Label;
            if (progressLabel != null)
            {
                string history = progressLabel.Text;

                string terminator = string.Format("TurboTax {0} Is Installed", "2012");
                // Removing a new delegate works because delegates compare equal by target and
                // method, so this detaches the handler added in progressScreenLoaded.
                if (history == terminator)
                {             
                    m_backticks.Tick -= new System.EventHandler(this.AnimateBackTicks);
                    m_backticks.Stop();
                    return;
                }
               
                var next = getTickString(history);
                progressLabel.Text = next;
            }
        }

        /// <summary>
        /// Adds one dot, or strips three once there are three: "Installing.." becomes
        /// "Installing..." and "Installing..." becomes "Installing".
        /// </summary>
        private string getTickString( string str)
        {
            string next = str;
            if (str.EndsWith("..."))
            {
                next = str.Substring(0, str.Length - 3);
            }
            else
            {
                next = str + ".";
            }

            return next;
        }

        private string getInstalledValueString(int val, int max)
        {
            // Integer division truncates: val 37 and max 150 give 3700 / 150 = 24, so "24%"; a max
            // of 0 throws DivideByZeroException.
            int intval = (val * 100) / max;
            return string.Format("{0}%", intval);
        }

        /// <summary>
        /// Builds the path as installFolder\exeName. On Vista or later it runs the program
        /// non-elevated, otherwise through launchExecutable.
        /// </summary>
        private void launchButton_Clicked(object sender, System.EventArgs e)
        {
            Trace.WriteLine(string.Format("Launching TurboTax {0} application", "2012"));
            string exeName = Owner.getInstallVariableForKey<MsiInstallVariable>("TTEXERELPATH").Value as string;
            string installFolder = Owner.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
            Trace.WriteLine(string.Format("Install Dir {0}", installFolder));
            Trace.WriteLine(string.Format("Launching {0}\\{1}", installFolder, exeName));
            Trace.WriteLine(string.Format("Launching TurboTax {0} application", "2012"));
            if (exeName != null && installFolder != null)
            {                
                try
                {
                    string appToLaunch = string.Format("{0}\\{1}", installFolder, exeName);
                    WinOSVersionsUtility.OSVersionInfo vi = ApplicationUtils.getCurrentOSVersionInfo();
                    if (vi >= WinOSVersionsUtility.OSVersionInfo.Vista)
                    {
                        ApplicationUtils.RunProcessNonElevated(appToLaunch, null, false);
                        
                    }
                    else ApplicationUtils.launchExecutable(appToLaunch, null, false, true, false);
                }
                catch (InstallerException ex)
                {
                    // A launch failure is only logged.
                    Trace.WriteLine(string.Format("Failed to launchTurboTax {0} application ", "2012") + ex.Message);
                }
            }

            // exitUI is reached whether the launch ran, failed or was skipped because a path
            // variable was missing.
            Owner.exitUI(true);
        }

        private void progressScreenParent_Changed(object sender, System.EventArgs e)
        {
            // Detaching the screen stops the dot animation; the null check covers a parent change
            // before Load has created the timer.
            if (this.Parent == null && m_backticks != null)
            {
                m_backticks.Stop();
                this.m_installProgressBar.Visible = false;
            }
        }

        private void UpdateProgressStatusText(object sender, System.EventArgs args)
        {
            // Invoke runs this delegate on the control's UI thread and blocks the caller until it
            // finishes.
            MethodInvoker mi = delegate
            {
                InstallerParentForm parentForm = this.Owner.ParentWindow;
                if (parentForm != null)
                {
                    Label progressLabel = parentForm.getControlWithTag("Tick Count Text Label") as Label;

                    m_backticks.Stop();

                    // Stopping and then starting the timer, this gets the backticks UI going
                    // even after stop and start
                    // otherwise it stops animating the backticks.
                    progressLabel.Text = "Updating";
                    progressLabel.Font = FontManager.Instance.GetUIFont("Verdana", 18, FontStyle.Regular, GraphicsUnit.Point, 0);
                    // Restarting the timer after the text change keeps the dots animating on the
                    // new "Updating" text.
                    m_backticks.Start();
                }
            };

            if (InvokeRequired)
                Invoke(mi);            
        }
        #endregion
    }
}
