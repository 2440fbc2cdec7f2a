using System;
using System.Collections.Generic;
using Intuit.Jalrato.Esd.Core.Specific.Native;

namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{

    /// <summary>
    /// Class for creating IFileHasher instances.
    /// </summary>
    public class FileHasherFactory
    {

        /// <summary>
        /// Default algorithm to use when creating IFileHasher instances.
        /// </summary>
        private static readonly HashAlgorithmEnum sDefaultHashAlgorithm = HashAlgorithmEnum.SHA1;


        /// <summary>
        /// Class constructor.
        /// </summary>
        private FileHasherFactory()
        {
        }


        /// <summary>
        /// Creates and returns an IFileHasher instance of the correct type
        /// for the requested HashAlgorithmEnum.
        /// </summary>
        /// <param name="algorithm">The algorithm to be used by the IFileHasher.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the requested
        /// hash algorithm is not supported by the system <paramref name="algorithm" />.</exception>
        public static IFileHasher CreateFileHasher(HashAlgorithmEnum algorithm)
        {
            // Each call returns a new hasher. Only SHA1 and SHA256 are accepted; any other value,
            // including one cast from an undefined number, falls through to the exception.
            if (algorithm == HashAlgorithmEnum.SHA1)
            {
                return new Specific.FileManagement.Sha1FileHasher();
            }
            else if (algorithm == HashAlgorithmEnum.SHA256)
            {
                return new Specific.FileManagement.Sha256FileHasher();
            }
            else
            {
                throw new ArgumentOutOfRangeException(string.Format("Unsupported hash algorithm: '{0}'.", algorithm));
            }
        }

    }

}

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
    /// <summary>
    /// Exception thrown when a requested method or operation is not implemented.
    /// </summary>
    [Serializable()]
    public class EsdNotImplementedException : CoreModuleException
    {
        private static string mMessage = "The method or operation is not implemented.";

        /// <summary>
        /// Class constructor used for deserializing the class when it is sent as a RemotingException
        /// across an AppDomain boundary.
        /// </summary>
        public EsdNotImplementedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }


        /// <summary>
        /// Class constructor.
        /// </summary>      
        public EsdNotImplementedException()
            : base(mMessage)
        {

        }


        /// <summary>
        /// Gets the mapper error typesafe enum corresponding to the type of the exception.
        /// </summary>      
        protected override CoreErrorEnum CoreError
        {
            get
            {
                // Maps this exception to CoreErrorEnum.NotImplemented, whose Id is 1.
                return CoreErrorEnum.NotImplemented;
            }
        }

    }
}

namespace Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo
{
    /// <summary>
    /// Represents state and information about a UpdatePackageInfo object.
    /// </summary>
    [Serializable()]
    public class CoreDeliveryPackageInfo
    {

        /// <summary>
        /// Gets or sets the internal name of a impacted package.
        /// </summary>
        /// <value>The impacted package internal name.</value>
        public string InternalName { get; set; }


        /// <summary>
        /// Gets or sets the major version of the impacted package.
        /// </summary>
        /// <value>A integer specifying the major version of the impacted package.</value>
        public int MajorVersion { get; set; }


        /// <summary>
        /// Gets or sets the minor version of the impacted package.
        /// </summary>
        /// <value>A integer specifying the minor version of the impacted package.</value>
        public int MinorVersion { get; set; }


        /// <summary>
        /// Gets or sets the base URI of the impacted package.
        /// </summary>
        /// <value>The base URI of the impacted package.</value>
        public string BaseUri { get; set; }


        /// <summary>
        /// Gets or sets tha state of the impacted package.
        /// </summary>
        /// <value>A DeliveryPackageState value denoting the state of the impacted package.</value>
        public DeliveryPackageState State { get; set; }
    }

}

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{

    /// <summary>
    /// Class for package definition local gathering reference data.
    /// </summary>
    [Serializable()]
    public class FileReferenceData
    {

        /// <summary>
        /// Gets or sets the local path to the file.
        /// </summary>
        public string LocalPath { get; set; }


        /// <summary>
        /// Gets or sets the network path to the content.
        /// </summary>
        public string ContentNetworkPath { get; set; }


        /// <summary>
        /// Gets or sets the size of the file in bytes.
        /// </summary>
        public long FileSize { get; set; }


        /// <summary>
        /// Gets or sets the signature data for the reference file.
        /// </summary>
        public SignatureData Signature { get; set; }

    }


}

namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
    /// <summary>
    /// This exception is thrown when the returned content is not what was expected.
    /// ie. A download to a specific directory is 0 bytes.
    /// </summary>
    [Serializable()]
    public class UnexpectedContentException : HttpException
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public UnexpectedContentException(Uri url)
            : base("Unexpected content received.", null, url, null)
        {

        }
    }


}

namespace Intuit.Jalrato.Esd.Core.Specific.FileManagement
{
    using Intuit.Jalrato.Esd.Core.Portable.FileManagement;

