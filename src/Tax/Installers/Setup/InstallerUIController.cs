using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;
using System.Diagnostics;

namespace Intuit.Tax.Installers.Setup
{
    class InstallerUIController: IInstallerScreenOwner, IInstallerDataDictionary, IInstallProcessOwner
    {
        /// <summary>
        /// These signatures match the handlers, so Control.Invoke can marshal the calls onto the UI
        /// thread.
        /// </summary>
        private delegate void invokeProgressOnGUIThread( object sender, MsiProgressChangedEventArgs arg );
        private delegate void invokeFileInUseInfoOnGUIThread(object sender, FilesInUseDetectedEventArgs arg);

        public InstallerUIController(IInstallController owner )
        {
            // This must run before the parent form is created. SetCompatibleTextRenderingDefault
            // throws once the first window exists.
            setUIRenderingMode(true);
            
            m_installProcessOwner = owner;
            m_installInProgress = false;
            m_restartBootstrapper = false;
            m_floaters = new Dictionary<string, Form>();

            // Set up the UI
            m_parentForm = new InstallerParentForm(this);

            m_installerScreenDict = new Dictionary<string,InstallerScreen>();

            // Delegates to update progress on Installprocess thread
            m_progressUpdateDelegate = new invokeProgressOnGUIThread(updateProgressOnGUIThread);
            m_fileInUseDelegate = new invokeFileInUseInfoOnGUIThread(fileInUseDetected);

            // create all the variables
            List<InstallerScreenVariable> screenDef = m_installProcessOwner.getVariablesOfType<InstallerScreenVariable>() as List<InstallerScreenVariable>;
            foreach (InstallerScreenVariable scr in screenDef)
            {
                // Screens are built once, keyed by name. A later definition with the same name
                // replaces the earlier one.
                m_installerScreenDict[scr.Name] = InstallerScreenFactory.CreateInstallerScreen(scr.Name, this, scr.Name, scr.PrevScreenName, scr.NextScreenName);

            }

            // Register with the event mediator for different events
            ApplicationEventMediator.EventMediator.Subscribe(ApplicationEventMediator.LaunchedSecondCopyOfSelfEvent, this.NotifyUserOfApplicationRelaunch);
            ApplicationEventMediator.EventMediator.Subscribe(ApplicationEventMediator.SecondCopyOfSelfWindowVisible, this.CloseUpdaterDialog);

            // start displaying the first screen
            if (owner.getMode() == ApplicationMode.Install)
            {
                // Retry mode goes straight to the progress screen. The null sender is needed
                // because no screen is current yet.
                if (!ApplicationUtils.retryInstallMode())
                    displayInstallerScreen(null, "WelcomeScreen", false);
                else
                    displayInstallerScreen(null, "MsiInstallProgress", false);
            }
            else
            {
                displayInstallerScreen(null, "UninstallRepairScreen", false);
            }
        }

