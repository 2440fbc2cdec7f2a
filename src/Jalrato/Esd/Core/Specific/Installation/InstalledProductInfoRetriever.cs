/*
 * Reads a product's display name from the machine-wide Uninstall registry key whose subkey name is
 * passed in. It returns an empty string when the subkey or its DisplayName value is missing, and
 * closes the key after reading.
 */
using System.Data;
using System.Windows.Forms;

using Microsoft.Win32;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    public class InstalledProductInfoRetriever
    {
        public static string GetInstalledProductDisplayName(string uninstallRegKeyName)
        {
            string displayNameRegKeyAddress = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + uninstallRegKeyName;

            RegistryKey key = Registry.LocalMachine.OpenSubKey(displayNameRegKeyAddress);

            if (key == null)
                return "";

            using (key)
            {
                object displayName = key.GetValue("DisplayName");

                if (displayName == null)
                    return "";

                return displayName.ToString();
            }        
        }
    }
}