    /// <summary>
    /// Class responsible for performing SHA-256 hashing operations on a file.
    /// </summary>
    /// <exception cref="System.IO.FileNotFoundException">
    /// Thrown when the requested hashing operation cannot be completed because the
    /// the supplied <paramref name="path" /> does not correspond to an existing file.
    /// </exception>
    internal class Sha256FileHasher : IFileHasher
    {

        /// <summary>
        /// Class constructor.
        /// </summary>
        internal Sha256FileHasher()
        {
        }


        /// <summary>
        /// Performs SHA256 hashing on a file.
        /// </summary>
        /// <param name="path">The path fo the file to be hashed.</param>
        string IFileHasher.HashFile(string path)
        {
            // HashFileAsBytes is an explicit interface implementation, so it can be reached only
            // through an IFileHasher reference, not through this directly.
            IFileHasher _this = this;
            // A SHA-256 digest is 32 bytes, so the Base64 string is always 44 characters and ends
            // in one '=' pad.
            return Convert.ToBase64String(_this.HashFileAsBytes(path));
        }


        /// <summary>
        /// Performs SHA256 hashing on a file and returns the data as an array of bytes.
        /// </summary>
        /// <param name="path">The path of the file to be hashed.</param>
        byte[] IFileHasher.HashFileAsBytes(string path)
        {
            // File.OpenRead throws FileNotFoundException for a missing path and opens the file
            // read-only. Both the stream and the hash object are disposed even if hashing throws.
            using (System.IO.FileStream reader = System.IO.File.OpenRead(path))
            {
                using (System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed())
                {
                    // ComputeHash reads from the stream's current position to the end, which for a
                    // freshly opened stream is the whole file.
                    return sha256.ComputeHash(reader);
                }
            }
        }
    }



}

namespace Intuit.Jalrato.Esd.Core.Specific.FileManagement
{

    /// <summary>
    /// Class that verifies Authenticode signatures.
    /// </summary>
    public static class AuthenticodeSignatureVerifier
    {
        private static readonly Logging.DotNetLogger mLog = Logging.DotNetLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Verifies the Authenticode signature on the specified file.
        /// </summary>
        /// <param name="file">A path to a file containing an Authenticode signature.</param>
        /// <param name="validationErrorMessage">If the Authenticode signature is invalid, contains the error message associated with the invalid signature.</param>
        public static bool VerifyAuthenticodeSignedFile(string file, out string validationErrorMessage)
        {
            // Both pointers start at IntPtr.Zero, so the finally block frees only what was
            // actually allocated if an earlier step throws.
            IntPtr fileInfoPtr = IntPtr.Zero;
            IntPtr fileNamePtr = IntPtr.Zero;

            try
            {
                Native.WintrustNativeMethods.WINTRUST_FILE_INFO wintrust_file_info = new Native.WintrustNativeMethods.WINTRUST_FILE_INFO();
                // cbStruct is taken from Marshal.SizeOf so it matches the unmanaged layout the
                // native call reads, not the managed object size.
                wintrust_file_info.cbStruct = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(Native.WintrustNativeMethods.WINTRUST_FILE_INFO));

                // The file name is copied to unmanaged memory, which must stay valid until
                // WinVerifyTrustEx returns. It is released only in the finally block.
                fileNamePtr = System.Runtime.InteropServices.Marshal.StringToHGlobalAuto(file);
                wintrust_file_info.pcwszFilePath = fileNamePtr;

                Native.WintrustNativeMethods.WINTRUST_DATA wintrust_data = new Native.WintrustNativeMethods.WINTRUST_DATA();
                wintrust_data.cbStruct = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(Native.WintrustNativeMethods.WINTRUST_DATA));
                wintrust_data.dwUIChoice = 2;           // WTD_UI_NONE
                wintrust_data.fdwRevocationChecks = 1;  // WTD_REVOKE_WHOLECHAIN
                wintrust_data.dwUnionChoice = 1;        // WTD_CHOICE_FILE

                fileInfoPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem((int)wintrust_file_info.cbStruct);
                // StructureToPtr copies the structure as it is at this moment, so cbStruct and
                // pcwszFilePath must be set before this line. Changes to wintrust_file_info after
                // it do not reach the native copy. The block is freshly allocated, so there is no
                // old content to release.
                System.Runtime.InteropServices.Marshal.StructureToPtr(wintrust_file_info, fileInfoPtr, false);
                wintrust_data.pFile = fileInfoPtr;
                wintrust_data.dwUIContext = 1;          // WTD_UICONTEXT_INSTALL

