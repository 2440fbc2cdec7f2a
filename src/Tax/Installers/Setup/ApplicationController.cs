/*
 * Runs a Windows Installer based setup or removal from start to finish. The constructor loads
 * config.xml into an InstallRuntimeDataSource and sorts the MSI package variables by InstallOrder
 * into a FIFO queue. It then checks the OS and Windows Installer versions, picks install or
 * uninstall mode, and either hands off to the UI controller or, in console mode, starts the work
 * itself. Packages run one at a time: installMsiPackage pushes each package onto a stack and
 * starts MsiHelper, and the ProgressChanged event at 100 percent starts the next one; uninstall
 * pops that stack the same way. A named mutex keeps a second copy from running, and the
 * LimitSystemRestoreCheckpointing policy value is forced to 1 at start and put back in the
 * constructor's finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using Intuit.Tax.Installers.Setup.Common;
using Intuit.Tax.Installers.Setup.Delivery;
using Intuit.Tax.Installers.Setup.Properties;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;
using MsiInterop = Intuit.Jalrato.Esd.Core.Specific.Native.MsiNativeMethods;
using Microsoft.Win32;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Acts as the controller, the owner of the install process and the variable dictionary for the
    /// UI and helper classes. The dictionary members only forward to m_installData, so they are
    /// usable only once the constructor has built it.
    /// </summary>
    internal class ApplicationController : IInstallController, IInstallProcessOwner, IInstallerDataDictionary
    {
        /// <summary>
        /// Set only when the package installed just before the current one had "formset" in its
        /// lowercased name. installProcessFinished joins it before building the prefill list, so
        /// the folder permission work ends before that step.
        /// </summary>
        Thread changePermissionThread;
        /// <summary>
        /// Lowercased MsiProductName of the package last handed to installMsiPackage. The next call
        /// checks it for "formset" or "engine" to pick a folder permission step. It starts empty,
        /// so the first package triggers neither step.
        /// </summary>
        private string prevMsiInstall = "";

        // Ensure only one instance of this class ever executes at any one time
        private static Mutex m_instanceMutex = null;

        // ApplicationUtils controls whether installer UI is shown or not
        private bool m_showUI;
        
        // used to adust progress value when moving from one msi to the next
        // don't want the startiing progress value to start at 0
        private int m_msiProgressAccum;
        
        // governs the installer ui elements
        private InstallerUIController m_uiController;

        /// <summary>
        /// Holds every variable read from config.xml. All get, set and type queries on this class
        /// pass straight through to it, so it must be built before any of them are called.
        /// </summary>
        private InstallRuntimeDataSource m_installData;

        // queue of MSIs to install as they will be installed in FIFO order
        private Queue<MsiPackageVariable> m_msiPackagesToInstallQueue;

        // stack of installed MSIs. When needed to be uninstalled, are done so in LIFO order 
        private Stack<MsiPackageVariable> m_msiInstalledPackagesStack;

        // hold reference to current MSI being processed
        private MsiPackageVariable m_currentMsiPackage;

        // current mode for this process install or uninstall
        private ApplicationMode m_mode;

        /// <summary>
        /// Created once in the constructor. Its ProgressChanged and FilesInUseDetected events drive
        /// the whole package chain. installProcessFinished unsubscribes them unless ADDFEATURE is
        /// "3".
        /// </summary>
        private MsiHelper m_msiInstallDriver;

        // detect if user has canceled installation

        private bool m_userCanceled;

        // gets set to true when install wants to alert user thru taskbar icon
        private NotifyIcon m_taskBarIcon;

        // hack to allow for installer ui and console output when installing multiple msis
        private object m_syncLock;

        // hack to defer calling task
        private IAsyncResult m_msiCachingIA;
        /// <summary>
        /// installPreflightCheck starts cacheMSIPackage through BeginInvoke and keeps the result in
        /// m_msiCachingIA. installProcessFinished waits on that handle and calls EndInvoke, which
        /// rethrows any exception the caching raised.
        /// </summary>
        private CacheMSIMethodDelegate m_cacheMSIDelegate;
        /// <summary>
        /// Parent window for Windows Installer calls: the main form handle in UI mode, the console
        /// window in console mode. It is passed by ref to MsiSetInternalUI and by value to the
        /// MsiHelper install and uninstall calls.
        /// </summary>
        private IntPtr m_winHandle;

        /// <summary>
        /// Guard so limitRestoreCheckPoint reads and overwrites the policy value once per object.
        /// The method is called again from startUninstallProcess and for each package with
        /// InstallOrder 2 or more. A second read would capture the 1 this class already wrote
        /// instead of the machine's earlier value.
        /// </summary>
        bool bLimitRestoredAlreadyCalled = false;
        /// <summary>
        /// Earlier LimitSystemRestoreCheckpointing value captured by limitRestoreCheckPoint. When
        /// it stays null, revertRestoreCheckPoint deletes the value instead of writing it back.
        /// </summary>
        string sRegistryRestoreValue = null;

        /// <summary>
        /// Does all of startup. Error paths show a message and exit, then return early. Any
        /// exception is logged, shown in UI mode and rethrown. The finally block restores the
        /// restore-checkpoint policy on every path out of the try.
        /// </summary>
        public ApplicationController()
        {
            // component stores
            prevMsiInstall = "";
            // The queue and stack stay null until the configuration has loaded, so an exception
            // thrown before they are created leaves both null.
            m_msiPackagesToInstallQueue = null;
            m_msiInstalledPackagesStack = null;
            m_syncLock = new Object();
            // Runs before the try, so by the time the finally block calls revertRestoreCheckPoint,
            // the earlier policy value has already been captured.
            limitRestoreCheckPoint();
            try
            {
                // first do a preflight check, ensure OS is WinXP SP3 or later
                // if thats not the case skip loading any UI and instead show console output denoting the error
                // console output will probably go nowhere but it is a defensive installation program

                // check if in command mode to determine if this thread should display UI or in console
                // output mode
                m_showUI = !ApplicationUtils.isCommandLineMode();

                // use a data source for this installation routine, 
                // hardcoded path until a better solution is found
                m_installData = new InstallRuntimeDataSource(ApplicationUtils.getConfigFilePath("config.xml"));
                // PRODUCTCLASS must exist. If it is missing, prodType is null and the read of its
                // Value below throws, which lands in the outer catch.
                RuntimeVariable prodType = getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
                // When development product to FRD sets skuType to 0 
                if (m_installData.getInstallVariableForKey<InstallVariable>("SKUName").Value.ToString().Contains("Tax Dev"))
                {
                    ApplicationUtils.setCustomerType(ApplicationUtils.CUSTOMER_TYPE.RookieTaxCustomer);
                }
                ApplicationUtils.ProductClass = prodType.Value.ToString();

                // Progress accumulator starts at 0. It grows by 100 for each finished package, so
                // the UI progress keeps climbing across packages.
                m_msiProgressAccum = 0;

                Trace.WriteLine(String.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                Trace.WriteLine(String.Format("Starting Application at {0}", DateTime.UtcNow.ToLocalTime()));
                Trace.WriteLine(String.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                // The MSILOGLEVEL variable decides verbose mode. Verbose mode later routes
                // exception details to Trace; otherwise they are appended to the lite log file.
                if (ApplicationUtils.enableVerboseLogging(getInstallVariableForKey<MsiInstallVariable>("MSILOGLEVEL") as MsiInstallVariable))
                {
                    Trace.WriteLine("Extensive Logging: Note Install/Uninstall Time will be slow");
                }
                else
                {
                    Trace.WriteLine("Log only errors and warnings, set  MSILOGLEVEL in config.xml to 2 or greater for more detailed logging");
                }
                // Dumps every loaded variable to the trace output, so a log shows the exact
                // configuration the run used.
                m_installData.printAllVariablesToConsole();

                // The queue feeds installs in InstallOrder. The stack records what was started, so
                // a rollback or uninstall can pop it in reverse order. The patch dictionary starts
                // empty.
                m_msiPackagesToInstallQueue = new Queue<MsiPackageVariable>();
                m_msiInstalledPackagesStack = new Stack<MsiPackageVariable>();
                m_downloadedProductMspPatches = new Dictionary<string, MsiPatchPackageVariable>();
                
                // we are going to process each MSI package in order by InstallOrder
                // first loop thru collection of MsiPackageVariables and initialize
                // MSI install queue
                ApplicationUtils.msiPackages = getVariablesOfType<MsiPackageVariable>();
                // An empty package list is fatal. The exception goes to the outer catch, which
                // logs it, shows it in UI mode and rethrows.
                if (ApplicationUtils.msiPackages.Count == 0)
                {
                    throw new InstallerException("No MSI packages to install, check configuration file and MSI directory");
                }
                // Ascending by InstallOrder. List.Sort is not stable, so packages with equal
                // InstallOrder can come out in either order.
                ApplicationUtils.msiPackages.Sort((x, y) =>
                    {
                        MsiPackageVariable packageOne = (MsiPackageVariable)x;
                        MsiPackageVariable packageTwo = (MsiPackageVariable)y;
                        return Comparer<int>.Default.Compare(packageOne.InstallOrder, packageTwo.InstallOrder);
                    });
                foreach (MsiPackageVariable package in ApplicationUtils.msiPackages)
                {
                    {
                        Trace.WriteLine(String.Format("Install Order {0}, name = {1}", package.InstallOrder, package.Name));
                        // Only packages with InstallOrder above 0 are queued for install. For
                        // example, orders 0, 1 and 2 give a queue of two. All packages still stay
                        // in ApplicationUtils.msiPackages.
                        if (package.InstallOrder > 0)
                        {
                            // PublishingPackage is the text between the last backslash and the
                            // first ".msi". For example, "C:\pkg\engine.msi" gives "engine".
                            int packageNameStartPos = package.MsiPackagePath.LastIndexOf('\\') + 1;
                            int packageNameEndPos = package.MsiPackagePath.IndexOf(".msi");
                            package.PublishingPackage = package.MsiPackagePath.Substring(packageNameStartPos, packageNameEndPos - packageNameStartPos);
                            m_msiPackagesToInstallQueue.Enqueue(package);
                        }
                    }
                }
                

                // MSIPACKAGECOUNT starts as the queue length. updateMSIPackageCount,
                // updateInstallQueue and uninstallPreflightCheck rewrite it later, and the
                // uninstall progress text divides by it.
                RuntimeVariable installCount = new RuntimeVariable("MSIPACKAGECOUNT", m_msiPackagesToInstallQueue.Count);
                setInstallVariableForKey("MSIPACKAGECOUNT", installCount);


                WinOSVersionsUtility.OSVersionInfo osVerInfo = ApplicationUtils.getCurrentOSVersionInfo();

                // Rejects anything older than XP, and XP with a service pack below 3. Any version
                // newer than XP passes, whatever its service pack.
                if (osVerInfo < WinOSVersionsUtility.OSVersionInfo.WinXP || (osVerInfo == WinOSVersionsUtility.OSVersionInfo.WinXP && osVerInfo.OSServicePackMajor < 3))
                {
                    // Both branches end the run. The return below stops the constructor, and the
                    // finally block still restores the policy value.
                    if (m_showUI)
                    {
                        InstallerUIController.ShowRuntimeErrorMessageBoxAndExit(this, String.Format("TurboTax {0} requires Windows XP/SP3 or higher system.", "2012"), "Not Supported System");
                    }
                    else
                    {
                        Console.WriteLine(String.Format("TurboTax {0} requires Windows XP/SP3 or higher system.", "2012"));
                        ExitApplication();
                    }
                    return;
                }
                else if (!ApplicationUtils.IsMSI31orLaterInstalled())
                {
                    // Same pattern as the OS check: a message box in UI mode, otherwise a console
                    // line followed by ExitApplication.
                    if (m_showUI)
                    {
                        InstallerUIController.ShowRuntimeErrorMessageBoxAndExit(this, String.Format("TurboTax {0} requires Windows Installer 3.1 to run.\nPlease install Windows Installer 3.1. ", "2012"), "Prerequisites not installed");
                    }
                    else
                    {
                        Console.WriteLine(String.Format("TurboTax {0} requires Windows Installer 3.1 to run.  Please install Windows Installer 3.1. ", "2012"));
                        ExitApplication();
                    }
                    return;
                }
                else if (ApplicationUtils.isReCacheMode())
                {
                    // Recache mode only copies the queued packages into the cache folder. Every
                    // package file must exist, and the first missing one throws before any copying
                    // starts.
                    List<MsiPackageVariable> cachePackages = new List<MsiPackageVariable>();
                    foreach (MsiPackageVariable package in m_msiPackagesToInstallQueue)
                    {
                        if (!File.Exists(package.MsiPackagePath))
                        {
                            throw new InstallerException(String.Format("MSI package {0} does not exist", package.MsiPackagePath));
                        }
                        else
                        {
                            cachePackages.Add(package);
                        }
                    }
                    // Runs synchronously here and returns without building any UI. In install mode
                    // the same method runs asynchronously from installPreflightCheck.
                    cacheMSIPackage(cachePackages);
                    return;
                }

                // Any mode other than install is treated as uninstall.
                if (ApplicationUtils.isInstallMode())
                {
                    // A launch from Add/Remove or in flush mode skips the check for an existing
                    // product and goes straight to install mode.
                    if (!ApplicationUtils.executedFromAddRemove() && !ApplicationUtils.isFlushMode())
                    {
                        // detectIfProductInstalled is true when any package hidden from Add/Remove
                        // is installed. State installers and super patches (ADDFEATURE "1" or "2")
                        // may run over an existing product.
                        if (detectIfProductInstalled() && !isStateProduct())
                        {

                            if (m_showUI)
                            {
                                // A true answer relaunches this executable in uninstall mode. The
                                // mutex is released first, if this class holds it, so the new
                                // process can pass IsFirstInstance.
                                bool act = InstallerUIController.ShowMultipleInstanceDetectionDialog(this);
                                if (act)
                                {
                                    // relaunch this installer in uninstall mode with the same configuration file
                                    string cfgFilePath = ApplicationUtils.getConfigFilePath("config.xml");
                                    // Builds /u /c "<config path>": uninstall mode with the same
                                    // configuration file, quoted to survive spaces in the path.
                                    string args = "/u /c \"" + cfgFilePath + "\"";
                                    try
                                    {
                                        if (m_instanceMutex != null)
                                        {
                                            m_instanceMutex.ReleaseMutex();
                                            m_instanceMutex.Close();
                                            m_instanceMutex = null;
                                        }
                                    }
                                    catch (ApplicationException ne)
                                    {
                                        // ReleaseMutex throws ApplicationException when the
                                        // calling thread does not own the mutex. That case is only
                                        // logged.
                                        Trace.WriteLine(String.Format("Current Thread Does not own the mutex: {0}", ne.Message));
                                    }


                                    // The new process is started, and this one then exits through
                                    // ExitApplication just below.
                                    ApplicationUtils.launchExecutable(ApplicationUtils.GetCurrentExecutablePath(), args, false, false, false);
                                }
                            }
                            else
                            {
                                Trace.WriteLine(String.Format("A TurboTax {0} product is currently installed.", "2012"));
                            }
                            // Reached whether or not a relaunch happened. The return keeps the
                            // constructor from going on into install mode.
                            ExitApplication();
                            return;
                        }
                        else
                        {
                            m_mode = ApplicationMode.Install;
                        }
                    }
                    else
                    {
                        m_mode = ApplicationMode.Install;
                    }
                }
                else
                {
                    // In uninstall mode the queue is rebuilt to cover packages recorded in the
                    // registry as well as those in the configuration.
                    m_mode = ApplicationMode.Uninstall;

                    // MDS: 4876445: ensure all msi packages which make up a prduct exist in the queues for uninstall
                    updateMSIPackageCount();
                    // Must come after updateMSIPackageCount, because that method adds the
                    // registry-found packages as variables that this rebuild then picks up.
                    updateInstallQueue();
                }

                // The signature of config.xml is checked only for installs. A false result and an
                // exception both end in configurationFileInvalid and a return.
                if (m_mode == ApplicationMode.Install)
                {
                    DigitalSigningServiceProvider digitalSigningProvider = DigitalSigningServiceProvider.Instance;
                    try
                    {
                        if (!digitalSigningProvider.IsXmlFileSignatureValid(ApplicationUtils.getConfigFilePath("config.xml")))
                        {
                            configurationFileInvalid();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format("Error parsing installation configuration file: {0}", ex.Message));
                        configurationFileInvalid();
                        return;
                    }
                }
                // Handlers are attached before any package starts, because every step after the
                // first package is driven from installProgressChanged.
                m_msiInstallDriver = new MsiHelper();
                // hook up the delegate to do all the work
                m_msiInstallDriver.ProgressChanged += new EventHandler<MsiProgressChangedEventArgs>(installProgressChanged);
                m_msiInstallDriver.FilesInUseDetected += new EventHandler<FilesInUseDetectedEventArgs>(installFilesInUseDetected);
                m_userCanceled = false;


                // Takes the named mutex only now, after all early exits. A run that exited earlier
                // never held it.
                bool isFirstInstance = IsFirstInstance();
                if (m_showUI)
                {
                    // With no ADDFEATURE, or ADDFEATURE "0", a detected installed product in
                    // install mode switches to uninstall mode, so the UI opens on removal instead.
                    RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                    if (addFeature == null || addFeature.Value.ToString() == "0")
                    {
                        if (!ApplicationUtils.isFlushMode() && detectIfProductInstalled() && m_mode == ApplicationMode.Install)
                        {
                            m_mode = ApplicationMode.Uninstall; // if we are doing install but when we checked we found the product installed during bootstrapper
                            // when we launch this, we want the uninstall screen automatticaly shown to the user and not tell user product is already isntalled
                        }
                    }
                    // display the installation sequence
                    m_uiController = new InstallerUIController(this);
                    // The form handle becomes the parent window for every later Windows Installer
                    // call in this run.
                    m_winHandle = m_uiController.ParentWindow.Handle;

                    // A second instance brings the first instance's window forward and closes its
                    // own UI.
                    if (!isFirstInstance)
                    {
                        // bring the window on top
                        bringOriginalWindowForeground();
                        // exit this window
                        m_uiController.exitUI(true);
                    }
                    else
                    {
                        // Statements after runUI run only once it returns, so the /x copy and the
                        // bootstrapper restart below happen after the UI sequence.
                        m_uiController.runUI();

                        // /x command line switch is for preinstall.exe and defines the install path.
                        // On first install, copy preinstall.exe to setup.exe in the install patch
                        //
                        if (ApplicationUtils.isSwitchDefined("x"))
                        {
                            try
                            {
                                // Target folder is INSTALLDIR\TTWRAPPER. The running executable is
                                // copied there under a fixed file name, overwriting any existing
                                // copy. A failure is only written to the lite log.
                                string prerequisitesPath = string.Format(@"{0}\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string);
                                ApplicationUtils.WriteLiteLog("File copy: " + Application.ExecutablePath + " to " + prerequisitesPath);
                                File.Copy(Application.ExecutablePath, prerequisitesPath + @"\" + "TurboTax 2012 Installer.exe", true);
                            }
                            catch (Exception ex)
                            {
                                ApplicationUtils.WriteLiteLog("Unable to copy preinstall wrapper to install folder:" + ex.Message);
                            }
                        }
                        // The path is cut at the last backslash, then "\..\setup.exe" is added.
                        // For example, "C:\a\b\x.exe" becomes "C:\a\b\..\setup.exe", which is
                        // started with /n and no window.
                        if (m_uiController.RestartBootstrapper())
                        {
                            Process pr = new Process();
                            string currentProcPath = ApplicationUtils.GetCurrentExecutablePath();

                            int lastIndex = currentProcPath.LastIndexOf('\\');
                            currentProcPath = currentProcPath.Substring(0, lastIndex);
                            currentProcPath += @"\..\setup.exe";
                            ApplicationUtils.WriteLiteLog("Restart bootstrapper path: " + currentProcPath);

                            pr.StartInfo.UseShellExecute = false;
                            pr.StartInfo.FileName = currentProcPath;
                            pr.StartInfo.CreateNoWindow = true;
                            pr.StartInfo.Arguments = "/n";
                            pr.Start();
                        }
                    }
                }
                else
                {
                    // running in console output mode
                    if (isFirstInstance)
                    {
                        // In console mode the console window is the parent handle, and a tray
                        // icon's text reports progress, since there is no form.
                        m_winHandle = ConsoleInterop.GetConsoleWindow();
                        m_taskBarIcon = new NotifyIcon();
                        m_taskBarIcon.Icon = Resources.ApplicationIcon;

                        m_taskBarIcon.Visible = true;
                        // Console mode starts the work directly. In UI mode the UI controller
                        // decides when to start.
                        if (m_mode == ApplicationMode.Install)
                        {
                            startInstallProcess();
                        }
                        else
                        {
                            // uninstalling
                            startUninstallProcess();
                        }

                    }
                    else
                    {
                        // Console mode has no window to bring forward, so a second instance only
                        // logs and exits.
                        Trace.WriteLine(String.Concat("Another instance of ", Application.ProductName, " is running."));
                        ExitApplication();
                    }

                }
            }
            catch (Exception ex)
            {
                // Builds a log string with the message and stack trace, plus the inner exception
                // when there is one.
                Trace.WriteLine(string.Format("ApplicationController: Installer exception occurred {0}", ex.Message));
                string log = string.Format("ApplicationController: Installer exception occurred: {0}{1}Stack trace: {2}{3}", ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine);
                if (ex.InnerException != null)
                {
                    log = string.Format("{0} Inner exeption {1} Stack Trace {2}", log, ex.InnerException.Message, ex.InnerException.StackTrace);
                }

                // With verbose logging, the details go to Trace. Otherwise they are appended to
                // the lite log file, so the error is recorded either way.
                if (ApplicationUtils.enableVerboseLogging(null))
                {
                    Trace.WriteLine(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                    Trace.WriteLine("Installer Exception Details Start");
                    Trace.WriteLine(log);
                    Trace.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                    Trace.Write("Installer Exception Details End");
                    Trace.WriteLine(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                }
                else
                {
                    // The true argument appends to the file instead of replacing it.
                    TextWriter tw = new StreamWriter(ApplicationUtils.getLogFilePath(LITE_LOG_FILENAME), true);
                    tw.WriteLine(DateTime.Now);
                    tw.WriteLine(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                    tw.WriteLine("Installer Exception Details Start");
                    tw.WriteLine(log);
                    tw.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                    tw.Write("Installer Exception Details End");
                    tw.WriteLine(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                    tw.Close();
                }
                // show a message box so this information does not get lost
                if (m_showUI)
                {
                    // A message box shows the log text before the exception is rethrown to the
                    // caller.
                    InstallerUIController.ShowRuntimeErrorMessageBoxAndExit(this, log, "ApplicationController Exception");
                }
                throw;
            }
            finally
            {
                // Always puts the restore-checkpoint policy back, on success, early return or
                // exception.
                revertRestoreCheckPoint();
            }
        }

        // the refusal of an unsigned config.xml: a message box, or in console output mode the console
        private void configurationFileInvalid()
        {
            // Callers return right after this, because both branches end the run.
            if (m_showUI)
            {
                InstallerUIController.ShowRuntimeErrorMessageBoxAndExit(this, "Installation configuration file is invalid", String.Format("TurboTax {0}", "2012"));
            }
            else
            {
                Console.WriteLine("Installation configuration file is invalid");
                ExitApplication();
            }
        }

        /// <summary>
        /// Reads and then overwrites the policy value with DWORD 1, guarded so this happens once
        /// per object. When the policy key is missing, it is created with value 1 and nothing is
        /// captured, so the later revert removes the value.
        /// </summary>
        private void limitRestoreCheckPoint()
        {
            // don't want to do this if called again, it could override our initial value from the registry
            if (!bLimitRestoredAlreadyCalled)
            {
                bLimitRestoredAlreadyCalled = true;
                // RegistryExists takes the path without the SOFTWARE prefix, while GetValue below
                // takes it with the prefix. The two are not interchangeable.
                if (RegistryVariable.RegistryExists("Policies\\Microsoft\\Windows\\Installer"))
                {
                    try
                    {
                        // The earlier value is captured before it is overwritten. If this read
                        // throws, sRegistryRestoreValue stays null and the catch creates the value
                        // instead.
                        sRegistryRestoreValue = RegistryVariable.GetValue("SOFTWARE\\Policies\\Microsoft\\Windows\\Installer", "LimitSystemRestoreCheckpointing");
                        RegistryVariable reg = new RegistryVariable("HKLM", "Policies\\Microsoft\\Windows\\Installer", "LimitSystemRestoreCheckpointing", RegistryValueKind.DWord, 1);
                        reg.SaveToRegistry();
                    }
                    catch (Exception ex)
                    {
                        ApplicationUtils.WriteLiteLog("limitRestoreCheckPoint(): Unable to GetValue(LimitSystemRestoreCheckpointing): " + ex.Message);
                        Trace.WriteLine("Registry LimitSystemRestoreCheckpointing does not exist...creating...");
                        try
                        {
                            // Second attempt to write 1 after the read failed. A failure here is
                            // only logged, so the run goes on without the policy change.
                            RegistryVariable newreg = new RegistryVariable("HKLM", "Policies\\Microsoft\\Windows\\Installer", "LimitSystemRestoreCheckpointing", RegistryValueKind.DWord, 1);
                            newreg.SaveToRegistry();
                        }
                        catch (Exception)
                        {

                            ApplicationUtils.WriteLiteLog("limitRestoreCheckPoint(): Unable to create LimitSystemRestoreCheckpointing registry: " + ex.Message);
                            Trace.WriteLine("Unable to save LimitSystemRestoreCheckpointing value");
                        }
                    }
                }
                else
                {
                    // This branch has no try, so a write failure here propagates. When called from
                    // the constructor, that happens before its try block.
                    ApplicationUtils.WriteLiteLog("limitRestoreCheckPoint():Creating non-existent registry key HKLM\\SOFTWARE\\Policies\\Microsoft\\Windows\\Installer");
                    RegistryVariable newreg = new RegistryVariable("HKLM", "Policies\\Microsoft\\Windows\\Installer", "LimitSystemRestoreCheckpointing", RegistryValueKind.DWord, 1);
                    newreg.SaveToRegistry();
                }
            }
        }

        private void revertRestoreCheckPoint()
        {

            try
            {
                RegistryVariable reg = new RegistryVariable("HKLM", @"Policies\Microsoft\Windows\Installer",
                           "LimitSystemRestoreCheckpointing", RegistryValueKind.DWord, Convert.ToDouble(sRegistryRestoreValue));
                // null means there was no earlier value, so the value this class created is
                // deleted instead of left at 1.
                if (sRegistryRestoreValue != null)
                {
                    reg.SaveToRegistry();
                }
                else
                {
                    reg.RemoveRegistryValue();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to save restore checkpoint registry({0}", ex.Message);
            }
        }

        /// <summary>
        /// Looks up processes by the assembly name and picks the first entry that is not this
        /// process. This assumes at most two matches.
        /// </summary>
        private void bringOriginalWindowForeground()
        {
            // get running process
            Process current = Process.GetCurrentProcess();

            // get assemblyname and use this to get the first instance of this processes
            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            // With only this process running, the array has one entry and the method does nothing.
            Process[] processes = System.Diagnostics.Process.GetProcessesByName(assemblyName);
            if (processes.Length > 1)
            {
                // For example, with processes [this, other], index 0 is this process, so index 1
                // is used.
                int firstInstance = 0;
                if (processes[0].Id == current.Id)
                {
                    firstInstance = 1;
                }
                // The window handle of the other process. It is restored if minimized, then
                // brought to the foreground.
                System.IntPtr hookplease = processes[firstInstance].MainWindowHandle;

                // if we find this application running in the iconified, restore it to its orignal size
                if (User32NativeMethods.IsIconic(hookplease))
                {
                    User32NativeMethods.ShowWindowAsync(hookplease, User32NativeMethods.ShowWindowFlags.SW_RESTORE);
                }

                // bring turbotax winodow to the front
                User32NativeMethods.SetForegroundWindow(hookplease);
            }
        }

        // ensure only one instace of this process is running otherwise bring up an error
        public bool IsFirstInstance()
        {
            // Named mutex, not owned at creation. WaitOne with a zero timeout returns at once:
            // true if this process now owns it. If a process ended while holding it, WaitOne
            // throws AbandonedMutexException instead.
            m_instanceMutex = new System.Threading.Mutex(false, m_uniqueMutexName);

            bool isFirstInstance = false;
            isFirstInstance = m_instanceMutex.WaitOne(TimeSpan.Zero, false);
            return isFirstInstance;
        }

        // quit this application
        public void ExitApplication()
        {
            // The mutex is released and closed before Trace is closed, so a waiting relaunch can
            // start even if the exit below fails.
            try
            {
                if (m_instanceMutex != null)
                {
                    m_instanceMutex.ReleaseMutex();
                    m_instanceMutex.Close();
                    m_instanceMutex = null;
                }
            }
            catch (ApplicationException ne)
            {
                Trace.WriteLine(String.Format("Current Thread Does not own the mutex: {0}", ne.Message));
            }

            // Flushed and closed here because console mode kills the process next, so nothing
            // buffered would be written otherwise.
            Trace.Flush();
            Trace.Close();
            // UI mode ends the message loops with Application.Exit. Console mode kills its own
            // process, so nothing after this call runs there.
            if (m_showUI)
            {
                // application exit
                Application.Exit();
            }
            else
            {
                try
                {
                    // process exit
                    Process.GetCurrentProcess().Kill();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("ExitApplication():GetCurrentProcess().Kill(): {0}", ex.Message));
                }
            }
        }

        //
        // begin an installation session
        public void startInstallProcess()
        {
            // The only entry point the UI uses for installing. It forwards without extra checks.
            installForReal();
        }

        /// <summary>
        /// Forces install mode and, for feature installs, finds the existing product and points
        /// INSTALLDIR at it. It runs the preflight check, then starts only the first package;
        /// installProgressChanged chains the rest.
        /// </summary>
        public void installForReal()
        {
            WaitCallback installQueueProcessCallback = null;
            Trace.WriteLine(String.Format("Start Install Process at: {0}", DateTime.UtcNow.ToLocalTime()));
            string guid = null;
            RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;

            // Needed when this is reached after the constructor switched to uninstall mode or
            // after an earlier uninstall.
            if (m_mode != ApplicationMode.Install)
            {
                m_mode = ApplicationMode.Install;
            }

            try
            {
                // Any ADDFEATURE value other than "0" means adding to an installed product, so
                // that product must be found first.
                if (addFeature != null && addFeature.Value.ToString() != "0")
                {
                    RuntimeVariable detectGuid = null;
                    RuntimeVariable detectGuidDebug = null;

                    if (isInstallVariableDefined("DETECTGUID"))
                    {
                        detectGuid = getInstallVariableForKey<RuntimeVariable>("DETECTGUID") as RuntimeVariable;
                    }
                    if (isInstallVariableDefined("DETECTGUIDDEBUG"))
                    {
                        detectGuidDebug = getInstallVariableForKey<RuntimeVariable>("DETECTGUIDDEBUG") as RuntimeVariable;
                    }
                    // DETECTGUID is tried first and DETECTGUIDDEBUG only when that fails. For
                    // example, if the first is not installed and the second is, guid ends up
                    // holding the second.
                    if (detectGuid != null)
                    {
                        guid = detectGuid.Value.ToString();
                        if (!detectIfFeatureInstalled(guid))
                        {
                            guid = null;
                        }
                    }
                    if (detectGuidDebug != null && guid == null)
                    {
                        guid = detectGuidDebug.Value.ToString();
                        if (!detectIfFeatureInstalled(guid))
                        {
                            guid = null;
                        }
                    }
                    // Neither candidate is installed. The exception is logged and rethrown by the
                    // catch below.
                    if (guid == null)
                    {
                        throw new InstallerException(string.Format("No Product with GUID {0} is detected on your system", guid));
                    }
                    else
                    {
                        // modify the install folder to the one that was detected
                        string installLoc = MsiHelper.GetProductInstallLocation(guid);
                        // The detected product's location replaces INSTALLDIR, so command line
                        // arguments built later point to the existing install.
                        MsiInstallVariable newInstallDir = new MsiInstallVariable("INSTALLDIR", installLoc);
                        setInstallVariableForKey("INSTALLDIR", newInstallDir);
                    }
                }
                // run the install sequence until a forced error occurs or all is done
                m_installData.normalizeVariableValuesOfType<MsiInstallVariable>();
                // Checks the package files, runs flush removals and starts the asynchronous
                // caching. All of this happens before the first package installs.
                installPreflightCheck();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Installer exception occurred {0}", ex.Message));
                if (m_showUI)
                {
                    // The UI shows the message and exits. The exception is rethrown in both modes.
                    m_uiController.displayRuntimeErrorMessageAndExit(ex.Message, "Installer exception");
                }
                throw;
            }

            // The flag is always true, so the branch below depends only on m_showUI.
            bool installOnceAtATime = true;
            // An empty queue starts nothing, and installProcessFinished is not called from here.
            if (m_msiPackagesToInstallQueue.Count > 0)
            {
                if (m_showUI && installOnceAtATime)
                {
                    // UI mode runs the first package on a thread-pool thread so the form stays
                    // responsive. The delegate dequeues only that one package.
                    if (installQueueProcessCallback == null)
                    {
                        installQueueProcessCallback = delegate
                        {
                            // install the first msi in the queue
                            installMsiPackage(m_msiPackagesToInstallQueue.Dequeue());
                        };
                    }

                    // sit around and install MSI, each having its own progress bar
                    // doing this on the main thread is blocking the user interface
                    ThreadPool.QueueUserWorkItem(installQueueProcessCallback);
                }
                else //let Windows Installer deal with stuff
                {
                    // Console mode unregisters and then re-registers msiexec from the system
                    // folder. A nonzero exit code from either step throws, uncaught here.
                    int errVal = ApplicationUtils.launchExecutable(Path.Combine(ApplicationUtils.getSystemFolderPath(), @"msiexec.exe"), @"/unregserver", true, false, false);
                    if (errVal != 0)
                    {
                        throw new InstallerException("MSI Service failed to initialize, please reboot your system");
                    }
                    errVal = ApplicationUtils.launchExecutable(Path.Combine(ApplicationUtils.getSystemFolderPath(), @"msiexec.exe"), @"/regserver", true, false, false);
                    if (errVal != 0)
                    {
                        throw new InstallerException("MSI Service failed to initialize, please reboot your system");
                    }

                    // install the first msi in the queue
                    installMsiPackage(m_msiPackagesToInstallQueue.Dequeue());

                }
            }
        }

        // begin an uninstallation session
        public void startUninstallProcess()
        {
            // Rolls back or removes packages in reverse install order. It is also called from
            // installProgressChanged when the user cancels mid-install.
            Trace.WriteLine(String.Format("Application Controller: Start Uninstall Process at: {0}", DateTime.UtcNow.ToLocalTime()));
            // Guarded by bLimitRestoredAlreadyCalled, so this writes nothing if the constructor
            // already ran it.
            limitRestoreCheckPoint();
            try
            {
                m_mode = ApplicationMode.Uninstall;
                // An InstallerException here is logged and shown in UI mode, but the method goes
                // on with whatever the stack holds. When reached from a cancel, the stack already
                // holds the packages installed so far, and this pushes every configured package on
                // top of them.
                uninstallPreflightCheck();
            }
            catch (InstallerException ex)
            {
                Trace.WriteLine(String.Format("Installer exception occurred {0}", ex.Message));
                if (m_showUI)
                {
                    m_uiController.displayRuntimeErrorMessageAndExit(ex.Message, "Installer exception");
                }
            }

            // A non-empty stack runs the file and registry cleanup once, then pops the first
            // package. Each later pop comes from installProgressChanged.
            if (m_msiInstalledPackagesStack.Count > 0)
            {
                Trace.WriteLine(String.Format("Found an MSI on the remove stack"));

                // Runs before any package is removed, while MsiHelper can still report the
                // product's install location.
                preUninstallCleanup();

                // uninstall the first msi on the stack
                uninstallMsiPackage(m_msiInstalledPackagesStack.Pop());

            }
            else
            {
                // tell user we are done
                if (m_showUI)
                {
                    // Nothing to remove. The UI shows the completion screen with the close button
                    // enabled; console mode exits.
                    m_uiController.ParentWindow.toggleFormCloseButton(true);
                    m_uiController.displayInstallerScreen(null, "UninstallCompleteScreen", false);
                }
                else
                {
                    ExitApplication();
                }
            }
        }

        /// <summary>
        /// Creates two shared folders under CommonApplicationData when they do not exist. Folders
        /// that already exist keep their current access rules.
        /// </summary>
        private static void CreateMetrixFolder()
        {
            Trace.WriteLine("Check if need to create Metrix Folder");
            // Grants full control to the Everyone and LocalSystem SIDs, inherited by subfolders
            // and files, when a folder is created here.
            DirectorySecurity folderSec = new DirectorySecurity();
            folderSec.AddAccessRule(GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null)));
            folderSec.AddAccessRule(GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null)));

            string MetrixFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Intuit\Common\Metrix\";
            if (!Directory.Exists(MetrixFolderPath))
            {
                Trace.WriteLine(string.Format("Folder does not exist in {0}", MetrixFolderPath));
                Directory.CreateDirectory(MetrixFolderPath, folderSec);
                Trace.WriteLine(string.Format("Creating folder {0}", MetrixFolderPath));
            }
            else
            {
                Trace.WriteLine(string.Format("Folder exist in {0}", MetrixFolderPath));
                Trace.WriteLine("No need to create it");
            }

            MetrixFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Intuit\Common\QuickBaseClient\";
            if (!Directory.Exists(MetrixFolderPath))
            {
                Trace.WriteLine(string.Format("Folder does not exist in {0}", MetrixFolderPath));
                Directory.CreateDirectory(MetrixFolderPath, folderSec);
                Trace.WriteLine(string.Format("Creating folder {0}", MetrixFolderPath));
            }
            else
            {
                Trace.WriteLine(string.Format("Folder exist in {0}", MetrixFolderPath));
                Trace.WriteLine("No need to create it");
            }
        }

        /// <summary>
        /// Builds an Allow rule for full control that subfolders and files inherit, with no
        /// propagation limits.
        /// </summary>
        static FileSystemAccessRule GetFileSystemAccessRule(IdentityReference identityReference)
        {
            return new FileSystemAccessRule(identityReference,
                                                  FileSystemRights.FullControl,
                                                  InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                                  PropagationFlags.None,
                                                  AccessControlType.Allow);

        }

        // this is called after install process completes in all cases (good and bad
        public void installProcessFinished(Object obj, EventArgs args)
        {
            // Called once per run after the last package, directly in console mode or from the UI
            // after the user moves on. Install mode writes registry, ini and config data and
            // verifies signatures; uninstall mode runs the post-removal cleanup.
            RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;

            // Everything up to the uninstall branch applies only to installs.
            if (m_mode == ApplicationMode.Install)
            {
                try
                {
                    // m_msiCachingIA is null when installPreflightCheck returned early, so the
                    // cache registration is skipped.
                    if (m_msiCachingIA != null)
                    {
                        // Blocks until the background copy has finished. EndInvoke then rethrows
                        // any caching failure into the catch below.
                        m_msiCachingIA.AsyncWaitHandle.WaitOne();
                        Trace.WriteLine(String.Format("ApplicationController Install Process Finished: MSI Caching, waiting for caching to complete"));
                        m_cacheMSIDelegate.EndInvoke(m_msiCachingIA);

                        uint ret = 0u;
                        MsiInstallVariable installSrc = getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;
                        if (installSrc == null)
                        {
                            throw new InstallerException("Install Variable TTSRCMSICACHE is not defined");
                        }
                        string cachedLocation = installSrc.Value as string;
                        foreach (MsiPackageVariable package in m_msiInstalledPackagesStack)
                        {
                            // Registers the cache folder as an extra source for each product on
                            // the stack. The return code is only logged.
                            ret = MsiInterop.MsiSourceListAddSource(package.MsiProductCode, null, 0u, cachedLocation);
                            Trace.WriteLine(String.Format("ApplicationController Install Process Finished: MSI MsiSourceListAddSource return value {0}", ret));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("ApplicationController Install Process Finished: MSI Caching exception occurred {0}", ex.Message));
                }

                // Read here but used only by the prefill calls in both branches below.
                RuntimeVariable productClass = getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;

                Trace.WriteLine(String.Format("Install Process Finished at {0}", DateTime.UtcNow.ToLocalTime()));
                // only if this is a regular install do we need to do these things
                if (addFeature == null || addFeature.Value.ToString() == "0")
                {
                    // Reached only when ADDFEATURE is missing or "0", that is, a full product
                    // install.
                    Trace.WriteLine("Need to create prd, perwin and registry settings");
                    // appDataDir is INSTALLDIR\TTEXEPARDIR and is checked for signatures below.
                    // wrapperDir is INSTALLDIR\TTWRAPPER and receives the saved config.xml.
                    string appDataDir = string.Format(@"{0}\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as string);
                    string wrapperDir = string.Format(@"{0}\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string);

                    // save these to the HKLM\SOFTWARE\Intuit Tree 
                    ApplicationUtils.changeRegistryPermission("SOFTWARE\\Intuit");

                    // Registry permissions are changed first so these writes can succeed.
                    // InstallDate and InstallerVersion are then written under the TY12 key.
                    m_installData.writeRegistryEntries();

                    //track install time so we can determine if an upgrade is needed
                    RegistryVariable installDate = new RegistryVariable("HKLM", String.Format("Intuit\\{0}", "TY12"), "InstallDate", RegistryValueKind.String, DateTime.Now.ToShortDateString());
                    installDate.SaveToRegistry();
                    // save installer version for proper installer version detection when installing the product
                    RegistryVariable installerVersion = new RegistryVariable("HKLM", String.Format("Intuit\\{0}", "TY12"), "InstallerVersion", RegistryValueKind.String, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    // Stores this setup executable's assembly version, so a later run can compare
                    // installer versions.
                    installerVersion.SaveToRegistry();


                    // save the ini files
                    m_installData.saveIniEntries();


                    // save new configuration file for the users installation path
                    // so they can reinstall the appropriate version of the application
                    m_installData.saveConfigurationXmlFile(Path.Combine(wrapperDir, "config.xml"));

                    // Only FileNotFoundException and FileLoadException are swallowed here. Any
                    // other failure propagates out of installProcessFinished.
                    try
                    {
                        // register delivery components before building the prefill list
                        eDelivery esd = new eDelivery(this);
                        esd.RegisterTurboTaxComponents();
                    }
                    catch (System.IO.FileNotFoundException fe)
                    {
                        Trace.WriteLine("Registering of ESD: " + fe);
                    }
                    catch (System.IO.FileLoadException fe)
                    {
                        Trace.WriteLine("Registering of ESD: " + fe);
                    }
                    // Waits for setEngFolderPermissions. That method ends its thread by aborting
                    // it, which also lets this Join return.
                    if (changePermissionThread != null)
                    {
                        changePermissionThread.Join();
                    }

                    // During install time, we parse ESD folder and add a prefill xml file available in ESD folder to a private prefill list
                    // note this must happen after we harvest the year version of the product after installation based on the instance registries created above
                    DeliveryGlue.buildPrefillListFromLastYearsProduct(productClass.ToString());
                    // Create the Matrix Folder
                    CreateMetrixFolder();
                    // Verify signature of the installed directory
                    DigitalSigningServiceProvider digitalSigningProvider = DigitalSigningServiceProvider.Instance;

                    // Only InstallerException is caught here, so other failures from the verify
                    // call propagate. A false result throws an InstallerException on purpose so
                    // that it reaches this handler.
                    try
                    {
                        if (digitalSigningProvider.verifyInstalledFiles(appDataDir))
                        {
                            Trace.WriteLine(string.Format("Successfully signed file {0}", appDataDir));
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("Failed to sign file {0}", appDataDir));
                            throw new InstallerException("Failed To TurboTax Verify Digital Signature");
                        }
                    }
                    catch (InstallerException ex)
                    {
                        // Error details go to Trace when verbose logging is on, otherwise they are
                        // appended to the lite log.
                        if (ApplicationUtils.enableVerboseLogging(null))
                        {
                            Trace.WriteLine(string.Format("ApplicationController Install Process Finished: exception occurred {0}", ex.Message));
                            Trace.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                        }
                        else
                        {
                            TextWriter tw = new StreamWriter(ApplicationUtils.getLogFilePath(LITE_LOG_FILENAME), true);
                            tw.Write(string.Format("ApplicationController Install Process Finished: exception occurred {0}", ex.Message));
                            tw.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                            tw.Close();
                        }
                        if (m_showUI)
                        {
                            // Rollback reason "3" and error code 32767 pick the rollback screen
                            // text. The return skips the handler detach and the exit at the end.
                            setInstallVariableForKey("MSIERRORROLLBACK", new RuntimeVariable("MSIERRORROLLBACK", "3"));
                            m_uiController.displayRollbackScreen(InstallationErrorsController.ControllerInstance.GetErrorObjectForCode(32767u));
                        }
                        else
                        {
                            // Console mode removes every configured package silently, in ascending
                            // InstallOrder, then exits the run.
                            List<MsiPackageVariable> allPackages = getVariablesOfType<MsiPackageVariable>();

                            if (allPackages.Count != 0)
                            {
                                // LIFO
                                allPackages.Sort((x, y) =>
                                {
                                    MsiPackageVariable packageOne = (MsiPackageVariable)x;
                                    MsiPackageVariable packageTwo = (MsiPackageVariable)y;
                                    return Comparer<int>.Default.Compare(packageOne.InstallOrder, packageTwo.InstallOrder);
                                });

                                foreach (var package in allPackages)
                                {
                                    ApplicationUtils.SilentlyUninstallMSIPackage(package.MsiProductCode, package.MsiPackagePath);
                                }
                            }
                            ExitApplication();
                        }
                        return;
                    }
                }
                else
                {
                    // A feature install other than "2" records each installed package in
                    // config.xml under INSTALLDIR\TTWRAPPER. A value of "2" skips this step.
                    if (addFeature.Value.ToString() != "2")
                    {
                        Trace.WriteLine("Need to update config.xml with the newly installed feature info");
                        string cfgFilePath = string.Format(@"{0}\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string);
                        foreach (MsiPackageVariable package in m_msiInstalledPackagesStack)
                        {
                            // make sure that we set var back to package name.msi from Variable Name
                            string name = package.Name;
                            // The prefill cleanup uses the package name without ".msi". For
                            // example, "state.msi" becomes "state".
                            name = name.Replace(".msi", "");
                            DeliveryGlue.cleanPrefillList(productClass.ToString(), name);
                            m_installData.addMsiPackageInfoToConfigurationXmlFile(Path.Combine(cfgFilePath, "config.xml"), package);
                        }
                    }

                }
            }
            else
            {

                // Uninstall or rollback: cache, data folder, registry and leftover folder cleanup.
                postUninstallCleanup();
                Trace.WriteLine(String.Format("Rollback Process Finished at {0}", DateTime.UtcNow.ToLocalTime()));
            }

            // if we roll back, allow the next package to start, do not stop installation
            if (addFeature != null && addFeature.Value.ToString() == "3")
            {
                // ADDFEATURE "3" keeps the handlers attached so a following package can report
                // progress again.
                m_msiProgressAccum = 0;
            }
            else
            {
                // Unsubscribing with a new delegate works, because delegates with the same target
                // and method compare equal.
                m_msiInstallDriver.ProgressChanged -= new EventHandler<MsiProgressChangedEventArgs>(installProgressChanged);
                m_msiInstallDriver.FilesInUseDetected -= new EventHandler<FilesInUseDetectedEventArgs>(installFilesInUseDetected);
            }

            // Console mode updates the tray text, then ExitApplication kills the process.
            if (!m_showUI)
            {
                m_taskBarIcon.Text = "Finished Installing TurboTax";
                ExitApplication();
            }
        }


        //
        // final cancellation point 
        // this triggers install process to end but not improperly
        public void cancelInstallProcess()
        {
            // Only sets the flag. The running package is not interrupted; the flag is read when
            // that package reports 100 percent. The MsiHelper install calls also write this field
            // through their out parameter.
            Trace.WriteLine("Cancelling Install Process");

            m_userCanceled = true;
        }

        //
        // used to detect if a given install variable is defined 
        public bool isInstallVariableDefined(String key)
        {
            // Forwards to the data source, which owns all variable storage.
            return m_installData.isInstallVariableDefined(key);
        }

        //
        // get an install variable defined by a key with a specified type
        public InstallVariable getInstallVariableForKey<T>(String key)
            where T : InstallVariable
        {
            // Returns the variable as the base type. Callers cast with "as", so a wrong type gives
            // null.
            return m_installData.getInstallVariableForKey<T>(key);
        }

        //
        // set an install variable for a key
        public void setInstallVariableForKey(String key, InstallVariable var)
        {
            // Replaces or adds the value in the shared data source, so later reads anywhere in the
            // run see it.
            m_installData.setInstallVariableForKey(key, var);
        }

        //
        // get a list of all keys with a specified type
        public List<T> getVariablesOfType<T>()
            where T : InstallVariable
        {
            // Returns a list from the data source. Callers sort that list in place.
            return m_installData.getVariablesOfType<T>();
        }

        //
        // called when MSI layer comes to the point where it lets the install know the progress
        // if there are multiple MSIs being installed sequentially
        // control will return here with a progress value at 100% after each
        // we need to manage not to let other MSIs install until we are ready
        public void installProgressChanged(Object sender, MsiProgressChangedEventArgs arg)
        {
            // Reshapes each progress report: it adds the accumulator, rewrites the description and
            // sends it to the UI or the tray. At 100 percent it then starts the next package, or
            // finishes the run in console mode.
            Trace.WriteLine("Application Controller Progress Value " + arg.ProgressPercentage);
            bool installingNextMsi = false;

            // 100 marks the end of the current package. The next step runs only after this report
            // has been passed on.
            if (arg.ProgressPercentage == 100)
            {
                // start the next install process
                installingNextMsi = true;
            }

            string description = null;
            MsiProgressChangedEventArgs adjustedArg = null;
            if (m_mode == ApplicationMode.Install)
            {
                // The total is the queue length plus the stack length plus 1. The running package
                // is already on the stack, so with three packages and the first running this is 2
                // + 1 + 1 = 4.
                description = String.Format("Item {0} of {1} {2}: {3}", m_currentMsiPackage.InstallOrder, itemsToInstall() + itemsInstalled() + 1, m_currentMsiPackage.Name, arg.Description);

                // Adds the accumulator. For example, the second package at 40 percent reports 140,
                // since the accumulator holds 100 after the first package.
                adjustedArg = MsiProgressChangedEventArgs.GetStaticProgressChangedEventArgs(description, arg.Direction, arg.ProgressPercentage + m_msiProgressAccum, arg.EstimatedTimeRemaining, arg.AllowCancelation);
                if (m_showUI)
                {
                    m_uiController.installProgressChanged(sender, adjustedArg);
                }
                else
                {
                    // Integer division by the same total. For example, 140 / 4 shows 35.
                    m_taskBarIcon.Text = String.Format("Installing TurboTax: {0}%", (adjustedArg.ProgressPercentage / (itemsToInstall() + itemsInstalled() + 1)));
                }
            }
            else if (m_mode == ApplicationMode.Uninstall)
            {

                description = String.Format("Removing {0} : {1}", m_currentMsiPackage.Name, arg.Description);

                // In uninstall mode the accumulator likewise grows by 100 per removed package, and
                // the direction is forced to Backward.
                int adjustedProgressValue = m_msiProgressAccum + arg.ProgressPercentage;
                adjustedArg = MsiProgressChangedEventArgs.GetStaticProgressChangedEventArgs(description, MsiProgressChangedEventArgs.ProgressDirection.Backward, adjustedProgressValue, arg.EstimatedTimeRemaining, arg.AllowCancelation);
                if (m_showUI)
                {
                    m_uiController.installProgressChanged(sender, adjustedArg);
                }
                else
                {
                    // Divides by MSIPACKAGECOUNT, which uninstallPreflightCheck sets to the stack
                    // size. For example, 250 with a count of 3 shows 83.
                    m_taskBarIcon.Text = String.Format("Uninstalling TurboTax: {0}%", (adjustedProgressValue / (int)getInstallVariableForKey<RuntimeVariable>("MSIPACKAGECOUNT").Value));
                }
            }

            // pipeline installation, install another msi
            if (installingNextMsi)
            {
                Trace.WriteLine(String.Format("Installing another msi at {0}", DateTime.UtcNow.ToLocalTime()));
                if (m_mode == ApplicationMode.Install)
                {
                    // Without a cancel the chain goes on. When the queue is empty, the current
                    // package is cleared, which lets isOkToQuitApplication return true.
                    if (!m_userCanceled)
                    {
                        // continue installation if the user hasn't clicked next to UI
                        if (m_msiPackagesToInstallQueue.Count > 0)
                        {
                            // Adds 100 before the next package starts, so its 0 percent shows
                            // where the last package's 100 percent was.
                            m_msiProgressAccum = (m_msiProgressAccum + 100);
                            installMsiPackage(m_msiPackagesToInstallQueue.Dequeue());
                        }
                        else
                        {
                            m_msiProgressAccum = 0;
                            m_currentMsiPackage = null;
                            // call the finish handler if running in console output mode, if running in the UI mode, this is called after user clicks next
                            if (!m_showUI)
                            {
                                // Console mode finishes here. In UI mode the finish runs later,
                                // after the user clicks next.
                                installProcessFinished(sender, arg);
                            }

                        }
                    }
                    else
                    {
                        // A cancel found at a package boundary rolls back by starting the
                        // uninstall chain. The accumulator and current package are reset after
                        // that call returns.
                        startUninstallProcess();
                        m_msiProgressAccum = 0;
                        m_currentMsiPackage = null;
                    }
                }
                else if (m_mode == ApplicationMode.Uninstall)
                {
                    // Uninstall continues while the stack has packages, adding 100 to the
                    // accumulator for each one.
                    if (m_msiInstalledPackagesStack.Count > 0)
                    {
                        m_msiProgressAccum = (m_msiProgressAccum + 100);
                        uninstallMsiPackage(m_msiInstalledPackagesStack.Pop());
                    }
                    else
                    {
                        m_msiProgressAccum = 0;
                        m_currentMsiPackage = null;
                        // call the finish handler if running in console output mode, if running in the UI mode, this is called after user clicks next
                        if (!m_showUI)
                        {
                            installProcessFinished(sender, arg);
                        }
                    }
                }
            }
        }

        public void installFilesInUseDetected(Object sender, FilesInUseDetectedEventArgs arg)
        {
            // Does no handling itself. UI mode lets the UI controller deal with it; console mode
            // only updates the tray text.
            Trace.WriteLine("Can't continue, file is in use by other processes");
            if (m_showUI)
            {
                m_uiController.installFilesInUseDetected(sender, arg);
            }
            else
            {
                m_taskBarIcon.Text = "Can't continue, file is in use by other processes";
            }
        }

        private void RemoveStateNeedEntitlement(string stateMsiName)
        {
            // Uses the text before the first dot as the value name. For example, "stateA.msi"
            // gives "stateA", which is removed under HKCU NEEDEPERSTATES; the 1 is only needed to
            // build the variable.
            string[] tokens = stateMsiName.Split(new char[] { '.' });

            RegistryVariable reg = new RegistryVariable("HKCU", @"Software\Intuit\TY12\NEEDEPERSTATES", tokens[0], RegistryValueKind.String, 1);
            reg.RemoveRegistryValue();
        }

        private void installPreflightCheck()
        {

            // Launches from Add/Remove and /u return at once. No caching starts then, so
            // installProcessFinished skips the cache wait.
            if (ApplicationUtils.executedFromAddRemove() ||
                ApplicationUtils.isSwitchDefined("u"))
            {
                return;
            }

            RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
            List<MsiPackageVariable> cachePackages = new List<MsiPackageVariable>();

            // Every queued package file must exist. The first missing file throws before caching
            // starts, and installForReal's catch reports it.
            foreach (MsiPackageVariable package in m_msiPackagesToInstallQueue)
            {
                if (!File.Exists(package.MsiPackagePath))
                {
                    throw new InstallerException(String.Format("MSI package {0} does not exist", package.MsiPackagePath));
                }
                else
                {
                    cachePackages.Add(package);
                }

                // ADDFEATURE "1" means a state installer. Like flush mode, it removes an installed
                // copy of each package before reinstalling.
                addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                bool deviceOut = addFeature != null && addFeature.Value.ToString() == "1";

                if (ApplicationUtils.isFlushMode() || deviceOut)
                {
                    if (MsiHelper.IsProductInstalled(package.MsiProductCode))
                    {

                        // A state installer also clears that state's entitlement value before the
                        // package is removed.
                        if (deviceOut)
                        {
                            // clear the state need entitlement registry key
                            RemoveStateNeedEntitlement(package.Name);
                        }
                        MsiInterop.MsiInstallUILevel installType = MsiInterop.MsiInstallUILevel.None;

                        // Sets silent UI and keeps the previous level, which is restored after the
                        // removal.
                        installType = MsiInterop.MsiSetInternalUI(MsiInterop.MsiInstallUILevel.None, ref m_winHandle);
                        Trace.WriteLine(String.Format("Flush installing {0}", package.Name));
                        // Removes the product by setting its install state to absent. A failure is
                        // only logged, and the install goes on.
                        uint err = MsiInterop.MsiConfigureProduct(package.MsiProductCode,
                                                                       MsiInterop.MsiInstallLevel.INSTALLLEVEL_DEFAULT,
                                                                       MsiInterop.MsiInstallState.INSTALLSTATE_ABSENT);
                        if (err != MsiInterop.ERROR_SUCCESS)
                        {
                            Trace.WriteLine(String.Format("Exception: Unable to flush {0}", package.Name));
                        }
                        // restore the previous UI level
                        installType = MsiInterop.MsiSetInternalUI(installType, ref m_winHandle);
                    }
                }
            }

            // Starts the cache copy on a thread-pool thread. The package installs run while the
            // copy is still in progress.
            m_cacheMSIDelegate = new CacheMSIMethodDelegate(cacheMSIPackage);
            m_msiCachingIA = m_cacheMSIDelegate.BeginInvoke(cachePackages, null, null);
        }


        // verifies the prerequisites for uninstallation are met
        private void uninstallPreflightCheck()
        {
            // Builds the removal stack from every configured package, including those with
            // InstallOrder 0 or less.
            List<MsiPackageVariable> allPackages = getVariablesOfType<MsiPackageVariable>();

            if (allPackages.Count == 0)
            {
                throw new InstallerException("No MSI packages to install, check configuration file and MSI directory");
            }


            // sorted by install order and pushed onto a stack so they are removed in LIFO order
            allPackages.Sort((x, y) =>
                                {
                                    MsiPackageVariable packageOne = (MsiPackageVariable)x;
                                    MsiPackageVariable packageTwo = (MsiPackageVariable)y;
                                    return Comparer<int>.Default.Compare(packageOne.InstallOrder, packageTwo.InstallOrder);
                                });
            // The list is sorted ascending and then pushed, so the highest InstallOrder pops
            // first. For example, orders 1, 2, 3 pop as 3, 2, 1.
            foreach (var item in allPackages)
            {
                MsiPackageVariable package = item as MsiPackageVariable;
                if (package != null)
                {
                    // push them onto a stack
                    Trace.WriteLine(String.Format("Install Order {0}", package.InstallOrder));
                    m_msiInstalledPackagesStack.Push(package);
                }
            }

            // The count is the whole stack, including anything already pushed by an interrupted
            // install.
            RuntimeVariable installCount = new RuntimeVariable("MSIPACKAGECOUNT", m_msiInstalledPackagesStack.Count);
            setInstallVariableForKey("MSIPACKAGECOUNT", installCount);
            m_msiProgressAccum = 0;
        }


        /// <summary>
        /// Sets the arguments for one package. A package-specific string replaces all variables;
        /// "none" adds nothing; an empty string adds every MsiInstallVariable.
        /// </summary>
        private void setCmdLineArgs(ref List<String> cmdLineArgs, String featCmdLineArgs)
        {
            // grab all install variables, these are arguments that will be passed to the msi layer
            // with the value of the key as the param command line argument
            //
            List<MsiInstallVariable> allVariables = getVariablesOfType<MsiInstallVariable>();

            if (featCmdLineArgs != "" )
            {
                // "none" gives the package no extra arguments at all.
                if (featCmdLineArgs != "none")
                {
                    cmdLineArgs.Add(featCmdLineArgs);
                }
            }
            else
            {
                foreach (var variable in allVariables)
                {
                    MsiInstallVariable item = variable as MsiInstallVariable;
                    if (item != null)
                    {
                        // Each variable becomes NAME="value". For example, INSTALLDIR with C:\X
                        // gives INSTALLDIR="C:\X".
                        cmdLineArgs.Add(item.Name + "=\"" + item.Value.ToString() + "\"");
                    }
                }
            }
        }


        /// <summary>
        /// Runs on changePermissionThread. It changes permissions on the parent of APPDATA and, on
        /// Vista or later, on INSTALLDIR\Forms, then aborts its own thread.
        /// </summary>
        private void setEngFolderPermissions()
        {
            try
            {
                string appDataDir = getInstallVariableForKey<MsiInstallVariable>("APPDATA").Value as String;
                int lastIndex = appDataDir.LastIndexOf('\\');
                // Remove cuts at the last backslash. "C:\Data\App\" becomes "C:\Data\App", but
                // "C:\Data\App" becomes "C:\Data".
                string parentDir = appDataDir.Remove(lastIndex);  // remove trailing backslash
                ApplicationUtils.changeDirPermission(parentDir);

                WinOSVersionsUtility.OSVersionInfo osVerInfo = ApplicationUtils.getCurrentOSVersionInfo();
                // The Forms folder permission is changed only from Vista on.
                if (osVerInfo >= WinOSVersionsUtility.OSVersionInfo.Vista)
                {
                    string installDir = getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as String;
                    string subDir = Path.Combine(installDir, "Forms");
                    ApplicationUtils.changeDirPermission(subDir);
                }
            }
            catch (Exception ex)
            {
                ApplicationUtils.WriteLiteLog("setEngFolderPermissions(): Exception - " + ex.Message);
            }
            Thread t = Thread.CurrentThread;
            // Aborting the current thread ends it with ThreadAbortException. That lets the Join in
            // installProcessFinished return.
            t.Abort();
        }

        private void setEsdFolderPermissions()
        {
            try
            {
                // Cuts the executable's parent directory at its last backslash and adds
                // "\Prerequisites\fixesd.bat" to it.
                string parentAppDataDir = ApplicationUtils.getExecutableParentDirectory();
                int lastIndex = parentAppDataDir.LastIndexOf('\\');
                string parentDir = parentAppDataDir.Substring(0, lastIndex);  // remove trailing backslash
                string fileName = parentDir + "\\Prerequisites\\fixesd.bat";
                if (File.Exists(fileName))
                {
                    // Starts the batch file hidden with its output redirected, and does not wait
                    // for it to finish.
                    System.Diagnostics.Process batFile = System.Diagnostics.Process.Start(new ProcessStartInfo(fileName)
                    {
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    });
                }
                else
                {
                    ApplicationUtils.WriteLiteLog("setEsdFolderPermissions(): batch file - " + fileName + " is missing, skipping this step");
                }
            }
            catch (Exception ex)
            {
                ApplicationUtils.WriteLiteLog("setEsdFolderPermissions(): Exception - " + ex.Message);
            }
        }
        /// <summary>
        /// Installs one package. It first runs the permission step that matches the previous
        /// package, then builds the arguments and starts MsiHelper. The next package is started
        /// from installProgressChanged, not from here.
        /// </summary>
        private void installMsiPackage(MsiPackageVariable package)
        {
            // The check uses the previous package's name, because the folders it touches exist
            // only after that package has installed.
            if (prevMsiInstall.Contains("formset"))
            {
                changePermissionThread = new Thread(setEngFolderPermissions);
                changePermissionThread.Start();
            }
            else if (prevMsiInstall.Contains("engine"))
            {
                setEsdFolderPermissions();
            }

            // Raises the priority of whichever thread calls this. Nothing here puts it back.
            Thread.CurrentThread.Priority = ThreadPriority.Highest;
            try
            {

                // Pushed before the install starts, so a failed package is still on the stack for
                // the rollback and counts in itemsInstalled.
                m_msiInstalledPackagesStack.Push(package);
                m_currentMsiPackage = package;
                RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                List<String> cmdLineArgs = new List<String>();

                List<MsiInstallVariable> allVariables = getVariablesOfType<MsiInstallVariable>();

                // Each package gets its own log file named "<Name>_log.txt". Verbose mode picks
                // the more detailed MSI logging.
                string logFileName = ApplicationUtils.getLogFilePath(m_currentMsiPackage.Name + "_log.txt");
                if (ApplicationUtils.enableVerboseLogging(getInstallVariableForKey<MsiInstallVariable>("MSILOGLEVEL") as MsiInstallVariable))
                {
                    MsiHelper.EnableMsiLogging(logFileName, true);
                }
                else
                {
                    MsiHelper.EnableMsiLogging(logFileName, false);
                }

                setCmdLineArgs(ref cmdLineArgs, package.CommandLineArgs);

                // Packages with InstallOrder 2 or more get the fast-install property.
                // limitRestoreCheckPoint writes nothing again after its first run.
                if (package.InstallOrder >= 2)
                {
                    limitRestoreCheckPoint();
                    cmdLineArgs.Add(MSIFASTINSTALL_OPTION);
                }

                Trace.WriteLine(string.Format("Installing {0} package located in {1}: time {2}", m_currentMsiPackage.Name, m_currentMsiPackage.MsiPackagePath, DateTime.UtcNow.ToLocalTime()));

                MsiProductInfo productInfo = new MsiProductInfo(m_currentMsiPackage.MsiPackagePath, m_currentMsiPackage.Name, m_currentMsiPackage.MsiProductCode, cmdLineArgs, m_currentMsiPackage.ShowInAddRemove);

                // A stack count of 2 means this is the second package of the run. Once the first
                // has installed, config.xml is copied into INSTALLDIR\TTWRAPPER, but only for runs
                // without ADDFEATURE.
                if (m_msiInstalledPackagesStack.Count == 2 && addFeature == null)
                {
                    //cached bootstrapper path
                    string outputPath = String.Format(@"{0}\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string);
                    string installerPath = ApplicationUtils.getConfigFilePath("config.xml");

                    ApplicationUtils.changeDirPermission(outputPath);

                    if (Directory.Exists(outputPath) && File.Exists(installerPath))
                    {
                        string fileName = System.IO.Path.Combine(outputPath, "config.xml");
                        File.Copy(installerPath, fileName, true);
                        // Clears read-only on the copy so a later run can overwrite or delete it.
                        File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
                    }
                }

                bool isReInstallRequested = false;

                // Reinstall applies only to feature installs whose product code is already
                // installed. All other cases do a plain install.
                if (addFeature != null && addFeature.Value.ToString() != "0" && detectIfFeatureInstalled(productInfo.MsiProductCode))
                {
                    isReInstallRequested = true;
                }
                // Set before the install call, so the next installMsiPackage call sees this
                // package's name.
                prevMsiInstall = productInfo.MsiProductName.ToLower();
                if (isReInstallRequested)
                {
                    Boolean useConfigPassedInCmdLineArgs = true;
                    // Reading the path is the test. If it throws InstallerException, the reinstall
                    // is done by product code only.
                    try
                    {
                        string msiPath = productInfo.MsiPackagePath;
                    }
                    catch (InstallerException e)
                    {

                        Trace.WriteLine(String.Format("MSI package {0}, path unknown, error {1}", productInfo.MsiProductCode, e.Message));
                        useConfigPassedInCmdLineArgs = false;
                    }

                    if (useConfigPassedInCmdLineArgs)
                    {
                        m_msiInstallDriver.ReInstallProductWithRecaching(productInfo, m_winHandle, out m_userCanceled);
                    }
                    else
                    {
                        m_msiInstallDriver.ReInstallUsingProductCode(productInfo, m_winHandle, out m_userCanceled);
                    }
                }
                else
                {
                    // The out argument overwrites m_userCanceled with MsiHelper's result,
                    // replacing any value cancelInstallProcess set.
                    m_msiInstallDriver.InstallProduct(productInfo, m_winHandle, out m_userCanceled);
                }
            }
            catch (Exception ex)
            {
                // 65535 marks a failure that is not an MsiException. MsiException supplies its own
                // Windows Installer error code.
                uint errcode = 65535u;
                if (ex is MsiException)
                {
                    errcode = (ex as MsiException).ErrorCode;
                }

                Trace.WriteLine(string.Format("ApplicationController: MSI Install exception occurred {0}", ex.Message));
                string log = string.Format("ApplicationController: MSI Install Exception occurred: {0} with error code: {1}{2}stack trace: {3}{4}", ex.Message, errcode, Environment.NewLine, ex.StackTrace, Environment.NewLine);

                if (ApplicationUtils.enableVerboseLogging(null))
                {
                    Trace.Write(String.Format("ApplicationController: MSI Installing Package: {0} located in {1}", package.Name, package.MsiPackagePath));
                    Trace.Write(String.Format("ApplicationController: MSI Install Exception details: {0}", log));
                    Trace.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                }
                else
                {
                    TextWriter tw = new StreamWriter(ApplicationUtils.getLogFilePath(LITE_LOG_FILENAME), true);
                    tw.WriteLine(DateTime.Now);
                    tw.Write(String.Format("ApplicationController: MSI Installing Package: {0} located in {1}", package.Name, package.MsiPackagePath));
                    tw.Write(String.Format("ApplicationController: MSI Install Exception details: {0}", log));
                    tw.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                    tw.Close();
                }
                // UI mode marks the rollback reason "1" and shows the rollback screen. Console
                // mode removes all packages silently and exits.
                if (m_showUI)
                {
                    // these are the errors for the rollback screen
                    setInstallVariableForKey("MSIERRORROLLBACK", new RuntimeVariable("MSIERRORROLLBACK", "1"));
                    InstallationErrorsController errorController = InstallationErrorsController.ControllerInstance;
                    InstallationError foundError = null;
                    // A known code uses the stored error entry, and an unknown code gets a new
                    // entry built from the log text. 65535 is looked up as it is.
                    if (errcode != 65535)
                    {
                        if (errorController.IsErrorCodeDefined(errcode))
                        {
                            foundError = errorController.GetErrorObjectForCode(errcode);
                        }
                        else
                        {

                            foundError = new InstallationError(errcode, "Error Installing " + package.MsiPackagePath, log, "http://support.example/in-product/install-dotnet-errors/?tmSrc=qs&pf=w&type={sku#}");
                        }
                    }
                    else
                    {
                        foundError = errorController.GetErrorObjectForCode(errcode);
                    }
                    m_uiController.displayRollbackScreen(foundError);

                    // The problem dialog opens only if no earlier handler has already reported the
                    // error.
                    if (!ProblemReporter.ErrorHandled)
                    {
                        Exception javaException = new System.Exception(foundError.ErrorDetails);
                        ProblemReporter reporter = new ProblemReporter((int)errcode, javaException, (IInstallerDataDictionary)this);
                        reporter.SetMessage(foundError.ErrorDescription);
                        reporter.ShowDialogCheckForSolution();
                    }
                }
                else
                {
                    // Same silent removal as in installProcessFinished: ascending InstallOrder,
                    // every configured package.
                    List<MsiPackageVariable> allPackages = getVariablesOfType<MsiPackageVariable>();
                    if (allPackages.Count != 0)
                    {
                        // LIFO
                        allPackages.Sort((x, y) =>
                                            {
                                                MsiPackageVariable packageOne = (MsiPackageVariable)x;
                                                MsiPackageVariable packageTwo = (MsiPackageVariable)y;
                                                return Comparer<int>.Default.Compare(packageOne.InstallOrder, packageTwo.InstallOrder);
                                            });
                        foreach (var item in allPackages)
                        {
                            ApplicationUtils.SilentlyUninstallMSIPackage(item.MsiProductCode, item.MsiPackagePath);
                        }
                    }

                    ExitApplication();
                }
            }
        }

        // start uninstallation sequence
        private void uninstallMsiPackage(MsiPackageVariable package)
        {

            // Removes one package. It builds arguments and logging as for install, and always adds
            // the fast-install property. If the package is not installed, it reports 100 percent
            // itself to move on to the next one.
            try
            {
                m_currentMsiPackage = package;
                List<String> cmdLineArgs = new List<String>();
                List<MsiInstallVariable> allVariables = getVariablesOfType<MsiInstallVariable>();

                string logFileName = ApplicationUtils.getLogFilePath(m_currentMsiPackage.Name + "_log.txt");
                if (ApplicationUtils.enableVerboseLogging(getInstallVariableForKey<MsiInstallVariable>("MSILOGLEVEL") as MsiInstallVariable))
                {
                    MsiHelper.EnableMsiLogging(logFileName, true);
                }
                else
                {
                    MsiHelper.EnableMsiLogging(logFileName, false);
                }

                setCmdLineArgs(ref cmdLineArgs, package.CommandLineArgs);

                cmdLineArgs.Add(MSIFASTINSTALL_OPTION);

                Trace.WriteLine(string.Format("Uninstalling {0} package located in {1}: time {2}", m_currentMsiPackage.Name, m_currentMsiPackage.MsiPackagePath, DateTime.UtcNow.ToLocalTime()));

                MsiProductInfo productInfo = new MsiProductInfo(m_currentMsiPackage.MsiPackagePath, m_currentMsiPackage.Name, m_currentMsiPackage.MsiProductCode, cmdLineArgs, m_currentMsiPackage.ShowInAddRemove);
                // only if this product is installed do we need to unisntall
                // can't uninstall what's not installed

                if (detectIfFeatureInstalled(productInfo.MsiProductCode))
                {
                    // InstallOrder 1, in a full-product run, deletes config.xml from the product's
                    // TTWRAPPER folder before removal.
                    if (package.InstallOrder == 1)
                    {
                        string preReqDir = MsiHelper.GetProductInstallLocation(package.MsiProductCode);

                        MsiInstallVariable preRequisiteFolder = getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER") as MsiInstallVariable;
                        RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                        if (preRequisiteFolder != null)
                        {
                            // 4911453: for edeliver subsequent inits with newly changed edelivery users get stuck at perpetual install 
                            // or 
                            // 4942396: if the user cancels peacefully or removes the result of the last installation, they are the resultant messages back and have issues if they uninstall
                            if ((addFeature == null || addFeature.Value.ToString() == "0"))
                            {
                                string preReqConfigXML = Path.Combine(preReqDir, preRequisiteFolder.Value as string);
                                preReqConfigXML = Path.Combine(preReqConfigXML, "config.xml");
                                if (File.Exists(preReqConfigXML))
                                {
                                    // Attributes are reset first, since File.Delete fails on a
                                    // read-only file.
                                    File.SetAttributes(preReqConfigXML, FileAttributes.Normal);
                                    File.Delete(preReqConfigXML);
                                }
                            }
                        }
                    }
                    // The uninstall runs by product code. Its out argument overwrites
                    // m_userCanceled.
                    m_msiInstallDriver.UnInstallProduct(productInfo.MsiProductCode, m_winHandle, out m_userCanceled);
                }
                else
                {
                    // package is not installed, report it as done and move on to the next MSI
                    MsiProgressChangedEventArgs newArgs = MsiProgressChangedEventArgs.GetStaticProgressChangedEventArgs(string.Format("Fastrack uninstall package name {0}", m_currentMsiPackage.Name), MsiProgressChangedEventArgs.ProgressDirection.Backward, 100, TimeSpan.FromMinutes(10), false);
                    // A synthetic report of 100 percent makes installProgressChanged pop the next
                    // package right away, within this same call.
                    installProgressChanged(this, newArgs);
                }
            }
            catch (Exception ex)
            {
                // Same error code rule as for install: 65535 unless the exception is an
                // MsiException.
                uint errcode = 65535u;
                if (ex is MsiException)
                {
                    errcode = (ex as MsiException).ErrorCode;
                }

                                
                Trace.WriteLine(String.Format("ApplicationController: MSI Uninstall exception occurred {0}", ex.Message));
                string log = String.Format("ApplicationController: MSI Install Exception occurred: {0} with error code: {1}{2}Stack trace: {3}{4}", ex.Message, errcode, Environment.NewLine, ex.StackTrace, Environment.NewLine);

                if (ApplicationUtils.enableVerboseLogging(null))
                {
                    Trace.Write(String.Format("ApplicationController: MSI Uninstall Package: {0} located in {1}", package.Name, package.MsiPackagePath));
                    Trace.Write(String.Format("ApplicationController: MSI Uninstall Exception details: {0}", log));
                    Trace.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                }
                else
                {
                    TextWriter tw = new StreamWriter(ApplicationUtils.getLogFilePath(LITE_LOG_FILENAME), true);
                    tw.WriteLine(DateTime.Now);
                    tw.Write(String.Format("ApplicationController: MSI Uninstall Package: {0} located in {1}", package.Name, package.MsiPackagePath));
                    tw.Write(String.Format("ApplicationController: MSI Uninstall Exception details: {0}", log));
                    tw.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                    tw.Close();
                }
                if (m_showUI)
                {
                    // these are the errors for the rollback screen
                    setInstallVariableForKey("MSIERRORROLLBACK", new RuntimeVariable("MSIERRORROLLBACK", "2"));
                    InstallationErrorsController errorController = InstallationErrorsController.ControllerInstance;
                    InstallationError foundError = null;

                    // Code 1306 takes the restart path: the product's UninstallString under the
                    // APPNAME key is scheduled to run after a restart.
                    if (errcode == 1306u)
                    {
                        MsiInstallVariable appName = getInstallVariableForKey<MsiInstallVariable>("APPNAME") as MsiInstallVariable;

                        if (appName != null)
                        {
                            string uninstallCommand;
                            uninstallCommand = RegistryVariable.GetValue("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + appName.Value, "UninstallString");

                            rebootCleanup(uninstallCommand);
                        }
                    }
                    else
                    {
                        // Unlike the install handler, here the rollback screen is also shown only
                        // when the error is not yet handled.
                        foundError = errorController.GetErrorObjectForCode(errcode);

                        // ensure the error has not yet been handled
                        if (!ProblemReporter.ErrorHandled)
                        {
                            m_uiController.displayRollbackScreen(foundError);
                            Exception javaException = new System.Exception(foundError.ErrorDetails);
                            ProblemReporter reporter = new ProblemReporter((int)errcode, javaException, (IInstallerDataDictionary)this);
                            reporter.SetMessage(foundError.ErrorDescription);
                            reporter.ShowDialogCheckForSolution();
                        }
                    }
                }
                else
                {
                    // Console mode: silent removal of every configured package in ascending
                    // InstallOrder, then exit.
                    List<MsiPackageVariable> allPackages = getVariablesOfType<MsiPackageVariable>();
                    if (allPackages.Count != 0)
                    {
                        // LIFO
                        allPackages.Sort((x, y) =>
                        {
                            MsiPackageVariable packageOne = (MsiPackageVariable)x;
                            MsiPackageVariable packageTwo = (MsiPackageVariable)y;
                            return Comparer<int>.Default.Compare(packageOne.InstallOrder, packageTwo.InstallOrder);
                        });
                        foreach (var item in allPackages)
                        {
                            ApplicationUtils.SilentlyUninstallMSIPackage(item.MsiProductCode, item.MsiPackagePath);
                        }
                    }

                    ExitApplication();
                }
            }
        }

        // signal installer application controller can go whenever user clicks button 
        // this does not actually exit the app, but rather allow it to start exit process
        public bool isOkToQuitApplication()
        {
            // True only when no package is running. The field is cleared when the queue or the
            // stack runs empty.
            return m_currentMsiPackage == null ? true : false;
        }

        // get the total number of items to install
        public int itemsToInstall()
        {
            // Packages still waiting in the install queue.
            return m_msiPackagesToInstallQueue.Count; ;
        }
        // get the number of items installed
        public int itemsInstalled()
        {
            // Packages pushed so far. During an install this includes the one currently running.
            return m_msiInstalledPackagesStack.Count;
        }

        // get the current mode
        public ApplicationMode getMode()
        {
            // The mode can change during a run, for example from install to uninstall in the
            // constructor or after a cancel.
            return m_mode;
        }

        // returns true if an MSI that does not have showaddremove set to true is installed
        private Boolean detectIfProductInstalled()
        {
            // Returns true as soon as one installed package is found. Packages shown in Add/Remove
            // are ignored.
            bool isInstalled = false;
            List<MsiPackageVariable> allPackages = getVariablesOfType<MsiPackageVariable>();
            foreach (var item in allPackages)
            {
                MsiPackageVariable package = item as MsiPackageVariable;
                if (package != null)
                {
                    if (package.ShowInAddRemove == false)
                    {
                        if (MsiHelper.IsProductInstalled(package.MsiProductCode))
                        {
                            isInstalled = true;
                            break;
                        }
                    }
                }
            }

            return isInstalled;
        }

        private Boolean isStateProduct()
        {
            // True when ADDFEATURE is "1" (state installer) or "2" (super patch). It is false when
            // the variable is missing.
            if (isInstallVariableDefined("ADDFEATURE"))
            {
                RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                String addFeatureVal = addFeature.Value.ToString();
                if (addFeatureVal == ApplicationController.m_stateInstaller || addFeatureVal == ApplicationController.m_superPatch)
                {
                    return true;
                }
            }
            return false;
        }

        


        private Boolean detectIfFeatureInstalled(string productCode)
        {
            // Asks Windows Installer whether the product code is installed.
            return MsiHelper.IsProductInstalled(productCode);
        }

        // cache MSI packages to user computer in a known location
        private void cacheMSIPackage(List<MsiPackageVariable> packages)
        {
            // Copies each package with InstallOrder above 0 into the TTSRCMSICACHE folder,
            // creating the folder when needed. The first failed copy stops the loop with an
            // InstallerException that wraps the cause.
            MsiInstallVariable installSrc = getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;
            if (installSrc == null)
            {
                throw new InstallerException("Install Variable TTSRCMSICACHE is not defined");
            }
            string cacheLocation = installSrc.Value as string;

            if (!Directory.Exists(cacheLocation))
            {
                Directory.CreateDirectory(cacheLocation);
            }
            foreach (var item in packages)
            {
                try
                {
                    if (item.InstallOrder > 0)
                    {
                        // The file keeps its package Name in the cache folder, and an existing
                        // copy is overwritten.
                        string dest = Path.Combine(cacheLocation, item.Name);
                        Trace.WriteLine(String.Format("Caching file {0} to {1}", item.MsiPackagePath, dest));
                        File.Copy(item.MsiPackagePath, dest, true);
						// sometimes race will occur and return empty file
                        if (!ApplicationUtils.isReCacheMode())
						{
                            // Outside recache mode, waits 300 ms after the copy before the
                            // attribute call below touches the file.
                            Thread.Sleep(300);
                        }
                        // Read-only is cleared so the cache can be overwritten or deleted later.
                        File.SetAttributes(dest, File.GetAttributes(dest) & ~FileAttributes.ReadOnly);
                    }
                }
                catch (Exception ex)
                {
                    throw new InstallerException(String.Format("Failed to cache MSI package in {0}", cacheLocation), ex);
                }
            }
        }

        /// <summary>
        /// Finds the install location from the first package that reports one, then deletes the ini
        /// and sig files and, when no other product class remains, the shared registry key. Feature
        /// installs skip the deletions.
        /// </summary>
        private void preUninstallCleanup()
        {
            try
            {
                RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                string installDir = null;
                List<MsiPackageVariable> allPackages = getVariablesOfType<MsiPackageVariable>();
                foreach (var item in allPackages)
                {
                    MsiPackageVariable package = item as MsiPackageVariable;
                    try
                    {
                        // An MsiException for one package is logged and the next package is tried.
                        // installDir stays null if none answers.
                        installDir = MsiHelper.GetProductInstallLocation(package.MsiProductCode);
                        if (installDir != null)
                        {
                            break;
                        }
                    }
                    catch (MsiException ex)
                    {
                        string error = String.Format("Pre Uninstall Cleanup exception occurred {0}", ex.Message);
                        Trace.WriteLine(error);
                    }
                }
                // for the prereq none of the files need to go
                if (addFeature != null && addFeature.Value.ToString() != "0")
                {
                    // Feature installs return here, after the lookup but before anything is
                    // deleted.
                    return;
                }

                if (installDir != null)
                {
                    MsiInstallVariable appDataDir = getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR") as MsiInstallVariable;
                    if (appDataDir != null)
                    {
                        // Deletes prd.ini, perwin.ini, sig1.bin and sig2.bin from
                        // installDir\TTEXEPARDIR, skipping files that do not exist.
                        string fileToDel = Path.Combine(installDir, appDataDir.Value as string);
                        fileToDel = Path.Combine(fileToDel, "prd.ini");
                        if (File.Exists(fileToDel))
                        {
                            File.Delete(fileToDel);
                        }

                        fileToDel = Path.Combine(installDir, appDataDir.Value as string);
                        fileToDel = Path.Combine(fileToDel, "perwin.ini");
                        if (File.Exists(fileToDel))
                        {
                            File.Delete(fileToDel);
                        }

                        fileToDel = Path.Combine(installDir, appDataDir.Value as string);
                        fileToDel = Path.Combine(fileToDel, "sig1.bin");
                        if (File.Exists(fileToDel))
                        {
                            File.Delete(fileToDel);
                        }

                        fileToDel = Path.Combine(installDir, appDataDir.Value as string);
                        fileToDel = Path.Combine(fileToDel, "sig2.bin");
                        if (File.Exists(fileToDel))
                        {
                            File.Delete(fileToDel);
                        }
                    }

                    RuntimeVariable productClass = getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
                    // The shared TY12 key is removed only when the other class's key, BIZ or PER,
                    // is absent. That way a remaining product of the other class keeps its key.
                    if (productClass.Value.ToString() == "PER")
                    {
                        if (!RegistryVariable.RegistryExists(String.Format(@"Intuit\{0}BIZ", "TY12")))
                        {
                            RegistryVariable r = new RegistryVariable("HKLM", String.Format(@"Intuit\{0}", "TY12"), "", RegistryValueKind.String, DateTime.Now.ToShortDateString());
                            r.RemoveFromRegistry();
                        }
                    }
                    else
                    {
                        if (!RegistryVariable.RegistryExists(String.Format(@"Intuit\{0}PER", "TY12")))
                        {
                            RegistryVariable r = new RegistryVariable("HKLM", String.Format(@"Intuit\{0}", "TY12"), "", RegistryValueKind.String, DateTime.Now.ToShortDateString());
                            r.RemoveFromRegistry();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                string error = String.Format("Pre Uninstall Cleanup exception occurred {0}", ex.Message);
                Trace.WriteLine(error);

                if (m_showUI && !ProblemReporter.ErrorHandled)
                {
                    m_uiController.displayRuntimeErrorMessageAndExit(error, "ApplicationController: MSI Pre-Uninstall exception");
                }
                // Errors are shown in UI mode unless already handled, then rethrown.
                // startUninstallProcess does not catch them.
                throw;
            }
        }

        /// <summary>
        /// Full-product removal only. It clears the cache folder files, deletes the APPDATA folder,
        /// the REGISTRYROOT and Uninstall\APPNAME keys, and the 32bit and Import folders under
        /// INSTALLDIR, in that order.
        /// </summary>
        private void postUninstallCleanup()
        {
            RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
            // for the prereq none of the files need to go
            if (addFeature != null && addFeature.Value.ToString() != "0")
            {
                // Feature installs leave all shared files and keys in place.
                return;
            }
            MsiInstallVariable tempFolder = getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;
            try
            {
                string folderToDel = null;
                ///////////////////////////////////////////////////////////////////////////////////////////
                /// NOTE: the order of the cleanup calls below is specific, do not change it on a whim. 
                ///////////////////////////////////////////////////////////////////////////////////////////
                // delete the installation cache
                if (tempFolder != null)
                {
                    // Only the files are deleted; the cache folder itself stays. Permissions are
                    // changed on each file first so the delete can succeed.
                    folderToDel = tempFolder.Value as string;
                    DirectoryInfo di = new DirectoryInfo(folderToDel);
                    if (di.Exists)
                    {
                        FileInfo[] files = di.GetFiles();
                        foreach (FileInfo file in files)
                        {
                            string tempFile = folderToDel + "\\" + file.Name;
                            ApplicationUtils.changeFilePermission(tempFile);
                            File.Delete(tempFile);
                        }
                    }
                }
                // delete apps data folder 
                tempFolder = getInstallVariableForKey<MsiInstallVariable>("APPDATA") as MsiInstallVariable;
                // The whole APPDATA folder goes, with the true argument passed to deleteFolder.
                if (tempFolder != null)
                {
                    folderToDel = tempFolder.Value as string;
                    ApplicationUtils.deleteFolder(folderToDel, true);
                }

                // now delete the node in the registry 
                tempFolder = getInstallVariableForKey<MsiInstallVariable>("REGISTRYROOT") as MsiInstallVariable;
                if (tempFolder != null)
                {
                    folderToDel = tempFolder.Value as string;

                    // OpenSubKey returns null for a missing key. The check keeps DeleteSubKeyTree
                    // from throwing on a key that does not exist.
                    RegistryKey subKey = Registry.LocalMachine.OpenSubKey(folderToDel);
                    if (subKey != null)
                    {
                        subKey.Close();
                        Registry.LocalMachine.DeleteSubKeyTree(folderToDel);
                    }

                }

                // now delete the node in the registry 
                tempFolder = getInstallVariableForKey<MsiInstallVariable>("APPNAME") as MsiInstallVariable;
                if (tempFolder != null)
                {
                    // The key under the Windows Uninstall list is named by APPNAME.
                    folderToDel = String.Format(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\{0}", tempFolder.Value as string);

                    RegistryKey subKey = Registry.LocalMachine.OpenSubKey(folderToDel);
                    if (subKey != null)
                    {
                        subKey.Close();
                        Registry.LocalMachine.DeleteSubKeyTree(folderToDel);
                    }

                }

                // now delete xml import folder
                tempFolder = getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR") as MsiInstallVariable;
                if (tempFolder != null)
                {
                    folderToDel = tempFolder.Value as string;
                    DirectoryInfo di = new DirectoryInfo(folderToDel);

                    if (di.Exists)
                    {
                        // Only direct subfolders named 32bit or Import are deleted, compared
                        // without regard to case.
                        DirectoryInfo[] dirs = di.GetDirectories();
                        foreach (DirectoryInfo dir in dirs)
                        {
                            if (dir.Name.Equals("32bit", StringComparison.InvariantCultureIgnoreCase) || dir.Name.Equals("Import", StringComparison.InvariantCultureIgnoreCase))
                            {
                                try
                                {
                                    ApplicationUtils.deleteFolder(dir.FullName, true);
                                }
                                catch (Exception ex)
                                {
                                    string error = string.Format("Post Uninstall Cleanup exception occurred while deleting a folder {0}", ex.Message);
                                    // A locked folder is detected by this text in the message. It
                                    // schedules removal of all of INSTALLDIR at the next restart
                                    // and stops scanning.
                                    if (error.Contains("used by another process"))
                                    {
                                        // folder is locked, remove it on the next restart
                                        rebootCleanup("cmd /c \"rmdir /S /Q \"" + folderToDel + "\"\"");

                                        break;
                                    }
                                    else
                                    {
                                        // Other folder errors show a message box and, in UI mode,
                                        // the runtime error screen. The scan then goes on to the
                                        // next folder.
                                        MessageBox.Show(error);
                                        Trace.WriteLine(error);
                                        if (m_showUI && !ProblemReporter.ErrorHandled)
                                        {
                                            m_uiController.displayRuntimeErrorMessageAndExit(error, "ApplicationController: MSI Post-Uninstall exception");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string error = string.Format("Post Uninstall Cleanup exception occurred {0}", ex.Message);
                Trace.WriteLine(error);
                if (m_showUI && !ProblemReporter.ErrorHandled)
                {
                    m_uiController.displayRuntimeErrorMessageAndExit(error, "ApplicationController: MSI Post-Uninstall exception");
                }
                // After logging and showing the error, it is rethrown to installProcessFinished's
                // caller.
                throw;
            }
        }

        /// <summary>
        /// Stores the command as a RunOnce value, which Windows runs once at the next logon. It
        /// then asks the user whether to restart now and closes the installer UI either way.
        /// </summary>
        public void rebootCleanup(string cleanupCmd)
        {


            RegistryVariable reg = new RegistryVariable("HKLM", @"Microsoft\Windows\CurrentVersion\RunOnce", String.Format("TurboTax {0} Cleanup", "2012"), RegistryValueKind.String, cleanupCmd);
            reg.SaveToRegistry();

            // The dialog sets this through ref. True starts an immediate restart with "ShutDown /r
            // /t 0".
            bool restart = false;
            //enable reboot cleanup when uninstallation is finished
            m_uiController.displayRebootMessage("TurboTax Needs to Restart Your Computer",
                "To finish uninstalling, TurboTax needs to restart your computer.  Please save any unsaved work, and then select Restart Now.",
                "If this isn't a good time to restart, that's cool.  Select Restart Later and we'll finish uninstalling TurboTax the next time you restart your computer.",
                String.Format("TurboTax {0} Installer", "2012"),
                ref restart);

            if (restart)
            {
                Process.Start("ShutDown", "/r /t 0");
            }

            //close current installer
            m_uiController.exitUI(true);
        }




        /// <summary>
        /// Returns origScreen unless ADDFEATURE is defined and no detection GUID is installed, in
        /// which case it returns "NoProductInstallDetectedScreen".
        /// </summary>
        public String getAlternateScreenFromOwner(String origScreen)
        {
            // if the owner object put in another screen that should be displayed otherwise, return it

            String alternatescreen = origScreen;

            if (isInstallVariableDefined("ADDFEATURE"))
            {
                RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                RuntimeVariable detectGuid = null;
                RuntimeVariable detectGuidDebug = null;

                // With ADDFEATURE "0" both GUID variables stay null. foundGuid then stays false,
                // and the alternate screen is returned.
                if (addFeature.Value.ToString() != "0")
                {
                    if (isInstallVariableDefined("DETECTGUID"))
                    {
                        detectGuid = getInstallVariableForKey<RuntimeVariable>("DETECTGUID") as RuntimeVariable;
                    }
                    if (isInstallVariableDefined("DETECTGUIDDEBUG"))
                    {
                        detectGuidDebug = getInstallVariableForKey<RuntimeVariable>("DETECTGUIDDEBUG") as RuntimeVariable;
                    }
                }
                // DETECTGUID is tried first. DETECTGUIDDEBUG is tried only when that finds
                // nothing.
                bool foundGuid = false;
                if (detectGuid != null)
                {
                    string guid = detectGuid.Value.ToString();

                    if (!detectIfFeatureInstalled(guid))
                    {
                        foundGuid = false;
                    }
                    else
                    {
                        foundGuid = true;
                    }
                }
                if (!foundGuid && detectGuidDebug != null)
                {
                    string guid = detectGuidDebug.Value.ToString();
                    if (!detectIfFeatureInstalled(guid))
                    {
                        foundGuid = false;
                    }
                    else
                    {
                        foundGuid = true;
                    }
                }
                // The second condition only matters when both are null, which already leaves
                // foundGuid false.
                if (!foundGuid || (detectGuid == null && detectGuidDebug == null))
                {
                    alternatescreen = "NoProductInstallDetectedScreen";
                }
            }
            return alternatescreen;
        }

        /// <summary>
        /// Adds each product code listed in the registry that is not configured as a new package
        /// variable, numbering them after the configured ones. It then sets MSIPACKAGECOUNT to the
        /// new total.
        /// </summary>
        private void updateMSIPackageCount()
        {
            try
            {
                RuntimeVariable productClass = getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
                if (productClass != null)
                {
                    // Reads PERSTATES, or BIZSTATES when PRODUCTCLASS is not "PER".
                    string subKey = string.Format(@"SOFTWARE\Intuit\{0}\PERSTATES", "TY12");
                    if (productClass.Value.ToString() != "PER")
                    {
                        subKey = string.Format(@"SOFTWARE\Intuit\{0}\BIZSTATES", "TY12");
                    }


                    List<MsiPackageVariable> allPackages = getVariablesOfType<MsiPackageVariable>();
                    // For example, three configured packages and two unknown registry entries give
                    // the new entries orders 4 and 5, and a count of 5.
                    int packageCount = allPackages.Count;
                    MsiInstallVariable tempFolder = getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;

                    // add any states we may need to uninstall also
                    RegistryKey productRegistry = Registry.LocalMachine.OpenSubKey(subKey);
                    // A missing key makes productRegistry null, so this throws
                    // NullReferenceException. The catch below logs it, and MSIPACKAGECOUNT stays
                    // unchanged.
                    foreach (string vname in productRegistry.GetValueNames())
                    {
                        //read registry key value and convert to MSI product package name
                        string guid = productRegistry.GetValue(vname).ToString();
                        // Braces are added so that "ABC" becomes "{ABC}" before the
                        // case-insensitive compare with configured product codes.
                        if (!guid.StartsWith("{"))
                        {
                            guid = "{" + guid + "}";
                        }

                        // check if the package is in our list already
                        bool foundpackage = false;
                        foreach (var item in allPackages)
                        {
                            if (String.Compare(item.MsiProductCode, guid, true) == 0)
                            {
                                foundpackage = true;
                                break;
                            }
                        }

                        // if package product code guid is not in our list
                        // add it to the list of packages
                        if (!foundpackage)
                        {
                            packageCount++;
                            // The variable is stored under the registry value name. InstallOrder
                            // is the running count, the path is the cache variable's string form,
                            // and it is hidden from Add/Remove.
                            MsiPackageVariable missingPackage = new MsiPackageVariable(vname, tempFolder.ToString(), guid, packageCount, false, "0",// no addremove and no cmdlinearg
                                vname, String.Empty);                         //variablename = productName as it appears in config.xml

                            setInstallVariableForKey(vname, missingPackage);
                        }
                    }
                    // always have to do this, this represent the runtime values of the queues in the UI
                    RuntimeVariable installCount = new RuntimeVariable("MSIPACKAGECOUNT", packageCount);
                    setInstallVariableForKey("MSIPACKAGECOUNT", installCount);
                }
            }
            catch (Exception ex)
            {
                // Only argument, null reference and security failures are logged and ignored. Any
                // other exception propagates to the constructor's catch.
                if (ex is ArgumentNullException || ex is ArgumentException ||
                    ex is NullReferenceException || ex is System.Security.SecurityException)
                {
                    Trace.WriteLine(String.Format("MSI package count updating error {0}", ex.Message));
                }
                else
                {
                    throw;
                }
            }
        }

        // has to be a similar operation to the install
        private void updateInstallQueue()
        {
            // Rebuilds the queue with every package variable when there are more variables than
            // queued entries, for example after updateMSIPackageCount added registry entries.
            List<MsiPackageVariable> allPackages = getVariablesOfType<MsiPackageVariable>();
            if (allPackages.Count > m_msiPackagesToInstallQueue.Count)
            {
                // Unlike the constructor, the rebuild does not filter by InstallOrder above 0, so
                // packages with order 0 or less are queued too.
                m_msiPackagesToInstallQueue.Clear();
                if (allPackages.Count == 0)
                {
                    throw new InstallerException("No MSI packages to install, check configuration file and MSI directory");
                }

                // messy but in order: first on the MSI install queue has been the root or seed msi for the product family
                allPackages.Sort((x, y) =>
                {
                    MsiPackageVariable packageOne = (MsiPackageVariable)x;
                    MsiPackageVariable packageTwo = (MsiPackageVariable)y;
                    return Comparer<int>.Default.Compare(packageOne.InstallOrder, packageTwo.InstallOrder);
                });
                foreach (var item in allPackages)
                {
                    MsiPackageVariable package = item as MsiPackageVariable;
                    if (package != null)
                    {
                        // add them to the queue
                        Trace.WriteLine(String.Format("Install Order {0}, name = {1}", package.InstallOrder, package.Name));
                        m_msiPackagesToInstallQueue.Enqueue(package);
                    }
                }

                // MSIPACKAGECOUNT is rewritten to the rebuilt queue length, replacing the total
                // set by updateMSIPackageCount.
                RuntimeVariable installCount = new RuntimeVariable("MSIPACKAGECOUNT", m_msiPackagesToInstallQueue.Count);
                setInstallVariableForKey("MSIPACKAGECOUNT", installCount);
            }
        }


        /// <summary>
        /// The name has no Global\ prefix, so it lives in the session's own namespace.
        /// </summary>
        private static string m_uniqueMutexName = "{42A9896B-475F-42e1-9AC3-55AD5C4AFBF5}";
        /// <summary>
        /// The file that non-verbose error paths append their details to.
        /// </summary>
        public static string LITE_LOG_FILENAME = "lite.log";
        /// <summary>
        /// The two ADDFEATURE values that isStateProduct compares against.
        /// </summary>
        private static string m_stateInstaller = "1";
        private static string m_superPatch = "2";

        /// <summary>
        /// Signature used to run cacheMSIPackage asynchronously through BeginInvoke and EndInvoke.
        /// </summary>
        private delegate void CacheMSIMethodDelegate(List<MsiPackageVariable> packages);

        /// <summary>
        /// Added to every uninstall, and to installs of packages with InstallOrder 2 or more.
        /// </summary>
        private static string MSIFASTINSTALL_OPTION = "MSIFASTINSTALL=7";
        /// <summary>
        /// Created empty in the constructor.
        /// </summary>
        private Dictionary<string, MsiPatchPackageVariable> m_downloadedProductMspPatches;
    }
}
