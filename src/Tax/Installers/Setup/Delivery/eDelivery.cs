/*
 * Builds and registers an update-service application descriptor for the installed product, using
 * install paths read from the application controller. ResetApplicationDescriptor loads the
 * descriptor from SkinnableUX.xml, then adds components for state entries found in the registry
 * and for each MSIPackage listed in the installer's config.xml. AddComponent adds a component only
 * when none of that name is present, and it records every name in a cache list. The registration
 * method then sets icon and banner paths, registers the descriptor and maps the chosen update type
 * to the auto-update setting. The application id is static, so it is read once and shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Security.Policy;
using System.Security.Cryptography;
using System.Security;
using System.Security.Principal;
using System.Linq;
using System.Resources;
using System.ServiceProcess;
using Microsoft.Win32;
using Microsoft.VisualBasic;

using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using System.Management;
using System.Net.Cache;

namespace Intuit.Tax.Installers.Setup.Delivery
{
    class eDelivery
    {
        /// <summary>
        /// Static, so once one instance has read the id from SkinnableUX.xml in Initialize, later
        /// instances skip that read and reuse it.
        /// </summary>
        internal static string mApplicationId = null;
        internal ApplicationDescriptor mAppDescriptor = null;
        internal UpdateManagerUX mManager = null;
        internal string mSkinnableUXFileName = "";
        internal string mInstallerConfigXmlFileName = "";
        internal string mIconPath = "";
        internal string mBannerPath = "";
        /// <summary>
        /// Holds the names passed to AddComponent, skipping exact-match repeats (List.Contains is
        /// case-sensitive), and is recreated empty whenever the descriptor is reloaded from file.
        /// </summary>
        internal List<string> mComponentCache = null;
        internal ApplicationController mAppController;
        /// <summary>
        /// Holds the value names read from the prefill registry key during the last
        /// addStatesInstalledToComponentList call and is rebuilt on every call.
        /// </summary>
        internal List<string> mGuessedCache = null;

        public eDelivery(ApplicationController appController)
        {
            mAppController = appController;
        }

        /// <summary>
        /// Adds a component only when none with the same name exists and returns true only in that
        /// case; the name goes into mComponentCache either way. A null descriptor is first loaded
        /// through ResetApplicationDescriptor, which itself calls back into this method for
        /// registry and config entries.
        /// </summary>
        internal bool AddComponent(string name, string displayName)
        {
            bool isModified = false;

            if (mAppDescriptor == null)
            {
                ResetApplicationDescriptor();
            }

            // Each new component takes the application descriptor's domain and version.
            ComponentDescriptor myComponentDesc = new ComponentDescriptor(name, mAppDescriptor.Domain, name, displayName, mAppDescriptor.Version);
            bool found = false;

            foreach (ComponentDescriptor component in mAppDescriptor.Components)
            {
                // The comparison ignores case, so adding "CA" when "ca" is present leaves the
                // descriptor unchanged and returns false.
                if (String.Compare(component.Name, name, true) == 0)
                {
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                mAppDescriptor.Components.Add(myComponentDesc);
                isModified = true;
            }

            if (!mComponentCache.Contains(name))
            {
                mComponentCache.Add(name);
            }

            return isModified;
        }

        /// <summary>
        /// Sets the application id only while it is still null and creates the update manager once,
        /// but recomputes the config.xml path under INSTALLDIR\TTWRAPPER on every call.
        /// </summary>
        internal void Initialize()
        {
            if (mApplicationId == null)
            {
                string installDir = mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                string ttexe = mAppController.getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as string;
                // Joins the two parts with a backslash: INSTALLDIR "C:\App" and TTEXEPARDIR "bin"
                // give "C:\App\bin".
                string wrapperPath = string.Format("{0}\\{1}", installDir, ttexe);
                mSkinnableUXFileName = System.IO.Path.Combine(wrapperPath, "SkinnableUX.xml");
                mApplicationId = ApplicationDescriptor.GetApplicationIdFromXmlFile(mSkinnableUXFileName);
            }
            if (mManager == null)
            {
                mManager = new UpdateManagerUX(mApplicationId);
            }

            string installerDir = mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
            string installerPath = mAppController.getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string;
            string exeStubPath = string.Format("{0}\\{1}", installerDir, installerPath);
            mInstallerConfigXmlFileName = System.IO.Path.Combine(exeStubPath, "config.xml");
        }


        /// <summary>
        /// Adds one component for each value name under the local-machine state key and the
        /// current-user prefill key, using the mapped display name or "Engine Features" when the
        /// name is unmapped. Prefill names also go into mGuessedCache. Returns the result of the
        /// last AddComponent call, or false when neither key has values.
        /// </summary>
        internal bool addStatesInstalledToComponentList()
        {
            bool retVal = false;
            mGuessedCache = new List<string>();
            RuntimeVariable productType = mAppController.getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;

            RegistryKey baseReg = Registry.LocalMachine.OpenSubKey(string.Format("SOFTWARE\\Intuit\\{0}\\PERSTATES", "TY12"));
            RegistryKey baseRegPrefill = Registry.CurrentUser.OpenSubKey(string.Format("SOFTWARE\\Intuit\\{0}\\PREFILLPERSTATES", "TY12"));
            
            // Both keys are opened before this check, so any product class other than "PER"
            // replaces them with the business keys.
            if (productType.Value.ToString() != "PER")
            {
                baseReg = Registry.LocalMachine.OpenSubKey(string.Format("SOFTWARE\\Intuit\\{0}\\BIZSTATES", "TY12"));
                baseRegPrefill = Registry.CurrentUser.OpenSubKey(string.Format("SOFTWARE\\Intuit\\{0}\\PREFILLBIZSTATES", "TY12"));
            }

            // Either key may be absent, because OpenSubKey returns null then, and that source is
            // skipped.
            if (baseReg != null)
            {
                string[] regValues = baseReg.GetValueNames();
                foreach(string regValue in regValues)
                {
                    string displayName;

                    if (eStoreMapping.TryGetDisplayNameFromComponent(regValue, out displayName))
                    {
                        retVal = AddComponent(regValue, displayName);
                    }
                    else
                    {
                        retVal = AddComponent(regValue, "Engine Features");
                    }
                }
            }
            if (baseRegPrefill != null)
            {
                string[] regValues = baseRegPrefill.GetValueNames();
                foreach (string regValue in regValues)
                {
                    string displayName;

                    if (eStoreMapping.TryGetDisplayNameFromComponent(regValue, out displayName))
                    {
                        retVal = AddComponent(regValue, displayName);
                    }
                    else
                    {
                        retVal = AddComponent(regValue, "Engine Features");
                    }
                    mGuessedCache.Add(regValue);
                }
            }

            return retVal;
        }        

        /// <summary>
        /// Reloads the descriptor from SkinnableUX.xml only when it is null or has no components,
        /// then adds installed states and every MSIPackage in config.xml as components. A
        /// BaseException while loading is logged and ends the call, leaving the descriptor as it
        /// was; a missing config.xml stops the call after the registry states.
        /// </summary>
        public void ResetApplicationDescriptor()
        {
            Initialize();
            if (mAppDescriptor == null || mAppDescriptor.Components.Count == 0)
            {
                try
                {
                    string installDir = mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                    string ttexe = mAppController.getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as string;
                    string wrapperPath = string.Format("{0}\\{1}", installDir, ttexe);
                    mSkinnableUXFileName = System.IO.Path.Combine(wrapperPath, "SkinnableUX.xml");

                    mAppDescriptor = ApplicationDescriptor.FromXmlFile(mSkinnableUXFileName);
                    // The cache is reset together with the fresh descriptor, so it matches the
                    // components added from here on.
                    mComponentCache = new List<string>();

                    string installerDir = mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                    string installerPath = mAppController.getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string;
                    string exeStubPath = string.Format("{0}\\{1}", installerDir, installerPath);
                    mInstallerConfigXmlFileName = System.IO.Path.Combine(exeStubPath, "config.xml");
                }
                catch (BaseException be)
                {
                    ApplicationUtils.WriteLiteLog(be.Message.ToString()); 
                    return;
                }
            }

            addStatesInstalledToComponentList();

            XmlDocument myDoc = new XmlDocument();

            if (File.Exists(mInstallerConfigXmlFileName))
            {
                myDoc.Load(mInstallerConfigXmlFileName);
            }
            else
            {
                return;
            }

            XmlNodeList myNodeList = myDoc.GetElementsByTagName("MSIPackage");

            foreach (XmlNode myNode in myNodeList)
            {
                string name = myNode.Attributes.GetNamedItem("name").Value;
                // Package file names become component names, so "fed.msi" becomes "fed"; Replace
                // removes every ".msi" in the name.
                name = name.Replace(".msi", "");
                string version = mAppDescriptor.Version;
                
                try
                {
                    string displayName;
                    // Unmapped package names fall back to the same "Engine Features" display name
                    // used for registry states.
                    if (!eStoreMapping.TryGetDisplayNameFromComponent(name, out displayName))
                    {
                        displayName = "Engine Features";
                    }
                    AddComponent(name, displayName);
                }
                catch (GeneralException ge)
                {
                    ApplicationUtils.WriteLiteLog(ge.Message.ToString());
                    // A GeneralException on one package is logged, and the loop moves on to the
                    // next package.
                    continue;
                }
            }
        }

        /// <summary>
        /// Loads the descriptor if it is missing or empty, and stops when loading left it null.
        /// Icon and banner paths under the wrapper folder are applied only when those files exist.
        /// The descriptor is registered only when both configured locations exist, so a path
        /// already set in the descriptor can still pass the check. The two try blocks are
        /// independent, so a failed registration is logged and the update setting is still applied.
        /// </summary>
        public void RegisterTurboTaxComponents()
        {
            if (mAppDescriptor == null || mAppDescriptor.Components.Count == 0)
            {
                ResetApplicationDescriptor();

                if (mAppDescriptor == null)
                {
                    return;
                }
            }

            try
            {
                string installDir = mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                string ttexe = mAppController.getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as string;
                string wrapperPath = string.Format("{0}\\{1}", installDir, ttexe);

                mIconPath = System.IO.Path.Combine(wrapperPath, "TurboTax.ico");
                mBannerPath = System.IO.Path.Combine(wrapperPath, GetBannerImageName());

                if (System.IO.File.Exists(mIconPath))
                {
                    mAppDescriptor.UXSettings.AppIconLocation = mIconPath;
                }
                if (System.IO.File.Exists(mBannerPath))
                {
                    mAppDescriptor.UXSettings.BannerImageLocation = mBannerPath;
                }

                if (System.IO.File.Exists(mAppDescriptor.UXSettings.AppIconLocation) && System.IO.File.Exists(mAppDescriptor.UXSettings.BannerImageLocation))
                {
                    RegistrationManager.Register(mAppDescriptor);
                }
            }
            catch (BaseException res)
            {
                ApplicationUtils.WriteLiteLog(res.Message.ToString());
            }

            try
            {
                ApplicationSettings myAppSettings = ConfigurationManager.GetSettings(mApplicationId);
                // Each listed update type maps to one auto-update setting; any other value leaves
                // the setting unchanged.
                switch (ApplicationUtils.UpdateType)
                {
                    case ApplicationUtils.UPDATE_TYPE.Automatic:
                        myAppSettings.AutoUpdateSetting = AutomaticUpdateSetting.UpdateAutomatically;
                        break;
                    case ApplicationUtils.UPDATE_TYPE.AskFirst:
                        myAppSettings.AutoUpdateSetting = AutomaticUpdateSetting.NotifyBeforeUpdating;
                        break;
                    case ApplicationUtils.UPDATE_TYPE.Manual:
                        myAppSettings.AutoUpdateSetting = AutomaticUpdateSetting.TurnOffAutoDeliveryService;
                        break;
                }
            }
            catch (BaseException res)
            {
                ApplicationUtils.WriteLiteLog(res.Message.ToString());
            }
        }

        /// <summary>
        /// Picks the banner from the lower-cased root "name" attribute of config.xml, checking for
        /// premier, basic, business and home in that order, so a name holding both "premier" and
        /// "home" gets the premier banner. No match, or no config file, gives "Banner_deluxe.png".
        /// </summary>
        private string GetBannerImageName()
        {
            XmlDocument configDoc = new XmlDocument();
            if (!File.Exists(mInstallerConfigXmlFileName))
            {
                return "Banner_deluxe.png";
            }
            configDoc.Load(mInstallerConfigXmlFileName);
            string entryPoint = configDoc.DocumentElement.Attributes["name"].Value.ToLower();
            string productId = "deluxe";

            if (entryPoint.Contains("premier"))
            {
                productId = "premier";
            }
            else if (entryPoint.Contains("basic"))
            {
                productId = "basic";
            }
            else if (entryPoint.Contains("business"))
            {
                productId = "biz";
            }

            else if (entryPoint.Contains("home"))
            {
                // This id keeps its upper case, giving "Banner_HB.png".
                productId = "HB";
            }
            return "Banner_" + productId + ".png";
        }

    }

}
