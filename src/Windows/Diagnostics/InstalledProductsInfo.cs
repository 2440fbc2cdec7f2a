using System;
using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;
using Microsoft.Win32;

namespace Intuit.Windows.Diagnostics
{
    /// <summary>
    /// A report block listing the products installed on the machine and for the current user,
    /// read from the registry's Uninstall keys: one block per product.
    /// </summary>
    [Serializable]
    public class InstalledProductsInfo : ReportInfo
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string Wow64UninstallKey = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <param name="collectDetails">True to add each product's version, publisher, install
        /// date and location; false for the names alone.</param>
        public InstalledProductsInfo(bool collectDetails)
        {
            ReporterTraceSource.Instance.Enter(collectDetails);
            InfoDisplayName = "Installed Products";
            Initialize(collectDetails);
            ReporterTraceSource.Instance.Exit();
        }

        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();
            bool collectDetails = (bool)initializationArgs[0];
            AddProducts(Registry.LocalMachine, UninstallKey, collectDetails);
            AddProducts(Registry.LocalMachine, Wow64UninstallKey, collectDetails);
            AddProducts(Registry.CurrentUser, UninstallKey, collectDetails);
            ReporterTraceSource.Instance.Exit();
        }

        private void AddProducts(RegistryKey root, string path, bool collectDetails)
        {
            using (RegistryKey uninstall = root.OpenSubKey(path))
            {
                if (uninstall == null)
                {
                    return;
                }
                foreach (string name in uninstall.GetSubKeyNames())
                {
                    using (RegistryKey product = uninstall.OpenSubKey(name))
                    {
                        string displayName = product == null ? null : product.GetValue("DisplayName") as string;
                        if (string.IsNullOrEmpty(displayName))
                        {
                            continue;
                        }
                        CustomInfo info = new CustomInfo("Product");
                        info.AddCustomNameValuePair("DisplayName", displayName);
                        info.AddCustomNameValuePair("ProductCode", name);
                        if (collectDetails)
                        {
                            foreach (string value in new string[] { "DisplayVersion", "Publisher", "InstallDate", "InstallLocation" })
                            {
                                info.AddCustomNameValuePair(value, Convert.ToString(product.GetValue(value, string.Empty)));
                            }
                        }
                        AddInfo(info);
                    }
                }
            }
        }
    }
}
