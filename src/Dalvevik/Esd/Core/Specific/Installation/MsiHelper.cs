using System;
using System.Diagnostics;
using System.Text;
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

        /// <summary>
        /// True when the installer knows the product in the machine context in state 5 (installed).
        /// </summary>
        public static bool IsProductInstalled(string productCode)
        {
            string state;
            return GetProductInfo(productCode, MsiInterop.MsiInstallProperty.PRODUCTSTATE, out state) == MsiInterop.ERROR_SUCCESS && state == "5";
        }

        /// <summary>
        /// Throws MsiException with the installer's code (1605 for a product that is not installed).
        /// </summary>
        public static string GetProductInstallLocation(string productCode)
        {
            string location;
            uint ret = GetProductInfo(productCode, "InstallLocation", out location);
            if (ret != MsiInterop.ERROR_SUCCESS)
            {
                throw new MsiException(ret, "Unable to read the install location of product " + productCode);
            }
            return location;
        }

        private static uint GetProductInfo(string productCode, string property, out string value)
        {
            StringBuilder buffer = new StringBuilder(260);
            uint length = (uint)buffer.Capacity;
            uint ret = MsiInterop.MsiGetProductInfoEx(productCode, null, MsiInterop.MsiInstallContext.Machine, property, buffer, ref length);
            if (ret == MsiInterop.ERROR_MORE_DATA)
            {
                buffer.EnsureCapacity((int)++length);
                ret = MsiInterop.MsiGetProductInfoEx(productCode, null, MsiInterop.MsiInstallContext.Machine, property, buffer, ref length);
            }
            value = buffer.ToString();
            return ret;
        }

        /// <summary>
        /// Logs the installs that follow to logFile (appending); verbose adds the extra debugging output.
        /// </summary>
        public static void EnableMsiLogging(string logFile, bool verbose)
        {
            MsiInterop.MsiInstallLogMode mode = MsiInterop.MsiInstallLogMode.FatalExit | MsiInterop.MsiInstallLogMode.Error |
                MsiInterop.MsiInstallLogMode.Warning | MsiInterop.MsiInstallLogMode.User | MsiInterop.MsiInstallLogMode.Info |
                MsiInterop.MsiInstallLogMode.ResolveSource | MsiInterop.MsiInstallLogMode.OutOfDiskSpace |
                MsiInterop.MsiInstallLogMode.ActionStart | MsiInterop.MsiInstallLogMode.ActionData | MsiInterop.MsiInstallLogMode.CommonData;
            if (verbose)
            {
                mode |= MsiInterop.MsiInstallLogMode.Verbose | MsiInterop.MsiInstallLogMode.ExtraDebug;
            }
            MsiInterop.MsiEnableLog(mode, logFile, MsiInterop.MsiInstallLogAttributes.Append | MsiInterop.MsiInstallLogAttributes.FlushEachLine);
        }
    }
}
