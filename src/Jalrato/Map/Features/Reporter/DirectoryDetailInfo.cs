/*
 * Builds a report node for one directory: whether it exists, its UTC timestamps, its attributes,
 * optionally its permissions and, when recursing, one child node for each file and subdirectory.
 * The constructors pass their arguments to the base Initialize, which calls CollectData. The
 * object array order (name, permissions flag, recurse flag) must therefore match the casts there.
 * The full name is stored as a name/value pair through a write-only property and read back by
 * FullName.
 */
using System.IO;
using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;
using System.Globalization;
using System;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    [Serializable]
    public sealed class DirectoryDetailInfo : ReportInfo
    {
        /// <summary>
        /// The chained constructor runs first, so all data is collected before this Enter is
        /// traced.
        /// </summary>
        public DirectoryDetailInfo(string fullName) : this(fullName, false, false)
        {
            ReporterTraceSource.Instance.Enter(fullName);
            ReporterTraceSource.Instance.Exit();
        }

        public DirectoryDetailInfo(string fullName, bool collectPermissions, bool recurse)
        {
            ReporterTraceSource.Instance.Enter(fullName, collectPermissions, recurse);
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("fullName", fullName);
            this.InfoDisplayName = "Directory Detail Info";
            // Initialize catches any exception from CollectData and adds it as an ErrorInfo child.
            // Pairs added before the failure remain, and the Exit trace in CollectData is skipped.
            Initialize(fullName, collectPermissions, recurse);
            ReporterTraceSource.Instance.Exit();
        }

        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();
            string directoryFullName = (string)initializationArgs[0];
            bool collectPermissions = (bool)initializationArgs[1];
            bool recurse = (bool)initializationArgs[2];

            DirectoryInfo info = new DirectoryInfo(directoryFullName);
            // DirectoryInfo resolves a relative name against the current directory, so the stored
            // FullName is absolute.
            this.SetFullName = info.FullName;

            // Exists is recorded before the check, so a missing directory yields only the FullName
            // and Exists pairs.
            AddNameValuePair("Exists", info.Exists.ToString());
            if (info.Exists)
            {
                AddNameValuePair("CreationTimeUtc", info.CreationTimeUtc.ToString(CultureInfo.InvariantCulture));
                AddNameValuePair("LastAccessTimeUtc", info.LastAccessTimeUtc.ToString(CultureInfo.InvariantCulture));
                AddNameValuePair("LastWriteTimeUtc", info.LastWriteTimeUtc.ToString(CultureInfo.InvariantCulture));

                FileAttributesInfo fileAttributes = new FileAttributesInfo(info.Attributes);
                this.AddInfo(fileAttributes);

                if (collectPermissions)
                {
                    PermissionsInfo permissionsInfo = new PermissionsInfo(directoryFullName);
                    this.AddInfo(permissionsInfo);
                }

                if (recurse)
                {
                    FileInfo[] files = info.GetFiles();
                    foreach (FileInfo fileInfo in files)
                    {
                        FileDetailInfo fileDetailInfo = new FileDetailInfo(fileInfo.FullName, collectPermissions);
                        this.AddInfo(fileDetailInfo);
                    }

                    DirectoryInfo[] directories = info.GetDirectories();
                    foreach (DirectoryInfo directoryInfo in directories)
                    {
                        // Each subdirectory runs its own Initialize, so a failure inside one
                        // subdirectory becomes an error node there and its siblings are still
                        // collected.
                        DirectoryDetailInfo directoryDetailInfo = new DirectoryDetailInfo(directoryInfo.FullName, collectPermissions, recurse);
                        this.AddInfo(directoryDetailInfo);
                    }
                }

            }

            ReporterTraceSource.Instance.Exit();
        }

        public string FullName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                // Returns the first pair named FullName, or an empty string if none was added.
                string returnValue = SelectSingleNameValuePairValue("FullName");
                ReporterTraceSource.Instance.ExitReturn(returnValue);
                return returnValue;
            }
        }

        // This property intentionally has no read accessor; the full name is
        // stored as a name/value pair and read back through FullName.
        private string SetFullName
        {
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                AddNameValuePair("FullName", value);
                ReporterTraceSource.Instance.Exit();
            }
        }
    }
}