        public IInstallerScreen getScreenForName(string screenName)
        {
            // Returns null for a name that has no screen.
            InstallerScreen scr = null;
            // try to get the instance of the screen in installer screen file list
            try {
                if (m_installerScreenDict.ContainsKey(screenName))
                {
                    scr = m_installerScreenDict[screenName];
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                string msg = string.Format("Could not find screen {0}, error {1}", screenName, e.Message);
                System.Diagnostics.Trace.WriteLine(msg);
            }
            return scr;
        }

        /// <summary>
        /// For nested Setup.exe, display a window to reassure the user that even though
        /// the computer is rebooting, the update is not complete)
        /// </summary>
        public void displayImpendingComputerShutdownMessage()
        {
            // If we are doing an uninstall or repair, then we need to inform the user that
            // the computer may restart automatically
            InstallVariable msiVar = getInstallVariableForKey<MsiInstallVariable>("REINSTALL");
            // The message is shown only when REINSTALL is defined.
            if (msiVar != null)
            { 
                displayInfoWindowText("Computer shutdown", "The computer needs to shutdown to complete uninstall/repair process...");
            }
        }

        public void displayInstallerScreen(IInstallerScreen sender, string screenName, bool comeback)
        {
            // If sender is not current screen... don't listen
            if (sender != null && sender != m_currentScreen)
                return;

            // Find the screen in your dict
            try
            {
                // An unknown screen name leaves the current screen unchanged.
                if (m_installerScreenDict.ContainsKey(screenName))
                {
                    InstallerScreen scrInstance = m_installerScreenDict[screenName];

                    // Setup some screens, based on input params
                    
                    // 1) Setup the next screen button
                    if (screenName.Equals("TTAppDetectedScreen"))
                    {
                        TTAppDetectedScreen appDetectedScreen = scrInstance as TTAppDetectedScreen;
                        // The checks run in order and the first match wins. If none match, the
                        // screen keeps its existing text.
                        if (ApplicationUtils.TtAppRunning.Contains(ApplicationUtils.PER_IS_RUNNING))
                        {
                            appDetectedScreen.SetInUseDescriptionText("To update TurboTax 2012, exit your TurboTax program, then select Next to continue.");
                            appDetectedScreen.SetWelcomeText("TurboTax 2012 is Running");
                        }
                        else if (ApplicationUtils.TtAppRunning.Contains(ApplicationUtils.BIZ_IS_RUNNING))
                        {
                            appDetectedScreen.SetInUseDescriptionText("To update TurboTax Business 2012, exit your TurboTax program, then select Next to continue.");
                            appDetectedScreen.SetWelcomeText("TurboTax Business 2012 is Running");
                        }
                        else if (ApplicationUtils.TtAppRunning.Contains(ApplicationUtils.PER_AND_BIZ_ARE_RUNNING))
                        {
                            appDetectedScreen.SetInUseDescriptionText("To update TurboTax 2012, exit both TurboTax and TurboTax Business, then select Next to continue.");
                            appDetectedScreen.SetWelcomeText("TurboTax and TurboTax Business 2012 are Running");
                        }
                    }
                    else if (screenName.Equals("SuperPatchSuccessScreen"))
                    {
                        if (ApplicationUtils.RebootRequired)
                        {
                            SuperPatchSuccessScreen scr = scrInstance as SuperPatchSuccessScreen;
                            scr.SetRebootText();
                        }
                    }
                    else if (screenName.Equals("UninstallCompleteScreen"))
                    {
                        if (ApplicationUtils.RebootRequired)
                        {
                            UninstallCompleteScreen scr = scrInstance as UninstallCompleteScreen;
                            scr.SetRebootText();
                        }
                    }
                    else if (screenName.Equals("RepairCompleteScreen"))
                    {
                        if (ApplicationUtils.RebootRequired)
                        {
                            RepairCompleteScreen scr = scrInstance as RepairCompleteScreen;
                            scr.SetRebootText();
                        }
                    }


                    // you are coming back from the alternate screen.. then remember the alternate
                    // screen for prev screen name for next displays
                    if (comeback)
                        scrInstance.PrevScreenName = sender.ScreenName;

                    // Render it on the parent
                    if (m_currentScreen != scrInstance)
                    {
                        m_currentScreen = scrInstance;
                        System.Diagnostics.Trace.WriteLine("Current Installer Screen is " + m_currentScreen.ScreenName);

                        // Put the screen in the center of the parent
                        m_parentForm.setFrameCenterContents(scrInstance);
                    }
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                string msg = string.Format("Could not find screen {0}, error {1}", screenName, e.Message);
                System.Diagnostics.Trace.WriteLine(msg);
                displayRuntimeErrorMessageAndExit(msg, "Installer UI Controller");
            }
        }

        public void displayHelpTopicForScreen(IInstallerScreen sender, string screenName)
        {
            System.Diagnostics.Trace.WriteLine("Display Help for " + screenName);
            MessageBox.Show("Display Help content for " + screenName + " screen", "TurboTax Installer Help");
        }

        public void displayExitScreen(IInstallerScreen sender)
        {
            // The indexer throws KeyNotFoundException if no ExitScreen was defined.
            InstallerScreen exScreen = m_installerScreenDict["ExitScreen"];
            // Nothing happens if the exit screen is already on display.
            if (m_currentScreen != exScreen)
            {
                // The exit screen needs to remember the PrevScreen as the sender screen
                // This is not necessarily the Current screen. You can click on Help
                // during Welcome/Features screen
                // (and we want to in this case... dont use the current screenname to 
                // remember prevscreen... always use the help screen
                // If the senderscreen is null, then just use the current screen
                if (sender != null)
                {
                    exScreen.PrevScreenName = sender.ScreenName;
                    displayInstallerScreen(sender, "ExitScreen", false);
                }
                else
                {
                    // With a null sender, m_currentScreen must already be set.
                    exScreen.PrevScreenName = m_currentScreen.ScreenName;
                    displayInstallerScreen(m_currentScreen, "ExitScreen", false);
                }
            }
        }

        public void displayRollbackScreen(InstallationError cause)
        {
            InstallErrorRollbackScreen Cancelscreen = null;
            InstallCancelFinishScreen CancelFinishScreen = null;
            // get the rollback screen
            try
            {
                Cancelscreen = m_installerScreenDict["InstallErrorRollbackScreen"] as InstallErrorRollbackScreen;
                CancelFinishScreen = m_installerScreenDict["InstallCancelFinishScreen"] as InstallCancelFinishScreen;
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                // Should never get here?
                System.Diagnostics.Trace.WriteLine("Could not get the MSI error screen to show");
                System.Diagnostics.Trace.WriteLine(e.Message);
                // Each screen is created only if its own lookup failed, with fixed Prev and Next
                // names.
                if (null == Cancelscreen)
                {
                    Cancelscreen = InstallerScreenFactory.CreateInstallerScreen("InstallErrorRollbackScreen",
                                                                 this, "InstallErrorRollbackScreen", "ExitScreen", "InstallCancelFinishScreen"
                                                                 ) as InstallErrorRollbackScreen;
                    m_installerScreenDict["InstallErrorRollbackScreen"] = Cancelscreen;
                }
                if (null == CancelFinishScreen)
                {
                    CancelFinishScreen = InstallerScreenFactory.CreateInstallerScreen("InstallCancelFinishScreen",
                                                                 this, "InstallCancelFinishScreen", "ExitScreen", "ExitScreen"
                                                                ) as InstallCancelFinishScreen;
                    m_installerScreenDict["InstallCancelFinishScreen"] = CancelFinishScreen;
                }
            }

            if (cause.ErrorCode == 1603u ||
                cause.ErrorCode == 1601u ||
                cause.ErrorCode == 1605u)
            {
                // If this is an 'n' msi case, then dont set this
                 if (ApplicationUtils.isSwitchDefined("e"))
                {
                    // With the "e" switch the bootstrapper's code is appended as digits, e.g. 1603
                    // and "12" give 160312, on a copy: the catalogue's instance is shared. The result
                    // no longer equals 1601, 1603 or 1605, so both later branches that test those
                    // codes are skipped. If the joined text is not a number or exceeds the int
                    // range, Convert.ToInt32 throws.
                    cause = new InstallationError(
                        (uint)Convert.ToInt32 (String .Format ("{0}",cause.ErrorCode) + ApplicationUtils.getBootStrapperErrorCode()),
                        cause.ErrorDescription, cause.ErrorDetails, cause.ErrorSolutionURL);
                }
            }

            Cancelscreen.setErrorDescription(cause);
            CancelFinishScreen.setErrorDescription(cause);

            // cancel in add features mode, do not show rollback screen
            RuntimeVariable rt = this.getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
            // ADDFEATURE "2" and uninstall both take this early return. They show only the
            // cancel-finish screen: no retry text and no problem report.
            if ((rt != null && rt.Value.ToString() == "2") || m_installProcessOwner.getMode() == ApplicationMode.Uninstall)
            {
                displayInstallerScreen(m_currentScreen, "InstallCancelFinishScreen", false);
                return;
            }

            // If CLI force to repair dont show Rollbackscreen for error 1601 1603 1605
            if (cause.ErrorCode == 1601u ||
               cause.ErrorCode == 1603u ||
               cause.ErrorCode == 1605u)
            {
 
                if (!ApplicationUtils.isSwitchDefined("n"))
                {
                    // in normal mode retry
                    ProblemReporter.ErrorHandled = true;
                    m_restartBootstrapper = true;

                    Cancelscreen.setMessageLabel("Oops!  We need to try the install again.");
                    Cancelscreen.setErrorDescription("Software installations can sometimes hit a snag (it wasn't us, we promise).  Try Again and we'll see if we can fix the problem.");
                    Cancelscreen.setCodeLabel(cause.ErrorCode, cause.ErrorDescription);
                    Cancelscreen.setExitButtonLabel("Try Again");
                    Cancelscreen.hideWarningIcon();

                    // For the immediate UI case
                    CancelFinishScreen.setMessageLabel("Oops!  We need to try the install again.");
                    CancelFinishScreen.setErrorDescription("Software installations can sometimes hit a snag (it wasn't us, we promise).  Try Again and we'll see if we can fix the problem.");
                    CancelFinishScreen.setCodeLabel(cause.ErrorCode, cause.ErrorDescription);
                    CancelFinishScreen.setExitButtonLabel("Try Again");
                    CancelFinishScreen.hideWarningIcon();

                    displayInstallerScreen(m_currentScreen, "InstallErrorRollbackScreen", false);
                    return;
                }
            }
            
            if (cause.ErrorCode == 1601u ||
               cause.ErrorCode == 1603u ||
               cause.ErrorCode == 1605u)
            {
                Cancelscreen.setMessageLabel("Arrgh!  There's still a problem with the install.");
                Cancelscreen.setErrorDescription("We tried to resolve the issue but it looks there's still a glitch.  See our support page for more info.");
                Cancelscreen.setCodeLabel(cause.ErrorCode, cause.ErrorDescription);
                Cancelscreen.setExitButtonLabel("Exit");

                // For the immediate UI case
                CancelFinishScreen.setMessageLabel("Arrgh!  There's still a problem with the install.");
                CancelFinishScreen.setErrorDescription("We tried to resolve the issue but it looks there's still a glitch.  See our support page for more info.");
                CancelFinishScreen.setCodeLabel(cause.ErrorCode, cause.ErrorDescription);
                CancelFinishScreen.setExitButtonLabel("Exit");
            }

            // All paths that reach this point show the rollback screen and then the problem report
            // for the final error code.
            displayInstallerScreen(m_currentScreen, "InstallErrorRollbackScreen", false);

            // Show the exception dialog
            System.Exception ex = new System.Exception(cause.ErrorDetails);
            ProblemReporter reporter = new ProblemReporter((int)cause.ErrorCode, ex, m_installProcessOwner);
            reporter.SetMessage(cause.ErrorDescription);
            reporter.ShowDialogCheckForSolution();
        }

        public void displayErrorMessage(string error, string caption)
        {
            string msg = "Error Occurred: " + error;
            System.Diagnostics.Trace.WriteLine(msg);
            CustomErrorMessageBox dlg = new CustomErrorMessageBox(m_parentForm, caption, error, null);
            dlg.ShowDialog(m_parentForm);
        }

        public void displayWarningMessage(string warning, string caption)
        {
            string msg = "Warning Occurred: " + warning;
            System.Diagnostics.Trace.WriteLine(msg);

            // To display warnings we need to show base message with detail 1 and detail2
            // These can be dynamically figured out
            CustomErrorMessageBox dlg = new CustomErrorMessageBox(m_parentForm, caption, warning, null, null, MessageBoxType.WARNING);
            dlg.ShowDialog(m_parentForm);

        }

        public void displayRebootMessage(string msg, string detail1, string detail2, string caption, ref bool reboot)
        {
            CustomErrorMessageBox dlg = null;
            // Invoke blocks until the dialog is closed on the UI thread, so dlg is already
            // assigned when RebootNow is read below.
            m_parentForm.Invoke(new MethodInvoker(delegate
            {
                string msgOut = "Warning Occurred: " + msg;
                System.Diagnostics.Trace.WriteLine(msgOut);

                // To display warnings we need to show base message with detail 1 and detail2
                // These can be dynamically figured out
                dlg = new CustomErrorMessageBox(m_parentForm, caption, msg, detail1, detail2, MessageBoxType.REBOOT);
                dlg.ShowDialog(m_parentForm);
            }));
            reboot = dlg.RebootNow();
        }

        public void displayYesNoMessage(string message, string caption, out bool yes)
        {
            yes = false;
            DialogResult r = MessageBox.Show(message, caption, MessageBoxButtons.YesNo);
            // yes is true only for the Yes button.
            if (r == DialogResult.Yes)
                yes = true;
        }

        public void displayRuntimeErrorMessageAndExit(string error, string caption)
        {
            string msg = "Error Occurred: " + error;
            System.Diagnostics.Trace.WriteLine(msg);

            // Show a message box if we havent already shown an error box eariler in the thread
            if (ProblemReporter.ErrorHandled == false)
            {
                System.Exception ex = new System.Exception(caption);
                ProblemReporter reporter = new ProblemReporter(ex, m_installProcessOwner);
                reporter.SetMessage(error);
                reporter.ShowDialogCheckForSolution();
                exitUI(true);
            }
        }

        public static void setUIRenderingMode(bool useCompat)
        {
            // Enable UI looks
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(useCompat);
            }
            catch (InvalidOperationException e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("UI Controller: Rendering mode colled twice {0}", e.Message));
            }
        }

