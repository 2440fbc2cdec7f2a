using System;
using System.Diagnostics;
using System.Text;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Tax.Installers.Setup;
using MsiInterop = Intuit.Jalrato.Esd.Core.Specific.Native.MsiNativeMethods;

namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
    /// <summary>
    /// Installs, repairs and removes MSI packages for the Setup. Each call runs on the calling
    /// thread under a MsiMessageProcessor, passes its progress and files-in-use events on, and
    /// ends with the processor's final 100% update (also after a user cancel, which is reported
    /// through userCanceled); any other installer failure is thrown as MsiException.
    /// </summary>
    public class MsiHelper
    {
        public event EventHandler<MsiProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<FilesInUseDetectedEventArgs> FilesInUseDetected;

        public void InstallProduct(MsiProductInfo productInfo, IntPtr owner, out bool userCanceled)
        {
            Run(owner, out userCanceled, () => MsiInterop.MsiInstallProduct(productInfo.MsiPackagePath, productInfo.MsiCommandLineParams));
        }

        /// <summary>
        /// Reinstalls from the package, which is cached again ("v").
        /// </summary>
        public void ReInstallProductWithRecaching(MsiProductInfo productInfo, IntPtr owner, out bool userCanceled)
        {
            Run(owner, out userCanceled, () => MsiInterop.MsiInstallProduct(productInfo.MsiPackagePath, productInfo.MsiCommandLineParams + "REINSTALL=ALL REINSTALLMODE=vomus"));
        }

        /// <summary>
        /// Reinstalls the installed product from its cached package (REINSTALLMODE "omus").
        /// </summary>
        public void ReInstallUsingProductCode(MsiProductInfo productInfo, IntPtr owner, out bool userCanceled)
        {
            Run(owner, out userCanceled, () => (uint)MsiInterop.MsiReinstallProduct(productInfo.MsiProductCode, 0x384u));
        }

        public void UnInstallProduct(string productCode, IntPtr owner, out bool userCanceled)
        {
            Run(owner, out userCanceled, () => MsiInterop.MsiConfigureProduct(productCode, MsiInterop.MsiInstallLevel.INSTALLLEVEL_DEFAULT, MsiInterop.MsiInstallState.INSTALLSTATE_ABSENT));
        }

        private void Run(IntPtr owner, out bool userCanceled, Func<uint> installerCall)
        {
            userCanceled = false;
            using (MsiMessageProcessor messageProcessor = new MsiMessageProcessor(owner))
            {
                messageProcessor.ProgressChanged += (sender, e) => { if (ProgressChanged != null) ProgressChanged(this, e); };
                messageProcessor.FilesInUseDetected += (sender, e) => { if (FilesInUseDetected != null) FilesInUseDetected(this, e); };

                uint errorReturn = installerCall();
                Trace.WriteLine(string.Format("MsiHelper: Windows Installer returned {0}", errorReturn));
                if (errorReturn == MsiInterop.ERROR_INSTALL_USEREXIT)
                {
                    userCanceled = true;
                }
                else if (errorReturn != MsiInterop.ERROR_SUCCESS && errorReturn != MsiInterop.ERROR_SUCCESS_REBOOT_REQUIRED &&
                         errorReturn != MsiInterop.ERROR_SUCCESS_REBOOT_INITIATED)
                {
                    if (messageProcessor.LastInstallerException != null)
                    {
                        throw messageProcessor.LastInstallerException;
                    }
                    throw new MsiException(errorReturn, "Windows Installer failed.");
                }
                messageProcessor.PublishFinalUpdate();
            }
        }

        public static bool IsProductInstalled(string productCode)
        {
            return Intuit.Jalrato.Esd.Core.Specific.Installation.MsiHelper.IsProductInstalled(productCode);
        }

        /// <summary>
        /// Throws MsiException with the installer's code (1605 for a product that is not installed).
        /// </summary>
        public static string GetProductInstallLocation(string productCode)
        {
            StringBuilder location = new StringBuilder(260);
            uint length = (uint)location.Capacity;
            uint ret = MsiInterop.MsiGetProductInfoEx(productCode, null, MsiInterop.MsiInstallContext.Machine, "InstallLocation", location, ref length);
            if (ret == MsiInterop.ERROR_MORE_DATA)
            {
                location.EnsureCapacity((int)++length);
                ret = MsiInterop.MsiGetProductInfoEx(productCode, null, MsiInterop.MsiInstallContext.Machine, "InstallLocation", location, ref length);
            }
            if (ret != MsiInterop.ERROR_SUCCESS)
            {
                throw new MsiException(ret, "Unable to read the install location of product " + productCode);
            }
            return location.ToString();
        }

        /// <summary>
        /// Logs the installs that follow to logFile; verbose adds the extra debugging output.
        /// </summary>
        public static void EnableMsiLogging(string logFile, bool verbose)
        {
            Intuit.Jalrato.Esd.Core.Specific.Installation.MsiHelper.EnableMsiLogging(verbose ? InstallLoggingMode.Extended : InstallLoggingMode.Verbose, logFile);
        }
    }
}
