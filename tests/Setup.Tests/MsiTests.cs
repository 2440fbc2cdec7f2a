using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;
using Intuit.Tax.Installers.Setup;
using Xunit;

namespace Setup.Tests
{
    // Drives the Setup's MSI layer against the Windows Installer stand-in (stubs/msi), with the
    // installed products kept in a folder of this run.
    public class MsiTests
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "msi-" + Guid.NewGuid().ToString("N"));
        private readonly MsiHelper helper = new MsiHelper();
        private readonly List<string> finished = new List<string>();

        public MsiTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("MSI_STUB_STATE", dir);
        }

        private MsiProductInfo Package(string name, string extra = "")
        {
            string path = Path.Combine(dir, name + ".msi");
            File.WriteAllText(path, "ProductCode={" + Guid.NewGuid() + "}\nProductVersion=1.0\nProductName=" + name + "\n" + extra);
            string code = File.ReadAllLines(path)[0].Substring("ProductCode=".Length);
            return new MsiProductInfo(path, name, code, new List<string> { "INSTALLDIR=" + Path.Combine(dir, name) }, true);
        }

        [Fact]
        public void PackagesInstallOneAfterAnotherAsTheControllerChainsThem()
        {
            var queue = new Queue<MsiProductInfo>(new[] { Package("core"), Package("formset") });
            MsiProductInfo current = null;
            bool canceled;
            helper.ProgressChanged += (s, e) =>
            {
                if (e.ProgressPercentage != 100) return;
                finished.Add(current.MsiProductName);
                if (queue.Count > 0) helper.InstallProduct(current = queue.Dequeue(), IntPtr.Zero, out canceled);
            };
            MsiHelper.EnableMsiLogging(Path.Combine(dir, "msi.log"), false);
            helper.InstallProduct(current = queue.Dequeue(), IntPtr.Zero, out canceled);

            Assert.Equal(new[] { "core", "formset" }, finished);
            Assert.False(canceled);
            Assert.True(MsiHelper.IsProductInstalled(current.MsiProductCode));
            Assert.Equal(Path.Combine(dir, "formset"), MsiHelper.GetProductInstallLocation(current.MsiProductCode));
            Assert.Contains("formset -- Installation completed", File.ReadAllText(Path.Combine(dir, "msi.log")));
        }

        [Fact]
        public void ReinstallKeepsAndUninstallRemovesTheProduct()
        {
            MsiProductInfo core = Package("core");
            bool canceled;
            helper.ProgressChanged += (s, e) => { if (e.ProgressPercentage == 100) finished.Add(core.MsiProductName); };
            helper.InstallProduct(core, IntPtr.Zero, out canceled);
            helper.ReInstallProductWithRecaching(core, IntPtr.Zero, out canceled);
            Assert.True(MsiHelper.IsProductInstalled(core.MsiProductCode));

            helper.UnInstallProduct(core.MsiProductCode, IntPtr.Zero, out canceled);
            Assert.Equal(3, finished.Count);
            Assert.False(MsiHelper.IsProductInstalled(core.MsiProductCode));
            Assert.Equal(1605u, Assert.Throws<MsiException>(() => MsiHelper.GetProductInstallLocation(core.MsiProductCode)).ErrorCode);
            Assert.Equal(1605u, Assert.Throws<MsiException>(() => helper.UnInstallProduct(core.MsiProductCode, IntPtr.Zero, out canceled)).ErrorCode);
            Assert.Equal(1605u, Assert.Throws<MsiException>(() => helper.ReInstallProductWithRecaching(core, IntPtr.Zero, out canceled)).ErrorCode);
        }

        [Fact]
        public void MissingPackageFailsAndAnErrorTheHandlerGivesUpOnCancels()
        {
            MsiProductInfo missing = Package("missing");
            File.Delete(Path.Combine(dir, "missing.msi"));
            bool canceled;
            Assert.Equal(2318u, Assert.Throws<MsiException>(() => helper.InstallProduct(missing, IntPtr.Zero, out canceled)).ErrorCode);

            // The processor retries an installer error ten times, then answers IDCANCEL: 1602.
            MsiProductInfo failing = Package("failing", "Error=1310\n");
            helper.ProgressChanged += (s, e) => { if (e.ProgressPercentage == 100) finished.Add(failing.MsiProductName); };
            helper.InstallProduct(failing, IntPtr.Zero, out canceled);
            Assert.True(canceled);
            Assert.Single(finished);
            Assert.False(MsiHelper.IsProductInstalled(failing.MsiProductCode));
        }
    }
}
