/*
 * Installer screen that lets the user pick an install folder and stores it in the INSTALLDIR
 * install variable when Next is pressed. The constructor picks a default folder (the previous
 * install location for returning customers, otherwise the current INSTALLDIR value), creates it on
 * disk if needed, and keeps it in m_defaultDestinationFolder for the Use Default button and as the
 * browser's fallback selection. The chosen path lives in the m_installLocationPath label with each
 * '&' doubled so the label shows it literally; browser selection events write it there and
 * nextButton_Click reads it back, undoing the doubling. The folder tree is loaded lazily: the
 * toggle button shows a loading animation and queues LoadFileBrowserControlMethod with
 * BeginInvoke. On Next the path may be swapped for ApplicationUtils.getProgramFilesPath(), is
 * checked for length, disk space and validity, and gets the TTAPPHOME subfolder unless it already
 * names the product.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Only calls the base Next handler once INSTALLDIR has been set from the validated path.
    /// </summary>
    public class DestinationFolder : InstallerScreen
    {
        #region Private Members

        /// <summary>
        /// True while the folder browser is open; only toggleShellView_Click flips it.
        /// </summary>
        private bool m_showBrowser;

        /// <summary>
        /// Runs from opening the browser until LoadFileBrowserControlMethod finishes or the browser
        /// is closed, repainting the loading picture on each tick.
        /// </summary>
        private System.Windows.Forms.Timer m_loadAnimation;

        /// <summary>
        /// Set once in the constructor; it is the Use Default target and the selection used when
        /// the label's path does not exist.
        /// </summary>
        private String m_defaultDestinationFolder; 
        #endregion

        #region Protected Members
        #endregion

        #region Constructors

        /// <summary>
        /// Win32 call that copies source into destination with %name% references replaced by
        /// environment values; size is the buffer capacity in characters. It is called only in
        /// nextButton_Click to read %ProgramW6432%.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int ExpandEnvironmentStrings(
        [MarshalAs(UnmanagedType.LPTStr)] string source, [Out] StringBuilder destination, int size);

        public DestinationFolder(IInstallerScreenOwner owner, String name, String prev, String next)
            : base(owner, name, prev, next)
        {
            // Any exception below, including the InstallerException thrown when the fallback
            // folder cannot be created, is logged and rewrapped here, so callers see
            // InstallerException.
            try
            {
                m_showBrowser = false;
                // Must run first: it creates m_loadingAnimation and m_installLocationPath used
                // below, and it reads Owner, so the base constructor must already have set it.
                InitializeComponent();

                // start with this not visible.  
                m_loadingAnimation.Visible = false;

                // hook-up animation timer.
                m_loadAnimation = new System.Windows.Forms.Timer();
                // 20 ms gives about 50 repaints per second while loading.
                m_loadAnimation.Interval = 20;
                m_loadAnimation.Tick += LoadingAnimation;

                // get our default destination folder.
                if (ApplicationUtils.CustomerType() == ApplicationUtils.CUSTOMER_TYPE.ReturningCustomer)
                {
                    // This location may be null or malformed; the catch below then falls back to
                    // INSTALLDIR.
                    m_defaultDestinationFolder = ApplicationUtils.PreviousInstallLocation();
                }
                else
                {
                    m_defaultDestinationFolder = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                }

                DirectoryInfo destinationFolder;
                // Building a DirectoryInfo throws on a null, empty or malformed path but does not
                // check that the folder exists; Exists is tested below.
                try
                {
                    // verify it exists...
                    destinationFolder = new DirectoryInfo(m_defaultDestinationFolder);
                }
                catch (Exception ex) 
                {
                   
                    // if it's not there, set it to blank and we'll check below.
                    m_defaultDestinationFolder = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                    destinationFolder = new DirectoryInfo(m_defaultDestinationFolder);
                }

                // Tries to create the chosen folder; if that fails, switches to INSTALLDIR and
                // tries once more, and a second failure aborts the screen.
                if (destinationFolder.Exists == false)
                {
                    // need to create it.  if this fails, we'll fall to the default install location.
                    try
                    {
                        destinationFolder.Create();
                    }
                    catch (Exception ex)
                    {
                        ApplicationUtils.WriteLiteLog("Info: Unable to create directory folder in " + m_defaultDestinationFolder + "from previous year's install. Switching to default folder " + ex);
                        // Same INSTALLDIR fallback as in the catch above;
                        // m_defaultDestinationFolder is replaced, so Use Default will point here.
                        m_defaultDestinationFolder = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                        destinationFolder = new DirectoryInfo(m_defaultDestinationFolder);
                        
                        // now try to create that folder.
                        try
                        {
                            destinationFolder.Create();
                        }
                        catch (Exception exception)
                        {
                            ApplicationUtils.WriteLiteLog("Exception in the creation of  directory folder in " + m_defaultDestinationFolder + exception);
                            // This exception is caught by the outer handler and wrapped in a
                            // second InstallerException.
                            throw new InstallerException(String.Format("Failed to create Destination Folder when set to default folder {0}", exception.Message), exception);
                        }
                        
                    }
                }

                // Caps the path label at two thirds of the panel width and a seventh of its
                // height; for a 660x350 panel, width is 660 - 660/3 = 440 and height 350/7 = 50.
                m_installLocationPath.MaximumSize = new Size(Convert.ToInt32(m_screenContentPanel.Size.Width - m_screenContentPanel.Size.Width / 3), Convert.ToInt32(m_screenContentPanel.Size.Height / 7));

            }
            catch (Exception exception)
            {
                ApplicationUtils.WriteLiteLog("Exception in the creation of  directory folder in " + m_defaultDestinationFolder + exception);
                throw new InstallerException(String.Format("Failed to create Destination Folder Screen: {0}", exception.Message), exception);
            }

        }
        #endregion

        #region Destructors
        #endregion

        #region Public Methods
        #endregion

        #region Private Methods
        /// <summary>
        /// New Folder button was clicked.  prompt the user to create a new folder in the browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newFolderButton_Click(object sender, EventArgs e)
        {
            // create dialog
            CustomInputTextDialog customInputText = new CustomInputTextDialog(Owner.ParentWindow);

            // store the parent directory
            TreeNode previousNode = m_browserView.SelectedNode;

            // get the real path.
            string PreviousInstallFolder = ShellDll.ShellItem.GetRealPath((ShellDll.ShellItem)(m_browserView.SelectedNode.Tag));

            // set the default folder so that the custom dialog can check if the added name is valid.
            customInputText.setParentDirectory(PreviousInstallFolder);

            // True means "show the dialog again"; the loop ends after a folder is created or on
            // any result other than OK or Retry.
            bool done = true;

            while (done)
            {
                // get result;
                DialogResult dr = customInputText.ShowDialog(this.ParentForm);

                // if we got one, add it to the browser tree.
                if (dr == DialogResult.OK)
                {

                    // see if our path is good.
                    if (pathLengthIsOK(Path.Combine(PreviousInstallFolder, customInputText.newFolderName())))
                    {
                        // create the actual folder.
                        DirectoryInfo dirInfo = new DirectoryInfo(Path.Combine(PreviousInstallFolder, customInputText.newFolderName()));
                        // Reached only when pathLengthIsOK passes; an over-long name leaves done
                        // true, so its error message is followed by the dialog again.
                        dirInfo.Create();

                        // add the physical folders and invalidate the tree so it will update.
                        m_browserView.AddNewFolder(m_browserView.SelectedNode, dirInfo.FullName);

                        // reset selection so new folder is visible.
                        m_browserView.SelectedNode = previousNode;
                        // The parent is re-selected first, then the new folder's full path is
                        // selected so it becomes visible in the tree.
                        m_browserView.SelectPath(dirInfo.FullName, true);

                        done = false;
                    }
                }
                else if (dr != DialogResult.Retry)
                {
                    // result was cancel, just hide. Retry (a refused name) shows the dialog again.
                    done = false;
                }
            }
        }

        /// <summary>
        /// Selects the default location in the browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void defaultLocationButton_Click(object sender, EventArgs e)
        {
            // The button is visible only after LoadFileBrowserControlMethod, which has already
            // subscribed the handler that copies browser selections into the path label.
            m_browserView.SelectPath(m_defaultDestinationFolder, true);
        }

        protected override void backButton_Click(object sender, EventArgs e)
        {
            // No extra work on Back; the base handler does it all.
            base.backButton_Click(sender, e);
        }

        /// <summary>
        /// Clicked "next" button.  Need to do some path verification.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void nextButton_Click(object sender, EventArgs e)
        {
            // Undoes the display doubling from installPathChangedInBrowser_Event and
            // onParentChanged, e.g. "C:\A&&B" becomes "C:\A&B".
            string selectedDestinationFolder = m_installLocationPath.Text.Replace("&&", "&");
            // If this is null, the check below fails and Next does nothing.
            MsiInstallVariable productVersion = Owner.getInstallVariableForKey<MsiInstallVariable>("PRODUCTVERSION") as MsiInstallVariable;


            // Checking if install transition from 64 bit to 32 bit, if so dynamically updating InstallFolder for 32 bit programfiles
            StringBuilder sb = new StringBuilder(260); 
            // sb receives the expanded %ProgramW6432% value, which is compared with the selection
            // below.
            ExpandEnvironmentStrings("%ProgramW6432%",sb,sb.Capacity);
            string strInstallFolderProgramW6432 = ApplicationUtils.getProgramFilesPath();
            string base_path = "";
            // Takes the prefix up to the first backslash at or after index 14; for "C:\Program
            // Files\Foo" that backslash is at 16, so base_path is "C:\Program Files". Shorter
            // paths, or paths with no such backslash, leave base_path empty.
            if (selectedDestinationFolder.Length >= 14)
            {
                if (selectedDestinationFolder.IndexOf('\\', 14) > 0)
                {
                    base_path = selectedDestinationFolder.Substring(0, selectedDestinationFolder.IndexOf('\\', 14)).ToString();
                }
            }
            // Replaces the selection with getProgramFilesPath() when it differs from that path and
            // either equals the %ProgramW6432% value or starts with it as base_path. For example,
            // if %ProgramW6432% is "C:\Program Files" and the helper returns "C:\Program Files
            // (x86)", choosing "C:\Program Files\Foo" yields "C:\Program Files (x86)", dropping
            // "\Foo".
            if ((strInstallFolderProgramW6432.CompareTo(selectedDestinationFolder) != 0)
                && (sb.ToString().CompareTo(base_path) == 0 || sb.ToString().CompareTo(selectedDestinationFolder) == 0)
            )
            {
                selectedDestinationFolder = strInstallFolderProgramW6432;
            }
            // End update code for InstallFolder

            if (selectedDestinationFolder != null && pathLengthIsOK(selectedDestinationFolder) && productVersion != null)
            {
                // Disk space is checked before path validity, so a full disk reports space first
                // even for an invalid path.
                if (ApplicationUtils.isInstallPathDiskSpacAvailable(selectedDestinationFolder) == false)
                {
                    Owner.displayErrorMessage("Not enough free disk space. 500MB of disk space needed.", "Invalid Installation Path");
                }
                else if (ApplicationUtils.isInstallPathValid(selectedDestinationFolder, productVersion.Value.ToString()))
                {
                    //Check the destination path does not contain product name. If yes just dont concat
                    try
                    {
                        System.Text.RegularExpressions.Regex regexApplicationName = new System.Text.RegularExpressions.Regex("TurboTax", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
                        // This pattern omits IgnorePatternWhitespace, since that option would drop
                        // the space and match only "TurboTax".
                        System.Text.RegularExpressions.Regex regexApplicationName1 = new System.Text.RegularExpressions.Regex("Turbo Tax", RegexOptions.IgnoreCase);
                        if (regexApplicationName.IsMatch(selectedDestinationFolder) || regexApplicationName1.IsMatch(selectedDestinationFolder))
                        {
                            Trace.WriteLine("Path contains product name, so no need to append");
                        }
                        else
                        {
                            // Path.Combine joins with one separator, e.g. "D:\Apps" and "X" give
                            // "D:\Apps\X"; a rooted TTAPPHOME would replace the selection
                            // entirely.
                            string ttappHome = Owner.getInstallVariableForKey<MsiInstallVariable>("TTAPPHOME").Value as string;
                            if (ttappHome != null)
                            {
                                selectedDestinationFolder = Path.Combine(selectedDestinationFolder, ttappHome);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors here are only traced; the path continues unchanged to GetFullPath
                        // and is still saved.
                        Trace.WriteLine("Destination folder select error: " + ex.Message);
                    }
                    
                    // Normalizes the path, e.g. "C:\A\..\B" becomes "C:\B".
                    selectedDestinationFolder = Path.GetFullPath(selectedDestinationFolder);
                    // Set before calling the base handler so later steps see the new INSTALLDIR.
                    Owner.setInstallVariableForKey("INSTALLDIR", new MsiInstallVariable("INSTALLDIR", selectedDestinationFolder));
                    base.nextButton_Click(sender, e);
                }
                else
                {
                    Owner.displayErrorMessage("Please select a valid installation folder", "Invalid Installation Path");
                }
            }
        }

        /// <summary>
        /// Check for path length, determined by msi.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private Boolean pathLengthIsOK(String path)
        {
            Boolean isOK = true;

            // Limit is inclusive: 80 characters passes, 81 fails. The error is shown here, so
            // callers only need the boolean.
            if (path.Length > 80)
            {
                Owner.displayErrorMessage("The TurboTax location cannot exceed 80 characters. Specify a location with fewer characters.", "Invalid Installation Path");
                isOK = false;
            }

            return isOK;
        }

        /// <summary>
        /// Hooked to ParentChanged in InitializeComponent. Text that already contains "&amp;&amp;"
        /// is treated as doubled and left alone; otherwise "C:\A&amp;B" becomes "C:\A&amp;&amp;B".
        /// </summary>
        private void onParentChanged(object sender, EventArgs e)
        {
            // make sure the '&&' don't go away. 
            if (m_installLocationPath.Text.Contains("&&") == false)
            {
                m_installLocationPath.Text = m_installLocationPath.Text.Replace("&", "&&");
            }

            if (m_browserView.Visible)
            {
                // Keeps an open browser in step with the label's current path.
                m_browserView.SelectPath(m_installLocationPath.Text, true);
            }
        }

        /// <summary>
        /// shows "about program files" window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void aboutProgramsFolder_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            Trace.WriteLine("About Programs Link clicked");
            // The info window shows the runtime file aboutprogramsfolder.rtf under the given
            // title.
            Owner.displayInfoWindow("About Programs Folder", ApplicationUtils.getRuntimeItemPath("aboutprogramsfolder.rtf"));

        }

        /// <summary>
        /// open and close folder browser view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toggleShellView_Click(object sender, EventArgs e)
        {
            // Closing hides the browser and its side buttons and stops the timer; the loading
            // picture is hidden by LoadFileBrowserControlMethod, not here.
            if (m_showBrowser == true)
            {
                m_toggleFileBrowser.Image = Intuit.Tax.Installers.Setup.Properties.Resources.FBrowserClosedButton;
                m_browserView.Visible = false;
                m_newFolderButton.Visible = false;
                m_defaultLocationButton.Visible = false;
                m_showBrowser = false;
                m_loadAnimation.Stop();
            }
            else
            {
                m_toggleFileBrowser.Image = Intuit.Tax.Installers.Setup.Properties.Resources.FBrowserOpenButton;
                m_showBrowser = true;
                m_loadingAnimation.Visible = true;
                // The immediate Refresh calls paint the button and animation before the browser
                // load starts.
                m_toggleFileBrowser.Refresh();
                m_loadAnimation.Start();
                m_loadingAnimation.Refresh();
            }

            if (m_showBrowser)
            {
                //trigger invoke so that the banner image transforms OK
                this.BeginInvoke((MethodInvoker)LoadFileBrowserControlMethod);
            }
        }

        private void installPathChangedInBrowser_Event(object sender, SelectedFolderChangedEventArgs e)
        {
            // Doubles '&' so the label shows it literally, e.g. "C:\A&B" becomes "C:\A&&B";
            // nextButton_Click reverses this.
            m_installLocationPath.Text = e.Path.Replace("&","&&");
        }

        private void LoadFileBrowserControlMethod()
        {
            // Places the buttons right of the browser: with the browser at (56,198) and width 420,
            // x is 56+420+10 = 486, so Use Default sits at (486,198) and, at height 29, New
            // Location at (486,237).
            m_newFolderButton.Location = new System.Drawing.Point(m_browserView.Location.X + m_browserView.Bounds.Width + 10, m_browserView.Location.Y);
            m_defaultLocationButton.Location = m_newFolderButton.Location;
            m_newFolderButton.Location = new System.Drawing.Point(m_newFolderButton.Location.X, m_defaultLocationButton.Location.Y + m_defaultLocationButton.Bounds.Height + 10);

            m_newFolderButton.Visible = true;
            m_defaultLocationButton.Visible = true;

            m_browserView.Visible = true;

            String destination = m_installLocationPath.Text;

            // Removing before adding keeps one subscription even if the browser is opened many
            // times; removing an unsubscribed delegate has no effect.
            m_browserView.SelectedFolderChanged -= new SelectedFolderChangedEventHandler(installPathChangedInBrowser_Event);
            m_browserView.SelectedFolderChanged += new SelectedFolderChangedEventHandler(installPathChangedInBrowser_Event);
            // Selects the label's path when it exists on disk; otherwise the default folder.
            if (Directory.Exists(destination) == true)
            {
                m_browserView.SelectPath(destination, true);
            }
            else
            {
                m_browserView.SelectPath(m_defaultDestinationFolder, true);
            }

            // Loading is done, so the animation is hidden and its timer stopped.
            m_loadingAnimation.Visible = false;
            m_loadAnimation.Stop();
        }

        private void LoadingAnimation(object sender, EventArgs e)
        {
            // Invalidate makes the picture box repaint on each timer tick.
            m_loadingAnimation.Invalidate();
        }
        #endregion

        #region Properties
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on an explicit Dispose and only if they were
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Adobe", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode1 });
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Amazon", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode3 });
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Analog Devices", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode5 });
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Apple Software Update", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode7 });
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("ATI Technologies", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode9 });
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Beyond Compare 2", 5, 101);
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("Beyond Compare 3", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode12 });
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Bonjour", 5, 101);
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("Business Objects", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode15 });
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("CA", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode17 });
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode("CE Remote Tools", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode19 });
            System.Windows.Forms.TreeNode treeNode21 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode22 = new System.Windows.Forms.TreeNode("Chilkat Software Inc", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode21 });
            System.Windows.Forms.TreeNode treeNode23 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode24 = new System.Windows.Forms.TreeNode("Cisco Systems", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode23 });
            System.Windows.Forms.TreeNode treeNode25 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode26 = new System.Windows.Forms.TreeNode("Code Collaborator Client", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode25 });
            System.Windows.Forms.TreeNode treeNode27 = new System.Windows.Forms.TreeNode("Code Collaborator Windows Client", 5, 101);
            System.Windows.Forms.TreeNode treeNode28 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode29 = new System.Windows.Forms.TreeNode("Common Files", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode28 });
            System.Windows.Forms.TreeNode treeNode30 = new System.Windows.Forms.TreeNode("ComPlus Applications", 5, 101);
            System.Windows.Forms.TreeNode treeNode31 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode32 = new System.Windows.Forms.TreeNode("Default", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode31 });
            System.Windows.Forms.TreeNode treeNode33 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode34 = new System.Windows.Forms.TreeNode("eRoom 7", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode33 });
            System.Windows.Forms.TreeNode treeNode35 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode36 = new System.Windows.Forms.TreeNode("Files Compare Tool", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode35 });
            System.Windows.Forms.TreeNode treeNode37 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode38 = new System.Windows.Forms.TreeNode("FinalBuilder 4", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode37 });
            System.Windows.Forms.TreeNode treeNode39 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode40 = new System.Windows.Forms.TreeNode("Forms", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode39 });
            System.Windows.Forms.TreeNode treeNode41 = new System.Windows.Forms.TreeNode("FreeDiff", 5, 101);
            System.Windows.Forms.TreeNode treeNode42 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode43 = new System.Windows.Forms.TreeNode("Google", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode42 });
            System.Windows.Forms.TreeNode treeNode44 = new System.Windows.Forms.TreeNode("Home&business", 5, 101);
            System.Windows.Forms.TreeNode treeNode45 = new System.Windows.Forms.TreeNode("HTML Help Workshop", 5, 101);
            System.Windows.Forms.TreeNode treeNode46 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode47 = new System.Windows.Forms.TreeNode("IBM DLA", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode46 });
            System.Windows.Forms.TreeNode treeNode48 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode49 = new System.Windows.Forms.TreeNode("IBM RecordNow!", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode48 });
            System.Windows.Forms.TreeNode treeNode50 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode51 = new System.Windows.Forms.TreeNode("IBM ThinkVantage", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode50 });
            System.Windows.Forms.TreeNode treeNode52 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode53 = new System.Windows.Forms.TreeNode("Ilium Software", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode52 });
            System.Windows.Forms.TreeNode treeNode54 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode55 = new System.Windows.Forms.TreeNode("InstallShield", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode54 });
            System.Windows.Forms.TreeNode treeNode56 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode57 = new System.Windows.Forms.TreeNode("InstallShield Installation Information", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode56 });
            System.Windows.Forms.TreeNode treeNode58 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode59 = new System.Windows.Forms.TreeNode("Intel", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode58 });
            System.Windows.Forms.TreeNode treeNode60 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode61 = new System.Windows.Forms.TreeNode("Internet Explorer", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode60 });
            System.Windows.Forms.TreeNode treeNode62 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode63 = new System.Windows.Forms.TreeNode("InterVideo", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode62 });
            System.Windows.Forms.TreeNode treeNode64 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode65 = new System.Windows.Forms.TreeNode("Intuit", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode64 });
            System.Windows.Forms.TreeNode treeNode66 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode67 = new System.Windows.Forms.TreeNode("Intuit Inc", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode66 });
            System.Windows.Forms.TreeNode treeNode68 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode69 = new System.Windows.Forms.TreeNode("iPod", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode68 });
            System.Windows.Forms.TreeNode treeNode70 = new System.Windows.Forms.TreeNode("ItsDeductible2005", 5, 101);
            System.Windows.Forms.TreeNode treeNode71 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode72 = new System.Windows.Forms.TreeNode("iTunes", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode71 });
            System.Windows.Forms.TreeNode treeNode73 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode74 = new System.Windows.Forms.TreeNode("Java", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode73 });
            System.Windows.Forms.TreeNode treeNode75 = new System.Windows.Forms.TreeNode("l&df&sd", 5, 101);
            System.Windows.Forms.TreeNode treeNode76 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode77 = new System.Windows.Forms.TreeNode("LANDesk", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode76 });
            System.Windows.Forms.TreeNode treeNode78 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode79 = new System.Windows.Forms.TreeNode("Lenovo", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode78 });
            System.Windows.Forms.TreeNode treeNode80 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode81 = new System.Windows.Forms.TreeNode("Macrovision", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode80 });
            System.Windows.Forms.TreeNode treeNode82 = new System.Windows.Forms.TreeNode("Messenger", 5, 101);
            System.Windows.Forms.TreeNode treeNode83 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode84 = new System.Windows.Forms.TreeNode("Microsoft", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode83 });
            System.Windows.Forms.TreeNode treeNode85 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode86 = new System.Windows.Forms.TreeNode("Microsoft CAPICOM 2.1.0.2", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode85 });
            System.Windows.Forms.TreeNode treeNode87 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode88 = new System.Windows.Forms.TreeNode("Microsoft Device Emulator", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode87 });
            System.Windows.Forms.TreeNode treeNode89 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode90 = new System.Windows.Forms.TreeNode("microsoft frontpage", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode89 });
            System.Windows.Forms.TreeNode treeNode91 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode92 = new System.Windows.Forms.TreeNode("Microsoft Office", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode91 });
            System.Windows.Forms.TreeNode treeNode93 = new System.Windows.Forms.TreeNode("Microsoft Office Communicator", 5, 101);
            System.Windows.Forms.TreeNode treeNode94 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode95 = new System.Windows.Forms.TreeNode("Microsoft Office Developer", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode94 });
            System.Windows.Forms.TreeNode treeNode96 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode97 = new System.Windows.Forms.TreeNode("Microsoft SDKs", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode96 });
            System.Windows.Forms.TreeNode treeNode98 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode99 = new System.Windows.Forms.TreeNode("Microsoft Silverlight", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode98 });
            System.Windows.Forms.TreeNode treeNode100 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode101 = new System.Windows.Forms.TreeNode("Microsoft SQL Server", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode100 });
            System.Windows.Forms.TreeNode treeNode102 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode103 = new System.Windows.Forms.TreeNode("Microsoft SQL Server 2005 Mobile Edition", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode102 });
            System.Windows.Forms.TreeNode treeNode104 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode105 = new System.Windows.Forms.TreeNode("Microsoft SQL Server Compact Edition", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode104 });
            System.Windows.Forms.TreeNode treeNode106 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode107 = new System.Windows.Forms.TreeNode("Microsoft Synchronization Services", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode106 });
            System.Windows.Forms.TreeNode treeNode108 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode109 = new System.Windows.Forms.TreeNode("Microsoft Visual Studio", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode108 });
            System.Windows.Forms.TreeNode treeNode110 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode111 = new System.Windows.Forms.TreeNode("Microsoft Visual Studio .NET 2003", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode110 });
            System.Windows.Forms.TreeNode treeNode112 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode113 = new System.Windows.Forms.TreeNode("Microsoft Visual Studio 8", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode112 });
            System.Windows.Forms.TreeNode treeNode114 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode115 = new System.Windows.Forms.TreeNode("Microsoft Visual Studio 9.0", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode114 });
            System.Windows.Forms.TreeNode treeNode116 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode117 = new System.Windows.Forms.TreeNode("Microsoft Web Designer Tools", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode116 });
            System.Windows.Forms.TreeNode treeNode118 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode119 = new System.Windows.Forms.TreeNode("Microsoft Works", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode118 });
            System.Windows.Forms.TreeNode treeNode120 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode121 = new System.Windows.Forms.TreeNode("Microsoft.NET", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode120 });
            System.Windows.Forms.TreeNode treeNode122 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode123 = new System.Windows.Forms.TreeNode("Movie Maker", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode122 });
            System.Windows.Forms.TreeNode treeNode124 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode125 = new System.Windows.Forms.TreeNode("MSBuild", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode124 });
            System.Windows.Forms.TreeNode treeNode126 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode127 = new System.Windows.Forms.TreeNode("MSDN", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode126 });
            System.Windows.Forms.TreeNode treeNode128 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode129 = new System.Windows.Forms.TreeNode("MSECache", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode128 });
            System.Windows.Forms.TreeNode treeNode130 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode131 = new System.Windows.Forms.TreeNode("MSN", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode130 });
            System.Windows.Forms.TreeNode treeNode132 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode133 = new System.Windows.Forms.TreeNode("MSN Gaming Zone", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode132 });
            System.Windows.Forms.TreeNode treeNode134 = new System.Windows.Forms.TreeNode("MSXML 4.0", 5, 101);
            System.Windows.Forms.TreeNode treeNode135 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode136 = new System.Windows.Forms.TreeNode("MSXML 6.0", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode135 });
            System.Windows.Forms.TreeNode treeNode137 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode138 = new System.Windows.Forms.TreeNode("My Company Name", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode137 });
            System.Windows.Forms.TreeNode treeNode139 = new System.Windows.Forms.TreeNode("NetMeeting", 5, 101);
            System.Windows.Forms.TreeNode treeNode140 = new System.Windows.Forms.TreeNode("NetworkViewer", 5, 101);
            System.Windows.Forms.TreeNode treeNode141 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode142 = new System.Windows.Forms.TreeNode("NewspaperDirect", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode141 });
            System.Windows.Forms.TreeNode treeNode143 = new System.Windows.Forms.TreeNode("NOS", 5, 101);
            System.Windows.Forms.TreeNode treeNode144 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode145 = new System.Windows.Forms.TreeNode("NUnit 2.4.8", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode144 });
            System.Windows.Forms.TreeNode treeNode146 = new System.Windows.Forms.TreeNode("Online Services", 5, 101);
            System.Windows.Forms.TreeNode treeNode147 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode148 = new System.Windows.Forms.TreeNode("Oracle", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode147 });
            System.Windows.Forms.TreeNode treeNode149 = new System.Windows.Forms.TreeNode("Orca", 5, 101);
            System.Windows.Forms.TreeNode treeNode150 = new System.Windows.Forms.TreeNode("Outlook Express", 5, 101);
            System.Windows.Forms.TreeNode treeNode151 = new System.Windows.Forms.TreeNode("Password Safe", 5, 101);
            System.Windows.Forms.TreeNode treeNode152 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode153 = new System.Windows.Forms.TreeNode("PCDR5", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode152 });
            System.Windows.Forms.TreeNode treeNode154 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode155 = new System.Windows.Forms.TreeNode("Perforce", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode154 });
            System.Windows.Forms.TreeNode treeNode156 = new System.Windows.Forms.TreeNode("PhotoUploader", 5, 101);
            System.Windows.Forms.TreeNode treeNode157 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode158 = new System.Windows.Forms.TreeNode("Quest Software", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode157 });
            System.Windows.Forms.TreeNode treeNode159 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode160 = new System.Windows.Forms.TreeNode("Quicken", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode159 });
            System.Windows.Forms.TreeNode treeNode161 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode162 = new System.Windows.Forms.TreeNode("QuickTime", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode161 });
            System.Windows.Forms.TreeNode treeNode163 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode164 = new System.Windows.Forms.TreeNode("Reference Assemblies", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode163 });
            System.Windows.Forms.TreeNode treeNode165 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode166 = new System.Windows.Forms.TreeNode("Roxio", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode165 });
            System.Windows.Forms.TreeNode treeNode167 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode168 = new System.Windows.Forms.TreeNode("SmartDraw 2007", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode167 });
            System.Windows.Forms.TreeNode treeNode169 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode170 = new System.Windows.Forms.TreeNode("Sonic", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode169 });
            System.Windows.Forms.TreeNode treeNode171 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode172 = new System.Windows.Forms.TreeNode("Spider-Man Photo Lab", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode171 });
            System.Windows.Forms.TreeNode treeNode173 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode174 = new System.Windows.Forms.TreeNode("TestDriven.NET 2.0", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode173 });
            System.Windows.Forms.TreeNode treeNode175 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode176 = new System.Windows.Forms.TreeNode("ThinkPad", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode175 });
            System.Windows.Forms.TreeNode treeNode177 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode178 = new System.Windows.Forms.TreeNode("ThinkVantage", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode177 });
            System.Windows.Forms.TreeNode treeNode179 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode180 = new System.Windows.Forms.TreeNode("Trend Micro", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode179 });
            System.Windows.Forms.TreeNode treeNode181 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode182 = new System.Windows.Forms.TreeNode("TurboTax", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode181 });
            System.Windows.Forms.TreeNode treeNode183 = new System.Windows.Forms.TreeNode("Uninstall Information", 5, 101);
            System.Windows.Forms.TreeNode treeNode184 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode185 = new System.Windows.Forms.TreeNode("VideoLAN", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode184 });
            System.Windows.Forms.TreeNode treeNode186 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode187 = new System.Windows.Forms.TreeNode("WebEx", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode186 });
            System.Windows.Forms.TreeNode treeNode188 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode189 = new System.Windows.Forms.TreeNode("Weigelt", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode188 });
            System.Windows.Forms.TreeNode treeNode190 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode191 = new System.Windows.Forms.TreeNode("WinAce", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode190 });
            System.Windows.Forms.TreeNode treeNode192 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode193 = new System.Windows.Forms.TreeNode("Winbond Electronics Corporation", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode192 });
            System.Windows.Forms.TreeNode treeNode194 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode195 = new System.Windows.Forms.TreeNode("Windows Installer XML", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode194 });
            System.Windows.Forms.TreeNode treeNode196 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode197 = new System.Windows.Forms.TreeNode("Windows Live", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode196 });
            System.Windows.Forms.TreeNode treeNode198 = new System.Windows.Forms.TreeNode("Windows Media Connect 2", 5, 101);
            System.Windows.Forms.TreeNode treeNode199 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode200 = new System.Windows.Forms.TreeNode("Windows Media Player", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode199 });
            System.Windows.Forms.TreeNode treeNode201 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode202 = new System.Windows.Forms.TreeNode("Windows Mobile 5.0 SDK R2", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode201 });
            System.Windows.Forms.TreeNode treeNode203 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode204 = new System.Windows.Forms.TreeNode("Windows NT", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode203 });
            System.Windows.Forms.TreeNode treeNode205 = new System.Windows.Forms.TreeNode("WindowsUpdate", 5, 101);
            System.Windows.Forms.TreeNode treeNode206 = new System.Windows.Forms.TreeNode("WinZip", 5, 101);
            System.Windows.Forms.TreeNode treeNode207 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode208 = new System.Windows.Forms.TreeNode("WixEdit", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode207 });
            System.Windows.Forms.TreeNode treeNode209 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode210 = new System.Windows.Forms.TreeNode("xerox", 5, 101, new System.Windows.Forms.TreeNode[] { treeNode209 });
            System.Windows.Forms.TreeNode treeNode211 = new System.Windows.Forms.TreeNode("Xvid", 5, 101);
            System.Windows.Forms.TreeNode treeNode212 = new System.Windows.Forms.TreeNode("Program Files", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode2,
            treeNode4,
            treeNode6,
            treeNode8,
            treeNode10,
            treeNode11,
            treeNode13,
            treeNode14,
            treeNode16,
            treeNode18,
            treeNode20,
            treeNode22,
            treeNode24,
            treeNode26,
            treeNode27,
            treeNode29,
            treeNode30,
            treeNode32,
            treeNode34,
            treeNode36,
            treeNode38,
            treeNode40,
            treeNode41,
            treeNode43,
            treeNode44,
            treeNode45,
            treeNode47,
            treeNode49,
            treeNode51,
            treeNode53,
            treeNode55,
            treeNode57,
            treeNode59,
            treeNode61,
            treeNode63,
            treeNode65,
            treeNode67,
            treeNode69,
            treeNode70,
            treeNode72,
            treeNode74,
            treeNode75,
            treeNode77,
            treeNode79,
            treeNode81,
            treeNode82,
            treeNode84,
            treeNode86,
            treeNode88,
            treeNode90,
            treeNode92,
            treeNode93,
            treeNode95,
            treeNode97,
            treeNode99,
            treeNode101,
            treeNode103,
            treeNode105,
            treeNode107,
            treeNode109,
            treeNode111,
            treeNode113,
            treeNode115,
            treeNode117,
            treeNode119,
            treeNode121,
            treeNode123,
            treeNode125,
            treeNode127,
            treeNode129,
            treeNode131,
            treeNode133,
            treeNode134,
            treeNode136,
            treeNode138,
            treeNode139,
            treeNode140,
            treeNode142,
            treeNode143,
            treeNode145,
            treeNode146,
            treeNode148,
            treeNode149,
            treeNode150,
            treeNode151,
            treeNode153,
            treeNode155,
            treeNode156,
            treeNode158,
            treeNode160,
            treeNode162,
            treeNode164,
            treeNode166,
            treeNode168,
            treeNode170,
            treeNode172,
            treeNode174,
            treeNode176,
            treeNode178,
            treeNode180,
            treeNode182,
            treeNode183,
            treeNode185,
            treeNode187,
            treeNode189,
            treeNode191,
            treeNode193,
            treeNode195,
            treeNode197,
            treeNode198,
            treeNode200,
            treeNode202,
            treeNode204,
            treeNode205,
            treeNode206,
            treeNode208,
            treeNode210,
            treeNode211});
            this.m_installLocationTextHeaderLabel = new System.Windows.Forms.Label();
            this.m_shellBrowser = new ShellDll.ShellBrowser();
            this.m_browserView = new Intuit.Tax.Installers.Setup.Browser();
            this.m_installLocationPath = new Intuit.Tax.Installers.Setup.TransparentLabel();
            this.m_aboutProgramsLink = new System.Windows.Forms.LinkLabel();
            this.m_toggleFileBrowser = new Intuit.Tax.Installers.Setup.GlassButton();
            this.m_hardDiskPict = new System.Windows.Forms.PictureBox();
            this.m_browserViewSeparator = new System.Windows.Forms.PictureBox();
            this.m_browseInstructions = new Intuit.Tax.Installers.Setup.TransparentLabel();
            this.m_defaultLocationButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_newFolderButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_loadingAnimation = new System.Windows.Forms.PictureBox();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_hardDiskPict)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_browserViewSeparator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_loadingAnimation)).BeginInit();
            this.SuspendLayout();
            // 
            // m_screenContentPanel
            // 
            this.m_screenContentPanel.Controls.Add(this.m_loadingAnimation);
            this.m_screenContentPanel.Controls.Add(this.m_newFolderButton);
            this.m_screenContentPanel.Controls.Add(this.m_defaultLocationButton);
            this.m_screenContentPanel.Controls.Add(this.m_aboutProgramsLink);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.TabIndex = 5;
            // 
            // m_backButton
            // 
            this.m_backButton.TabIndex = 6;

            // 
            // m_installLocationTextHeaderLabel
            // 
            this.m_installLocationTextHeaderLabel.AutoSize = true;
            this.m_installLocationTextHeaderLabel.BackColor = System.Drawing.Color.White;
            this.m_installLocationTextHeaderLabel.Font = FontManager.Instance.GetUIFont("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_installLocationTextHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
            this.m_installLocationTextHeaderLabel.Location = new System.Drawing.Point(82, 38);
            this.m_installLocationTextHeaderLabel.Name = "m_installLocationTextHeaderLabel";
            this.m_installLocationTextHeaderLabel.Size = new System.Drawing.Size(307, 25);
            this.m_installLocationTextHeaderLabel.TabIndex = 8;
            this.m_installLocationTextHeaderLabel.Text = "Where Do You Want to Install?";

            // 
            // m_browserView
            // 
            this.m_browserView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_browserView.Location = new System.Drawing.Point(56, 198);
            this.m_browserView.Name = "m_browserView";
            treeNode1.Name = "";
            treeNode1.Text = "";
            treeNode2.ImageIndex = 5;
            treeNode2.Name = "Adobe";
            treeNode2.SelectedImageIndex = 101;
            treeNode2.Text = "Adobe";
            treeNode3.Name = "";
            treeNode3.Text = "";
            treeNode4.ImageIndex = 5;
            treeNode4.Name = "Amazon";
            treeNode4.SelectedImageIndex = 101;
            treeNode4.Text = "Amazon";
            treeNode5.Name = "";
            treeNode5.Text = "";
            treeNode6.ImageIndex = 5;
            treeNode6.Name = "Analog Devices";
            treeNode6.SelectedImageIndex = 101;
            treeNode6.Text = "Analog Devices";
            treeNode7.Name = "";
            treeNode7.Text = "";
            treeNode8.ImageIndex = 5;
            treeNode8.Name = "Apple Software Update";
            treeNode8.SelectedImageIndex = 101;
            treeNode8.Text = "Apple Software Update";
            treeNode9.Name = "";
            treeNode9.Text = "";
            treeNode10.ImageIndex = 5;
            treeNode10.Name = "ATI Technologies";
            treeNode10.SelectedImageIndex = 101;
            treeNode10.Text = "ATI Technologies";
            treeNode11.ImageIndex = 5;
            treeNode11.Name = "Beyond Compare 2";
            treeNode11.SelectedImageIndex = 101;
            treeNode11.Text = "Beyond Compare 2";
            treeNode12.Name = "";
            treeNode12.Text = "";
            treeNode13.ImageIndex = 5;
            treeNode13.Name = "Beyond Compare 3";
            treeNode13.SelectedImageIndex = 101;
            treeNode13.Text = "Beyond Compare 3";
            treeNode14.ImageIndex = 5;
            treeNode14.Name = "Bonjour";
            treeNode14.SelectedImageIndex = 101;
            treeNode14.Text = "Bonjour";
            treeNode15.Name = "";
            treeNode15.Text = "";
            treeNode16.ImageIndex = 5;
            treeNode16.Name = "Business Objects";
            treeNode16.SelectedImageIndex = 101;
            treeNode16.Text = "Business Objects";
            treeNode17.Name = "";
            treeNode17.Text = "";
            treeNode18.ImageIndex = 5;
            treeNode18.Name = "CA";
            treeNode18.SelectedImageIndex = 101;
            treeNode18.Text = "CA";
            treeNode19.Name = "";
            treeNode19.Text = "";
            treeNode20.ImageIndex = 5;
            treeNode20.Name = "CE Remote Tools";
            treeNode20.SelectedImageIndex = 101;
            treeNode20.Text = "CE Remote Tools";
            treeNode21.Name = "";
            treeNode21.Text = "";
            treeNode22.ImageIndex = 5;
            treeNode22.Name = "Chilkat Software Inc";
            treeNode22.SelectedImageIndex = 101;
            treeNode22.Text = "Chilkat Software Inc";
            treeNode23.Name = "";
            treeNode23.Text = "";
            treeNode24.ImageIndex = 5;
            treeNode24.Name = "Cisco Systems";
            treeNode24.SelectedImageIndex = 101;
            treeNode24.Text = "Cisco Systems";
            treeNode25.Name = "";
            treeNode25.Text = "";
            treeNode26.ImageIndex = 5;
            treeNode26.Name = "Code Collaborator Client";
            treeNode26.SelectedImageIndex = 101;
            treeNode26.Text = "Code Collaborator Client";
            treeNode27.ImageIndex = 5;
            treeNode27.Name = "Code Collaborator Windows Client";
            treeNode27.SelectedImageIndex = 101;
            treeNode27.Text = "Code Collaborator Windows Client";
            treeNode28.Name = "";
            treeNode28.Text = "";
            treeNode29.ImageIndex = 5;
            treeNode29.Name = "Common Files";
            treeNode29.SelectedImageIndex = 101;
            treeNode29.Text = "Common Files";
            treeNode30.ImageIndex = 5;
            treeNode30.Name = "ComPlus Applications";
            treeNode30.SelectedImageIndex = 101;
            treeNode30.Text = "ComPlus Applications";
            treeNode31.Name = "";
            treeNode31.Text = "";
            treeNode32.ImageIndex = 5;
            treeNode32.Name = "Default";
            treeNode32.SelectedImageIndex = 101;
            treeNode32.Text = "Default";
            treeNode33.Name = "";
            treeNode33.Text = "";
            treeNode34.ImageIndex = 5;
            treeNode34.Name = "eRoom 7";
            treeNode34.SelectedImageIndex = 101;
            treeNode34.Text = "eRoom 7";
            treeNode35.Name = "";
            treeNode35.Text = "";
            treeNode36.ImageIndex = 5;
            treeNode36.Name = "Files Compare Tool";
            treeNode36.SelectedImageIndex = 101;
            treeNode36.Text = "Files Compare Tool";
            treeNode37.Name = "";
            treeNode37.Text = "";
            treeNode38.ImageIndex = 5;
            treeNode38.Name = "FinalBuilder 4";
            treeNode38.SelectedImageIndex = 101;
            treeNode38.Text = "FinalBuilder 4";
            treeNode39.Name = "";
            treeNode39.Text = "";
            treeNode40.ImageIndex = 5;
            treeNode40.Name = "Forms";
            treeNode40.SelectedImageIndex = 101;
            treeNode40.Text = "Forms";
            treeNode41.ImageIndex = 5;
            treeNode41.Name = "FreeDiff";
            treeNode41.SelectedImageIndex = 101;
            treeNode41.Text = "FreeDiff";
            treeNode42.Name = "";
            treeNode42.Text = "";
            treeNode43.ImageIndex = 5;
            treeNode43.Name = "Google";
            treeNode43.SelectedImageIndex = 101;
            treeNode43.Text = "Google";
            treeNode44.ImageIndex = 5;
            treeNode44.Name = "Home&business";
            treeNode44.SelectedImageIndex = 101;
            treeNode44.Text = "Home&business";
            treeNode45.ImageIndex = 5;
            treeNode45.Name = "HTML Help Workshop";
            treeNode45.SelectedImageIndex = 101;
            treeNode45.Text = "HTML Help Workshop";
            treeNode46.Name = "";
            treeNode46.Text = "";
            treeNode47.ImageIndex = 5;
            treeNode47.Name = "IBM DLA";
            treeNode47.SelectedImageIndex = 101;
            treeNode47.Text = "IBM DLA";
            treeNode48.Name = "";
            treeNode48.Text = "";
            treeNode49.ImageIndex = 5;
            treeNode49.Name = "IBM RecordNow!";
            treeNode49.SelectedImageIndex = 101;
            treeNode49.Text = "IBM RecordNow!";
            treeNode50.Name = "";
            treeNode50.Text = "";
            treeNode51.ImageIndex = 5;
            treeNode51.Name = "IBM ThinkVantage";
            treeNode51.SelectedImageIndex = 101;
            treeNode51.Text = "IBM ThinkVantage";
            treeNode52.Name = "";
            treeNode52.Text = "";
            treeNode53.ImageIndex = 5;
            treeNode53.Name = "Ilium Software";
            treeNode53.SelectedImageIndex = 101;
            treeNode53.Text = "Ilium Software";
            treeNode54.Name = "";
            treeNode54.Text = "";
            treeNode55.ImageIndex = 5;
            treeNode55.Name = "InstallShield";
            treeNode55.SelectedImageIndex = 101;
            treeNode55.Text = "InstallShield";
            treeNode56.Name = "";
            treeNode56.Text = "";
            treeNode57.ImageIndex = 5;
            treeNode57.Name = "InstallShield Installation Information";
            treeNode57.SelectedImageIndex = 101;
            treeNode57.Text = "InstallShield Installation Information";
            treeNode58.Name = "";
            treeNode58.Text = "";
            treeNode59.ImageIndex = 5;
            treeNode59.Name = "Intel";
            treeNode59.SelectedImageIndex = 101;
            treeNode59.Text = "Intel";
            treeNode60.Name = "";
            treeNode60.Text = "";
            treeNode61.ImageIndex = 5;
            treeNode61.Name = "Internet Explorer";
            treeNode61.SelectedImageIndex = 101;
            treeNode61.Text = "Internet Explorer";
            treeNode62.Name = "";
            treeNode62.Text = "";
            treeNode63.ImageIndex = 5;
            treeNode63.Name = "InterVideo";
            treeNode63.SelectedImageIndex = 101;
            treeNode63.Text = "InterVideo";
            treeNode64.Name = "";
            treeNode64.Text = "";
            treeNode65.ImageIndex = 5;
            treeNode65.Name = "Intuit";
            treeNode65.SelectedImageIndex = 101;
            treeNode65.Text = "Intuit";
            treeNode66.Name = "";
            treeNode66.Text = "";
            treeNode67.ImageIndex = 5;
            treeNode67.Name = "Intuit Inc";
            treeNode67.SelectedImageIndex = 101;
            treeNode67.Text = "Intuit Inc";
            treeNode68.Name = "";
            treeNode68.Text = "";
            treeNode69.ImageIndex = 5;
            treeNode69.Name = "iPod";
            treeNode69.SelectedImageIndex = 101;
            treeNode69.Text = "iPod";
            treeNode70.ImageIndex = 5;
            treeNode70.Name = "ItsDeductible2005";
            treeNode70.SelectedImageIndex = 101;
            treeNode70.Text = "ItsDeductible2005";
            treeNode71.Name = "";
            treeNode71.Text = "";
            treeNode72.ImageIndex = 5;
            treeNode72.Name = "iTunes";
            treeNode72.SelectedImageIndex = 101;
            treeNode72.Text = "iTunes";
            treeNode73.Name = "";
            treeNode73.Text = "";
            treeNode74.ImageIndex = 5;
            treeNode74.Name = "Java";
            treeNode74.SelectedImageIndex = 101;
            treeNode74.Text = "Java";
            treeNode75.ImageIndex = 5;
            treeNode75.Name = "l&df&sd";
            treeNode75.SelectedImageIndex = 101;
            treeNode75.Text = "l&df&sd";
            treeNode76.Name = "";
            treeNode76.Text = "";
            treeNode77.ImageIndex = 5;
            treeNode77.Name = "LANDesk";
            treeNode77.SelectedImageIndex = 101;
            treeNode77.Text = "LANDesk";
            treeNode78.Name = "";
            treeNode78.Text = "";
            treeNode79.ImageIndex = 5;
            treeNode79.Name = "Lenovo";
            treeNode79.SelectedImageIndex = 101;
            treeNode79.Text = "Lenovo";
            treeNode80.Name = "";
            treeNode80.Text = "";
            treeNode81.ImageIndex = 5;
            treeNode81.Name = "Macrovision";
            treeNode81.SelectedImageIndex = 101;
            treeNode81.Text = "Macrovision";
            treeNode82.ImageIndex = 5;
            treeNode82.Name = "Messenger";
            treeNode82.SelectedImageIndex = 101;
            treeNode82.Text = "Messenger";
            treeNode83.Name = "";
            treeNode83.Text = "";
            treeNode84.ImageIndex = 5;
            treeNode84.Name = "Microsoft";
            treeNode84.SelectedImageIndex = 101;
            treeNode84.Text = "Microsoft";
            treeNode85.Name = "";
            treeNode85.Text = "";
            treeNode86.ImageIndex = 5;
            treeNode86.Name = "Microsoft CAPICOM 2.1.0.2";
            treeNode86.SelectedImageIndex = 101;
            treeNode86.Text = "Microsoft CAPICOM 2.1.0.2";
            treeNode87.Name = "";
            treeNode87.Text = "";
            treeNode88.ImageIndex = 5;
            treeNode88.Name = "Microsoft Device Emulator";
            treeNode88.SelectedImageIndex = 101;
            treeNode88.Text = "Microsoft Device Emulator";
            treeNode89.Name = "";
            treeNode89.Text = "";
            treeNode90.ImageIndex = 5;
            treeNode90.Name = "microsoft frontpage";
            treeNode90.SelectedImageIndex = 101;
            treeNode90.Text = "microsoft frontpage";
            treeNode91.Name = "";
            treeNode91.Text = "";
            treeNode92.ImageIndex = 5;
            treeNode92.Name = "Microsoft Office";
            treeNode92.SelectedImageIndex = 101;
            treeNode92.Text = "Microsoft Office";
            treeNode93.ImageIndex = 5;
            treeNode93.Name = "Microsoft Office Communicator";
            treeNode93.SelectedImageIndex = 101;
            treeNode93.Text = "Microsoft Office Communicator";
            treeNode94.Name = "";
            treeNode94.Text = "";
            treeNode95.ImageIndex = 5;
            treeNode95.Name = "Microsoft Office Developer";
            treeNode95.SelectedImageIndex = 101;
            treeNode95.Text = "Microsoft Office Developer";
            treeNode96.Name = "";
            treeNode96.Text = "";
            treeNode97.ImageIndex = 5;
            treeNode97.Name = "Microsoft SDKs";
            treeNode97.SelectedImageIndex = 101;
            treeNode97.Text = "Microsoft SDKs";
            treeNode98.Name = "";
            treeNode98.Text = "";
            treeNode99.ImageIndex = 5;
            treeNode99.Name = "Microsoft Silverlight";
            treeNode99.SelectedImageIndex = 101;
            treeNode99.Text = "Microsoft Silverlight";
            treeNode100.Name = "";
            treeNode100.Text = "";
            treeNode101.ImageIndex = 5;
            treeNode101.Name = "Microsoft SQL Server";
            treeNode101.SelectedImageIndex = 101;
            treeNode101.Text = "Microsoft SQL Server";
            treeNode102.Name = "";
            treeNode102.Text = "";
            treeNode103.ImageIndex = 5;
            treeNode103.Name = "Microsoft SQL Server 2005 Mobile Edition";
            treeNode103.SelectedImageIndex = 101;
            treeNode103.Text = "Microsoft SQL Server 2005 Mobile Edition";
            treeNode104.Name = "";
            treeNode104.Text = "";
            treeNode105.ImageIndex = 5;
            treeNode105.Name = "Microsoft SQL Server Compact Edition";
            treeNode105.SelectedImageIndex = 101;
            treeNode105.Text = "Microsoft SQL Server Compact Edition";
            treeNode106.Name = "";
            treeNode106.Text = "";
            treeNode107.ImageIndex = 5;
            treeNode107.Name = "Microsoft Synchronization Services";
            treeNode107.SelectedImageIndex = 101;
            treeNode107.Text = "Microsoft Synchronization Services";
            treeNode108.Name = "";
            treeNode108.Text = "";
            treeNode109.ImageIndex = 5;
            treeNode109.Name = "Microsoft Visual Studio";
            treeNode109.SelectedImageIndex = 101;
            treeNode109.Text = "Microsoft Visual Studio";
            treeNode110.Name = "";
            treeNode110.Text = "";
            treeNode111.ImageIndex = 5;
            treeNode111.Name = "Microsoft Visual Studio .NET 2003";
            treeNode111.SelectedImageIndex = 101;
            treeNode111.Text = "Microsoft Visual Studio .NET 2003";
            treeNode112.Name = "";
            treeNode112.Text = "";
            treeNode113.ImageIndex = 5;
            treeNode113.Name = "Microsoft Visual Studio 8";
            treeNode113.SelectedImageIndex = 101;
            treeNode113.Text = "Microsoft Visual Studio 8";
            treeNode114.Name = "";
            treeNode114.Text = "";
            treeNode115.ImageIndex = 5;
            treeNode115.Name = "Microsoft Visual Studio 9.0";
            treeNode115.SelectedImageIndex = 101;
            treeNode115.Text = "Microsoft Visual Studio 9.0";
            treeNode116.Name = "";
            treeNode116.Text = "";
            treeNode117.ImageIndex = 5;
            treeNode117.Name = "Microsoft Web Designer Tools";
            treeNode117.SelectedImageIndex = 101;
            treeNode117.Text = "Microsoft Web Designer Tools";
            treeNode118.Name = "";
            treeNode118.Text = "";
            treeNode119.ImageIndex = 5;
            treeNode119.Name = "Microsoft Works";
            treeNode119.SelectedImageIndex = 101;
            treeNode119.Text = "Microsoft Works";
            treeNode120.Name = "";
            treeNode120.Text = "";
            treeNode121.ImageIndex = 5;
            treeNode121.Name = "Microsoft.NET";
            treeNode121.SelectedImageIndex = 101;
            treeNode121.Text = "Microsoft.NET";
            treeNode122.Name = "";
            treeNode122.Text = "";
            treeNode123.ImageIndex = 5;
            treeNode123.Name = "Movie Maker";
            treeNode123.SelectedImageIndex = 101;
            treeNode123.Text = "Movie Maker";
            treeNode124.Name = "";
            treeNode124.Text = "";
            treeNode125.ImageIndex = 5;
            treeNode125.Name = "MSBuild";
            treeNode125.SelectedImageIndex = 101;
            treeNode125.Text = "MSBuild";
            treeNode126.Name = "";
            treeNode126.Text = "";
            treeNode127.ImageIndex = 5;
            treeNode127.Name = "MSDN";
            treeNode127.SelectedImageIndex = 101;
            treeNode127.Text = "MSDN";
            treeNode128.Name = "";
            treeNode128.Text = "";
            treeNode129.ImageIndex = 5;
            treeNode129.Name = "MSECache";
            treeNode129.SelectedImageIndex = 101;
            treeNode129.Text = "MSECache";
            treeNode130.Name = "";
            treeNode130.Text = "";
            treeNode131.ImageIndex = 5;
            treeNode131.Name = "MSN";
            treeNode131.SelectedImageIndex = 101;
            treeNode131.Text = "MSN";
            treeNode132.Name = "";
            treeNode132.Text = "";
            treeNode133.ImageIndex = 5;
            treeNode133.Name = "MSN Gaming Zone";
            treeNode133.SelectedImageIndex = 101;
            treeNode133.Text = "MSN Gaming Zone";
            treeNode134.ImageIndex = 5;
            treeNode134.Name = "MSXML 4.0";
            treeNode134.SelectedImageIndex = 101;
            treeNode134.Text = "MSXML 4.0";
            treeNode135.Name = "";
            treeNode135.Text = "";
            treeNode136.ImageIndex = 5;
            treeNode136.Name = "MSXML 6.0";
            treeNode136.SelectedImageIndex = 101;
            treeNode136.Text = "MSXML 6.0";
            treeNode137.Name = "";
            treeNode137.Text = "";
            treeNode138.ImageIndex = 5;
            treeNode138.Name = "My Company Name";
            treeNode138.SelectedImageIndex = 101;
            treeNode138.Text = "My Company Name";
            treeNode139.ImageIndex = 5;
            treeNode139.Name = "NetMeeting";
            treeNode139.SelectedImageIndex = 101;
            treeNode139.Text = "NetMeeting";
            treeNode140.ImageIndex = 5;
            treeNode140.Name = "NetworkViewer";
            treeNode140.SelectedImageIndex = 101;
            treeNode140.Text = "NetworkViewer";
            treeNode141.Name = "";
            treeNode141.Text = "";
            treeNode142.ImageIndex = 5;
            treeNode142.Name = "NewspaperDirect";
            treeNode142.SelectedImageIndex = 101;
            treeNode142.Text = "NewspaperDirect";
            treeNode143.ImageIndex = 5;
            treeNode143.Name = "NOS";
            treeNode143.SelectedImageIndex = 101;
            treeNode143.Text = "NOS";
            treeNode144.Name = "";
            treeNode144.Text = "";
            treeNode145.ImageIndex = 5;
            treeNode145.Name = "NUnit 2.4.8";
            treeNode145.SelectedImageIndex = 101;
            treeNode145.Text = "NUnit 2.4.8";

            treeNode146.ImageIndex = 5;
            treeNode146.Name = "Online Services";
            treeNode146.SelectedImageIndex = 101;
            treeNode146.Text = "Online Services";
            treeNode147.Name = "";
            treeNode147.Text = "";
            treeNode148.ImageIndex = 5;
            treeNode148.Name = "Oracle";
            treeNode148.SelectedImageIndex = 101;
            treeNode148.Text = "Oracle";
            treeNode149.ImageIndex = 5;
            treeNode149.Name = "Orca";
            treeNode149.SelectedImageIndex = 101;
            treeNode149.Text = "Orca";
            treeNode150.ImageIndex = 5;
            treeNode150.Name = "Outlook Express";
            treeNode150.SelectedImageIndex = 101;
            treeNode150.Text = "Outlook Express";
            treeNode151.ImageIndex = 5;
            treeNode151.Name = "Password Safe";
            treeNode151.SelectedImageIndex = 101;
            treeNode151.Text = "Password Safe";
            treeNode152.Name = "";
            treeNode152.Text = "";
            treeNode153.ImageIndex = 5;
            treeNode153.Name = "PCDR5";
            treeNode153.SelectedImageIndex = 101;
            treeNode153.Text = "PCDR5";
            treeNode154.Name = "";
            treeNode154.Text = "";
            treeNode155.ImageIndex = 5;
            treeNode155.Name = "Perforce";
            treeNode155.SelectedImageIndex = 101;
            treeNode155.Text = "Perforce";
            treeNode156.ImageIndex = 5;
            treeNode156.Name = "PhotoUploader";
            treeNode156.SelectedImageIndex = 101;
            treeNode156.Text = "PhotoUploader";
            treeNode157.Name = "";
            treeNode157.Text = "";
            treeNode158.ImageIndex = 5;
            treeNode158.Name = "Quest Software";
            treeNode158.SelectedImageIndex = 101;
            treeNode158.Text = "Quest Software";
            treeNode159.Name = "";
            treeNode159.Text = "";
            treeNode160.ImageIndex = 5;
            treeNode160.Name = "Quicken";
            treeNode160.SelectedImageIndex = 101;
            treeNode160.Text = "Quicken";
            treeNode161.Name = "";
            treeNode161.Text = "";
            treeNode162.ImageIndex = 5;
            treeNode162.Name = "QuickTime";
            treeNode162.SelectedImageIndex = 101;
            treeNode162.Text = "QuickTime";
            treeNode163.Name = "";
            treeNode163.Text = "";
            treeNode164.ImageIndex = 5;
            treeNode164.Name = "Reference Assemblies";
            treeNode164.SelectedImageIndex = 101;
            treeNode164.Text = "Reference Assemblies";
            treeNode165.Name = "";
            treeNode165.Text = "";
            treeNode166.ImageIndex = 5;
            treeNode166.Name = "Roxio";
            treeNode166.SelectedImageIndex = 101;
            treeNode166.Text = "Roxio";
            treeNode167.Name = "";
            treeNode167.Text = "";
            treeNode168.ImageIndex = 5;
            treeNode168.Name = "SmartDraw 2007";
            treeNode168.SelectedImageIndex = 101;
            treeNode168.Text = "SmartDraw 2007";
            treeNode169.Name = "";
            treeNode169.Text = "";
            treeNode170.ImageIndex = 5;
            treeNode170.Name = "Sonic";
            treeNode170.SelectedImageIndex = 101;
            treeNode170.Text = "Sonic";
            treeNode171.Name = "";
            treeNode171.Text = "";
            treeNode172.ImageIndex = 5;
            treeNode172.Name = "Spider-Man Photo Lab";
            treeNode172.SelectedImageIndex = 101;
            treeNode172.Text = "Spider-Man Photo Lab";
            treeNode173.Name = "";
            treeNode173.Text = "";
            treeNode174.ImageIndex = 5;
            treeNode174.Name = "TestDriven.NET 2.0";
            treeNode174.SelectedImageIndex = 101;
            treeNode174.Text = "TestDriven.NET 2.0";
            treeNode175.Name = "";
            treeNode175.Text = "";
            treeNode176.ImageIndex = 5;
            treeNode176.Name = "ThinkPad";
            treeNode176.SelectedImageIndex = 101;
            treeNode176.Text = "ThinkPad";
            treeNode177.Name = "";
            treeNode177.Text = "";
            treeNode178.ImageIndex = 5;
            treeNode178.Name = "ThinkVantage";
            treeNode178.SelectedImageIndex = 101;
            treeNode178.Text = "ThinkVantage";
            treeNode179.Name = "";
            treeNode179.Text = "";
            treeNode180.ImageIndex = 5;
            treeNode180.Name = "Trend Micro";
            treeNode180.SelectedImageIndex = 101;
            treeNode180.Text = "Trend Micro";
            treeNode181.Name = "";
            treeNode181.Text = "";
            treeNode182.ImageIndex = 5;
            treeNode182.Name = "TurboTax";
            treeNode182.SelectedImageIndex = 101;
            treeNode182.Text = "TurboTax";
            treeNode183.ImageIndex = 5;
            treeNode183.Name = "Uninstall Information";
            treeNode183.SelectedImageIndex = 101;
            treeNode183.Text = "Uninstall Information";
            treeNode184.Name = "";
            treeNode184.Text = "";
            treeNode185.ImageIndex = 5;
            treeNode185.Name = "VideoLAN";
            treeNode185.SelectedImageIndex = 101;
            treeNode185.Text = "VideoLAN";
            treeNode186.Name = "";
            treeNode186.Text = "";
            treeNode187.ImageIndex = 5;
            treeNode187.Name = "WebEx";
            treeNode187.SelectedImageIndex = 101;
            treeNode187.Text = "WebEx";
            treeNode188.Name = "";
            treeNode188.Text = "";
            treeNode189.ImageIndex = 5;
            treeNode189.Name = "Weigelt";
            treeNode189.SelectedImageIndex = 101;
            treeNode189.Text = "Weigelt";
            treeNode190.Name = "";
            treeNode190.Text = "";
            treeNode191.ImageIndex = 5;
            treeNode191.Name = "WinAce";
            treeNode191.SelectedImageIndex = 101;
            treeNode191.Text = "WinAce";
            treeNode192.Name = "";
            treeNode192.Text = "";
            treeNode193.ImageIndex = 5;
            treeNode193.Name = "Winbond Electronics Corporation";
            treeNode193.SelectedImageIndex = 101;
            treeNode193.Text = "Winbond Electronics Corporation";
            treeNode194.Name = "";
            treeNode194.Text = "";
            treeNode195.ImageIndex = 5;
            treeNode195.Name = "Windows Installer XML";
            treeNode195.SelectedImageIndex = 101;
            treeNode195.Text = "Windows Installer XML";
            treeNode196.Name = "";
            treeNode196.Text = "";
            treeNode197.ImageIndex = 5;
            treeNode197.Name = "Windows Live";
            treeNode197.SelectedImageIndex = 101;
            treeNode197.Text = "Windows Live";
            treeNode198.ImageIndex = 5;
            treeNode198.Name = "Windows Media Connect 2";
            treeNode198.SelectedImageIndex = 101;
            treeNode198.Text = "Windows Media Connect 2";
            treeNode199.Name = "";
            treeNode199.Text = "";
            treeNode200.ImageIndex = 5;
            treeNode200.Name = "Windows Media Player";
            treeNode200.SelectedImageIndex = 101;
            treeNode200.Text = "Windows Media Player";
            treeNode201.Name = "";
            treeNode201.Text = "";
            treeNode202.ImageIndex = 5;
            treeNode202.Name = "Windows Mobile 5.0 SDK R2";
            treeNode202.SelectedImageIndex = 101;
            treeNode202.Text = "Windows Mobile 5.0 SDK R2";
            treeNode203.Name = "";
            treeNode203.Text = "";
            treeNode204.ImageIndex = 5;
            treeNode204.Name = "Windows NT";
            treeNode204.SelectedImageIndex = 101;
            treeNode204.Text = "Windows NT";
            treeNode205.ImageIndex = 5;
            treeNode205.Name = "WindowsUpdate";
            treeNode205.SelectedImageIndex = 101;
            treeNode205.Text = "WindowsUpdate";
            treeNode206.ImageIndex = 5;
            treeNode206.Name = "WinZip";
            treeNode206.SelectedImageIndex = 101;
            treeNode206.Text = "WinZip";
            treeNode207.Name = "";
            treeNode207.Text = "";
            treeNode208.ImageIndex = 5;
            treeNode208.Name = "WixEdit";
            treeNode208.SelectedImageIndex = 101;
            treeNode208.Text = "WixEdit";
            treeNode209.Name = "";
            treeNode209.Text = "";
            treeNode210.ImageIndex = 5;
            treeNode210.Name = "xerox";
            treeNode210.SelectedImageIndex = 101;
            treeNode210.Text = "xerox";
            treeNode211.ImageIndex = 5;
            treeNode211.Name = "Xvid";
            treeNode211.SelectedImageIndex = 101;
            treeNode211.Text = "Xvid";
            treeNode212.ImageIndex = 5;
            treeNode212.Name = "Program Files";
            treeNode212.SelectedImageIndex = 101;
            treeNode212.Text = "Program Files";

            this.m_browserView.SelectedNode = treeNode212;
            this.m_browserView.ShellBrowser = this.m_shellBrowser;
            this.m_browserView.Size = new System.Drawing.Size(420, 113);
            this.m_browserView.StartUpDirectory = SpecialFolders.ProgramFiles;
            this.m_browserView.TabIndex = 2;
            this.m_browserView.Tag = "Shell Browser";
            this.m_browserView.Visible = false;

            // 
            // m_installLocationPath
            // 
            this.m_installLocationPath.AutoEllipsis = true;
            this.m_installLocationPath.AutoSize = true;
            this.m_installLocationPath.BackColor = System.Drawing.Color.Transparent;
            this.m_installLocationPath.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_installLocationPath.Font = FontManager.Instance.GetUIFont("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_installLocationPath.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
            this.m_installLocationPath.Location = new System.Drawing.Point(136, 106);
            this.m_installLocationPath.Name = "m_installLocationPath";
            this.m_installLocationPath.Size = new System.Drawing.Size(135, 17);
            this.m_installLocationPath.TabIndex = 36;
            this.m_installLocationPath.Text = "Default Destination ";
            if (ApplicationUtils.CustomerType() == ApplicationUtils.CUSTOMER_TYPE.ReturningCustomer)
            {
              this.m_installLocationPath.Text = ApplicationUtils.PreviousInstallLocation();
              String appHome = Owner.getInstallVariableForKey<MsiInstallVariable>("TTAPPHOME").Value as string;
              if (appHome != null)
              {
                  int IndexOf = appHome.IndexOf('\\') + 1;
                  appHome = appHome.Substring(IndexOf);
                  this.m_installLocationPath.Text += appHome;
              }
            }
            else
            {
              this.m_installLocationPath.Text = Owner.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
            }
            this.m_installLocationPath.TransparentBackColor = System.Drawing.Color.Transparent;
            // 
            // m_aboutProgramsLink
            // 
            this.m_aboutProgramsLink.ActiveLinkColor = System.Drawing.Color.Blue;
            this.m_aboutProgramsLink.AutoSize = true;
            this.m_aboutProgramsLink.BackColor = System.Drawing.Color.Transparent;
            this.m_aboutProgramsLink.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_aboutProgramsLink.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_aboutProgramsLink.LinkArea = new System.Windows.Forms.LinkArea(82, 72);
            this.m_aboutProgramsLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.m_aboutProgramsLink.LinkColor = System.Drawing.Color.Black;
            this.m_aboutProgramsLink.Location = new System.Drawing.Point(92, 82);
            this.m_aboutProgramsLink.MaximumSize = new System.Drawing.Size(700, 0);
            this.m_aboutProgramsLink.Name = "m_aboutProgramsLink";
            this.m_aboutProgramsLink.Size = new System.Drawing.Size(456, 20);
            this.m_aboutProgramsLink.TabIndex = 7;
            this.m_aboutProgramsLink.Text = "The default location for TurboTax is in your computer\'s Program Files folder.";
            this.m_aboutProgramsLink.UseCompatibleTextRendering = true;
            this.m_aboutProgramsLink.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
            this.m_aboutProgramsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.aboutProgramsFolder_Clicked);

            // 
            // m_toggleFileBrowser
            // 
            this.m_toggleFileBrowser.AlternativeFocusBorderColor = System.Drawing.Color.White;
            this.m_toggleFileBrowser.AutoSize = true;
            this.m_toggleFileBrowser.BackColor = System.Drawing.Color.White;
            this.m_toggleFileBrowser.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_toggleFileBrowser.CornerRadius = 55;
            this.m_toggleFileBrowser.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_toggleFileBrowser.GlowColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.m_toggleFileBrowser.Image = Intuit.Tax.Installers.Setup.Properties.Resources.FBrowserClosedButton;
            this.m_toggleFileBrowser.InnerBorderColor = System.Drawing.Color.Gray;
            this.m_toggleFileBrowser.isRoundedButton = false;
            this.m_toggleFileBrowser.Location = new System.Drawing.Point(56, 165);
            this.m_toggleFileBrowser.Margin = new System.Windows.Forms.Padding(0);
            this.m_toggleFileBrowser.MaximumSize = new System.Drawing.Size(24, 24);
            this.m_toggleFileBrowser.Name = "m_toggleFileBrowser";
            this.m_toggleFileBrowser.ShowFocusBorder = true;
            this.m_toggleFileBrowser.ShowSpecialSymbol = true;
            this.m_toggleFileBrowser.Size = new System.Drawing.Size(24, 24);
            this.m_toggleFileBrowser.SpecialSymbol = Intuit.Tax.Installers.Setup.GlassButton.SpecialSymbols.ArrowDown;
            this.m_toggleFileBrowser.SpecialSymbolColor = System.Drawing.Color.Black;
            this.m_toggleFileBrowser.TabIndex = 2;
            this.m_toggleFileBrowser.Click += new System.EventHandler(this.toggleShellView_Click);
            // 
            // m_hardDiskPict
            // 
            this.m_hardDiskPict.BackColor = System.Drawing.Color.White;
            this.m_hardDiskPict.Image = Intuit.Tax.Installers.Setup.Properties.Resources.Harddisk;
            this.m_hardDiskPict.Location = new System.Drawing.Point(92, 106);
            this.m_hardDiskPict.Name = "m_hardDiskPict";
            this.m_hardDiskPict.Size = new System.Drawing.Size(36, 36);
            this.m_hardDiskPict.TabIndex = 37;
            this.m_hardDiskPict.TabStop = false;
            // 
            // m_browserViewSeparator
            // 
            this.m_browserViewSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_browserViewSeparator.BackColor = System.Drawing.Color.Gray;
            this.m_browserViewSeparator.Location = new System.Drawing.Point(28, 155);
            this.m_browserViewSeparator.Name = "m_browserViewSeparator";
            this.m_browserViewSeparator.Size = new System.Drawing.Size(612, 2);
            this.m_browserViewSeparator.TabIndex = 38;
            this.m_browserViewSeparator.TabStop = false;
            this.m_browserViewSeparator.Tag = "";
            // 
            // m_browseInstructions
            // 
            this.m_browseInstructions.AutoSize = true;
            this.m_browseInstructions.BackColor = System.Drawing.Color.Transparent;
            this.m_browseInstructions.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_browseInstructions.Location = new System.Drawing.Point(85, 172);
            this.m_browseInstructions.Name = "m_browseInstructions";
            this.m_browseInstructions.Size = new System.Drawing.Size(101, 16);
            this.m_browseInstructions.TabIndex = 39;
            this.m_browseInstructions.Text = "Change location";
            this.m_browseInstructions.TransparentBackColor = System.Drawing.Color.Transparent;
            // 
            // m_defaultLocationButton
            // 
            this.m_defaultLocationButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_defaultLocationButton.AutoSize = true;
            this.m_defaultLocationButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_defaultLocationButton.BackColor = System.Drawing.Color.LightGray;
            this.m_defaultLocationButton.BorderColor = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_defaultLocationButton.ButtonValue = 0;
            this.m_defaultLocationButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_defaultLocationButton.DrawTextTitle = true;
            this.m_defaultLocationButton.FocusRectangleEnabled = true;
            this.m_defaultLocationButton.Font = FontManager.Instance.GetUIFont("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_defaultLocationButton.ForeColor = System.Drawing.Color.Black;
            this.m_defaultLocationButton.Image = null;
            this.m_defaultLocationButton.ImageBorderColor = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.ImageBorderEnabled = false;
            this.m_defaultLocationButton.ImageDropShadow = false;
            this.m_defaultLocationButton.ImageFocused = null;
            this.m_defaultLocationButton.ImageInactive = null;
            this.m_defaultLocationButton.ImageMouseOver = null;
            this.m_defaultLocationButton.ImageNormal = null;
            this.m_defaultLocationButton.ImagePressed = null;
            this.m_defaultLocationButton.InnerBorderColor = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.InnerBorderColor_Focus = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.InnerBorderColor_MouseOver = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.Location = new System.Drawing.Point(487, 198);
            this.m_defaultLocationButton.MinimumSize = new System.Drawing.Size(94, 29);
            this.m_defaultLocationButton.Name = "m_defaultLocationButton";
            this.m_defaultLocationButton.OffsetPressedContent = false;
            this.m_defaultLocationButton.Size = new System.Drawing.Size(94, 29);
            this.m_defaultLocationButton.StretchImage = false;
            this.m_defaultLocationButton.TabIndex = 3;
            this.m_defaultLocationButton.Tag = "Use Default";
            this.m_defaultLocationButton.Text = "&Use Default";
            this.m_defaultLocationButton.TextDropShadow = false;
            this.m_defaultLocationButton.UseVisualStyleBackColor = false;
            this.m_defaultLocationButton.Visible = false;
            this.m_defaultLocationButton.Click += new System.EventHandler(this.defaultLocationButton_Click);
            // 
            // m_newFolderButton
            // 
            this.m_newFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_newFolderButton.AutoSize = true;
            this.m_newFolderButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_newFolderButton.BackColor = System.Drawing.Color.LightGray;
            this.m_newFolderButton.BorderColor = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_newFolderButton.ButtonValue = 0;
            this.m_newFolderButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_newFolderButton.DrawTextTitle = true;
            this.m_newFolderButton.FocusRectangleEnabled = true;
            this.m_newFolderButton.Font = FontManager.Instance.GetUIFont("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_newFolderButton.ForeColor = System.Drawing.Color.Black;
            this.m_newFolderButton.Image = null;
            this.m_newFolderButton.ImageBorderColor = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.ImageBorderEnabled = false;
            this.m_newFolderButton.ImageDropShadow = false;
            this.m_newFolderButton.ImageFocused = null;
            this.m_newFolderButton.ImageInactive = null;
            this.m_newFolderButton.ImageMouseOver = null;
            this.m_newFolderButton.ImageNormal = null;
            this.m_newFolderButton.ImagePressed = null;
            this.m_newFolderButton.InnerBorderColor = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.InnerBorderColor_Focus = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.InnerBorderColor_MouseOver = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.Location = new System.Drawing.Point(486, 233);
            this.m_newFolderButton.MinimumSize = new System.Drawing.Size(94, 29);
            this.m_newFolderButton.Name = "m_newFolderButton";
            this.m_newFolderButton.OffsetPressedContent = false;
            this.m_newFolderButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_newFolderButton.Size = new System.Drawing.Size(94, 29);
            this.m_newFolderButton.StretchImage = false;
            this.m_newFolderButton.TabIndex = 4;
            this.m_newFolderButton.Tag = "New Folder";
            this.m_newFolderButton.Text = "New &Location";
            this.m_newFolderButton.TextDropShadow = false;
            this.m_newFolderButton.UseVisualStyleBackColor = false;

            this.m_newFolderButton.Visible = false;
            this.m_newFolderButton.Click += new System.EventHandler(this.newFolderButton_Click);
            // 

            // m_loadingAnimation
            // 
            this.m_loadingAnimation.BackColor = System.Drawing.Color.Transparent;
            this.m_loadingAnimation.Image = Intuit.Tax.Installers.Setup.Properties.Resources.LoadingAnimation;
            this.m_loadingAnimation.Location = new System.Drawing.Point(313, 216);
            this.m_loadingAnimation.Name = "m_loadingAnimation";
            this.m_loadingAnimation.Size = new System.Drawing.Size(50, 50);
            this.m_loadingAnimation.TabIndex = 8;
            this.m_loadingAnimation.TabStop = false;
            // 

            // DestinationFolder
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_browserView);
            this.Controls.Add(this.m_browseInstructions);
            this.Controls.Add(this.m_browserViewSeparator);
            this.Controls.Add(this.m_hardDiskPict);
            this.Controls.Add(this.m_toggleFileBrowser);
            this.Controls.Add(this.m_installLocationPath);
            this.Controls.Add(this.m_installLocationTextHeaderLabel);
            this.Name = "DestinationFolder";
            this.ParentChanged += new System.EventHandler(onParentChanged);
            this.Controls.SetChildIndex(this.m_buttonAreaBackground, 0);
            this.Controls.SetChildIndex(this.m_screenContentPanel, 0);
            this.Controls.SetChildIndex(this.m_installLocationTextHeaderLabel, 0);
            this.Controls.SetChildIndex(this.m_installLocationPath, 0);
            this.Controls.SetChildIndex(this.m_toggleFileBrowser, 0);
            this.Controls.SetChildIndex(this.m_hardDiskPict, 0);
            this.Controls.SetChildIndex(this.m_browserViewSeparator, 0);
            this.Controls.SetChildIndex(this.m_browseInstructions, 0);
            this.Controls.SetChildIndex(this.m_browserView, 0);
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_hardDiskPict)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_browserViewSeparator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_loadingAnimation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Designer component container; Dispose releases it when non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_installLocationTextHeaderLabel;
        /// <summary>
        /// Folder tree, hidden until toggled open; its selection changes feed
        /// m_installLocationPath.
        /// </summary>
        private Intuit.Tax.Installers.Setup.Browser m_browserView;
        private ShellDll.ShellBrowser m_shellBrowser;
        /// <summary>
        /// Holds the chosen path, with each '&amp;' doubled for display; nextButton_Click reads the
        /// path from its Text.
        /// </summary>
        private Intuit.Tax.Installers.Setup.TransparentLabel m_installLocationPath;
        private System.Windows.Forms.LinkLabel m_aboutProgramsLink;
        /// <summary>
        /// Opens and closes the folder browser; its image switches between open and closed states.
        /// </summary>
        private Intuit.Tax.Installers.Setup.GlassButton m_toggleFileBrowser;
        private System.Windows.Forms.PictureBox m_hardDiskPict;
        private System.Windows.Forms.PictureBox m_browserViewSeparator;
        private Intuit.Tax.Installers.Setup.TransparentLabel m_browseInstructions;
        /// <summary>
        /// Shown and positioned only when the browser loads; selects m_defaultDestinationFolder.
        /// </summary>
        private Intuit.Tax.Installers.Setup.BitmapButton m_defaultLocationButton;
        /// <summary>
        /// Shown with the browser and placed below the Use Default button; creates a folder under
        /// the selected node.
        /// </summary>
        private Intuit.Tax.Installers.Setup.BitmapButton m_newFolderButton;
        /// <summary>
        /// Shown while the browser loads, repainted by m_loadAnimation.
        /// </summary>
        private System.Windows.Forms.PictureBox m_loadingAnimation;

        #endregion

    }
}