        public static void ShowRuntimeErrorMessageBoxAndExit(IInstallController owner, string error, string caption)
        {
            setUIRenderingMode(true);

            string msg = "Error Occurred: " + error;
            System.Diagnostics.Trace.WriteLine(msg);

            // This is static so it can be used before a controller exists. A null owner falls back
            // to Application.Exit.
            if (ProblemReporter.ErrorHandled == false)
            {
                // Show the exception dialog
                System.Exception ex = new System.Exception(error);
                ProblemReporter reporter = new ProblemReporter(ex, owner);
                reporter.SetMessage(error);
                reporter.ShowDialogCheckForSolution();

                if (owner != null)
                    owner.ExitApplication();
                else
                    Application.Exit();
            }
        }

        public static bool ShowMultipleInstanceDetectionDialog(IInstallController owner)
        {
            bool ret = false;
            setUIRenderingMode(true);

            // PRODUCTCLASS must be defined, or appProductVar is null. "BIZ" selects the business
            // product name.
            RuntimeVariable appProductVar = owner.getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
            MultipleInstanceDetectedDialog dialog = null;
            if (appProductVar.Value.ToString() == "BIZ")
            {
                // This is the BIZ install. Dont exit yet
                dialog = new MultipleInstanceDetectedDialog("TurboTax Business 2012");
            }
            else
            {
                dialog = new MultipleInstanceDetectedDialog("TurboTax 2012");
            }
            // Show the dialog, center at entire desktop
            dialog.ShowDialog();
            DialogResult status = dialog.DialogResult;
            // Only Retry returns true. Any other way of closing the dialog returns false.
            if (status == DialogResult.Retry)
                ret = true;

            return ret;
        }

