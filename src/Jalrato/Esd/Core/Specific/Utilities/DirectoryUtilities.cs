/*
 * Resolves and creates directories under the common application data, common program files and
 * per-user local application data folders, and seeds content directories with two marker files.
 * Most entry points go through CreateDirectoryIfMissing. It creates either a plain directory or,
 * when asked, one whose access rules give full control to the world and local system identities,
 * inherited by child files and folders. The static mSubDirectoryPaths dictionary is checked before
 * the common application data lookup, so a stored path takes the place of the default location.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;


namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
    public static class DirectoryUtilities
    {
        public static string GetAppDataSubDirectoryPath(string subdirectory)
        {
            string basePath;
            // An entry keyed by this exact string replaces the computed path, and either path is
            // then created with open permissions; a null name makes the dictionary lookup throw.
            if (mSubDirectoryPaths.ContainsKey(subdirectory))
            {
                basePath = mSubDirectoryPaths[subdirectory];
            }
            else
            {
                var commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                basePath = Path.Combine(commonAppData, subdirectory);
            }
            CreateDirectoryIfMissing(basePath, true);

            return basePath;
        }

        public static string GetCommonProgramFilesSubDirectory(string subdirectory)
        {
            var commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);

            var basePath = Path.Combine(commonAppData, subdirectory);
            // Passing false creates this path with default inherited permissions, unlike the
            // application data path.
            CreateDirectoryIfMissing(basePath, false);

            return basePath;
        }

        private static string GetCurrentUserLocalAppDataSubDirectory(string subdirectory)
        {
            var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            var basePath = Path.Combine(localAppData, subdirectory);

            // Creates the folder with default permissions directly instead of going through
            // CreateDirectoryIfMissing.
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            return basePath;
        }

        public static void InitializeContentFileDirectory(string path)
        {
            // The directory must exist before the marker files can be written into it.
            CreateDirectoryIfMissing(path, true);
            InsertMarkers(path);
        }

        /// <summary>
        /// Initialize a file system directory.
        /// </summary>
        /// <param name="path">Source path for the directory.</param>
        public static void InitializeFileDirectory(string path)
        {
            CreateDirectoryIfMissing(path, true);
            InsertMarkers(path);
        }

        ///<summary>
        ///The path where Application Restart Data is copied out to, so it won't be deleted
        ///when Normal user temp content is.
        ///
        ///If the directory doesn't exist, it will be created.
        ///</summary>
        public static string GetApplicationRestartSupportDirectory()
        {
            // Path.Combine keeps the trailing backslash, so the returned path ends with a
            // separator.
            return GetCurrentUserLocalAppDataSubDirectory(@"Intuit\Common\Update Service\Application Restart Support\");
        }

        public static string GetConfigFileSubDirectory()
        {
            return GetCommonProgramFilesSubDirectory(@"Intuit\Update Service v4\");
        }
        
        /// <summary>
        /// Create the directory if it is missing.
        /// </summary>
        public static void CreateDirectoryIfMissing(string directoryPath)
        {
            if (Directory.Exists(directoryPath))
            {
                return;
            }
            Directory.CreateDirectory(directoryPath);
        }

        /// <summary>
        /// Create the directory if it is missing.
        /// </summary>
        public static void CreateDirectoryIfMissing(string directoryPath, bool addEveryoneAllAccessDirectoryPermissions)
        {
            // An existing directory is left as it is, including its permissions; the access rules
            // below are applied only when the directory is created.
            if (Directory.Exists(directoryPath))
            {
                return;
            }

            if (!addEveryoneAllAccessDirectoryPermissions)
            {
                Directory.CreateDirectory(directoryPath);
                return;
            }

            try
            {
                // This feature is necessary due to the self-extractor generic engine
                // running as Admin. Admin doesn't have the exact same permissions as a
                // user, so this permission relaxing is necessary.
                var directorySecurity = new DirectorySecurity();
                // Grants full control to the world identity, which covers every user, and
                // separately to local system.
                directorySecurity.AddAccessRule(GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null)));
                directorySecurity.AddAccessRule(GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null)));
                Directory.CreateDirectory(directoryPath, directorySecurity);
            }
            catch (Exception e)
            {
                // The message goes to standard error, and the bare throw rethrows the original
                // exception with its stack trace kept.
                Console.Error.WriteLine(e.Message);
                throw;
            }
        }

        static private FileSystemAccessRule GetFileSystemAccessRule(IdentityReference identityReference)
        {
            // ObjectInherit plus ContainerInherit with no propagation flags makes the rule apply
            // to the directory, its files and its subfolders.
            return new FileSystemAccessRule(
                identityReference,
                FileSystemRights.FullControl,
                InheritanceFlags.ObjectInherit |
                InheritanceFlags.ContainerInherit,
                PropagationFlags.None,
                AccessControlType.Allow);
        }

        private static void InsertMarkers(string directoryPath)
        {
            // Two empty marker files are written; existing ones are checked first and left
            // untouched, so repeat calls do not recreate them.
            var fileListPath = Path.Combine(directoryPath, @"ProblemReporterFolder.ignore");
            var folderListPath = Path.Combine(directoryPath, @"ProblemReporterFiles.ignore");

            if (!File.Exists(fileListPath))
            {
                CreateMarkersIfMissing(fileListPath);
            }

            if (!File.Exists(folderListPath))
            {
                CreateMarkersIfMissing(folderListPath);
            }
        }

        private static void CreateMarkersIfMissing(string filePath)
        {
            // FileInfo.Create opens a new empty file; closing the stream right away releases the
            // handle and leaves the marker at zero length.
            var newFileToken = new FileInfo(filePath);
            var fileStream = newFileToken.Create();
            fileStream.Close();
        }

        /// <summary>
        /// Keyed by the exact subdirectory string passed to GetAppDataSubDirectoryPath; the default
        /// comparer makes lookups case-sensitive.
        /// </summary>
        private static Dictionary<string, string> mSubDirectoryPaths = new Dictionary<string, string>();
    }
}
