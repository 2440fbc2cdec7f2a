/*
 * Records a registry key's values and, recursively, all of its subkeys as nested report entries.
 * The public constructor takes a root enum and a relative path, stores both as pairs and passes
 * them to Initialize. The private constructor takes a key that is already open and is used once
 * per subkey. CollectData tells the two apart by whether its first argument is a RegistryKey.
 * Collect(root, path) maps the root to a hive and opens the key read-only, then Collect(key)
 * writes Name, a "Values" group and a "SubKeys" group. That group is filled by building a new
 * instance for each subkey, which walks the tree depth first.
 */
using System;
using Microsoft.Win32;

using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Data collection class for accessing registry information
    /// </summary>
    [Serializable]
    public class RegistryContentsInfo : ReportInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">Root key for data collection</param>
        /// <param name="relativePath">Relative path from root key</param>
        public RegistryContentsInfo(RootKey root, String relativePath)
        {
            // A null path is rejected, but an empty path is allowed unless the root is
            // LocalMachine.
            ErrorUtilities.ValidateArgumentsNotNull("relativePath", relativePath);
            ReporterTraceSource.Instance.Enter(root, relativePath);

            InfoDisplayName = "Registry Contents Info"; 

            // An empty path under LocalMachine would walk the entire hive, so it is refused; the
            // other roots accept an empty path.
            if ( (root == RootKey.LocalMachine) && (relativePath.Length == 0) )
            {
                throw(new ArgumentOutOfRangeException("relativePath"));
            }

            // The root is stored by its enum name, so RootKey.CurrentUser is stored as
            // "CurrentUser"; the Root property reads this pair back.
            SetRoot = root.ToString();
            SetRelativePath = relativePath;

            Initialize(root, relativePath);

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">Registry key for data collection</param>
        private RegistryContentsInfo(RegistryKey key)
        {
            // Subkey instances get no Root or RelativePath pairs; they hold only what Collect(key)
            // adds.
            ReporterTraceSource.Instance.Enter(key);

            ErrorUtilities.ValidateArgumentsNotNull("key", key);

            InfoDisplayName = "Registry Contents Info";
            // The caller disposes the key as soon as this constructor returns, so all reading of
            // the key has to finish inside Initialize.
            Initialize(key);

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Collect registry information
        /// </summary>
        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();

            // A RegistryKey argument means the private subkey constructor was used; otherwise the
            // arguments are the root enum and the path string.
            if (initializationArgs[0] is RegistryKey)
            {
                Collect((RegistryKey)initializationArgs[0]);
            }
            else
            {
                Collect((RootKey)initializationArgs[0], (string)initializationArgs[1]);
            }

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Collects Registry information
        /// </summary>
        /// <param name="root">Root key</param>
        /// <param name="relativePath">Relative path from root key</param>
        private void Collect(RootKey root, String relativePath)
        {
            ReporterTraceSource.Instance.Enter(root, relativePath);

            RegistryKey rootKey;
            // Any RootKey value that is not listed below is traced and produces no entries at all,
            // not even an Exists pair.
            switch (root)
            {
                case RootKey.CurrentUser:
                    rootKey = Microsoft.Win32.Registry.CurrentUser;
                    break;
                case RootKey.LocalMachine:
                    rootKey = Microsoft.Win32.Registry.LocalMachine;
                    break;
                case RootKey.Users:
                    rootKey = Microsoft.Win32.Registry.Users;
                    break;
                case RootKey.CurrentConfig:
                    rootKey = Microsoft.Win32.Registry.CurrentConfig;
                    break;
                default:
                    ReporterTraceSource.Instance.Info("Unknown rootkey");
                    return;
            }

            // The key is opened read-only. A missing path makes OpenSubKey return null, which
            // Collect(key) records as Exists=false. The using statement also accepts a null key.
            using (RegistryKey key = rootKey.OpenSubKey(relativePath, false))
            {
                Collect(key);
            }

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Collect registry information
        /// </summary>
        /// <param name="key">Registry key</param>
        private void Collect(RegistryKey key)
        {
            // A missing key yields only Exists=false, with no Name, Values or SubKeys entries.
            if (key == null)
            {
                AddNameValuePair("Exists", false);
                ReporterTraceSource.Instance.Exit();
                return;
            }

            AddNameValuePair("Name", key.Name);

            CustomInfo nvpValues = new CustomInfo("Values");
            // The default value has an empty name and is shown as "(Default)".
            foreach (string valueName in key.GetValueNames())
            {
                string nameToAdd = valueName;
                if (valueName == null || valueName.Length == 0)
                {
                    nameToAdd = "(Default)";
                }

                CustomInfo value = new CustomInfo("Value");
                value.AddCustomNameValuePair("Name", nameToAdd);

                // The value is turned into text with ToString. An Int32 value gives its number
                // with Type "Int32", and a string array gives "System.String[]" rather than its
                // items. GetValue expands environment variables in expandable strings by default.
                object objectValue = key.GetValue(valueName);
                if (objectValue != null)
                {
                    value.AddCustomNameValuePair("Value", objectValue.ToString());
                    value.AddCustomNameValuePair("Type", objectValue.GetType().Name);
                }
                else 
                {
                    value.AddCustomNameValuePair("Value", "[null]");
                    value.AddCustomNameValuePair("Type", "[null]");
                }

                nvpValues.AddInfo(value);
            }

            // The Values group is added even when the key has no values, so it is always present
            // for an existing key.
            AddInfo(nvpValues);
            {
                CustomInfo subKeysData = new CustomInfo("SubKeys");
                // Each subkey is built through the private constructor, which collects its own
                // values and subkeys, so the recursion depth follows the depth of the tree under
                // the key.
                foreach (string subKeyName in key.GetSubKeyNames())
                {
                    // The subkey is disposed as soon as its instance is built, which is why that
                    // instance collects everything in its constructor.
                    using (RegistryKey subKey = key.OpenSubKey(subKeyName, false))
                    {
                        RegistryContentsInfo data = new RegistryContentsInfo(subKey);
                        subKeysData.AddInfo(data);
                    }
                }

                AddInfo(subKeysData);
            }
        }

		/// <summary>
        /// Gets the relative path for the registry key.
        /// </summary>
        /// <value>The relative path.</value>
        public string RelativePath
		{
			get
			{
                ReporterTraceSource.Instance.Enter();

                // This returns the pair stored by SetRelativePath; subkey instances have no such
                // pair.
                string returnValue = SelectSingleNameValuePairValue("RelativePath");

                ReporterTraceSource.Instance.ExitReturn(returnValue);

				return returnValue;
			}
		}

        /// <summary>
        /// This write-only setter keeps the path as a report pair, not a field, so the path travels
        /// with the collected data.
        /// </summary>
        private string SetRelativePath
        {
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                AddNameValuePair("RelativePath", value);
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets the name of the root key.
        /// </summary>
        /// <value>The name of the root.</value>
        public string Root
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                string returnValue = SelectSingleNameValuePairValue("Root");

                ReporterTraceSource.Instance.ExitReturn(returnValue);

                return returnValue;
            }
        }

        /// <summary>
        /// Like SetRelativePath, this stores the root name as a "Root" pair that the Root getter
        /// looks up.
        /// </summary>
        private string SetRoot
        {
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                AddNameValuePair("Root", value);
                ReporterTraceSource.Instance.Exit();
            }
        }
    }
}