                Guid wintrust_action_generic_verify_v2 = new Guid("00AAC56B-CD44-11D0-8CC2-00C04FC295EE");
                int result = Native.WintrustNativeMethods.WinVerifyTrustEx(IntPtr.Zero, ref wintrust_action_generic_verify_v2, ref wintrust_data);
                // Only zero is treated as a verified signature. Any other value is a failure.
                if (result != 0)
                {
                    // The HRESULT is turned into its system message text, which the caller
                    // receives as the reason for rejection.
                    validationErrorMessage = new System.ComponentModel.Win32Exception((int)result).Message;
                    return false;
                }
                // The out parameter is assigned on both return paths. An exception from the native
                // call leaves it unset and propagates.
                validationErrorMessage = "Verification succeeded";
                return true;
            }
            finally
            {
                // The frees run on every exit, including exceptions. Each pointer is freed with
                // the allocator that created it: HGlobal for the name, CoTaskMem for the
                // structure.
                if (fileNamePtr != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(fileNamePtr);
                }
                if (fileInfoPtr != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(fileInfoPtr);
                }
            }
        }

    }

}

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    /// <summary>
    /// Class representing localized text.
    /// </summary>
    [Serializable()]
    public class LocalizedText
    {

        /// <summary>
        /// Gets or sets the locale of the localized text.
        /// </summary>
        public string Locale { get; set; }


        /// <summary>
        /// Gets or sets the text for a specified locale.
        /// </summary>
        public string Text { get; set; }


        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="locale">The locale for the specified localized text.</param>
        /// <param name="text">The localized text for the specific locale.</param>
        public LocalizedText(string locale, string text)
        {
            this.Locale = locale;
            this.Text = text;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public LocalizedText()
        { }

        /// <summary>
        /// Returns the text of this localized text instance.
        /// </summary>
        public override string ToString()
        {
            // Text can be null, so ToString may return null rather than an empty string.
            return this.Text;
        }
    }
}

namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{

    /// <summary>
    /// Class for creating IAsymmetricSignatureVerifier instances.
    /// </summary>
    public class AsymmetricSignatureVerifierFactory
    {
        /// <summary>
        /// Provides caching for verifier objects, keyed according to a combination of
        /// the requested SignatureAlgorithmEnum and keyId
        /// </summary>
        private static Dictionary<string, IAsymmetricSignatureVerifier> mVerifierCache = new Dictionary<string, IAsymmetricSignatureVerifier>();


        /// <summary>
        /// Private so the class is used only through its static method.
        /// </summary>
        private AsymmetricSignatureVerifierFactory()
        {
        }


        /// <summary>
        /// Creates and returns an IAsymmetricSignatureVerifier instance of the correct type
        /// for the requested SignatureAlgorithmEnum.
        /// </summary>
        /// <param name="algorithm">The algorithm to be used by the IAsymmetricSignatureVerifier.</param>
        /// <param name="keyId">The ID of the public key to be used by the IAsymmetricSignatureVerifier.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the requested signature
        /// algorithm is not supported by the system <paramref name="algorithm" />.</exception>
        public static IAsymmetricSignatureVerifier CreateAsymmetricSignatureVerifier(SignatureAlgorithmEnum algorithm, int keyId)
        {
            // Only DSA_SHA1 is accepted. Every other algorithm fails here, before anything is
            // cached.
            if (algorithm != SignatureAlgorithmEnum.DSA_SHA1)
            {
                throw new ArgumentOutOfRangeException(string.Format("Unsupported signature algorithm: '{0}'.", algorithm));
            }

            // Caclulate the dynamic key to use based on values of
            // algorithm and keyId
            string dynamicKey =
                algorithm.ToString() + ":" + keyId.ToString();

            // The lock makes the check and the add one step, so two threads asking for the same
            // pair create only one verifier. For example, keyId 7 gives the key "DSA_SHA1:7".
            lock (mVerifierCache)
            {
                if (!mVerifierCache.ContainsKey(dynamicKey))
                {
                    // One verifier is built per key id and then shared by every caller for the
                    // life of the process, so it is used from whichever threads call this factory.
                    IAsymmetricSignatureVerifier verifier =
                          new Specific.FileManagement.DsaSha1AsymmetricSignatureVerifier(keyId);
                    mVerifierCache.Add(dynamicKey, verifier);
                }
            }

            // retrieve the cached verifier object
            return mVerifierCache[dynamicKey];
        }

    }

}

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    /// <summary>
    /// Class for basic file data containing hash information.
    /// </summary>
    [Serializable()]
    public class BasicFileData
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public BasicFileData()
        {
        }


        /// <summary>
        /// Gets or sets the file name of this file.
        /// </summary>
        public string FileName { get; set; }


        /// <summary>
        /// Gets or sets the file version of this data.
        /// </summary>
        public string FileVersion { get; set; }


        /// <summary>
        /// Gets or sets the hash data for this file data.
        /// </summary>
        public HashData Hash { get; set; }
    }
}

namespace Intuit.Jalrato.Esd.Core.Specific.Windows7
{

    /// <summary>
    /// Provides helper methods for working with the Windows 7 (or higher) Taskbar. 
    /// </summary>
    public static class Windows7Taskbar
    {
        /// <summary>
        /// Created on first use and kept for the life of the process. All windows share this one
        /// instance.
        /// </summary>
        private static ITaskbarList3 _taskbarList;


        internal static ITaskbarList3 TaskbarList
        {
            get
            {
                if (_taskbarList == null)
                {
                    lock (typeof(Windows7Taskbar))
                    {
                        // The second null check inside the lock keeps two threads that both saw
                        // null from each creating a COM object.
                        if (_taskbarList == null)
                        {
                            _taskbarList = (ITaskbarList3)new CTaskbarList();
                            // HrInit must be called before any other taskbar method is used on the
                            // instance.
                            _taskbarList.HrInit();
                        }
                    }
                }
                return _taskbarList;
            }
        }

