/*
 * Describes one named registry value (a root abbreviation, a subkey path and a value kind, plus
 * the name and value held by InstallVariable) and writes it to or removes it from the Windows
 * registry. Each instance method first calls SetRootRegistryKey to turn the root string into a
 * base key in m_regKey, then works beneath it. SaveToRegistry and RemoveRegistryValue replace
 * m_regKey with the opened subkey, so the field points at that subkey until the next call resets
 * it. The static helpers work under HKEY_LOCAL_MACHINE without touching any instance.
 */
using System;
using Microsoft.Win32;

namespace Intuit.Tax.Installers.Setup
{
    public class RegistryVariable : InstallVariable, ICloneable
    {
        private string m_root;
        private string m_subKey;
        private RegistryValueKind m_kind;
        /// <summary>
        /// Holds the base key after SetRootRegistryKey, or the subkey after a save or value
        /// removal; it stays null until one of the instance methods runs.
        /// </summary>
        internal Microsoft.Win32.RegistryKey m_regKey;

        #region RegistryVariable Constructor

        public RegistryVariable(string root, string subkey, string name, RegistryValueKind kind, object value)
            : base(name, value)
        {
            this.m_root = root;
            this.m_subKey = subkey;
            this.m_kind = kind;
        }

        #endregion RegistryVariable Constructor

        #region RegistryVariable Properties

        public string Root
        {
            get { return m_root; }
        }

        public string SubKey
        {
            get { return m_subKey; }
        }

        public RegistryValueKind Kind
        {
            get { return m_kind; }
        }

        /// <summary>
        /// Only DWord, QWord and String get their own names; every other kind, such as
        /// ExpandString, Binary or MultiString, falls to "Unknown".
        /// </summary>
        public string RegistryKind
        {
            get
            {
                string result = "Unknown";
                switch (m_kind)
                {
                    case RegistryValueKind.DWord:
                        result = "DWord";
                        break;
                    case RegistryValueKind.QWord:
                        result = "QWord";
                        break;
                    case RegistryValueKind.String:
                        result = "String";
                        break;
                    case RegistryValueKind.Unknown:
                        result = "Unknown";
                        break;
                    default:
                        result = "Unknown";
                        break;
                }

                return result;
            }
        }

        #endregion RegistryVariable Properties

        #region RegistryVariable Methods

        /// <summary>
        /// "HKLM" and every unrecognised root, null included, map to LocalMachine\SOFTWARE, which
        /// is created if absent. Subkeys there are therefore relative to SOFTWARE: root "HKLM" with
        /// subkey "Foo\Bar" targets HKEY_LOCAL_MACHINE\SOFTWARE\Foo\Bar. The other roots use the
        /// hive itself.
        /// </summary>
        internal void SetRootRegistryKey()
        {
            switch (m_root)
            {
                case "HKCR":
                    this.m_regKey = Registry.ClassesRoot;
                    break;

                case "HKCU":
                    this.m_regKey = Registry.CurrentUser;
                    break;

                case "HKLM":
                    this.m_regKey = Registry.LocalMachine.CreateSubKey("SOFTWARE");
                    break;

                case "HKU":
                    this.m_regKey = Registry.Users;
                    break;

                case "HKCC":
                    this.m_regKey = Registry.CurrentConfig;
                    break;

                default:
                    this.m_regKey = Registry.LocalMachine.CreateSubKey("SOFTWARE");
                    break;
            }
        }

        public void RemoveFromRegistry()
        {
            SetRootRegistryKey();
            try
            {
                // Removes the subkey together with every key and value below it, so calling this a
                // second time is harmless; exceptions other than ArgumentException propagate.
                m_regKey.DeleteSubKeyTree(m_subKey);
            }
            catch (ArgumentException)
            {
                // subkey doesn't exist
            }
        }

        public void SaveToRegistry()
        {
            SetRootRegistryKey();
            // Opens the subkey for writing, creating it if needed. This call sits outside the try,
            // so its exceptions reach the caller unwrapped.
            m_regKey = m_regKey.CreateSubKey(m_subKey);
            try
            {
                // The value must match m_kind. For example, a string stored as DWord raises
                // ArgumentException, which is rethrown below as InstallerException.
                m_regKey.SetValue(m_name, m_value, m_kind);
            }
            catch (InvalidOperationException ioe)
            {
                throw new InstallerException("Registry IO Exception", ioe);
            }
            catch (ArgumentException ae)
            {
                throw new InstallerException("Invalid Registry Argument", ae);
            }
            catch (System.Security.SecurityException se)
            {
                throw new InstallerException("Can't access registry due to security", se);
            }
            catch (UnauthorizedAccessException ue)
            {
                throw new InstallerException("Can't access registry due to permissions", ue);
            }
        }

        #endregion RegistryVariable Methods

        #region RegistryVariable ICloneable implementation

        /// <summary>
        /// m_regKey is not copied, so a clone has no open key until one of its registry methods
        /// runs.
        /// </summary>
        private RegistryVariable(RegistryVariable right)
            : base(right)
        {
            m_root = right.Root;
            m_subKey = right.SubKey;
            m_kind = right.Kind;
        }

        override public object Clone()
        {
            return new RegistryVariable(this);
        }

        #endregion RegistryVariable ICloneable implementation

        #region Additional Registry Methods

        public void RemoveRegistryValue()
        {
            SetRootRegistryKey();
            // Creates the subkey if it is missing, so removing a value from an absent key leaves
            // an empty key behind.
            m_regKey = m_regKey.CreateSubKey(m_subKey);

            foreach (string itemToDelete in m_regKey.GetValueNames())
            {
                // String == is case-sensitive, so a registry name that differs only in case from
                // m_name is not deleted.
                if (itemToDelete == m_name)
                {
                    try
                    {
                        m_regKey.DeleteValue(m_name);
                    }
                    catch (System.Exception e)
                    {
                        // Delete failures are only traced, so the caller sees no error.
                        System.Diagnostics.Trace.WriteLine("Exception caught in RemoveRegistryValue():" + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Value of a Key using the subKeyNamedValue.
        /// </summary>
        public static string GetValue(string subKey, string subKeyNamedValue)
        {
            // Paths here are relative to the HKEY_LOCAL_MACHINE root, not SOFTWARE, so callers
            // pass "SOFTWARE\Foo". A missing key or value makes the ToString call throw
            // NullReferenceException.
            RegistryKey regKey = Registry.LocalMachine;
            try
            {
                regKey = regKey.OpenSubKey(subKey, true);
                return regKey.GetValue(subKeyNamedValue).ToString();
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Check for regustry key existance.
        /// </summary>
        public static bool RegistryExists(string subKeyName)
        {
            // Unlike GetValue and GetSubKeys, this resolves subKeyName under
            // HKEY_LOCAL_MACHINE\SOFTWARE.
            RegistryKey regKey = Registry.LocalMachine.CreateSubKey("SOFTWARE");
            try
            {
                RegistryKey cpKey = regKey.OpenSubKey(subKeyName);
                if (null != cpKey)
                {
                    return true;
                }
            }
            catch (ArgumentException)
            {
                System.Diagnostics.Trace.WriteLine("Exception caught in RegistryExists()");
            }

            return false;
        }

        public static string[] GetSubKeys(string parentKey)
        {
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine;
            try
            {
                // As in GetValue, parentKey is relative to the HKEY_LOCAL_MACHINE root; a missing
                // parent gives a null key and a NullReferenceException.
                regKey = regKey.OpenSubKey(parentKey, true);
                return regKey.GetSubKeyNames();
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        #endregion Additional Registry Methods
    }
}
