/*
 * Drives the setup program's wizard end to end in a separate process. Each test prepares a config
 * through SetupControllerTests, then RunUI starts the compiled driver with a script name, a launch
 * mode and the program's arguments. Inside that process, Child hosts the program on the STA main
 * thread and runs the named script on a background thread. That thread touches controls only
 * through Invoke or BeginInvoke on the main form or a dialog. Wait polls the UI for about 30
 * seconds, and Screen, Click, Dialog and ClickIn build on it, so every step waits for the UI
 * before acting. A failed script assertion ends the child with code 3; each test then checks
 * product records, files, output text or server rows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;
using Intuit.Tax.Installers.Setup;
using Xunit;

namespace Setup.Tests
{
    // The wizard's jobs, each run as a child process (UiDriver.exe) that starts the program as Main
    // does ("start") or behind the config.xml signature check ("behind"; "silent" is the silent
    // install behind it, which SetupControllerTests runs; "msi" installs packages through the MSI
    // stand-in alone), while a script of this class ("-" for none) plays the user on another
    // thread: it finds controls by tag, clicks them and checks what the screens show.
    [Collection("QuickBase")]
    public class SetupUITests
    {
        /// <summary>
        /// A one-class program whose STA Main hands its arguments to Child, so the program's forms
        /// run on a single-threaded apartment thread as Windows Forms requires.
        /// </summary>
        const string DriverSource = "static class UiDriver { [System.STAThread] static int Main(string[] args) { return Setup.Tests.SetupUITests.Child(args); } }";
        /// <summary>
        /// Compiled at most once per test run, on the first read of Value, with a reference to this
        /// test assembly so the driver can call Child; every RunUI shares the same executable path.
        /// </summary>
        internal static readonly Lazy<string> Driver = new Lazy<string>(() => SetupControllerTests.Compile("UiDriver", DriverSource,
            "-r:\"" + typeof(SetupUITests).Assembly.Location + "\""));
        /// <summary>
        /// The collection's server fixture; the problem-report test counts its rows before and
        /// after a run.
        /// </summary>
        readonly QuickBaseServer mServer;
        /// <summary>
        /// xUnit creates a new instance of this class per test, so each test gets its own
        /// SetupControllerTests with its own dir, config and install folder.
        /// </summary>
        readonly SetupControllerTests setup = new SetupControllerTests();

        public SetupUITests(QuickBaseServer server)
        {
            mServer = server;
            // Points the setup under test at the fixture's URL so the program reaches this
            // fixture's server.
            setup.QuickBaseUrl = server.Url;
        }

        /// <summary>
        /// One .product file per installed package; an absent msi folder yields an empty array, so
        /// Assert.Empty also holds when nothing was ever installed.
        /// </summary>
        string[] Installed() => Directory.Exists(Path.Combine(setup.dir, "msi")) ? Directory.GetFiles(Path.Combine(setup.dir, "msi"), "*.product") : new string[0];

        /// <summary>
        /// The driver sees the script first, then the mode, then the program arguments:
        /// RunUI("RemoveTheProduct", "start", "/u", "/c=x") passes ["RemoveTheProduct", "start",
        /// "/u", "/c=x"].
        /// </summary>
        string RunUI(string script, string how, params string[] args) =>
            setup.Run(Driver.Value, 0, new[] { script, how }.Concat(args).ToArray());

        // ---- the child: the program on this thread, the script on another ----

        static volatile Exception s_failure;

        /// <summary>
        /// Windows Installer's MsiInstallProduct, which returns 0 on success and an error code
        /// otherwise.
        /// </summary>
        [DllImport("msi.dll")]
        static extern uint MsiInstallProduct(string packagePath, string commandLine);

        /// <summary>
        /// args[0] names a private static script of this class, args[1] is the mode and the rest go
        /// to the program; the return value becomes the driver's exit code.
        /// </summary>
        public static int Child(string[] args)
        {
            // In "msi" mode args[2] is the install folder and args[3] onward are package paths;
            // the codes are summed, so the result is 0 only when every install returned 0 (codes 0
            // and 1603 give 1603). No script thread is started here.
            if (args[1] == "msi") return args.Skip(3).Sum(p => (int)MsiInstallProduct(p, "INSTALLDIR=\"" + args[2] + "\""));
            // behind the check: /r returns from the controller's constructor before it
            string[] commandLine = (args[1] == "start" ? new string[0] : new[] { "/r" }).Concat(args.Skip(2)).ToArray();
            // Sends the program's Trace output to the console, so it lands in the text RunUI
            // returns, where tests look for lines such as "Current Installer Screen".
            Trace.Listeners.Add(new ConsoleTraceListener());
            // The program gets its command line from this mediator, so it sees the arguments after
            // the mode instead of the driver's own: "behind" with "/c=x" gives ["/r", "/c=x"],
            // "start" with "/u", "/c=x" gives ["/u", "/c=x"].
            ApplicationUtilsMediator.CommandMediator.Subscribe(ApplicationUtilsMediator.GetCommandLine, (s, e) => commandLine);
            // "-" or any unknown name matches no method, so script is null and the user thread
            // ends at once.
            MethodInfo script = typeof(SetupUITests).GetMethod(args[0], BindingFlags.Static | BindingFlags.NonPublic);
            // A background thread, so a script still blocked on a wait cannot keep the process
            // alive once the program returns.
            Thread user = new Thread(() =>
            {
                // Invoke wraps a script's exception in TargetInvocationException; the inner one is
                // recorded and printed, then the whole process exits with 3 at once, because the
                // main thread may be stuck in a modal loop.
                try { script?.Invoke(null, null); }
                catch (TargetInvocationException e) { s_failure = e.InnerException; Console.WriteLine("SCRIPT FAILED: " + e.InnerException); Environment.Exit(3); }
            }) { IsBackground = true };
            // Started before the program, so the script is already polling when the first form
            // appears.
            user.Start();
            int exitCode = 0;
            if (args[1] == "start")
            {
                // Runs the program's own entry point as launching its executable would; its return
                // value is kept as the exit code.
                exitCode = (int)typeof(ApplicationUtils).Assembly.EntryPoint.Invoke(null, null);
            }
            else
            {
                // as the controller's constructor goes on after the signature check
                Type t = typeof(ApplicationUtils).Assembly.GetType("Intuit.Tax.Installers.Setup.ApplicationController");
                // Created through its non-public constructor; the lines below set the fields that
                // constructor would otherwise fill after the signature check.
                object controller = Activator.CreateInstance(t, true);
                MsiHelper msi = new MsiHelper();
                // Binds the controller's private handlers to the helper's events, so install
                // progress and files-in-use reports reach the controller.
                msi.ProgressChanged += (EventHandler<MsiProgressChangedEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<MsiProgressChangedEventArgs>), controller, "installProgressChanged");
                msi.FilesInUseDetected += (EventHandler<FilesInUseDetectedEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<FilesInUseDetectedEventArgs>), controller, "installFilesInUseDetected");
                // The helper becomes the controller's install driver; this must happen before
                // startInstallProcess or runUI use it.
                t.GetField("m_msiInstallDriver", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, msi);
                if (args[1] == "silent")
                {
                    // The silent path gets a NotifyIcon for the field before startInstallProcess
                    // runs.
                    t.GetField("m_taskBarIcon", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, new NotifyIcon());
                    t.GetMethod("startInstallProcess").Invoke(controller, null);
                }
                else
                {
                    // Install mode, then a UI controller built around the controller and stored
                    // back on it before runUI starts the wizard.
                    t.GetField("m_mode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, ApplicationMode.Install);
                    object ui = Activator.CreateInstance(t.Assembly.GetType("Intuit.Tax.Installers.Setup.InstallerUIController"), controller);
                    t.GetField("m_uiController", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, ui);
                    // The RestartBootstrapper result printed next is what the failed-install test
                    // checks for "True".
                    ui.GetType().GetMethod("runUI").Invoke(ui, null);
                    Console.WriteLine("Restart the bootstrapper: " + ui.GetType().GetMethod("RestartBootstrapper").Invoke(ui, null));
                }
            }
            // Allows the script up to 60 seconds after the program returns; a failed or
            // still-running script forces exit code 3 even when the program returned 0.
            if (!user.Join(60000)) Console.WriteLine("SCRIPT DID NOT END");
            return s_failure == null && !user.IsAlive ? exitCode : 3;
        }

        /// <summary>
        /// Calls find up to 300 times, 100 ms apart (about 30 seconds), until it returns non-null.
        /// InvalidOperationException counts as "not yet"; Windows Forms throws it, for example, for
        /// Invoke before a window handle exists.
        /// </summary>
        static T Wait<T>(Func<T> find, string what) where T : class
        {
            for (int i = 0; i < 300; i++)
            {
                T found = null;
                try { found = find(); } catch (InvalidOperationException) { }
                if (found != null) return found;
                Thread.Sleep(100);
            }
            // The timeout message lists the open forms and the current screen's texts to show
            // where the wizard stopped.
            Form main = Forms().OfType<InstallerParentForm>().FirstOrDefault();
            throw new TimeoutException("Waited for " + what + "; forms: " + string.Join(", ", Forms().Select(f => f.GetType().Name))
                + "; screen: " + (main == null ? "" : main.Invoke((Func<string>)(() => Texts(Current())))));
        }

        /// <summary>
        /// Copies OpenForms into an array, since the program's thread may open or close forms
        /// during enumeration.
        /// </summary>
        static Form[] Forms() => Application.OpenForms.Cast<Form>().ToArray();

        /// <summary>
        /// Only a main form with a handle counts, because Invoke and BeginInvoke need one.
        /// </summary>
        static InstallerParentForm MainForm => Wait(() => Forms().OfType<InstallerParentForm>().FirstOrDefault(f => f.IsHandleCreated), "the main window");

        /// <summary>
        /// Ui runs f on the UI thread and waits for its result, while Do only queues its action. A
        /// click that opens a modal screen or dialog must go through Do, or the script would block
        /// until that dialog closes.
        /// </summary>
        static T Ui<T>(Func<T> f) => (T)MainForm.Invoke(f);

        static void Do(Action a) => MainForm.BeginInvoke(a);

        /// <summary>
        /// The first InstallerScreen under the main form, searched depth first, or null while none
        /// is shown.
        /// </summary>
        static InstallerScreen Current() => Find<InstallerScreen>(MainForm, c => true);

        /// <summary>
        /// Depth-first and pre-order: each child is tested before its own children, the first match
        /// in Controls order wins, and a T that fails match is still searched below. Returns null
        /// when nothing matches.
        /// </summary>
        static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                T found = c as T != null && match((T)c) ? (T)c : Find(c, match);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Only string tags can match; a control tagged with any other object is skipped.
        /// </summary>
        static Control Tagged(Control root, string tag) => Find<Control>(root, c => c.Tag as string == tag);

        /// <summary>
        /// Visible labels and buttons give their Text and other visible controls give their
        /// children's texts; empty pieces are dropped. A panel with a label "A", an empty label and
        /// a button "Next" gives "A|Next".
        /// </summary>
        static string Texts(Control root) => root == null ? "" : string.Join("|", root.Controls.Cast<Control>()
            .Where(c => c.Visible).Select(c => c is Label || c is ButtonBase ? c.Text : Texts(c)).Where(t => t.Length > 0));

        /// <summary>Waits until the screen is shown, then returns its visible texts.</summary>
        static string Screen(string name)
        {
            // Wait needs a non-null result, so "" signals the named screen is current; ScreenName
            // is read on the UI thread.
            Wait(() => Ui(() => Current()?.ScreenName == name ? "" : null), name);
            return Ui(() => Texts(Current()));
        }

        static void Click(string tag)
        {
            // Matches by tag first, then by control Name, which lets Click("m_launchButton") find
            // a button by its field name.
            Button button = Ui(() => (Button)Tagged(Current(), tag) ?? Find<Button>(Current(), b => b.Name == tag));
            // Visible and Enabled are read on the UI thread; failing either fails the script with
            // the tag in the message.
            Assert.True(button != null && Ui(() => button.Visible && button.Enabled), "no button " + tag + " to click");
            Do(button.PerformClick);
        }

        static Form Dialog(string type) => Wait(() => Forms().FirstOrDefault(f => f.GetType().Name == type && f.Visible), type);

        /// <summary>
        /// Raises LinkClicked by calling LinkLabel's protected OnLinkClicked on the UI thread, with
        /// a null link, for the first visible link whose text contains text.
        /// </summary>
        static void ClickLink(Control root, string text) => root.BeginInvoke((Action)(() => typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Find<LinkLabel>(root, l => l.Visible && l.Text.Contains(text)), new object[] { new LinkLabelLinkClickedEventArgs(null) })));

        /// <summary>Clicks a button of a modal dialog and waits until the dialog is closed.</summary>
        static void ClickIn(Form dialog, Func<Button, bool> match)
        {
            // The button is searched and clicked on the dialog's thread; the wait then ends once
            // the dialog is disposed or hidden.
            dialog.BeginInvoke((Action)(() => Find(dialog, match).PerformClick()));
            Wait(() => dialog.IsDisposed || !dialog.Visible ? "" : null, "the dialog to close");
        }

        // ---- the jobs ----

        static void WalkTheWizardAndInstall()
        {
            // Texts of the whole main form, not just the current screen, holds the welcome title.
            Assert.Contains("Welcome to ", Ui(() => Texts(MainForm)));
            Screen("WelcomeScreen");
            Click("Next");
            Screen("UpdateOptionsScreen");
            // "Learn More" about the updater opens a floating window with the text
            ClickLink(Ui(() => Current()), "Learn More");
            Form about = Dialog("FloatingInfoWindow");
            Assert.Contains("anonymous system information", (string)about.Invoke((Func<string>)(() => Find<RichTextBox>(about, r => true).Text)));
            ClickIn(about, b => b.Name == "m_exitButton");
            // Picks the third entry of the screen's first combo box; after that choice Next leads
            // to the CD screen, and the test later looks for TurnOffAutoDeliveryService in the
            // delivery settings.
            Do(() => Find<ComboBox>(Current(), c => true).SelectedIndex = 2);
            Click("Next");
            Assert.Contains("call customer service", Screen("CallForCDScreen"));
            Click("Next");
            Screen("DestinationFolder");
            Click("Next");
            string review = Screen("InstallPreflightCheck");
            Assert.Contains("Deluxe 2012", review);
            Click("Install");
            Screen("MsiInstallProgress");
            // the product's licence lock (TVM.dll) is not among the installed files
            Form report = Dialog("ProblemReportView");
            string error = Screen("InstallErrorRollbackScreen");
            Assert.Contains("32767", error);
            ClickIn(report, b => b.Text == "Cancel");
            Click("Finish");
        }

        [Fact]
        public void WizardWalksToTheInstallThenShowsTheLicenceLockError()
        {
            // the destination screen adds the product's home folder (TTAPPHOME) to the chosen one
            string installDir = setup.InstallDir + "/Deluxe 2012";
            SetupControllerTests.Descriptor(installDir);
            // Runs the wizard in "behind" mode, so the config's signature check is bypassed by /r.
            RunUI(nameof(WalkTheWizardAndInstall), "behind", "/c=" + setup.Config());

            // The core product's record must name the folder chosen on the destination screen,
            // product folder included.
            Assert.Contains("InstallLocation=" + installDir, setup.Product(SetupControllerTests.Core));
            Assert.Contains("TurnOffAutoDeliveryService", File.ReadAllText(Path.Combine(setup.dir, "delivery/app12.setting")));
        }

        static void RemoveTheProduct()
        {
            Screen("UninstallRepairScreen");
            // Checks the "Remove" radio button on the UI thread; Next then takes the uninstall
            // path instead of repair.
            Do(() => ((RadioButton)Tagged(Current(), "Remove")).Checked = true);
            Click("Next");
            Assert.Contains("Uninstall Complete", Screen("UninstallCompleteScreen"));
            Click("Done");
        }

        [Fact]
        public void RemoveOnTheUninstallRepairScreenUninstallsThePackages()
        {
            string config = setup.Config();
            // Installing first makes /u open the uninstall-repair screen for an existing product.
            setup.InstallAndKeep(config);
            RunUI(nameof(RemoveTheProduct), "start", "/u", "/c=" + config);

            Assert.Empty(Installed());
        }

        static void RepairTheProduct()
        {
            Screen("UninstallRepairScreen");
            Click("Next");
            Assert.Contains("Your program has been repaired.", Screen("RepairCompleteScreen"));
            Click("Done");
        }

        [Fact]
        public void RepairReinstallsTheProductFromItsPackage()
        {
            string config = setup.Config();
            setup.InstallAndKeep(config);
            string core = Path.Combine(setup.dir, "msi", SetupControllerTests.Core + ".product");
            // Sets the kept product record's version to 0, so only a reinstall from the package
            // brings back 12.0.100 for the final assertion.
            File.WriteAllText(core, File.ReadAllText(core).Replace("VersionString=12.0.100", "VersionString=0"));
            RunUI(nameof(RepairTheProduct), "start", "/u", "/c=" + config);

            Assert.Contains("VersionString=12.0.100", setup.Product(SetupControllerTests.Core));
        }

        static void LeaveTheWizard()
        {
            Screen("WelcomeScreen");
            Click("Cancel");
            Assert.Contains("Are You Sure You Want to Exit?", Screen("ExitScreen"));
            Click("Back");
            Screen("WelcomeScreen");
            // the title bar's close button: the first click asks, the second leaves
            Do(() => Find<FormControlBoxButton>(MainForm, b => b.Name == "m_exitButton").PerformClick());
            Screen("ExitScreen");
            Do(() => Find<FormControlBoxButton>(MainForm, b => b.Name == "m_exitButton").PerformClick());
        }

        [Fact]
        public void CancelAndTheCloseButtonAskFirstThenLeaveWithoutInstalling()
        {
            RunUI(nameof(LeaveTheWizard), "behind", "/c=" + setup.Config());

            Assert.Empty(Installed());
        }

        static void AnswerTheSecondInstall()
        {
            // The dialog comes up because the product from InstallAndKeep is already installed;
            // Change is clicked through BeginInvoke, which does not wait.
            Form dialog = Dialog("MultipleInstanceDetectedDialog");
            Assert.Contains("is already installed on this computer", dialog.Invoke((Func<string>)(() => Texts(dialog))) as string);
            dialog.BeginInvoke((Action)(() => ((Button)Tagged(dialog, "Change")).PerformClick()));
        }

        [Fact]
        public void InstallingAnInstalledProductOffersToChangeIt()
        {
            string config = setup.Config();
            setup.InstallAndKeep(config);
            string output = RunUI(nameof(AnswerTheSecondInstall), "start", "/c=" + config);

            // The program's output must hold no "Current Installer Screen" trace line after Change
            // is chosen.
            Assert.DoesNotContain("Current Installer Screen", output);
        }

        static void ReportAProblem()
        {
            Screen("UninstallRepairScreen");
            // Alt+A as the form receives it (KeyPreview)
            Do(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MainForm, new object[] { new KeyEventArgs(Keys.Alt | Keys.A) }));
            Form report = Dialog("ProblemReportView");
            // what the report holds: the install client's log among the attachments
            ClickLink(report, "View report contents");
            Form contents = Dialog("ReportContentsForm");
            // Each child of the tree's first root node becomes "Text:child,child", and those parts
            // are joined with "|".
            string tree = (string)contents.Invoke((Func<string>)(() => string.Join("|", Find<TreeView>(contents, t => true).Nodes[0].Nodes.Cast<TreeNode>()
                .Select(n => n.Text + ":" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text))))));
            Assert.Contains("Installed Products:", tree);
            Assert.Matches("Attachments:.*/Install/Log/InstallLog.txt", tree);
            ClickIn(contents, b => b.DialogResult == DialogResult.OK);
            ClickLink(report, "Privacy");
            ClickIn(Dialog("PrivacyForm"), b => b.DialogResult == DialogResult.OK);
            // Invoke, not BeginInvoke, so the anonymous option is checked before Send is queued.
            report.Invoke((Action)(() => Find<RadioButton>(report, r => r.Text.Contains("anonymously")).Checked = true));
            report.BeginInvoke((Action)(() => Find<Button>(report, b => b.Text == "&Send").PerformClick()));
            Form progress = Dialog("ProgressDialog");
            // The progress dialog's Close button appears only once sending has ended; it is looked
            // up on the dialog's own thread.
            Wait(() => progress.Invoke((Func<Button>)(() => Find<Button>(progress, b => b.Text == "&Close"))) as Button, "the report to be sent");
            ClickIn(progress, b => b.Text == "&Close");
            // Back on the wizard: Cancel opens the exit screen and Exit leaves it.
            Click("Cancel");
            Click("Exit");
        }

        [Fact]
        public void AltASendsAProblemReportOnRequest()
        {
            // The same query runs before and after the run; exactly one new user-initiated report
            // must appear.
            int before = mServer.Query(QuickBaseServer.ReportsTable, 16, "User initiated problem report.").Length;
            RunUI(nameof(ReportAProblem), "start", "/u", "/c=" + setup.Config());

            Assert.Equal(before + 1, mServer.Query(QuickBaseServer.ReportsTable, 16, "User initiated problem report.").Length);
        }

        static void TryAgainAfterAFailedInstall()
        {
            string error = Screen("InstallErrorRollbackScreen");
            Assert.Contains("Oops!  We need to try the install again.", error);
            Assert.Contains("Error Code: 1603", error);
            // verbose logging (/l) shows the log folder's button
            Click("Show Log Files");
            Click("Try Again");
        }

        [Fact]
        public void AFailedInstallShowsItsErrorAndOffersToTryAgain()
        {
            string broken = Path.Combine(setup.dir, "broken.msi");
            // A config whose only package is broken.msi; its content below makes that install fail
            // with 1603.
            string config = setup.Config(packages: $"  <MSIPackage name=\"broken.msi\" path=\"{broken}\" productcode=\"{{6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F09}}\" installOrder=\"1\" showInAddRemove=\"true\"/>");
            File.WriteAllText(broken, "ProductCode={6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F09}\nProductName=Broken\nFatal=1603\n");
            // /x: the retry of a bootstrapper goes straight to the install progress
            string output = RunUI(nameof(TryAgainAfterAFailedInstall), "behind", "/x", "/l", "/c=" + config);

            // With /x the program must not show the welcome screen, but the retry still reports
            // that it restarts the bootstrapper.
            Assert.DoesNotContain("Current Installer Screen is WelcomeScreen", output);
            Assert.Contains("Restart the bootstrapper: True", output);
            // the log folder, under the common application data folder (Mono's argument parsing drops its backslashes)
            Assert.Contains("explorer.exe " + Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), File.ReadAllText(Path.Combine(setup.dir, "programs.log")));
        }

        static void CloseTheRefusal()
        {
            ClickIn(Dialog("ProblemReportView"), b => b.Text == "Cancel");
        }

        [Fact]
        public void InstallModeRefusesTheConfigWithTheProblemReport()
        {
            // Install mode ("start" without /u) rejects this config; the script only closes the
            // report dialog that follows.
            string output = RunUI(nameof(CloseTheRefusal), "start", "/c=" + setup.Config());

            Assert.Contains("Installation configuration file is invalid", output);
            Assert.DoesNotContain("Current Installer Screen", output);
        }

        static void CreateAFolderToInstallInto()
        {
            Screen("WelcomeScreen");
            Click("Next");
            Screen("UpdateOptionsScreen");
            Click("Next");
            Screen("DestinationFolder");
            // Clicks the screen's first GlassButton, then waits until the "New Folder" button is
            // visible.
            Do(() => Find<GlassButton>(Current(), g => true).PerformClick());
            Wait(() => Ui(() => Tagged(Current(), "New Folder").Visible ? "" : null), "the folder tree");
            Click("New Folder");
            // a location over 80 characters is refused with a message, then the name is asked again
            Form dialog = Dialog("CustomInputTextDialog");
            // Eighty characters are set synchronously, then Create is clicked through BeginInvoke
            // because it opens a modal error box.
            dialog.Invoke((Action)(() => Find<RegexEditTextBox>(dialog, t => true).Text = new string('x', 80)));
            dialog.BeginInvoke((Action)(() => Find<Button>(dialog, b => b.Tag as string == "Create").PerformClick()));
            Form error = Dialog("CustomErrorMessageBox");
            Assert.Contains("cannot exceed 80 characters", (string)error.Invoke((Func<string>)(() => Texts(error))));
            ClickIn(error, b => b.Tag as string == "OK");
            // Looked up again, since the name dialog is asked for again after the error box
            // closes.
            dialog = Dialog("CustomInputTextDialog");
            dialog.Invoke((Action)(() => Find<RegexEditTextBox>(dialog, t => true).Text = "Taxes"));
            ClickIn(dialog, b => b.Tag as string == "Create");
            Assert.Contains("Taxes", Ui(() => Texts(Current())));
            Click("Next");
            Assert.Contains("Taxes", Screen("InstallPreflightCheck"));
            // back to the folder, then to the default one
            Click("Back");
            Screen("DestinationFolder");
            Click("Use Default");
            // Returns "" once "Taxes" is gone from the screen, meaning the default folder is shown
            // again.
            Wait(() => Ui(() => Texts(Current()).Contains("Taxes") ? null : ""), "the default folder");
            Click("Next");
            Assert.DoesNotContain("Taxes", Screen("InstallPreflightCheck"));
            Click("Cancel");
            Screen("ExitScreen");
            Click("Exit");
        }

        [Fact]
        public void DestinationScreenCreatesANewFolderAndInstallsThere()
        {
            RunUI(nameof(CreateAFolderToInstallInto), "behind", "/c=" + setup.Config());

            // The folder stays on disk although the wizard was cancelled, because "New Folder"
            // created it.
            Assert.True(Directory.Exists(Path.Combine(setup.InstallDir, "Taxes")));
        }

        static void UpdateTheProduct()
        {
            Assert.Contains("This application will update", Screen("WelcomeScreen"));
            Click("Next");
            Assert.Contains("Congratulations", Screen("SuperPatchSuccessScreen"));
            Click("m_launchButton");
        }

        [Fact]
        public void UpdaterReinstallsTheInstalledProductThenOffersToLaunchIt()
        {
            string core = SetupControllerTests.Core, formset = "{6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F02}";
            // The core product is installed first, so the update's DETECTGUID can find it.
            setup.InstallAndKeep(setup.Config());
            string update = Path.Combine(setup.dir, "formset.msi");
            File.WriteAllText(update, $"ProductCode={formset}\nProductVersion=12.0.200\nProductName=Formset\n");
            // An update config with ADDFEATURE 2, the core's code as DETECTGUID and the formset
            // package at install order 2.
            string config = setup.Config("update.xml", $"  <RuntimeVariable name=\"ADDFEATURE\" value=\"2\"/>\n  <RuntimeVariable name=\"DETECTGUID\" value=\"{core}\"/>\n",
                $"  <MSIPackage name=\"formset.msi\" path=\"{update}\" productcode=\"{formset}\" installOrder=\"2\" showInAddRemove=\"true\"/>");
            // the updater's own screen list: welcome, then the update's progress
            File.WriteAllText(config, File.ReadAllText(config).Replace("name=\"WelcomeScreen\" prev=\"\" next=\"UpdateOptionsScreen\"", "name=\"WelcomeScreen\" prev=\"\" next=\"SuperPatchProgressScreen\""));
            RunUI(nameof(UpdateTheProduct), "behind", "/c=" + config);

            // The formset's record must carry the version written into its package.
            Assert.Contains("VersionString=12.0.200", setup.Product(formset));
        }

        static void AddStatesWithoutTheProgram()
        {
            Screen("WelcomeScreen");
            Click("Next");
            Assert.Contains("Program Not Found", Screen("NoProductInstallDetectedScreen"));
            Click("Exit");
        }

        [Fact]
        public void StateSetupWithoutTheProgramSaysItIsNotInstalled()
        {
            string state = Path.Combine(setup.dir, "wcaiper.msi");
            string config = setup.Config("state.xml", $"  <RuntimeVariable name=\"ADDFEATURE\" value=\"1\"/>\n  <RuntimeVariable name=\"DETECTGUID\" value=\"{SetupControllerTests.Core}\"/>\n",
                $"  <MSIPackage name=\"wcaiper.msi\" path=\"{state}\" productcode=\"{{6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F03}}\" installOrder=\"1\" showInAddRemove=\"true\"/>");
            File.WriteAllText(state, "ProductCode={6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F03}\nProductName=State\n");
            // First run: with ADDFEATURE 1 and the core absent, Next leads to the
            // program-not-found screen.
            RunUI(nameof(AddStatesWithoutTheProgram), "behind", "/c=" + config);
            // with "0" no program is looked for, and Next still goes on
            RunUI(nameof(AddStatesWithoutTheProgram), "behind", "/c=" + setup.Config("off.xml", "  <RuntimeVariable name=\"ADDFEATURE\" value=\"0\"/>\n"));

            Assert.Empty(Installed());
        }

        static void RemoveWithVerboseLogging()
        {
            Screen("UninstallRepairScreen");
            // Alt+L as the form receives it: a message box says verbose logging is on
            Do(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MainForm, new object[] { new KeyEventArgs(Keys.Alt | Keys.L) }));
            // The message box is closed before removal goes on.
            ClickIn(Dialog("MessageBoxForm"), b => b.Text == "OK");
            RemoveTheProduct();
        }

        [Fact]
        public void AltLTurnsOnVerboseLogging()
        {
            string config = setup.Config();
            setup.InstallAndKeep(config);
            RunUI(nameof(RemoveWithVerboseLogging), "start", "/u", "/c=" + config);

            // The GUI logging file lies in the program's log parent folder and must mention this
            // test's folder.
            string log = File.ReadAllText(Path.Combine(ApplicationUtils.getLogFilesParentFolder(), "MSIGUILogging.txt"));
            Assert.Contains(setup.dir, log);
        }
    }
}