        /// <summary>
        /// Sets the Windows 7 taskbar progress state associated with a particular window.        
        /// </summary>
        /// <param name="hwnd">Window handle for target main window.</param> 
        /// <param name="state">value of ThumbnailProgressState enumeration.</param>
        public static void SetProgressState(IntPtr hwnd, ThumbnailProgressState state)
        {

            // The cast relies on ThumbnailProgressState having the same numeric values as TBPFLAG.
            TaskbarList.SetProgressState(hwnd, (TBPFLAG)state);
        }


        /// <summary>
        /// Sets the application-defined value that indicates the proportion of the operation that has been completed.
        /// </summary>
        /// <param name="hwnd">Window handle for target main window.</param>
        /// <param name="current">Application-defined value that indicates the proportion of the operation that has been completed.</param>
        /// <param name="maximum">An application-defined value that specifies the value currentValue will have when the operation is complete.</param>
        [CLSCompliant(false)]
        public static void SetProgressValue(IntPtr hwnd, ulong current, ulong maximum)
        {
            // The bar shows current as a fraction of maximum. For example, current 250 and maximum
            // 1000 fills a quarter of it.
            TaskbarList.SetProgressValue(hwnd, current, maximum);
        }


        /// <summary>
        /// Represents a Windows 7 taskbar progress state associated with a thumbnail.
        /// </summary>
        public enum ThumbnailProgressState
        {
            /// <summary>
            /// These values match the native TBPF flags one for one, because SetProgressState casts
            /// them straight across. Changing a number changes what the taskbar shows.
            /// </summary>
            NoProgress = 0,
            Indeterminate = 0x1,
            Normal = 0x2,
            Error = 0x4,
            Paused = 0x8
        }
    }

}

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    /// <summary>
    /// Provides functionality for installing MSIs and patches.
    /// </summary>
    public class MsiInstallProvider : IInstallProvider
    {
        private static readonly Logging.DotNetLogger mLog =
            Logging.DotNetLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private string mContentDirectory;
        /// <summary>
        /// 30 * 60 * 1000 = 1,800,000 ms. The wait loop counts in 500 ms steps, so it gives up on
        /// the 3,601st poll, once totalTime reaches 1,800,500.
        /// </summary>
        private int WAITFORWINDOWSSERVICE_TIMEOUT = (30 * 60) * 1000; // 30 minutes
        /// <summary>
        /// Manual-reset events stay signaled until reset. Only ResumeAsync resets the pause event,
        /// and nothing here resets the cancel event. Once canceled, later Install calls on this
        /// instance stop at the cancel checks.
        /// </summary>
        private System.Threading.ManualResetEvent mCancelInstall = new System.Threading.ManualResetEvent(false);
        private System.Threading.ManualResetEvent mPauseInstall = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// The processor for the install in progress, kept so that CancelAsync, PauseAsync and
        /// ResumeAsync can reach it. It is null until the first install starts.
        /// </summary>
        private MsiMessageProcessor mMessageProcessor;
        private List<MsiPatchMetaInfo> mPatches = new List<MsiPatchMetaInfo>();

        /// <summary>
        /// Initializes a new instance of the MsiInstallProvider class.
        /// </summary>
        /// <param name="contentDir">The local directory containing the MSI and patch files used for installation.</param>
        public MsiInstallProvider(string contentDir)
        {
            mContentDirectory = contentDir;
        }


        /// <summary>
        /// Enables installer logging.
        /// </summary>
        /// <param name="mode">Specifies the logging mode.</param>
        /// <param name="file">Specifies the log file name.</param>
        /// <remarks>This setting takes effect beginning with the next installation.</remarks>
        public void EnableInstallLogging(InstallLoggingMode mode, string file)
        {
            MsiHelper.EnableMsiLogging(mode, file);
        }


        /// <summary>
        /// Gets or sets the MSI product to install.
        /// </summary>
        public MsiInfo Product { get; set; }


        /// <summary>
        /// Gets or sets the patches to apply.
        /// </summary>
        public List<MsiPatchMetaInfo> Patches
        {
            get
            {
                return mPatches;
            }
            set
            {
                // Null is rejected, so Patches.Count can always be read without a null check.
                Util.ParamValidator.CheckIsNotNull(value, "value");
                mPatches = value;
            }
        }


        /// <summary>
        /// Gets or sets the command line used to perform the installation.
        /// </summary>
        public string InstallCommandLine { get; set; }


        /// <summary>
        /// Installs either the configured product (with its patches) or the configured patches.
        /// </summary>
        /// <param name="ownerWindowHandle">Handle of the window owning the installation.</param>
        /// <param name="userCanceled">Set to true when the installation was canceled.</param>
        /// <returns>True if a computer restart is required to complete the installation.</returns>
        public bool Install(IntPtr ownerWindowHandle, out bool userCanceled)
        {
            // Exactly one of Product and Patches must be supplied. Patches that go with a product
            // belong in Product.Patches instead.
            if (this.Product == null && this.Patches.Count == 0)
            {
                mLog.Error("Either product or patches needs to be set");
                throw new Portable.Exceptions.InternalException("An internal error occurred (53). Aborting installation.");
            }

            if (this.Product != null && this.Patches.Count > 0)
            {
                mLog.Error("Either product or patches needs to be set, but not both");
                throw new Portable.Exceptions.InternalException("An internal error occurred (54). Aborting installation.");
            }

            // A null InstallCommandLine is allowed. In the product branch, string concatenation
            // treats it as empty. In the patch-only branch, the private Install replaces null with
            // REINSTALL=ALL.
            string commandLine = this.InstallCommandLine;
            string packagePath = string.Empty;
            string patchFiles = string.Empty;

            if (this.Product != null)
            {
                packagePath = System.IO.Path.Combine(mContentDirectory, this.Product.FileName);
                MsiHelper.ValidateInstaller(this.Product, packagePath);
                MsiHelper.ValidatePatches(this.Product.Patches, mContentDirectory);
                patchFiles = MsiHelper.GetPatchFilesAsFormattedText(this.Product.Patches, mContentDirectory);

                // A non-empty version means the product is already installed, so the reinstall
                // arguments are used instead of the first-install arguments.
                if (MsiHelper.GetProductVersion(this.Product.ProductCode) != string.Empty)
                {
                    commandLine = commandLine + " " + this.Product.ReinstallCommandLineArgs;
                }
                else
                {
                    commandLine = commandLine + " " + this.Product.InstallCommandLineArgs;
                }

                if (patchFiles.Length > 0)
                {
                    // The patch files are passed as the PATCH property, so they are applied during
                    // the same product install rather than in a separate call.
                    commandLine = " PATCH=\"" + patchFiles + "\" " + commandLine;
                }
            }
            else
            {
                // packagePath stays empty here, and that is what sends the private Install down
                // the patch-only path.
                MsiHelper.ValidatePatches(this.Patches, mContentDirectory);
                patchFiles = MsiHelper.GetPatchFilesAsFormattedText(this.Patches, mContentDirectory);
            }

            bool computerRestartRequired;
            // commandLine is passed by reference and comes back with any REINSTALL or REBOOT
            // values the private overload added.
            this.Install(packagePath, patchFiles, ref commandLine, ownerWindowHandle, out computerRestartRequired, out userCanceled);
            return computerRestartRequired;
        }


        /// <summary>
        /// Installs the specified MSI and patch files.
        /// </summary>
        /// <param name="packagePath">Path to the MSI product file.</param>
        /// <param name="patches">Paths to patch files (MSPs).</param>
        /// <param name="commandLineArgs">Command line arguments for the install process.</param>   
        /// <exception cref="Win32Exception">Unable to install MSI and patch files.</exception>
        private void Install(string packagePath, string patches, ref string commandLineArgs, IntPtr ownerWindowHandle, out bool computerRestartRequired, out bool userCanceled)
        {
            userCanceled = false;
            computerRestartRequired = false;
            // With nothing to install, both out values stay false and no service wait or installer
            // call happens.
            if (packagePath.Length == 0 && patches.Length == 0)
            {
                mLog.Warning("There's nothing to install");
                return;
            }

            if (commandLineArgs == null)
            {
                mLog.Debug("Setting properties to REINSTALL=ALL since the value is null");
                commandLineArgs = " REINSTALL=ALL";
            }

            // Technically, this should not be necessary as we call EnableMsiLogging already for when
            // MSI's are installed using the VB code.  However, it's possible that someone could call
            // it directly (especially when doing automated testing).
            string lowerCommandLine = commandLineArgs.ToLower();
            // The test is case-insensitive. An existing REBOOT property in any casing is left as
            // the caller wrote it.
            if (!lowerCommandLine.Contains("reboot="))
            {
                // Suppress the reboot so that the last thing that we do in the MSI install is the
                // reboot.  When we are done with the MSI install, MsiMessageProcessor will
                // automatically reboot the machine.
                commandLineArgs += " REBOOT=ReallySuppress ";
            }

            // check if windows installer service is out of service
            this.WaitForWindowsInstallerService(out userCanceled);
            // A cancel during the service wait returns before a message processor exists, so no
            // installer call is made.
            if (userCanceled)
            {
                return;
            }

            using (MsiMessageProcessor messageProcessor = new MsiMessageProcessor(ownerWindowHandle))
            {
                // Stored before the cancel and pause checks, so a CancelAsync or PauseAsync
                // arriving from another thread after this point also reaches the processor. One
                // arriving earlier only set the events, and the next two checks pick it up.
                this.mMessageProcessor = messageProcessor;

                if (this.mCancelInstall.WaitOne(0, true))
                {
                    mLog.Debug("Canceling install");
                    userCanceled = true;
                    return;
                }

                // A pause requested before the install began is applied to the new processor here.
                if (this.mPauseInstall.WaitOne(0, true))
                {
                    mMessageProcessor.PauseAsync();
                }

                // Handlers are attached before the installer call so that progress and
                // files-in-use notices raised during it are forwarded.
                mMessageProcessor.ProgressChanged += new EventHandler<MsiProgressChangedEventArgs>(this.MessageProcessor_ProgressChanged);
                mMessageProcessor.FilesInUseDetected += new EventHandler<FilesInUseDetectedEventArgs>(this.MessageProcessor_FilesInUseDetected);

                uint errorReturn;
                // An empty packagePath selects the patch-only call.
                if (packagePath != null && packagePath.Length > 0)
                {
                    mLog.Info("Installing product: " + packagePath);
                    mLog.Debug("properties = " + commandLineArgs);
                    errorReturn = MsiNativeMethods.MsiInstallProduct(packagePath, commandLineArgs);
                }
                else
                {
                    mLog.Info("Installing patches: " + patches);
                    mLog.Debug("properties = " + commandLineArgs);
                    // A null product code lets Windows Installer apply the patches to every
                    // installed product they target.
                    errorReturn = MsiNativeMethods.MsiApplyMultiplePatches(patches, null, commandLineArgs);
                }

                // Plain success can still need a restart when the simulated in-use process has not
                // exited.
                if (errorReturn == MsiNativeMethods.ERROR_SUCCESS)
                {
                    mMessageProcessor.PublishFinalUpdate();
                    mLog.Info("***** Successfully installed. *****");

                    // Now check if there is a reboot required here:
                    if (mMessageProcessor.SimulatedProcessInUse != null && (!mMessageProcessor.SimulatedProcessInUse.HasExited))
                    {
                        // REBOOT REQUIRED
                        mLog.Warning(string.Format(@"Process: '{0}' with ID: '{1}' with main window title: '{2}' did not exit. REBOOT REQUIRED",
                            this.mMessageProcessor.SimulatedProcessInUse.ProcessName,
                            this.mMessageProcessor.SimulatedProcessInUse.Id,
                            this.mMessageProcessor.SimulatedProcessInUse.MainWindowTitle));
                        computerRestartRequired = true;
                    }

                }
                else if (errorReturn == MsiNativeMethods.ERROR_SUCCESS_REBOOT_INITIATED)
                {
                    // REBOOT INITIATED
                    mLog.Info("***** Successfully installed.  REBOOT INITIATED *****");
                    computerRestartRequired = true;
                }
                else if (errorReturn == MsiNativeMethods.ERROR_SUCCESS_REBOOT_REQUIRED)
                {
                    // REBOOT REQUIRED
                    mLog.Info("***** Successfully installed.  REBOOT REQUIRED *****");
                    computerRestartRequired = true;
                }
                else if (errorReturn == MsiNativeMethods.ERROR_INSTALL_USEREXIT)
                {
                    mLog.Info("***** User Canceled *****");
                    // A user exit is not an error. It is reported through userCanceled and nothing
                    // is thrown.
                    userCanceled = true;
                }
                else
                {
                    MsiException exception = new MsiException(errorReturn, "Failed to install update.");
                    mLog.Error("MsiError code returned:" + errorReturn, exception);
                    // When the processor captured its own exception, that one is thrown instead of
                    // the generic MsiException. The MsiException is still logged with the return
                    // code.
                    if (mMessageProcessor.LastInstallerException != null)
                    {
                        mLog.Error(mMessageProcessor.LastInstallerException);
                        throw mMessageProcessor.LastInstallerException;
                    }
                    else
                    {
                        throw exception;
                    }
                }
            }
        }


        /// <summary>
        /// If the computer is running an older OS or the msiserver service is stopped due to updated needed 
        /// then we need to wait for Windows Installer service becomes available or timeout and/or cancel waiting.
        /// </summary>
        private void WaitForWindowsInstallerService(out bool userCanceled)
        {
            // Returns normally in every case except a cancel. A timeout, or a failure to query the
            // service, lets the install go ahead with userCanceled false.
            userCanceled = false;
            // check if windows installer service is out of service.
            // reference: http://blogs.technet.com/b/heyscriptingguy/archive/2011/02/18/how-can-i-see-if-the-windows-installer-service-is-running-on-my-computer.aspx
            try
            {
                DateTime lastLogDate = DateTime.Now;
                using (System.ServiceProcess.ServiceController windowsInstallerService = new System.ServiceProcess.ServiceController("msiserver"))
                {
                    int totalTime = 0;
                    do
                    {
                        // ServiceController caches Status and CanStop from its last query, so
                        // Refresh is needed on every pass to see a change.
                        windowsInstallerService.Refresh();
                        // The service counts as available when it is stopped, stopping, or able to
                        // accept a stop request. Any other state keeps the loop waiting.
                        if (windowsInstallerService.Status == System.ServiceProcess.ServiceControllerStatus.Stopped ||
                            windowsInstallerService.Status == System.ServiceProcess.ServiceControllerStatus.StopPending ||
                            windowsInstallerService.CanStop)
                        {
                            mLog.Debug("The Windows Installer service is available");
                            break;
                        }
                        else
                        {
                            // Limits the waiting message to one log line per 5 seconds, although
                            // the loop polls every 500 ms.
                            if ((DateTime.Now - lastLogDate).TotalSeconds >= 5)
                            {
                                mLog.Debug("Waiting for the Windows Installer service");
                                lastLogDate = DateTime.Now;
                            }

                            // Re-fire the progress event to indicate we're waiting for the Windows Installer service.
                            // This helps Radia to not timeout and be stuck while waiting for the Windows Installer service.
                            this.FireWaitingForInstallerProgress(true);

                            // The 500 ms wait serves as both the poll interval and the cancel
                            // check, so a cancel is noticed within half a second.
                            if (this.mCancelInstall.WaitOne(500, true))
                            {
                                mLog.Debug("Canceling waiting for the Windows Installer service");
                                userCanceled = true;
                                return;
                            }

                            // totalTime counts only the 500 ms waits, not the time spent in
                            // Refresh or in progress handlers, so the real wait can run past 30
                            // minutes.
                            totalTime = totalTime + 500;
                            if (totalTime > this.WAITFORWINDOWSSERVICE_TIMEOUT)
                            {
                                // in the event that the Windows Installer service is out of service
                                // then proceed with the installer.  It is possible if the service
                                // is only paused then it will still stall the installer.
                                mLog.Warning("Aborting waiting for the Windows Installer service");
                                userCanceled = false;
                                return;
                            }
                        }
                    } while (totalTime <= this.WAITFORWINDOWSSERVICE_TIMEOUT);
                }
            }
            catch (Exception ex)
            {
                // catchall just incase an error occurs when trying to see if 
                // the service is out of service and continue onwards instead
                // of blocking the installer with the service check
                mLog.Error("An error occurred while waiting for the Windows Installer service.", ex);
            }
            finally
            {
                // Always sends a final event with the waiting flag cleared: on availability,
                // cancel, timeout or error. Listeners are therefore not left showing the waiting
                // state.
                this.FireWaitingForInstallerProgress(false);
            }
        }

        private void FireWaitingForInstallerProgress(bool waitingForInstallerService)
        {
            // Copied to a local so that a handler removed on another thread between the null check
            // and the call cannot cause a NullReferenceException.
            EventHandler<InstallProgressChangedEventArgs> handler = this.ProgressChanged;
            if (handler != null)
            {
                // Only WaitingForInstallerService differs between the waiting call and the final
                // call.
                MsiProgressChangedEventArgs e = MsiProgressChangedEventArgs.GetStaticProgressChangedEventArgs("Waiting for the Windows Installer service...", InstallProgressChangedEventArgs.ProgressDirection.Forward, 0, null, true);
                e.WaitingForInstallerService = waitingForInstallerService;

                handler(this, e);
            }
        }


        /// <summary>
        /// Occurs when progress is made during the installation.
        /// </summary>
        public event EventHandler<InstallProgressChangedEventArgs> ProgressChanged;


        public event EventHandler<FilesInUseDetectedEventArgs> FilesInUseDetected;


        /// <summary>
        /// Cancels the installation process.
        /// </summary>
        public void CancelAsync()
        {
            // The event is set first so that a cancel arriving before the processor exists is
            // still seen by the service wait and by Install.
            mCancelInstall.Set();
            if (mMessageProcessor != null)
            {
                mMessageProcessor.CancelAsync();
            }
        }


        /// <summary>
        /// Pauses the installation process.
        /// </summary>
        public void PauseAsync()
        {
            // The pause flag is recorded first so Install can apply it to a processor created
            // later.
            mPauseInstall.Set();
            if (mMessageProcessor != null)
            {
                mMessageProcessor.PauseAsync();
            }
        }


        /// <summary>
        /// Resumes the install process that is paused.
        /// </summary>
        public void ResumeAsync()
        {
            // Clearing the flag first keeps a processor created afterwards from starting paused.
            mPauseInstall.Reset();
            if (mMessageProcessor != null)
            {
                mMessageProcessor.ResumeAsync();
            }
        }


        private void MessageProcessor_ProgressChanged(object sender, MsiProgressChangedEventArgs e)
        {
            // Re-raised with this provider as the sender. With no subscribers, the processor's
            // event is dropped.
            if (ProgressChanged != null)
            {
                ProgressChanged(this, e);
            }
        }


        private void MessageProcessor_FilesInUseDetected(object sender, FilesInUseDetectedEventArgs e)
        {
            if (FilesInUseDetected != null)
            {
                FilesInUseDetected(this, e);
            }
        }

        /// <summary>
        /// Handles the uninstall request by uninstalling the patch specified by patchParam from the product.
        /// </summary>
        /// <param name="packagePath">Path to the MSI product file.</param>
        /// <param name="commandLineArgs">Command line arguments for the uninstall process.</param>
        internal void Uninstall(string packagePath, MsiPatchMetaInfo patch, IntPtr ownerWindowHandle, string commandLineArgs)
        {
            // This processor is not stored in mMessageProcessor, so CancelAsync, PauseAsync and
            // ResumeAsync do not reach an uninstall.
            using (MsiMessageProcessor messageProcessor = new MsiMessageProcessor(ownerWindowHandle))
            {
                messageProcessor.ProgressChanged += new EventHandler<MsiProgressChangedEventArgs>(this.MessageProcessor_ProgressChanged);
                messageProcessor.FilesInUseDetected += new EventHandler<FilesInUseDetectedEventArgs>(this.MessageProcessor_FilesInUseDetected);

                string targetFile;
                uint errorReturn;
                // A null packagePath selects patch removal, and in that case patch must not be
                // null. targetFile is used only in the failure message.
                if (packagePath != null)
                {
                    targetFile = packagePath;
                    errorReturn = MsiNativeMethods.MsiInstallProduct(packagePath, commandLineArgs);
                }
                else
                {
                    targetFile = patch.FileName;
                    errorReturn = MsiNativeMethods.MsiRemovePatches(patch.PatchCode, patch.ProductCode, MsiNativeMethods.MsiInstallType.SingleInstance, commandLineArgs);
                }

                // Reboot results are only logged here. Unlike Install, nothing tells the caller
                // that a restart is needed, and a user exit is not reported to the caller either.
                if (errorReturn == MsiNativeMethods.ERROR_SUCCESS)
                {
                    mLog.Info("***** Successfully uninstalled. **********");
                }
                else if (errorReturn == MsiNativeMethods.ERROR_SUCCESS_REBOOT_INITIATED)
                {
                    mLog.Info("***** Successfully uninstalled.  REBOOT INITIATED **********");
                }
                else if (errorReturn == MsiNativeMethods.ERROR_SUCCESS_REBOOT_REQUIRED)
                {
                    mLog.Info("***** Successfully uninstalled.  REBOOT REQUIRED **********");
                }
                else if (errorReturn == MsiNativeMethods.ERROR_INSTALL_USEREXIT)
                {
                    mLog.Info("***** User Canceled **********");
                }
                else
                {
                    mLog.Error("MsiError code returned:" + errorReturn);
                    throw new MsiException(errorReturn, "Failed to uninstall " + targetFile);
                }
            }
        }

    }


}

