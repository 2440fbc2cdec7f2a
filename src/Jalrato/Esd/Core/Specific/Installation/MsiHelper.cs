/*
 * Wraps Windows Installer calls for MSI products and MSP patches in the per-machine context:
 * setting up installer logging, checking package files and their signatures, reading product and
 * patch properties, uninstalling, and working out which patches apply and in what order. Several
 * property reads use a two-call pattern: call with a small buffer, and on ERROR_MORE_DATA grow the
 * buffer to the reported length plus one for the terminating null, then call again. Patch
 * sequencing turns each patch's applicability XML into an unmanaged array of MsiPatchSequenceInfo
 * structures and lets Windows Installer fill in each entry's order and status. It then reads the
 * array back and maps each entry to its input by comparing XML strings. The only static state is
 * the logger and the compiled PatchGUID regex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Esd.Core.Util;
using Microsoft.Win32;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    public static class MsiHelper
    {
        /// <summary>
        /// Shared by every method in the class, so all messages are tagged with this class's type.
        /// </summary>
        private static DotNetLogger mLog = DotNetLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Finds the PatchGUID="..." attribute in a patch's XML and captures the GUID, with or
        /// without braces, in group 1. It is used only to shorten the "excluding patch" log lines
        /// so they show the GUID instead of the whole XML blob.
        /// </summary>
        private static readonly Regex patchGuidRegex = new Regex("PatchGUID=\"(\\{{0,1}[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12}\\}{0,1})");

        /// <summary>
        /// Maximum number of characters of a Windows Installer error message kept in the "excluding
        /// patch" log lines; longer messages are cut and end in "...".
        /// </summary>
        private const int IR_EXCEPTION_MESSAGE_SIZE_LIMIT = 25;

        /// <summary>
        /// Each member's name is passed verbatim as the property string to MsiGetPatchInfoEx in
        /// GetPatchProperty (through Enum.GetName). A renamed member therefore asks Windows
        /// Installer for a different property, and the call may fail.
        /// </summary>
        public enum InstallProperty
        {
            LocalPackage,
            Transforms,
            InstallDate,
            Uninstallable,
            State,
            DisplayName,
            MoreInfoURL
        }

        #region Miscellaneous

        /// <summary>
        /// Sets the process-wide Windows Installer log mode and target file, appending to the file
        /// and flushing after every line. Verbose output is always requested, and Extended adds
        /// ExtraDebug on top of it.
        /// </summary>
        public static void EnableMsiLogging(InstallLoggingMode mode, string file)
        {
            // A null path skips the size check and is passed through to MsiEnableLog unchanged.
            if (file != null)
            {
                var f = new FileInfo(file);
                // The limit is 20 * 1000 * 1000 = 20,000,000 bytes. A 25,000,000-byte log is
                // deleted, so the following Append starts a new file instead of growing the old
                // one.
                if (f.Exists && f.Length > 20*1000*1000)
                {
                    // more than 20MB, let's delete it.
                    f.Delete();
                }
            }

            var opt = MsiNativeMethods.MsiInstallLogMode.Verbose;
            if (mode == InstallLoggingMode.Extended)
            {
                opt |= MsiNativeMethods.MsiInstallLogMode.ExtraDebug;
            }
            else if (mode == InstallLoggingMode.None)
            {
                // For None the path is cleared, so MsiEnableLog is given no file name even though
                // the Verbose flags are still passed.
                file = null;
            }

            MsiNativeMethods.MsiEnableLog(
                opt,
                file,
                MsiNativeMethods.MsiInstallLogAttributes.Append | MsiNativeMethods.MsiInstallLogAttributes.FlushEachLine);
        }

        /// <summary>
        /// Throws MissingFileException if the package is absent and InvalidSignatureException if
        /// the signature does not match. It returns normally only when both checks pass.
        /// </summary>
        internal static void ValidateInstaller(
            MsiInfo productInfo,
            string packagePath)
        {
            // The existence check comes first, so a missing file is reported as missing and is
            // never handed to the signature verifier.
            ValidateFilePath(packagePath);

            // The verifier is chosen from the algorithm name and key id that come with the product
            // description. Verification uses the detached signature value from the same Signature
            // object.
            var verifier = AsymmetricSignatureVerifierFactory.CreateAsymmetricSignatureVerifier(
                SignatureAlgorithmEnum.Parse(productInfo.Signature.Algorithm, true),
                productInfo.Signature.KeyId);
            var signatureVerified = verifier.VerifyFileSignature(packagePath, productInfo.Signature.Value);
            if (!signatureVerified)
            {
                throw new InvalidSignatureException(packagePath);
            }
        }

        /// <summary>
        /// Separated by a semi-colon.
        /// </summary>
        internal static string GetPatchFilesAsFormattedText(List<MsiPatchMetaInfo> patches, string contentDirectory)
        {
            // Builds the full path of each patch under contentDirectory and joins them in list
            // order. For example, patches a.msp and b.msp in C:\c give "C:\c\a.msp;C:\c\b.msp". An
            // empty list gives an empty string, and a single patch gives one path with no
            // separator.
            var result = string.Empty;
            for (var i = 0; i < patches.Count; i++)
            {
                result += Path.Combine(contentDirectory, patches[i].FileName);
                // The separator goes between entries only, so the result never ends with a
                // semicolon.
                if (i != patches.Count - 1)
                {
                    // We aren't on the last iteration, so add a semi-colon.
                    result += ";";
                }
            }
            return result;
        }

        #endregion Miscellaneous

        #region Uninstall Methods

        /// <summary>
        /// Uninstalls through MsiInstallProvider, using the package file that productInfo names
        /// inside contentDirectory. The null check runs before the path is built, so a null
        /// productInfo fails in ParamValidator rather than with a null reference.
        /// </summary>
        public static void UninstallProduct(MsiInfo productInfo, string contentDirectory, IntPtr ownerWindowHandle)
        {
            ParamValidator.CheckIsNotNull(productInfo, "product");

            var msiFile = Path.Combine(contentDirectory, productInfo.FileName);
            // REBOOT=ReallySuppress keeps the uninstall from restarting the machine, and
            // REMOVE=ALL removes every feature of the product.
            const string CmdLineParms = " REBOOT=ReallySuppress  REMOVE=ALL ";

            mLog.Info("Uninstalling " + msiFile);
            var installProvider = new MsiInstallProvider(contentDirectory);
            // No patch is passed, so the provider works on the whole product identified by
            // msiFile.
            installProvider.Uninstall(msiFile, null, ownerWindowHandle, commandLineArgs: CmdLineParms);
        }

        /// <summary>
        /// Runs msiexec directly with no UI. For product code {X} the arguments become "/uninstall
        /// {X} /quiet MSIFASTINSTALL=7". Any failure, including a non-zero exit code, comes out as
        /// an Exception naming the product code, with the original error as its inner exception.
        /// </summary>
        public static void UninstallProductViaCommandLine(string productCode)
        {
            try
            {
                var info = new ProcessStartInfo();
                info.FileName = "msiexec.exe";                                
                info.Arguments = "/uninstall " + productCode;
                info.Arguments += " /quiet";
                info.Arguments += " MSIFASTINSTALL=7";
                info.CreateNoWindow = true;
                info.UseShellExecute = false;
                info.ErrorDialog = false;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                // Standard output is redirected so it can be included in the MsiException message
                // if the exit code is non-zero.
                info.RedirectStandardOutput = true;

                var p = Process.Start(info);
                var output = new StringBuilder();
                if (p != null)
                {
                    string outputLine;
                    // The output is read to the end before WaitForExit. If the child filled the
                    // redirected pipe while nobody was reading it, it could block, and the wait
                    // would never return.
                    while ((outputLine = p.StandardOutput.ReadLine()) != null)
                    {
                        output.AppendLine(outputLine);
                    }
                }
                p.WaitForExit();

                if (p.ExitCode != 0)
                {
                    // The exit code is reinterpreted as uint, so large codes keep their unsigned
                    // value instead of turning negative.
                    throw new MsiException((uint)p.ExitCode, output.ToString()); // (int)p.ExitCode gave us negative values for the error codes we're getting back; so use an explicit cast from int to uint instead.
                }
            }
            catch (Exception exc)
            {
                // This catch also wraps the MsiException thrown just above, so callers see a plain
                // Exception whose InnerException holds the installer code and output.
                throw new Exception("Failed to uninstall product with Product Code: '" + productCode + "'", exc);
            }
        }

        /// <summary>
        /// Removes one patch by its patch code. No package file or content directory is needed, so
        /// the provider gets an empty directory and a null MSI path.
        /// </summary>
        public static void UninstallPatch(MsiPatchMetaInfo patch, IntPtr ownerWindowHandle)
        {
            ParamValidator.CheckIsNotNull(patch, "patch");
            const string CmdLineParms = " REBOOT=ReallySuppress ";

            mLog.Info("Uninstalling " + patch.PatchCode);
            var installProvider = new MsiInstallProvider("");
            installProvider.Uninstall(null, patch, ownerWindowHandle, commandLineArgs: CmdLineParms);
        }

        #endregion Uninstall Methods

        #region Verify Package

        /// <summary>
        /// Runs the same MsiVerifyPackage check as VerifyPackage. On failure it hands back the
        /// MsiException through ex instead of throwing it. ex is null exactly when the method
        /// returns true.
        /// </summary>
        public static bool TryVerifyPackage(string packagePath, out Exception ex)
        {
            var ret = MsiNativeMethods.MsiVerifyPackage(packagePath);
            if (ret == MsiNativeMethods.ERROR_SUCCESS)
            {
                mLog.Debug(packagePath + " verified");
                ex = null;
                return true;
            }

            ex = new MsiException(ret, "Verification failed for " + packagePath);
            return false;
        }

        /// <summary>
        /// Throwing counterpart of TryVerifyPackage. It returns quietly on ERROR_SUCCESS and
        /// otherwise throws an MsiException carrying the installer's return code.
        /// </summary>
        public static void VerifyPackage(string packagePath)
        {
            var ret = MsiNativeMethods.MsiVerifyPackage(packagePath);
            if (ret == MsiNativeMethods.ERROR_SUCCESS)
            {
                mLog.Debug(packagePath + " verified");
                return;
            }
            throw new MsiException(ret, "Verification failed for " + packagePath);
        }

        #endregion Verify Package

        #region Get Product/Patch Info

        /// <param name="packagePath">.msi</param>
        /// <param name="productCode">The GUID of the product.</param>
        public static void GetProductInfo(
            string packagePath,
            out string productCode,
            out string productVersion)
        {
            // A null or empty path is rejected before any installer call is made.
            ParamValidator.CheckIsNotNullOrEmptyString(packagePath, "packagePath");

            // The message-processor scope covers verification, opening the package and both
            // property reads. It is disposed after the handle has been closed in the inner
            // finally.
            using (new MsiMessageProcessor(IntPtr.Zero))
            {
                // The package is verified first, so an unreadable file fails here with a
                // verification error rather than at MsiOpenPackageEx.
                VerifyPackage(packagePath);

                // The handle starts at 0 so the finally block can tell whether MsiOpenPackageEx
                // ever produced a handle that needs closing.
                uint handle = 0;
                try
                {
                    // Get a handle to the installation package. Load the repackaged MSI with 
                    // MSIOPENPACKAGEFLAGS_IGNOREMACHINESTATE for those components that are already 
                    // installed by primary or other installation packages. This is required for 
                    // transforming the repackaged MSI for side-by-side installability
                    var ret = MsiNativeMethods.MsiOpenPackageEx(
                        packagePath,
                        MsiNativeMethods.MsiOpenPackageExOptions.IgnoreMachineState,
                        out handle);
                    if (ret != MsiNativeMethods.ERROR_SUCCESS)
                    {
                        throw new MsiException(ret, "Failed to open package.");
                    }

                    // Both out values are assigned only on success. If either read throws, the
                    // exception leaves the method and the handle is still closed.
                    productCode = GetProductProperty(handle, "ProductCode");
                    productVersion = GetProductProperty(handle, "ProductVersion");
                }
                finally
                {
                    // 0 means no handle was opened, for example when MsiOpenPackageEx failed.
                    // Closing is skipped in that case.
                    if (handle != 0)
                    {
                        MsiNativeMethods.MsiCloseHandle(handle);
                    }
                }
            }
        }

        /// <param name="property">Property containing installer version.</param>
        static string GetProductProperty(uint handle, string property)
        {
            var value = new StringBuilder(0);
            var valueLength = (uint)value.Capacity;
            var ret = MsiNativeMethods.MsiGetProductProperty(handle, property, value, ref valueLength);
            if (ret == MsiNativeMethods.ERROR_MORE_DATA)
            {
                // Windows Installer reports the length without the terminating null, so one
                // character is added before the retry.
                valueLength++; // for trailing null
                value.EnsureCapacity((int)valueLength);

                ret = MsiNativeMethods.MsiGetProductProperty(handle, property, value, ref valueLength);
            }

            if (ret != MsiNativeMethods.ERROR_SUCCESS)
            {
                throw new MsiException(ret, "Failed to retrieve " + property + ": '" + value + "'.");
            }

            return value.ToString();
        }

        /// <summary>
        /// Answers whether a patch is known to Windows Installer for its product in the per-machine
        /// context. Only the return code is used; the property value itself is never read. An
        /// unknown product or an unknown patch both mean false, and any other error throws
        /// MsiException.
        /// </summary>
        public static bool IsPatchInstalled(MsiPatchMetaInfo patch)
        {
            string userSid = null; // not needed because installation context = MSIINSTALLCONTEXT_MACHINE.
            var context = MsiNativeMethods.MsiInstallContext.Machine;

            var property = "State"; // can alternatively be "Installed"

            mLog.Info("Getting info on " + patch.Xml);
            mLog.Debug("patchCode = " + patch.PatchCode);
            mLog.Debug("productCode = " + patch.ProductCode);
            mLog.Debug("userId = " + userSid);
            mLog.Debug("context = " + context);
            mLog.Debug("property = " + property);
            var outValueLength = -1;
            var ret = MsiNativeMethods.MsiGetPatchInfoEx(patch.PatchCode, patch.ProductCode, userSid, context, property, null, ref outValueLength);

            if (ret == MsiNativeMethods.ERROR_SUCCESS)
            {
                mLog.Debug("Patch installed: " + outValueLength); // If 'MSIINSTALLCONTEXT_MACHINE' then 'Assigned == True'
                return true;
            }
            else if (ret == MsiNativeMethods.ERROR_UNKNOWN_PRODUCT)
            {
                mLog.Debug("The product associated with this patch is not installed.");
                return false;
            }
            else if (ret == MsiNativeMethods.ERROR_UNKNOWN_PATCH)
            {
                mLog.Debug("This patch is not yet installed.");
                return false;
            }
            else
            {
                throw new MsiException(ret, "Failed to get patch status.");
            }
        }

        /// <summary>
        /// This code can be found in: http://msdn.microsoft.com/en-us/library/aa367106(v=vs.85).aspx
        /// This method is more robust than using the COM API since it allows us to specify what handle we are
        /// sending these messages too.
        /// </summary>
        /// <param name="patchFileName">msp file name.</param>
        public static string ExtractPatchXmlData(string patchFileName)
        {
            // Rejects a null, empty or missing path before any installer call is made.
            ValidateFilePath(patchFileName);

            mLog.Info("Extracting XML from " + patchFileName);

            uint outLength = 0;
            // With a null buffer the call only reports the XML length in outLength.
            var result = MsiNativeMethods.MsiExtractPatchXMLData(patchFileName, MsiNativeMethods.DW_RESERVED, null, ref outLength);
            if (result != MsiNativeMethods.ERROR_SUCCESS)
            {
                var err = new Win32Exception((int)result);
                var errMsg = "MsiExtractPatchXMLData failed to determine length of the patch applicability XML for file: '" + patchFileName + "'. Error code: '" + result + "'. Please make sure Windows Installer 4.5 is installed. " + err.Message;
                throw new MsiException(result, errMsg);
            }
            else
            {
                outLength += 1; // Add 1 for the trailing null char.
                var sbOut = new StringBuilder((int)outLength);
                result = MsiNativeMethods.MsiExtractPatchXMLData(patchFileName, MsiNativeMethods.DW_RESERVED, sbOut, ref outLength);
                if (result != MsiNativeMethods.ERROR_SUCCESS)
                {
                    throw new MsiException(result, "Failed to extract xml from " + patchFileName + ".");
                }

                var patchApplicabilityXml = sbOut.ToString();
                mLog.Info("Successfully pulled out xml - " + patchApplicabilityXml);

                var pathFileName = Path.GetFileName(patchFileName);
                var length = new FileInfo(patchFileName).Length;
                // The XML is wrapped in an MsiPatchMetaInfo together with the file's bare name and
                // its size in bytes. The method returns that object's Xml property rather than the
                // raw extracted string.
                var patch = new MsiPatchMetaInfo(patchApplicabilityXml, pathFileName, length);
                return patch.Xml;
            }
        }

        #endregion Get Product/Patch Info

        #region Patch Sequence

        /// <summary>
        /// Groups the patches by product code, keeps one patch per distinct XML blob within each
        /// product, and asks Windows Installer for an order for each installed product. The results
        /// are concatenated in the order the dictionary enumerates its product codes. Patches for
        /// products that are not installed are dropped and only logged. If no products are
        /// installed, the list is empty.
        /// </summary>
        public static List<MsiPatchMetaInfo> DeterminePatchSequence(List<MsiPatchMetaInfo> msiPatchMetaInfos)
        {
            var productCodeToPatchMetaInfos = new Dictionary<string, Dictionary<string, MsiPatchMetaInfo>>();
            foreach (var patch in msiPatchMetaInfos)
            {
                if (!productCodeToPatchMetaInfos.ContainsKey(patch.ProductCode))
                {
                    productCodeToPatchMetaInfos[patch.ProductCode] = new Dictionary<string, MsiPatchMetaInfo>();
                }
                var uniquePatches = productCodeToPatchMetaInfos[patch.ProductCode];
                // Patches are de-duplicated by exact XML text, and the first one seen wins. Two
                // files with identical applicability XML would otherwise both be sent to the
                // installer, and FindMsiPatchMetaInfo could only ever match the first of them.
                if (!uniquePatches.ContainsKey(patch.Xml))
                {
                    uniquePatches.Add(patch.Xml, patch);
                }
            }

            {
                var allPatchesInSequence = new List<MsiPatchMetaInfo>();
                foreach (var productCode in productCodeToPatchMetaInfos.Keys)
                {
                    // Sequencing is asked for only for installed products. IsProductInstalled
                    // returns false instead of throwing on lookup errors, so such products are
                    // skipped as well.
                    if (IsProductInstalled(productCode))
                    {
                        var uniquePatches = productCodeToPatchMetaInfos[productCode];
                        List<MsiPatchMetaInfo> patchesForProduct = DeterminePatchesForProduct(productCode, uniquePatches.Values);
                        allPatchesInSequence.AddRange(patchesForProduct);
                    }
                    else
                    {
                        mLog.Info(productCode + " not installed. Patches definitely don't apply.");
                    }
                }
                return allPatchesInSequence;
            }
        }

        /// <summary>
        /// Asks Windows Installer which patches apply to the given MSI package file rather than to
        /// an installed product. The applicable ones are returned in ascending dwOrder. On any
        /// installer error it logs every patch as valid or invalid, then throws
        /// DeterminePatchSequenceException carrying the installer code.
        /// </summary>
        public static List<MsiPatchMetaInfo> DetermineApplicablePatches(string msiFileName, List<MsiPatchMetaInfo> msiPatchMetaInfos)
        {
            var ptrPatchInfoArray = IntPtr.Zero;
            try
            {
                // The unmanaged array is built before the file check. A missing MSI still reaches
                // the finally block, which frees the array.
                CreatePatchSequenceInfoArray(ref ptrPatchInfoArray, msiPatchMetaInfos);

                if (!File.Exists(msiFileName))
                {
                    throw new FileNotFoundException("File not found", msiFileName);
                }

                // The count passed must equal the number of structures written by
                // CreatePatchSequenceInfoArray, because Windows Installer reads and updates that
                // many entries in place.
                var ret = MsiNativeMethods.MsiDetermineApplicablePatches(msiFileName, (uint)msiPatchMetaInfos.Count, ptrPatchInfoArray);
                if (ret == MsiNativeMethods.ERROR_SUCCESS)
                {
                    var applicablePatchInfos = ExtractApplicablePatchSequenceInfos(ref ptrPatchInfoArray, msiPatchMetaInfos.Count);

                    var selfPatches = new List<MsiPatchMetaInfo>();
                    // SortedList.Values enumerates by key, so the result follows the installer's
                    // dwOrder from lowest to highest.
                    foreach (var msiPatch in applicablePatchInfos.Values)
                    {
                        var metainfo = FindMsiPatchMetaInfo(msiPatchMetaInfos, msiPatch);
                        selfPatches.Add(metainfo);
                    }
                    return selfPatches;
                }
                else
                {
                    // On failure every entry is read back without filtering, so the log shows the
                    // status the installer set for each patch.
                    var allPatches = ExtractAllPatchSequenceInfos(ref ptrPatchInfoArray, msiPatchMetaInfos.Count);

                    var sb = new StringBuilder();
                    sb.AppendLine("Failed to determine patch sequence. Microsoft Installer error: " + ret + ", " + MsiException.ExtractStandardErrorMessage(ret));
                    foreach (var patchInfo in allPatches)
                    {
                        var metainfo = FindMsiPatchMetaInfo(msiPatchMetaInfos, patchInfo);

                        if (patchInfo.uStatus == MsiNativeMethods.ERROR_SUCCESS)
                        {
                            sb.AppendLine(metainfo.FileName + " is valid.");
                        }
                        else
                        {
                            sb.AppendLine(metainfo.FileName + " is invalid. " + string.Format("szPatchData='{0}', uStatus={1} ({2}), dwOrder={3}", patchInfo.szPatchData, patchInfo.uStatus, MsiException.ExtractStandardErrorMessage(patchInfo.uStatus), patchInfo.dwOrder));
                        }
                    }
                    mLog.Error(sb.ToString());
                    throw new DeterminePatchSequenceException(ret, "Failed to determine patch sequence.");
                }
            }
            finally
            {
                // The pointer stays IntPtr.Zero if the array was never allocated. Otherwise the
                // block allocated with AllocCoTaskMem is released here, whether the method
                // returned or threw.
                if (ptrPatchInfoArray != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ptrPatchInfoArray);
                }
            }
        }

        /// <summary>
        /// Maps a sequencing result back to its input by exact, case-sensitive comparison of the
        /// XML string. It returns the first match, or null when no input has that XML.
        /// </summary>
        static MsiPatchMetaInfo FindMsiPatchMetaInfo(ICollection<MsiPatchMetaInfo> msiPatchMetaInfos, MsiPatchSequenceInfo msiPatchSequenceInfo)
        {
            foreach (var msiPatchMetaInfo in msiPatchMetaInfos)
            {
                if (msiPatchMetaInfo.Xml == msiPatchSequenceInfo.szPatchData)
                {
                    return msiPatchMetaInfo;
                }
            }
            return null;
        }

        /// <returns>The patches for the product identified by 'productCode'.
        /// The list will have the patches being return in increasing sequence numbers, that is
        /// the patch in the item with index 0 should be applied first then the patch with index 1 and so on.</returns>
        private static List<MsiPatchMetaInfo> DeterminePatchesForProduct(string productCode, ICollection<MsiPatchMetaInfo> msiPatchMetaInfos)
        {
            var ptrPatchInfoArray = IntPtr.Zero;
            try
            {
                CreatePatchSequenceInfoArray(ref ptrPatchInfoArray, msiPatchMetaInfos);

                // A null user SID is passed because the machine context is used, and the count
                // must match the number of structures in the unmanaged array.
                var ret = MsiNativeMethods.MsiDeterminePatchSequence(productCode, null, MsiNativeMethods.MsiInstallContext.Machine, msiPatchMetaInfos.Count, ptrPatchInfoArray);
                if (ret == MsiNativeMethods.ERROR_SUCCESS)
                {
                    var applicablePatchInfos = ExtractApplicablePatchSequenceInfos(ref ptrPatchInfoArray, msiPatchMetaInfos.Count);

                    var applicablePatches = new List<MsiPatchMetaInfo>();
                    foreach (var msiPatch in applicablePatchInfos.Values)
                    {
                        var metainfo = FindMsiPatchMetaInfo(msiPatchMetaInfos, msiPatch);
                        // This filtering runs after sequencing, so patches that are already
                        // applied still take part in ordering but do not appear in the returned
                        // list.
                        if (!IsPatchInstalled(metainfo)) // filter out patches that are already installed.
                        {
                            applicablePatches.Add(metainfo);
                        }
                    }
                    return applicablePatches;
                }
                else
                {
                    var allPatches = ExtractAllPatchSequenceInfos(ref ptrPatchInfoArray, msiPatchMetaInfos.Count);

                    var sb = new StringBuilder();
                    sb.AppendLine("Failed to determine patch sequence. Microsoft Installer error: " + ret + ", " + MsiException.ExtractStandardErrorMessage(ret));
                    foreach (var patchInfo in allPatches)
                    {
                        var metainfo = FindMsiPatchMetaInfo(msiPatchMetaInfos, patchInfo);

                        if (patchInfo.uStatus == MsiNativeMethods.ERROR_SUCCESS)
                        {
                            sb.AppendLine(metainfo.FileName + " is valid.");
                        }
                        else
                        {
                            sb.AppendLine(metainfo.FileName + " is invalid. " + string.Format("szPatchData='{0}', uStatus={1} ({2}), dwOrder={3}", patchInfo.szPatchData, patchInfo.uStatus, MsiException.ExtractStandardErrorMessage(patchInfo.uStatus), patchInfo.dwOrder));
                        }
                    }
                    mLog.Error(sb.ToString());
                    throw new DeterminePatchSequenceException(ret, "Failed to determine patch sequence.");
                }
            }
            finally
            {
                if (ptrPatchInfoArray != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ptrPatchInfoArray);
                }
            }
        }

        /// <summary>
        /// Lays out one MsiPatchSequenceInfo per patch, in the collection's enumeration order, in a
        /// single CoTaskMem block that the caller must free with Marshal.FreeCoTaskMem. For 3
        /// patches the block is 3 times Marshal.SizeOf(MsiPatchSequenceInfo) bytes, with entry i at
        /// offset i times that size.
        /// </summary>
        private static void CreatePatchSequenceInfoArray(ref IntPtr patchSequenceInfoArrayPtr, ICollection<MsiPatchMetaInfo> msiPatchMetaInfos)
        {
            var patchSequenceInfoArray = new MsiPatchSequenceInfo[msiPatchMetaInfos.Count];

            {
                int index = 0;
                foreach (var metaInfo in msiPatchMetaInfos)
                {
                    // dwOrder -1 and uStatus 0 are the starting values. The installer call
                    // overwrites them with each patch's place in the sequence and its status.
                    patchSequenceInfoArray[index].dwOrder = -1;
                    patchSequenceInfoArray[index].uStatus = 0;
                    // Each entry carries its patch as an XML blob, so szPatchData holds the XML
                    // text and not a file path.
                    patchSequenceInfoArray[index].ePatchDataType = MSIPATCHDATATYPE.XmlBlob; 
                    patchSequenceInfoArray[index].szPatchData = metaInfo.Xml;
                    index++;
                }

                int patchSequenceInfoStruct_Size = Marshal.SizeOf(typeof(MsiPatchSequenceInfo));
                patchSequenceInfoArrayPtr = Marshal.AllocCoTaskMem(patchSequenceInfoArray.Length * patchSequenceInfoStruct_Size);

                {
                    var ptr = patchSequenceInfoArrayPtr;
                    for (var i = 0; i < patchSequenceInfoArray.Length; i++)
                    {
                        // fDeleteOld is false because the block was just allocated and holds no
                        // earlier structures that would need cleaning up.
                        Marshal.StructureToPtr(patchSequenceInfoArray[i], ptr, false);
                        ptr = ptr + patchSequenceInfoStruct_Size;
                    }
                }
            }
        }

        /// <returns>Patches that are successfully applicable, their 'dwOrder' as the sorted list key, and the 'MsiPatchSequenceInfo' as the value.</returns>
        private static SortedList<int, MsiPatchSequenceInfo> ExtractApplicablePatchSequenceInfos(ref IntPtr patchSequenceInfoArrayPtr, int count)
        {
            var patchSequenceInfoSize = Marshal.SizeOf(typeof(MsiPatchSequenceInfo));

            var sortedSequenceInfos = new SortedList<int, MsiPatchSequenceInfo>();
            for (var i = 0; i < count; i++)
            {
                // Entry i sits i structure-sizes past the start of the block, matching the stride
                // used when the array was written.
                var ptrPatchSequenceInfo = patchSequenceInfoArrayPtr + (i * patchSequenceInfoSize);
                var value = Marshal.PtrToStructure(ptrPatchSequenceInfo, typeof(MsiPatchSequenceInfo));
                var msiPatchSequenceInfo = (MsiPatchSequenceInfo)value;

                // If the patch was successfully applied.
                // NOTE: 'success' will include patches that are being superceded by another patch.
                if (msiPatchSequenceInfo.uStatus == MsiNativeMethods.ERROR_SUCCESS &&
                    msiPatchSequenceInfo.dwOrder >= 0)
                {
                    sortedSequenceInfos.Add(msiPatchSequenceInfo.dwOrder, msiPatchSequenceInfo);
                }
                else
                {
                    // Used only to shorten the log line. When the XML has a PatchGUID attribute,
                    // the GUID is logged instead of the whole blob.
                    var m = patchGuidRegex.Match(msiPatchSequenceInfo.szPatchData);

                    var exceptionMessage = MsiException.ExtractStandardErrorMessage(msiPatchSequenceInfo.uStatus);
                    // Cuts the installer's message text to the limit. A 40-character message
                    // becomes its first 25 characters followed by "...", and a 10-character
                    // message is kept unchanged.
                    exceptionMessage = exceptionMessage.Substring(0, Math.Min(IR_EXCEPTION_MESSAGE_SIZE_LIMIT, exceptionMessage.Length)) + (exceptionMessage.Length > IR_EXCEPTION_MESSAGE_SIZE_LIMIT ? "..." : "");

                    // A failed Match has no captures, so this takes the fallback branch and logs
                    // the full szPatchData.
                    if (m.Captures.Count > 0)
                    {
                        mLog.Info(string.Format("Excluding patch from sequence: PatchGUID='{0}', uStatus={1} ({2}), dwOrder={3}", m.Groups[1].Value, msiPatchSequenceInfo.uStatus, exceptionMessage, msiPatchSequenceInfo.dwOrder));
                    }
                    else
                    {
                        mLog.Info(string.Format("Excluding patch from sequence: szPatchData='{0}', uStatus={1} ({2}), dwOrder={3}", msiPatchSequenceInfo.szPatchData, msiPatchSequenceInfo.uStatus, exceptionMessage, msiPatchSequenceInfo.dwOrder));
                    }
                }
            }
            return sortedSequenceInfos;
        }

        /// <summary>
        /// Reads back all count entries in array order, with no filtering or sorting despite the
        /// local's name. It is used only to build the failure log.
        /// </summary>
        private static List<MsiPatchSequenceInfo> ExtractAllPatchSequenceInfos(ref IntPtr pPatchInfo, int count)
        {
            var patchSequenceInfoSize = Marshal.SizeOf(typeof(MsiPatchSequenceInfo));

            var sortedSequenceInfos = new List<MsiPatchSequenceInfo>();
            for (var i = 0; i < count; i++)
            {
                var ptrSeqInfo = pPatchInfo + (i * patchSequenceInfoSize);
                var value = Marshal.PtrToStructure(ptrSeqInfo, typeof(MsiPatchSequenceInfo));
                var seqInfo = (MsiPatchSequenceInfo)value;
                sortedSequenceInfos.Add(seqInfo);
            }
            return sortedSequenceInfos;
        }

        #endregion Patch Sequence

        #region Utilities

        /// <summary>
        /// Checks each patch file under contentDir in list order. The first missing file or bad
        /// signature throws, and the remaining patches are not checked.
        /// </summary>
        internal static void ValidatePatches(
            List<MsiPatchMetaInfo> patches,
            string contentDir)
        {
            foreach (var patch in patches)
            {
                var patchPath = Path.Combine(contentDir, patch.FileName);

                ValidateFilePath(patchPath);

                var verifier = AsymmetricSignatureVerifierFactory.CreateAsymmetricSignatureVerifier(
                    SignatureAlgorithmEnum.Parse(patch.Signature.Algorithm, true),
                    patch.Signature.KeyId);
                var signatureVerified = verifier.VerifyFileSignature(patchPath, patch.Signature.Value);
                if (!signatureVerified)
                {
                    throw new InvalidSignatureException(patchPath);
                }
            }
        }

        /// <summary>
        /// Throws from ParamValidator on a null or empty path and MissingFileException when no file
        /// exists there. Any path, not only patches, can be checked here, since ValidateInstaller
        /// and ExtractPatchXmlData use it as well.
        /// </summary>
        internal static void ValidateFilePath(string patchPath)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(patchPath, "patchPath");

            if (!File.Exists(patchPath))
            {
                throw new MissingFileException(patchPath);
            }
        }

        #endregion Utilities

        /// <summary>
        /// Lists the patch codes recorded for a product in the machine context by calling
        /// MsiEnumPatchesEx with index 0, 1, 2 and so on until it reports ERROR_NO_MORE_ITEMS. By
        /// default only applied patches are listed; the flag also adds superseded and obsoleted
        /// ones. Any other return code throws, and nothing is returned for that call.
        /// </summary>
        public static List<string> GetProductPatches(string productCode, bool includeSupersededAndObsoleted)
        {
            var installedPatches = new List<string>();

            var patchIndex = 0U;

            while (true)
            {
                // 40 characters holds a braced GUID (38 characters) plus the terminating null. New
                // builders are made on every pass, so no text is left over from the previous
                // index.
                var patchCode = new StringBuilder(40);
                var targetProductCode = new StringBuilder(40);
                // The SID buffer length is passed by ref and may be changed by the call, so each
                // SID buffer gets a length of its own.
                var dwBufferSize = 300U;
                var targetUserSid = new StringBuilder((int)dwBufferSize);

                // We want all the patches that are applied ("patched") to our product.
                var patchStateFilterMode = MsiNativeMethods.MsiInstallPatchStateFilter.MSIPATCHSTATE_APPLIED;
                if (includeSupersededAndObsoleted)
                {
                    patchStateFilterMode |= MsiNativeMethods.MsiInstallPatchStateFilter.MSIPATCHSTATE_SUPERSEDED;
                    patchStateFilterMode |= MsiNativeMethods.MsiInstallPatchStateFilter.MSIPATCHSTATE_OBSOLETED;
                }

                MsiNativeMethods.MsiInstallContext patchState;
                var retCode = MsiNativeMethods.MsiEnumPatchesEx(
                    productCode,
                    null,
                    MsiNativeMethods.MsiInstallContext.Machine,
                    patchStateFilterMode,
                    patchIndex,
                    patchCode,
                    targetProductCode,
                    out patchState,
                    targetUserSid,                      // If the return value is ERROR_SUCCESS, szTargetUserSid contains an empty string.
                    ref dwBufferSize);

                if (retCode == MsiNativeMethods.ERROR_SUCCESS)
                {
                    installedPatches.Add(patchCode.ToString());
                }
                else if (retCode == MsiNativeMethods.ERROR_NO_MORE_ITEMS) // We got all the patches installed.
                {
                    break;
                }
                else
                {
                    throw new MsiException(retCode, "Failed to get patches. ProductCode: '" + productCode + "'.");
                }

                // The index moves on only after a successful read. The loop ends only through the
                // break or the throw.
                patchIndex++;
            }

            return installedPatches;
        }

        /// <summary>
        /// Reads one patch property, named by the enum member, for the machine context into a
        /// buffer of 1024 characters. The call is made once, so any code other than ERROR_SUCCESS,
        /// including a value too long for the buffer, throws MsiException. outValue is set to ""
        /// first, so it is assigned even though the method then throws.
        /// </summary>
        public static void GetPatchProperty(
            string productCode,
            string patchCode,
            MsiHelper.InstallProperty property,
            out string outValue)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(productCode, "productCode");
            ParamValidator.CheckIsNotNullOrEmptyString(patchCode, "patchCode");

            outValue = "";
            var userSid = (string)null;
            var outValueLength = 1024; 
            var result = new StringBuilder(outValueLength);
            var invocationTarget = Enum.GetName(typeof(MsiHelper.InstallProperty), property);

            var ret = MsiNativeMethods.MsiGetPatchInfoEx(
                patchCode,
                productCode,
                userSid,
                MsiNativeMethods.MsiInstallContext.Machine, // Note: returns error 1316 if LUA context is passed.
                invocationTarget,
                result,
                ref outValueLength);

            if (ret == MsiNativeMethods.ERROR_SUCCESS)
            {
                outValue = result.ToString();
                mLog.Debug("GetMsiPatchProperty- " + invocationTarget + "=" + outValue);
            }
            else
            {
                throw new MsiException(ret, "Failed to get patch property: '" + property.ToString() + "'. PatchCode: '" + patchCode + "'.");
            }
        }

        /// <summary>
        /// Reads the DisableLUAPatching policy from HKLM. A missing key, a missing value, or any
        /// value other than the integer 1 means non-administrator patching is allowed. Only an int
        /// equal to 1 returns false.
        /// </summary>
        public static bool IsNonAdministratorPatchingSupported()
        {
            try
            {
                /// Not really sure how this works. But maybe they rely on a sub key only existing when explicitly 
                /// setting this value to something other than default.
                var msiKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Policies\Microsoft\Windows\Installer");
                if (msiKey == null)
                {
                    return true;
                }
                // The key is opened outside the using block so the null case can return early. It
                // is disposed once a value lookup is made.
                using (msiKey)
                {
                    var value = msiKey.GetValue("DisableLUAPatching");
                    if (value == null)
                    {
                        return true;
                    }

                    if ((value is int) && ((int)value == 1))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (SecurityException exc)
            {
                mLog.Error(exc);

                var wp = (WindowsPrincipal)Thread.CurrentPrincipal;
                if (wp.IsInRole(WindowsBuiltInRole.Guest))
                {
                    mLog.Warning("Ignoring SecurityException because user is a Guest and it's preferable to continue while asserting that \"non-administrator\" patching is not supported.");
                    return false;
                }

                throw;
            }
        }

        /// <summary>
        /// Reads the product's AUTHORIZED_LUA_APP value in the machine context. Only the text "1"
        /// gives true. An unknown product throws MsiException with a message naming the product
        /// code, and any other error throws MsiException with the code alone.
        /// </summary>
        public static bool DoesProductSupportNonAdministratorPatching(string productCode)
        {
            // The buffer has room for only one character, so a longer value leads to a non-success
            // return and an exception rather than a truncated read.
            var result = new StringBuilder(2); // 1 digit, plus terminating NULL.
            var outValueLength = (uint)result.Capacity;

            var ret = MsiNativeMethods.MsiGetProductInfoEx(
                productCode,
                null,
                MsiNativeMethods.MsiInstallContext.Machine,
                MsiNativeMethods.MsiInstallProperty.AUTHORIZED_LUA_APP,
                result,
                ref outValueLength);

            if (ret == MsiNativeMethods.ERROR_UNKNOWN_PRODUCT) // 1605
            {
                throw new MsiException(ret, "Product with 'ProductCode': '" + productCode + "' not installed'");
            }
            else if (ret != MsiNativeMethods.ERROR_SUCCESS)
            {
                throw new MsiException(ret);
            }
            else
            {
                if (result.ToString() == "1")
                {
                    return true;
                }
                else
                {
                    return false; // ranges: 0 or 2.
                }
            }
        }

        /// <summary>
        /// Reads the product's installed name with the two-call pattern. Any final code other than
        /// ERROR_SUCCESS, an unknown product included, throws MsiException naming the product code.
        /// </summary>
        public static string GetProductDisplayName(string productCode)
        {
            var result = new StringBuilder(0);
            var outValueLength = (uint)result.Capacity;

            var ret = MsiNativeMethods.MsiGetProductInfoEx(
                productCode,
                null,
                MsiNativeMethods.MsiInstallContext.Machine,
                MsiNativeMethods.MsiInstallProperty.INSTALLEDPRODUCTNAME,
                result,
                ref outValueLength);
            if (ret == MsiNativeMethods.ERROR_MORE_DATA)
            {
                outValueLength++; // for trailing null
                result.EnsureCapacity((int)outValueLength);

                ret = MsiNativeMethods.MsiGetProductInfoEx(
                    productCode,
                    null,
                    MsiNativeMethods.MsiInstallContext.Machine,
                    MsiNativeMethods.MsiInstallProperty.INSTALLEDPRODUCTNAME,
                    result,
                    ref outValueLength);
            }

            if (ret != MsiNativeMethods.ERROR_SUCCESS)
            {
                throw new MsiException(ret, "Failed to retrieve Display Name for Product Code: '" + productCode + "'.");
            }

            return result.ToString();
        }

        /// <summary>
        /// Looks up PRODUCTSTATE in the machine context and never throws for installer errors. An
        /// unknown product, any other error code, or any state other than "5" gives false, and the
        /// unexpected cases are logged as warnings.
        /// </summary>
        public static bool IsProductInstalled(string productCode)
        {
            // The call is made once with no retry for ERROR_MORE_DATA, so a state value longer
            // than the buffer takes the warning branch and returns false.
            var result = new StringBuilder(0);
            var outValueLength = (uint)result.Capacity;

            var ret = MsiNativeMethods.MsiGetProductInfoEx(
                productCode,
                null,
                MsiNativeMethods.MsiInstallContext.Machine,
                MsiNativeMethods.MsiInstallProperty.PRODUCTSTATE,
                result,
                ref outValueLength);

            if (ret == MsiNativeMethods.ERROR_UNKNOWN_PRODUCT)
            {
                return false;
            }
            if (ret != MsiNativeMethods.ERROR_SUCCESS)
            {
                mLog.Warning("Got unexpected return value: " + ret);
                return false;
            }

            if (result.ToString() == "5") // Default
            {
                return true;
            }

            if (result.ToString() == "1") // Absent
            {
                return false;
            }

            mLog.Warning("Got unexpected result: " + result);
            return false;
        }

        /// <summary>
        /// Returns the installed product's VERSION string, or "" when the product is unknown or the
        /// lookup fails. Callers cannot tell "not installed" from "lookup failed" by the result;
        /// only the log shows which happened.
        /// </summary>
        public static string GetProductVersion(string productCode)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(productCode, "productCode");

            // Starts with room for 15 characters. A longer version string is fetched on the
            // ERROR_MORE_DATA retry with the reported length plus one.
            var result = new StringBuilder(16); // 15 chars, plus NULL term
            var outValueLength = (uint)result.Capacity;

            var ret = MsiNativeMethods.MsiGetProductInfoEx(
                productCode,
                null,
                MsiNativeMethods.MsiInstallContext.Machine,
                MsiNativeMethods.MsiInstallProperty.VERSION,
                result,
                ref outValueLength);
            if (ret == MsiNativeMethods.ERROR_MORE_DATA)
            {
                outValueLength++;
                result.EnsureCapacity((int)outValueLength);

                ret = MsiNativeMethods.MsiGetProductInfoEx(
                    productCode,
                    null,
                    MsiNativeMethods.MsiInstallContext.Machine,
                    MsiNativeMethods.MsiInstallProperty.VERSION,
                    result,
                    ref outValueLength);
            }
            if (ret == MsiNativeMethods.ERROR_UNKNOWN_PRODUCT)
            {
                mLog.Debug("Product " + productCode + " is not installed");
                return "";
            }
            else if (ret != MsiNativeMethods.ERROR_SUCCESS)
            {
                mLog.Warning("Failed to get version of product " + productCode + ":" + ret);
                return "";
            }
            else
            {
                mLog.Debug("Version " + result + " of product " + productCode + " is installed");
                return result.ToString();
            }
        }

        /// <summary>
        /// Reads any installer product property by name. The Guid is formatted with "B", giving the
        /// braced form such as {01234567-89ab-cdef-0123-456789abcdef}. The buffer starts at 512 and
        /// is grown on ERROR_MORE_DATA.
        /// </summary>
        public static string GetInstalledProductProperty(Guid productCode, string msiInstallProperty)
        {
            var result = new StringBuilder(512);
            var outValueLength = (uint)result.Capacity;

            var ret = MsiNativeMethods.MsiGetProductInfoEx(
                productCode.ToString("B"),
                null,
                MsiNativeMethods.MsiInstallContext.Machine,
                msiInstallProperty,
                result,
                ref outValueLength);
            if (ret == MsiNativeMethods.ERROR_MORE_DATA)
            {
                outValueLength++; // for trailing null
                result.EnsureCapacity((int)outValueLength);

                ret = MsiNativeMethods.MsiGetProductInfoEx(
                    productCode.ToString("B"),
                    null,
                    MsiNativeMethods.MsiInstallContext.Machine,
                    msiInstallProperty,
                    result,
                    ref outValueLength);
            }
            // An unknown product throws a plain Exception. Every other failure is logged as a
            // warning and gives "", so an empty result can mean either a failed lookup or a
            // property that is really empty.
            if (ret == MsiNativeMethods.ERROR_UNKNOWN_PRODUCT)
            {
                throw new Exception("Unknown product: '" + productCode + "'");
            }
            else if (ret != MsiNativeMethods.ERROR_SUCCESS)
            {
                mLog.Warning(new Exception("Failed to get product property: '" + msiInstallProperty + "' for product: '" + productCode + "' Error: '" + ret + "'"));
                return "";
            }
            else
            {
                return result.ToString();
            }
        }
    }
}
