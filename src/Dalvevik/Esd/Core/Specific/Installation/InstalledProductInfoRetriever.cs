/*
 * Looks up a product's uninstall entry under HKEY_LOCAL_MACHINE and returns its DisplayName value
 * as text, or an empty string when either the entry or the value is absent.
 */
using Microsoft.Win32;
using System.Security.Permissions;

namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
	public class InstalledProductInfoRetriever
	{
        public static string GetInstalledProductDisplayName(string uninstallRegKeyName)
        {
            string installKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + uninstallRegKeyName;
            
            RegistryKey installRegKey = Registry.LocalMachine.OpenSubKey(installKeyPath);
            if (installRegKey == null)
            {
                return "";
            }
            // Disposal follows the null check, releasing the key on each path that opened it.
            using (installRegKey)
            {
                object displayName = installRegKey.GetValue("DisplayName");
                if (displayName == null)
                {
                    return "";
                }
                return displayName.ToString();
            }
        }
	}
}