namespace Intuit.Jalrato.Esd.Core.Specific.Installation.Fix1612
{

    /// <summary>
    /// Describes cached info about a patch file.
    /// </summary>
    class CachedPatchFileInfo
    {
        /// <summary>
        /// Boolean flag indicating whether we have already attempted to extract the certificate
        /// associated with the cached patch Filename.
        /// </summary>
        private bool mCertificateRetrievalAttempted = false;


        /// <summary>
        /// X509Certificate instance uses for signing the cached patch Filename.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate mCertificate;


        /// <summary>
        /// Gets or sets the filename of the patch.
        /// </summary>
        public string Filename { get; set; }


        /// <summary>
        /// Gets or sets the PatchCode of the patch.
        /// </summary>
        public Guid PatchCode { get; set; }


        /// <summary>
        /// Gets the certificate associated with the patch Filename (if any).
        /// </summary>
        public System.Security.Cryptography.X509Certificates.X509Certificate Certificate
        {
            get
            {
                // The certificate is read at most once. From then on the cached result, including
                // null, is returned.
                if (mCertificateRetrievalAttempted)
                {
                    return mCertificate;
                }
                else
                {
                    try
                    {
                        // The flag is set before the read, so a failed read is never retried.
                        // Later calls return null even when the first failure was not a
                        // CryptographicException and propagated out of the getter.
                        mCertificateRetrievalAttempted = true;
                        mCertificate = System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromCertFile(this.Filename);
                        return mCertificate;
                    }
                    catch (System.Security.Cryptography.CryptographicException)
                    {
                        // A file without a readable certificate gives null instead of an
                        // exception.
                        return null;
                    }
                }
            }
        }
    }
}

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    /// <summary>
    /// Event data describing the processes that hold files in use during an installation.
    /// </summary>
    public class FilesInUseDetectedEventArgs : EventArgs
    {
        private System.Collections.ObjectModel.Collection<System.Diagnostics.Process> mProcesses;


        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="processes">The processes holding files in use.</param>
        public FilesInUseDetectedEventArgs(System.Collections.ObjectModel.Collection<System.Diagnostics.Process> processes)
        {
            // The collection is stored as given, so handlers see the same Collection instance the
            // raiser passed, and any change they make to it.
            mProcesses = processes;
        }


        /// <summary>
        /// Gets the processes holding files in use.
        /// </summary>
        public System.Collections.ObjectModel.Collection<System.Diagnostics.Process> Processes
        {
            get
            {
                return mProcesses;
            }
        }
    }
}

namespace Intuit.Jalrato.Esd.Core.Properties
{

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and reused for every later lookup.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Intuit.Jalrato.Esd.Core.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string containing the public key certificates.
        /// </summary>
        internal static string PublicKeys
        {
            get
            {
                // With Culture left null, ResourceManager uses the current thread's
                // CurrentUICulture.
                return ResourceManager.GetString("PublicKeys", resourceCulture);
            }
        }

    }
}
