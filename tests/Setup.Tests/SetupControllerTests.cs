/*
 * Runs the Setup program end to end as child processes under mono. Environment variables send the
 * registry, the MSI product state, the programs log and the delivery folder into a per-instance
 * temp folder, and the tests then read those files back. Config writes each test's copy of the
 * shipped config.xml. Run starts a process, checks its exit code and returns its standard output.
 * Install, InstallAndKeep and Descriptor build states that the assertions read through Registry,
 * Product and InstallDir. The last facts load the Setup assembly directly to check the
 * command-line parser, the config data model (through reflection) and the XML signature check.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Intuit.Tax.Installers.Setup;
using Xunit;

namespace Setup.Tests
{
    // The Setup program's jobs as Main joins them, each run as a child process (silent modes end
    // with Process.Kill) with its registry, installed products and logs in a folder of the test.
    // The install path runs behind the config.xml signature check through UiDriver.exe
    // (SetupUITests.Child, "silent"): the controller is made with /r added, which returns before
    // the check, then wired and started as the constructor does after it.
    public class SetupControllerTests
    {
        /// <summary>
        /// Product codes of the two packages; they differ only in their last digit and are matched
        /// against .product file names and expected msiexec /x lines.
        /// </summary>
        internal const string Core = "{6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F01}", Formset = "{6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F02}";
        static readonly string SetupExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setup.exe");
        /// <summary>
        /// The repository root, found once by walking up from the test binaries' folder.
        /// </summary>
        internal static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        /// <summary>
        /// xUnit builds a new instance for each fact, so every test gets its own folder.
        /// </summary>
        internal readonly string dir = Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Climbs to parent folders until one holds stubs/msi; trimming a trailing '/' keeps
        /// GetDirectoryName from answering the same folder again.
        /// </summary>
        internal static string FindRoot(string d)
        {
            while (!Directory.Exists(Path.Combine(d, "stubs", "msi"))) d = Path.GetDirectoryName(d.TrimEnd('/'));
            return d;
        }

        // a program beside Setup.exe, with its config (the stand-ins' dllmap)
        internal static string Compile(string name, string source, string references = "")
        {
            // The source and the program sit beside Setup.exe, the assembly the program
            // references.
            string src = Path.Combine(Path.GetDirectoryName(SetupExe), name + ".cs"), exe = Path.ChangeExtension(src, ".exe");
            File.WriteAllText(src, source);
            // Extra references are spliced in as raw text, so callers pass their own -r: flags.
            Process p = Process.Start(new ProcessStartInfo("mcs", $"-nologo -out:\"{exe}\" -r:\"{SetupExe}\" -r:System.Windows.Forms {references} \"{src}\"") { UseShellExecute = false });
            p.WaitForExit();
            // A failed compile stops the test here instead of failing later on a missing program.
            Assert.Equal(0, p.ExitCode);
            File.Copy(SetupExe + ".config", exe + ".config", true);
            return exe;
        }

        // the shipped config.xml, with its folders in this test's folder and the packages listed last first
        internal string Config(string name = "config.xml", string variables = "", string packages = null)
        {
            // Points the shipped paths at this test: /tmp/setup becomes the test folder and the
            // relative package path becomes absolute under Root.
            string text = File.ReadAllText(Path.Combine(Root, "src/Tax/Installers/Setup/config.xml"))
                .Replace("/tmp/setup", dir).Replace("../../../../stubs/msi/packages/", Root + "/stubs/msi/packages/");
            string[] lines = text.Split('\n');
            // Lines naming a package or an install order are pulled out so they can be placed
            // again in a chosen order.
            string[] msi = lines.Where(l => l.Contains("<MSIPackage") || l.Contains("installOrder=")).ToArray();
            // The right side of ?? runs only when no packages are given, so only then must the
            // shipped file have four matching lines; with matches A B C D the text becomes C D A
            // B, which is why the saved config in the state-module test lists formset.msi before
            // core.msi.
            packages = packages ?? msi[2] + "\n" + msi[3] + "\n" + msi[0] + "\n" + msi[1];
            // The matched lines are dropped from their old place, and the variables and then the
            // packages are inserted ahead of the indented RegistryVariable text.
            text = string.Join("\n", lines.Where(l => !msi.Contains(l))).Replace("  <RegistryVariable", variables + packages + "\n  <RegistryVariable");
            // Config is what creates the test folder, so every test that writes into it calls
            // Config first.
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name), text);
            return Path.Combine(dir, name);
        }

        // the child's QuickBase stand-in (the problem reports of UI runs)
        internal string QuickBaseUrl = "";

        /// <summary>
        /// Each argument is wrapped in quotes, so values with spaces stay single arguments; a
        /// different exit code fails with the child's output as the message.
        /// </summary>
        internal string Run(string exe, int exitCode, params string[] args)
        {
            var start = new ProcessStartInfo("mono", $"\"{exe}\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                // The child starts in stubs/build, not in the test's folder.
                UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.Combine(Root, "stubs/build")
            };
            // These variables redirect each piece of machine state the child touches into the test
            // folder, where the helpers below read it.
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "registry");
            start.EnvironmentVariables["MSI_STUB_STATE"] = Path.Combine(dir, "msi");
            start.EnvironmentVariables["STUB_PROGRAMS_LOG"] = dir;
            start.EnvironmentVariables["STUB_UPDATE_SERVICE_DIR"] = Path.Combine(dir, "delivery");
            start.EnvironmentVariables["QUICKBASE_URL"] = QuickBaseUrl;
            Process p = Process.Start(start);
            // Standard output is drained asynchronously before waiting, so a child that fills the
            // pipe cannot block while the test waits for it to exit.
            var output = p.StandardOutput.ReadToEndAsync();
            // A child still running after 180 s is killed; the second WaitForExit makes sure the
            // exit code can be read after Kill.
            if (!p.WaitForExit(180000)) p.Kill();
            p.WaitForExit();
            Assert.True(exitCode == p.ExitCode, output.Result);
            return output.Result;
        }

        /// <summary>
        /// Prepends the driver's silent mode to the caller's switches: Install("/f", "/c=x") runs
        /// "- silent /s /f /c=x" and expects exit code 137.
        /// </summary>
        internal string Install(params string[] args) => Run(SetupUITests.Driver.Value, 137, new[] { "-", "silent", "/s" }.Concat(args).ToArray());

        // an installed product: the silent install, then its packages installed again through the
        // MSI stand-in, as the licence lock's rollback removed them
        internal void InstallAndKeep(string config)
        {
            // After this call the licence lock's rollback has removed the packages.
            Install("/c=" + config);
            // The driver's "msi" mode installs both package files into InstallDir and must exit
            // with 0.
            Run(SetupUITests.Driver.Value, 0, "-", "msi", InstallDir, Root + "/stubs/msi/packages/core.msi", Root + "/stubs/msi/packages/formset.msi");
        }

        /// <summary>
        /// A registry key is a folder path such as LocalMachine/software/setup/ty12per, with its
        /// values in values.xml.
        /// </summary>
        string Registry(string key) => File.ReadAllText(Path.Combine(dir, "registry", key, "values.xml"));

        /// <summary>
        /// Throws FileNotFoundException when the product is not installed, so callers use it only
        /// on products they expect.
        /// </summary>
        internal string Product(string code) => File.ReadAllText(Path.Combine(dir, "msi", code + ".product"));

        internal string InstallDir => Path.Combine(dir, "Program Files/Deluxe 2012");

        // what the product's packages would have installed for the delivery registration
        internal static void Descriptor(string installDir)
        {
            // CreateDirectory makes the missing parents too, so this works before any install has
            // run.
            Directory.CreateDirectory(Path.Combine(installDir, "32bit"));
            File.WriteAllText(Path.Combine(installDir, "32bit/app.ico"), "");
            File.WriteAllText(Path.Combine(installDir, "32bit/banner.png"), "");
            // The id app12 is the name the install-path test expects for delivery/app12.xml and
            // app12.setting.
            File.WriteAllText(Path.Combine(installDir, "32bit/SkinnableUX.xml"), $"<Application id=\"app12\" domain=\"D\" version=\"2012\"><UXSettings appIconLocation=\"{installDir}/32bit/app.ico\" bannerImageLocation=\"{installDir}/32bit/banner.png\"/></Application>");
        }

        // the restore-point limit the controller sets while it runs and takes back when it ends
        bool RestorePointsLimited()
        {
            string values = Path.Combine(dir, "registry/LocalMachine/software/policies/microsoft/windows/installer/values.xml");
            // A missing values file counts as no limit.
            return File.Exists(values) && File.ReadAllText(values).Contains("LimitSystemRestoreCheckpointing");
        }

        [Fact]
        public void InstallModeRefusesTheConfigAtTheSignatureCheck()
        {
            // Setup.exe itself is run, not the driver, so the unsigned config meets the signature
            // check.
            string output = Run(SetupExe, 137, "/s", "/c=" + Config());

            Assert.Contains("Installation configuration file is invalid", output);
            // Holds when the MSI state folder is missing or has no files.
            Assert.False(Directory.Exists(Path.Combine(dir, "msi")) && Directory.GetFiles(Path.Combine(dir, "msi")).Any());
        }

        [Fact]
        public void RecacheCopiesThePackagesToTheCache()
        {
            // /r returns before the signature check, so recaching runs on the unsigned config and
            // exits with 0.
            Run(SetupExe, 0, "/r", "/c=" + Config());
            // The limit must be gone once the run has ended.
            Assert.False(RestorePointsLimited());

            // Sorted by name, so the order in which the files were copied does not matter.
            Assert.Equal(new[] { "core.msi", "formset.msi" }, Directory.GetFiles(Path.Combine(dir, "ProgramData/MSI/TY12/Cache")).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void InstallPathInstallsInOrderWritesTheSettingsThenTheLicenceLockRollsBack()
        {
            // The install registers with delivery from the descriptor written here.
            Descriptor(InstallDir);
            string output = Install("/s=m", "/c=" + Config());

            // Order is judged by where the two progress lines appear in the child's output.
            Assert.True(output.IndexOf("Installing core.msi package") < output.IndexOf("Installing formset.msi package"), output);
            Assert.Contains(InstallDir + "/32bit/Setup.exe", Registry("LocalMachine/software/setup/ty12per"));
            // perwin.ini must hold exactly these two lines.
            Assert.Equal(new[] { "[Connection]", "ConnectionPref=0" }, File.ReadAllLines(Path.Combine(InstallDir, "32bit/perwin.ini")));
            XmlDocument saved = new XmlDocument();
            saved.Load(Path.Combine(InstallDir, "Installer/config.xml"));
            // The saved copy holds the two packages from the test config.
            Assert.Equal(2, saved.GetElementsByTagName("MSIPackage").Count);
            string registered = File.ReadAllText(Path.Combine(dir, "delivery/app12.xml"));
            Assert.Contains("name=\"core\"", registered);
            Assert.Contains("name=\"formset\"", registered);
            Assert.Contains("TurnOffAutoDeliveryService", File.ReadAllText(Path.Combine(dir, "delivery/app12.setting")));
            // no TVM.dll in the installed files: the licence lock fails and every package is removed
            Assert.Contains($"msiexec.exe /x {Core} /qb\nmsiexec.exe /x {Formset} /qb", File.ReadAllText(Path.Combine(dir, "programs.log")));
            // No .product file may remain after the rollback.
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "msi"), "*.product"));
        }

        [Fact]
        public void SilentInstallCancelledOnItsLastPackageRemovesEveryPackage()
        {
            string formset = Path.Combine(dir, "formset.msi");
            // core.msi comes from the shipped packages, while formset.msi is a package file
            // written in the test folder so its contents can be chosen.
            string config = Config("cancel.xml", "", $"  <MSIPackage name=\"core.msi\" path=\"{Root}/stubs/msi/packages/core.msi\" productcode=\"{Core}\" installOrder=\"1\" showInAddRemove=\"false\"/>\n" +
                $"  <MSIPackage name=\"formset.msi\" path=\"{formset}\" productcode=\"{Formset}\" installOrder=\"2\" showInAddRemove=\"true\"/>");
            // an error that stays after the automatic retries cancels the last package
            File.WriteAllText(formset, $"ProductCode={Formset}\nProductName=Formset\nError=1310\n");
            string output = Install("/c=" + config);

            // the rollback removes the packages to its end, not through the uninstall error's msiexec /x
            Assert.Contains("Rollback Process Finished", output);
            // Both products are gone, including core.msi, which had installed without error.
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "msi"), "*.product"));
        }

        [Fact]
        public void SilentUninstallRemovesThePackagesAndTheProductsTraces()
        {
            string config = Config();
            InstallAndKeep(config);
            // Setup.exe is run directly with the unsigned config, so the uninstall path must work
            // without passing the signature check.
            Run(SetupExe, 137, "/s", "/u", "/c=" + config);

            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "msi"), "*.product"));
            Assert.False(Directory.Exists(Path.Combine(dir, "registry/LocalMachine/software/setup/ty12per")));
            // The cache folder must still exist but be empty; GetFiles would throw if it were
            // gone.
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "ProgramData/MSI/TY12/Cache")));
        }

        [Fact]
        public void StateModuleInstallsIntoTheDetectedProductAndJoinsItsConfig()
        {
            InstallAndKeep(Config());
            string state = Path.Combine(dir, "wcaiper.msi");
            // A third product code that the earlier install does not use.
            File.WriteAllText(state, "ProductCode={6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F03}\nProductVersion=12.0.100\nProductName=State\n");
            // ADDFEATURE=1 with DETECTGUID set to the core product installs the module into that
            // detected product.
            string config = Config("state.xml", $"  <RuntimeVariable name=\"ADDFEATURE\" value=\"1\"/>\n  <RuntimeVariable name=\"DETECTGUID\" value=\"{Core}\"/>\n",
                $"  <MSIPackage name=\"wcaiper.msi\" path=\"{state}\" productcode=\"{{6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F03}}\" installOrder=\"1\" showInAddRemove=\"true\"/>");
            Install("/c=" + config);

            // The module's product records the detected product's folder as its location.
            Assert.Contains("InstallLocation=" + InstallDir, Product("{6A1F0C7E-3B1D-4C55-9E2A-0D1C2B3A4F03}"));
            XmlDocument saved = new XmlDocument();
            saved.Load(Path.Combine(InstallDir, "Installer/config.xml"));
            // The existing saved order (formset.msi, core.msi) is kept and the new module is
            // appended.
            Assert.Equal(new[] { "formset.msi", "core.msi", "wcaiper.msi" }, saved.GetElementsByTagName("MSIPackage").Cast<XmlElement>().Select(e => e.GetAttribute("name")));
        }

        [Fact]
        public void UpdateReinstallsTheInstalledProductFromTheNewPackage()
        {
            InstallAndKeep(Config());
            string update = Path.Combine(dir, "formset.msi");
            // Same product code as the installed formset, with a higher version.
            File.WriteAllText(update, $"ProductCode={Formset}\nProductVersion=12.0.200\nProductName=Formset\n");
            // ADDFEATURE=2 with the same DETECTGUID selects the update path.
            string config = Config("update.xml", $"  <RuntimeVariable name=\"ADDFEATURE\" value=\"2\"/>\n  <RuntimeVariable name=\"DETECTGUID\" value=\"{Core}\"/>\n",
                $"  <MSIPackage name=\"formset.msi\" path=\"{update}\" productcode=\"{Formset}\" installOrder=\"2\" showInAddRemove=\"true\"/>");
            Install("/c=" + config);

            Assert.Contains("VersionString=12.0.200", Product(Formset));
        }

        [Fact]
        public void FlushRemovesTheInstalledPackagesBeforeInstallingThemAgain()
        {
            string config = Config();
            InstallAndKeep(config);
            string output = Install("/f", "/c=" + config);

            Assert.Contains("Flush installing core.msi", output);
            // Every flush step comes before the first install step, not interleaved with it.
            Assert.True(output.IndexOf("Flush installing formset.msi") < output.IndexOf("Installing core.msi package"), output);
            Assert.DoesNotContain("Unable to flush", output);
        }

        [Fact]
        public void CommandLineTakesSwitchesWithAndWithoutValuesAndSkipsOtherTokens()
        {
            // The first token is the program path and is not read as a switch.
            GetOpt opt = new GetOpt(new[] { "/usr/lib/Setup.exe", "/s=a", "/u", "/c", "/tmp/config.xml", "/e=5", "/x" });
            // A spec with '=' takes a value; "u?" takes none.
            opt.SetOpts(new[] { "a?", "s=?", "u?", "t?", "c=?", "e=?", "x=?" });
            opt.Parse();

            Assert.Equal("a", opt.GetOptionArg("s"));
            Assert.True(opt.IsDefined("u") && !opt.HasArgument("u"));
            // A value can also come as the next token, as "/c /tmp/config.xml" shows.
            Assert.Equal("/tmp/config.xml", opt.GetOptionArg("c"));
            Assert.Equal("5", opt.GetOptionArg("e"));
            // A switch that may take a value but has none is still defined.
            Assert.True(opt.IsDefined("x") && !opt.HasArgument("x"));
            // "a" is not defined, since the "a" in "/s=a" is that switch's value.
            Assert.False(opt.IsDefined("t") || opt.IsDefined("a"));
        }

        [Fact]
        public void ConfigModelFindsVariablesByKeyAndTypeAndResolvesReferences()
        {
            // The type is loaded by name and built through reflection with non-public binding
            // flags.
            Type type = typeof(ApplicationUtils).Assembly.GetType("Intuit.Tax.Installers.Setup.Common.InstallRuntimeDataSource");
            object data = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { Config() }, null);
            // Looks a variable up by both key and type; the result is null when no variable of
            // that type has the key.
            Func<Type, string, InstallVariable> get = (t, key) => (InstallVariable)type.GetMethod("getInstallVariableForKey").MakeGenericMethod(t).Invoke(data, new object[] { key });
            type.GetMethod("setInstallVariableForKey").Invoke(data, new object[] { "TTSRCMSICACHE", new MsiInstallVariable("TTSRCMSICACHE", "[INSTALLDIR]/Cache") });
            // Normalizing resolves [INSTALLDIR] inside values, so "[INSTALLDIR]/Cache" becomes
            // InstallDir + "/Cache".
            type.GetMethod("normalizeVariableValuesOfType").MakeGenericMethod(typeof(MsiInstallVariable)).Invoke(data, null);

            Assert.Null(get(typeof(MsiInstallVariable), "ADDFEATURE"));
            Assert.Null(get(typeof(MsiInstallVariable), "PRODUCTCLASS"));
            Assert.Equal(InstallDir + "/Cache", get(typeof(MsiInstallVariable), "TTSRCMSICACHE").Value);
            MsiPackageVariable core = (MsiPackageVariable)get(typeof(MsiPackageVariable), "core.msi");
            Assert.Equal(1, core.InstallOrder);
            Assert.False(core.ShowInAddRemove);
            Assert.Equal("", core.CommandLineArgs);
            // A null config path makes the constructor throw InstallerException, which reflection
            // wraps in TargetInvocationException.
            var missing = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { null }, null));
            Assert.IsType<InstallerException>(missing.InnerException);
        }

        [Fact]
        public void SignatureCheckTakesOnlyTheInstallersKey()
        {
            string config = Config();
            // The unsigned config must be refused.
            Assert.False(DigitalSigningServiceProvider.Instance.IsXmlFileSignatureValid(config));

            // signed as SignXmlFile signs, with a key that is not the installer's
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(config);
            // A fresh 1024-bit RSA key, so the signature is well formed but made with a key the
            // check does not accept.
            SignedXml signed = new SignedXml(doc) { SigningKey = new RSACryptoServiceProvider(1024) };
            Reference reference = new Reference { Uri = "" };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signed.AddReference(reference);
            signed.ComputeSignature();
            doc.DocumentElement.AppendChild(doc.ImportNode(signed.GetXml(), true));
            doc.Save(config);
            // A valid signature made with another key is still refused.
            Assert.False(DigitalSigningServiceProvider.Instance.IsXmlFileSignatureValid(config));
        }
    }
}