        /// <summary>
        /// This essentially adds the alternate screen info so it doesnt need to ask
        /// for any resources here. The alternate screen needs to have the PrevScreen
        /// and NextScreen names to navigate back and forth
        /// </summary>
        public string getAlternateScreenFromOwner(string original)
        {
            //  If this is NOT the first install, we need to show a Call for CD screen
            //  when clicked change location.. dont call the owner to get this screen
            if (ApplicationUtils.UpdateType ==  ApplicationUtils.UPDATE_TYPE.Manual &&
               original == "DestinationFolder")
            {
                try
                {
                    // The screen is created once, on the first lookup that fails, and reused after
                    // that. Back leads to UpdateOptionsScreen and Next to DestinationFolder.
                    InstallerScreen CallForCDScreen = m_installerScreenDict["CallForCDScreen"];
                }
                catch (System.Collections.Generic.KeyNotFoundException e)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("Call for CD screen requested {0}", e.Message));
                    m_installerScreenDict["CallForCDScreen"] = InstallerScreenFactory.CreateInstallerScreen("CallForCDScreen",
                                                                 this, "CallForCDScreen", "UpdateOptionsScreen", "DestinationFolder");
                }
                return "CallForCDScreen";
            }
 
            // Defer to the owner of this Controller
            return m_installProcessOwner.getAlternateScreenFromOwner(original);
        }

        public void runUI()
        {
            // Run the assigned form (main parent) on the UI thread
            Application.Run(this.m_parentForm);
        }

        public void exitUI(bool force)
        {
            // even force is not passed but installProcessForCloseReady is true
            // force remove the thread
             m_parentForm.Invoke(new MethodInvoker(delegate
             {
                 if (!force && m_installProcessOwner.isOkToQuitApplication())
                 {
                     m_parentForm.prepareFormForClosing();
                     m_parentForm.Close();
                     m_installProcessOwner.ExitApplication();
                 }
                 else
                 {
                     m_parentForm.prepareFormForClosing();
                     m_parentForm.Close();
                     m_installProcessOwner.ExitApplication();
                 }
             }));

        }

        #region IInstallProcessOwner implementation

        public void startInstallProcess()
        { 
            // Start the install process..
            m_installInProgress = true;
            System.Diagnostics.Trace.WriteLine("UI Controller: Start Install Process");
            System.Diagnostics.Trace.WriteLine("Current Installer Screen is " + m_currentScreen.ScreenName);

            int count = 0;
            RuntimeVariable pkgcount = this.getInstallVariableForKey<RuntimeVariable>("MSIPACKAGECOUNT") as RuntimeVariable;
            // MSIPACKAGECOUNT must be defined, or pkgcount is null here.
            count = (int) pkgcount.Value;          
           
            RuntimeVariable AddFeature = this.getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;

            // A missing ADDFEATURE or "0" uses the parent form's bar, and "2" uses the current
            // screen's bar. Any other value leaves the maximums untouched.
            if (AddFeature == null || AddFeature.Value.ToString() == "0")
            { 
                HBProgressBar progBar = m_parentForm.getControlWithTag("Progress Bar") as HBProgressBar;
                if (progBar != null &&  count > 0)
                {
                    Trace.WriteLine("Max Value of Progress Bar is " + (100 * count));
                    // Shows the headroom: with 3 packages the bar runs to 305, not 300. The repair
                    // bar below gets exactly 100 per package. A count of 0 leaves the maximum as
                    // it was.
                    progBar.MaxValue = 100 * count + 5;              
                }
                if (progBar == null)
                {
                    progBar = m_parentForm.getControlWithTag("Repair Progress Bar") as HBProgressBar;
                    if (progBar != null && count > 0)
                    {
                        Trace.WriteLine("Max Value of Repair Progress Bar is " + (100 * count));
                        progBar.MaxValue = 100 * count;
                    }
                }
            }            
            else if (AddFeature.Value.ToString() == "2" &&  count > 0)
            {
                HBProgressBar progBar = m_currentScreen.getControlWithTag(null, "Progress Bar") as HBProgressBar;
                if (progBar != null)
                {
                    Trace.WriteLine("Max Value of SuperPatch Updater Progress Bar is " + (100 * count));
                    progBar.MaxValue = 100 * count + 5;
                }
                if (progBar == null)
                {
                    progBar = m_currentScreen.getControlWithTag(null, "Repair Progress Bar") as HBProgressBar;
                    if (progBar != null && count > 0)
                    {
                        Trace.WriteLine("Max Value of Repair Progress Bar is " + (100 * count));
                        progBar.MaxValue = 100 * count;
                    }
                }
            }

            // The close button is disabled before the owner starts, so the window cannot be closed
            // while the install runs.
            m_parentForm.toggleFormCloseButton(false);
            m_installProcessOwner.startInstallProcess();
        }

        public void startUninstallProcess()
        {
            // Start the install process..
            m_installInProgress = true;
            System.Diagnostics.Trace.WriteLine("UI Controller: Start Uninstall Process");
            System.Diagnostics.Trace.WriteLine("Current Installer Screen is " + m_currentScreen.ScreenName);

            int count = 0;
            RuntimeVariable pkgcount = this.getInstallVariableForKey<RuntimeVariable>("MSIPACKAGECOUNT") as RuntimeVariable;
            count = (int)pkgcount.Value;
            HBProgressBar progBar = m_currentScreen.getControlWithTag(null, "RollbackProgress") as HBProgressBar;
            if (progBar == null)
            {
                // Falls back to searching inside the content panel when the bar is not found at
                // the top level of the screen.
                Control screenContent = m_currentScreen.getControlWithTag(null, "ScreenContentPanel");
                progBar = m_currentScreen.getControlWithTag(screenContent, "RollbackProgress") as HBProgressBar;
            }
            if (progBar != null && count > 0)
            {
                Trace.WriteLine("Max Value of Uninstall Progress Bar is " + (100 * count));
                progBar.MaxValue = 100 * count;
            }
            m_parentForm.toggleFormCloseButton(false);
            m_installProcessOwner.startUninstallProcess();
        }

        public void installProcessFinished(object obj, EventArgs args)
        {
            // Allow the exit button functionality to kick in
            m_parentForm.toggleFormCloseButton(true);
            m_installInProgress = false;

            // Let the closing button know that its ok to exit
            // Usually the exit button is disabled if install process is in progress
            ForceClose = true;
            m_installProcessOwner.installProcessFinished(obj, args);
        }

        public void cancelInstallProcess()
        {
            System.Diagnostics.Trace.WriteLine("UI Controller: Cancel Install Process");
            bool yes = false;
            displayYesNoMessage("Are you sure you want to cancel the installation?", "Cancel Install", out yes);
            if (yes)
            {
                // Show the rollback screen while we are performing the cancellation
                InstallerScreen scr = m_installerScreenDict["MsiInstallRollbackScreen"];
                // Need to go up the count by one for the cancellation progress bar... override
                // so the bar always shows 100%
                ProgressBar progBar = scr.getControlWithTag(null, "RollbackProgress") as ProgressBar;
                if (progBar != null)
                {
                    System.Diagnostics.Trace.WriteLine("Max Value of Rollback Progress Bar is " + (100 * (m_installProcessOwner.itemsInstalled() + 1)));
                    // One unit of 100 is added for the cancellation itself, and the value is set
                    // to the maximum so the bar starts full. For example, 2 items installed give
                    // Maximum and Value 300.
                    progBar.Maximum = 100 * (m_installProcessOwner.itemsInstalled() + 1);
                    progBar.Value = progBar.Maximum;
                }
                // The rollback screen must be current before cancelling, because backward progress
                // is sent only to m_currentScreen.
                displayInstallerScreen(null, "MsiInstallRollbackScreen", false);
                m_installProcessOwner.cancelInstallProcess();
            }
        }

        public bool isInstallVariableDefined(string key)
        {
            return m_installProcessOwner.isInstallVariableDefined(key);
        }

        public bool RestartBootstrapper()
        {
            return m_restartBootstrapper;
        }
        #endregion

        #region IInstallerDataDictionary implementation

        public InstallVariable getInstallVariableForKey<T>(string key) where T : InstallVariable
        {
            return this.m_installProcessOwner.getInstallVariableForKey<T>(key);
        }

        public void setInstallVariableForKey(string key, InstallVariable var)
        {
            m_installProcessOwner.setInstallVariableForKey(key, var);
        }

        public List<T> getVariablesOfType<T>() where T : InstallVariable
        {
            return m_installProcessOwner.getVariablesOfType<T>();
        }

        #endregion
        private void updateProgressOnGUIThread(object sender, MsiProgressChangedEventArgs arg)
        {
            if (arg.Direction == InstallProgressChangedEventArgs.ProgressDirection.Forward)
            {
                System.Diagnostics.Trace.WriteLine("UI Controller: Progress Forward Dialog  " + arg.ProgressPercentage);
                // Delegate this call to the curernt screen
                IInstallProcessOwner procOwner = m_currentScreen as IInstallProcessOwner;
                if (procOwner != null)
                    procOwner.installProgressChanged(sender, arg);

                HBProgressBar progBar = m_currentScreen.getControlWithTag(null, "Progress Bar") as HBProgressBar;
                if (progBar != null)
                {
                    // Once the bar is full, closing the window stops showing the "still
                    // installing" message.
                    if (progBar.Value >= progBar.MaxValue)
                        m_installInProgress = false;

                }

            }
            else if (arg.Direction == InstallProgressChangedEventArgs.ProgressDirection.Backward)
            {
                System.Diagnostics.Trace.WriteLine("UI Controller: Progress Rollback Dialog  " + arg.ProgressPercentage);
                // Delegate this call to the curernt screen
                IInstallProcessOwner procOwner = m_currentScreen as IInstallProcessOwner;
                if (procOwner != null)
                    procOwner.installProgressChanged(sender, arg);

                HBProgressBar progBar = m_currentScreen.getControlWithTag(null, "RollbackProgress") as HBProgressBar;
                if (progBar != null)
                {
                    if (progBar.Value >= progBar.MaxValue)
                        m_installInProgress = false;

                }

            }

        }

        public void installProgressChanged(object obj, MsiProgressChangedEventArgs arg)
        {
            // Update on the UI thread..
            if (m_parentForm.InvokeRequired)
                m_parentForm.Invoke(m_progressUpdateDelegate, new object[] { obj, arg });
            else
                updateProgressOnGUIThread(obj, arg);
        }

        private void fileInUseDetected(object sender, FilesInUseDetectedEventArgs arg)
        {
            // Files in use message box
            Trace.WriteLine("Can't install, file is in use by other processes");
            // This always goes to the MsiInstallProgress screen, whatever is on display. The
            // indexer throws if that screen was never defined.
            IInstallProcessOwner curScreen = m_installerScreenDict["MsiInstallProgress"] as IInstallProcessOwner;
            if (curScreen != null)
                curScreen.installFilesInUseDetected(sender, arg);

        }

        public void installFilesInUseDetected(object sender, FilesInUseDetectedEventArgs e)
        {
            // Update on the UI thread..
            if (m_parentForm.InvokeRequired)
                m_parentForm.Invoke(m_fileInUseDelegate, new object[] { sender, e });
            else
                fileInUseDetected(sender, e);
        }

      
        #region EventHandler implementation
        public InstallerParentForm ParentWindow
        {
            get
            {
                return m_parentForm;
            }
        }
      
        public void formClosingButton_Clicked(object sender, FormClosingEventArgs e)
        {
            // The first close attempt is always cancelled. While installing, it shows a warning.
            // Otherwise it shows the exit screen and sets ForceClose, so the next close is let
            // through.
            if(!this.ForceClose)
            {
                // Cancel the closing right away and show a message
                e.Cancel = true;
                if (m_installInProgress)
                {
                    ApplicationMode appMode = m_installProcessOwner.getMode();
                    if ( appMode == ApplicationMode.Install)
                        displayErrorMessage("Wait a sec... TurboTax is still installing on your computer.\n\nWe need a little time to finish this up.", "Caution");
                    else
                        displayErrorMessage("Wait a sec... TurboTax is still uninstalling from your computer.\n\nWe need a little time to finish this up.", "Caution");
                }
                else
                {
                    // Prompt the exit screen appropriate to the current installer mode.
                    // Therefore the exit screen we want to show is also dependent
                    // on the current installer
                    displayExitScreen(m_currentScreen);
                    ForceClose = true;
                }
            }
        }

        public void formCloseButton_Clicked(object sender, FormClosingEventArgs e)
        {
            // Any close clears the retry request, so RestartBootstrapper reports false afterwards.
            m_restartBootstrapper = false;

            if (ForceClose)
            {
                // This is the only place where you are allowed to exit the thread OUTSIDE of the UI
                // thread. All other threads can exit the UI..
                exitUI(true);
            }
        }
        #endregion

        #region Floating Methods

        public void displayInfoWindow(string title, string contentPath)
        {
            bool show = true;
            // Check if the window exists... - if it does then get it to focus and dont show it over
            if (m_floaters.ContainsKey(title))
            {
                Form frm = m_floaters[title];
                // Keeps one visible window per title. A hidden or closed window is replaced by a
                // new one.
                if (frm != null && frm.Visible == true)
                    show = false;
                else
                    show = true;
            }

            // Show it only if its not already visible
            if (show)
            {
                FloatingInfoWindow floater = new FloatingInfoWindow(m_parentForm);
                floater.SetTitleAndContent(title, contentPath);
                floater.Show();
                m_floaters[title] = floater;
            }
        }

        public void displayInfoWindowText(string title, string text)
        {
            bool show = true;
            // Check if the window exists... - if it does then get it to focus and dont show it over
            if (m_floaters.ContainsKey(title))
            {
                Form frm = m_floaters[title];
                // Keeps one visible window per title. A hidden or closed window is replaced by a
                // new one.
                if (frm != null && frm.Visible == true)
                    show = false;
                else
                    show = true;
            }

            // Show it only if its not already visible
            if (show)
            {
                FloatingInfoWindow floater = new FloatingInfoWindow(m_parentForm);
                floater.SetTitleAndContentText(title, text);
                floater.Show();
                m_floaters[title] = floater;
            }
        }
        #endregion

        #region Instance Variables

        /// <summary>
        /// Owner that runs the install process
        /// </summary>
        private IInstallController m_installProcessOwner;

        /// <summary>
        /// Form specialized to display Installer Screens
        /// </summary>
        private InstallerParentForm m_parentForm;

        /// <summary>
        /// Dictionary of Installer Screens
        /// </summary>
        private Dictionary<string, InstallerScreen> m_installerScreenDict;

        /// <summary>
        /// The current installer is stored here.. so we dont render the screen again
        /// if its already rendered
        /// </summary>
        private InstallerScreen m_currentScreen;

        /// <summary>
        /// True from the start of an install or uninstall until it finishes or the progress bar
        /// fills. It picks the message shown on close.
        /// </summary>
        private bool m_installInProgress;

        /// <summary>
        /// Set only by the retry path of displayRollbackScreen, and cleared on close.
        /// </summary>
        private bool m_restartBootstrapper;

        /// <summary>
        /// Keyed by window title, plus the "Updater" dialog.
        /// </summary>
        private Dictionary<string, Form> m_floaters;

        private bool m_forceClose;

        // Delegate to run in the install process thread during progress updates
        invokeProgressOnGUIThread m_progressUpdateDelegate;
        invokeFileInUseInfoOnGUIThread m_fileInUseDelegate;
        public bool ForceClose
        {
            get { return m_forceClose; }
            set { m_forceClose = value; }
        }
        #endregion

        #region Application Event Mediator triggered methods

        void NotifyUserOfApplicationRelaunch(object sender, EventArgs args)
        {
            // The close button is turned back on and the form is hidden before the updater dialog
            // is shown in its place.
            ParentWindow.toggleFormCloseButton(true);
            m_parentForm.prepareFormForClosing();
            m_parentForm.Hide();

            InstallerUpdaterAnimationDialog dialog = new InstallerUpdaterAnimationDialog(null, "TurboTax 2012 Updater", "Applying Updates to the Installer", null);
            // Add throws ArgumentException if an "Updater" entry already exists, unlike the
            // indexer used for the info windows.
            m_floaters.Add("Updater", dialog);
            dialog.Show();
        }

        void CloseUpdaterDialog(object sender, EventArgs args)
        {
            // Close the current updater dialog that is displayed on top of the existing TTax installer
            if (m_floaters.ContainsKey("Updater"))
            {
                // DoEvents handles pending messages first. Sleep then blocks this thread for one
                // second before the dialog is closed and the UI exits.
                Application.DoEvents();
                // Give it a second before you close this guy
                Thread.Sleep(1000);
                m_floaters["Updater"].Close();

                // Close forcefully.. dont bring up the other screens on top..
                this.exitUI(true);
            }
        }
        #endregion

    }
}
