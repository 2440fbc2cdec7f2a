/*
 * Copies last year's per-class state list from HKLM into an HKCU prefill key, skipping states that
 * this year's HKLM list already has, and later deletes single entries from that prefill key. Both
 * methods trace and swallow any exception.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace Intuit.Tax.Installers.Setup.Common
{
    /// <summary>
    /// Keeps the prefill list, HKCU SOFTWARE\Intuit\TY12\PREFILL{PER|BIZ}STATES, that the delivery
    /// registration (eDelivery) reads: the states of last year's product that this year's product
    /// has not installed yet.
    /// </summary>
    internal static class DeliveryGlue
    {
        private static string statesKind(string productClass)
        {
            // Exactly "PER" selects the personal list; any other value, null included, selects the
            // business one.
            return productClass == "PER" ? "PERSTATES" : "BIZSTATES";
        }

        public static void buildPrefillListFromLastYearsProduct(string productClass)
        {
            try
            {
                using (RegistryKey lastYear = Registry.LocalMachine.OpenSubKey(String.Format(@"SOFTWARE\Intuit\{0}\{1}", "TY11", statesKind(productClass))))
                using (RegistryKey installed = Registry.LocalMachine.OpenSubKey(String.Format(@"SOFTWARE\Intuit\{0}\{1}", "TY12", statesKind(productClass))))
                {
                    // Without last year's key nothing is written and the HKCU key is not created.
                    if (lastYear == null)
                    {
                        return;
                    }
                    // CreateSubKey opens the key if it exists; values already there are
                    // overwritten, never cleared.
                    using (RegistryKey prefill = Registry.CurrentUser.CreateSubKey(String.Format(@"SOFTWARE\Intuit\{0}\PREFILL{1}", "TY12", statesKind(productClass))))
                    {
                        foreach (string state in lastYear.GetValueNames())
                        {
                            // No TY12 key means every state is copied. E.g. TY11 holds CA and NY
                            // and TY12 holds CA: only NY is added, with its TY11 value.
                            if (installed == null || installed.GetValue(state) == null)
                            {
                                Trace.WriteLine(String.Format("Adding {0} to the prefill list", state));
                                prefill.SetValue(state, lastYear.GetValue(state));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Unable to build the prefill list: {0}", ex.Message));
            }
        }

        public static void cleanPrefillList(string productClass, string packageName)
        {
            try
            {
                // Opened writable so DeleteValue can run; a missing key or value leaves the
                // registry as it is.
                using (RegistryKey prefill = Registry.CurrentUser.OpenSubKey(String.Format(@"SOFTWARE\Intuit\{0}\PREFILL{1}", "TY12", statesKind(productClass)), true))
                {
                    if (prefill != null && prefill.GetValue(packageName) != null)
                    {
                        prefill.DeleteValue(packageName);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Unable to clean the prefill list: {0}", ex.Message));
            }
        }
    }
}
