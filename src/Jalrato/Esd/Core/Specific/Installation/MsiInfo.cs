/*
 * Describes one MSI file to download, with its product identity, signature, command-line arguments
 * and patches, and filters a package's file references down to those of applicable MSIs. TotalSize
 * sums the MSI's own size and each patch's size. GetApplicableContentData matches references to
 * MSI or patch file names by exact LocalPath equality and logs, rather than throws, when matches
 * are missing.
 */
using System.Collections.Generic;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    [System.Serializable]
    public class MsiInfo
    {
        #region data members

        /// <summary>
        /// Starts empty and is kept non-null by the Patches setter, so TotalSize and
        /// GetApplicableContentData can iterate it without checks.
        /// </summary>
        private List<MsiPatchMetaInfo> mPatches = new List<MsiPatchMetaInfo>();

        #endregion

        public MsiInfo(string fileName, string productCode, string productVersion, long fileSize, SignatureData signatureData)
        {
            FileName = fileName;
            ProductCode = productCode;
            ProductVersion = productVersion;
            FileSize = fileSize;
            ProductVersion = productVersion;
            Signature = signatureData;
            // Arguments start as empty strings rather than null.
            InstallCommandLineArgs = "";
            ReinstallCommandLineArgs = "";
        }

        public string FileName { get; set; }
        public string ProductCode { get; set; }
        /// <summary>
        /// Private, so outside code sees size only through TotalSize.
        /// </summary>
        private long FileSize { get; set; }
        public SignatureData Signature { get; set; }
        public string ProductVersion { get; set; }
        public string InstallCommandLineArgs { get; set; }
        public string ReinstallCommandLineArgs { get; set; }

        public List<MsiPatchMetaInfo> Patches
        {
            get
            {
                return mPatches;
            }
            set
            {
                // Assigning null empties the current list instead of storing null, so Patches
                // never returns null; a non-null list is stored as that same instance.
                if (value == null)
                {
                    mPatches.Clear();
                }
                else
                {
                    mPatches = value;
                }
            }
        }

        public long TotalSize
        {
            get
            {
                // E.g. an MSI of 1000 bytes with patches of 200 and 300 bytes gives 1500.
                long totalSize = FileSize;
                foreach (MsiPatchMetaInfo patch in Patches)
                {
                    totalSize += patch.FileSize;
                }
                return totalSize;
            }
        }
        
        /// <summary>
        /// Indicates if this MSI and/or related file are currently applicable in downloading.
        /// </summary>
        public bool IsApplicable { get; set; }

        /// <summary>
        /// Returns the file references whose LocalPath matches the file name of an applicable MSI or of one of its patches.
        /// </summary>
        public static FileContentData GetApplicableContentData(List<MsiInfo> msiInfoList, FileContentData fileContent)
        {
            List<FileReferenceData> fileReferencesApplicable = new List<FileReferenceData>();
            FileReferenceData[] fileReferences = fileContent.FileReferences;
            foreach (MsiInfo msiInfo in msiInfoList)
            {
                if (msiInfo.IsApplicable)
                {
                    bool found = false;
                    foreach (FileReferenceData fileReference in fileReferences)
                    {
                        // Exact, case-sensitive string equality, so "Setup.msi" does not match
                        // "setup.msi".
                        if (fileReference.LocalPath == msiInfo.FileName)
                        {
                            fileReferencesApplicable.Add(fileReference);
                            found = true;
                        }
                        else
                        {
                            // Patch matches are added here but do not set found, which tracks only
                            // the MSI file itself; a reference is added once per matching patch
                            // entry.
                            foreach (MsiPatchMetaInfo patchInfo in msiInfo.Patches)
                            {
                                if (fileReference.LocalPath == patchInfo.FileName)
                                {
                                    fileReferencesApplicable.Add(fileReference);
                                }
                            }
                        }
                    }
                    if (!found)
                    {
                        // A missing MSI file is logged and skipped, and the method still returns
                        // whatever it did match.
                        mLog.Error("Could not find matching file reference for '" + msiInfo.ProductCode +
                             "', filename '" + msiInfo.FileName + "'.");
                    }
                }
            }
            if (fileReferencesApplicable.Count == 0)
            {
                mLog.Error("No applicable file content found.");
            }
            // Returns a new object with the original base URI even when the array is empty.
            return new FileContentData() { ContentNetworkBaseUri = fileContent.ContentNetworkBaseUri, FileReferences = fileReferencesApplicable.ToArray() };
        }

        #region logger methods

        private static DotNetLogger mLog = DotNetLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

    }
}
