/*
 * Final screen after an update, whose single action button either restarts the computer or
 * launches the installed application, then closes the installer UI. SetRebootText only changes the
 * wording; the click handler picks its branch from ApplicationUtils.RebootRequired. The launch
 * path joins the install location with the TTEXERELPATH variable's relative path.
 * getApplicationInstallLocation looks up that location by the product code stored under
 * DETECTGUID, with DETECTGUIDDEBUG as a fallback.
 */
using System;
using System.Security;
using System.Windows.Forms;
using Microsoft.Win32;

using System.Diagnostics;
using Intuit.Dalvevik.Esd.Core.Specific;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;
using System.Security.Permissions;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Describes the success screen shown after the installer successfully
    /// installs the product.
    /// </summary>
    public partial class SuperPatchSuccessScreen : InstallerScreen
    {
        public SuperPatchSuccessScreen(IInstallerScreenOwner owner, string name, string prev, string next) 
            : base(owner, name, prev, next) 
        {
            InitializeComponent();
            this.showControlWithTag(m_buttonAreaBackground, "Back", false);
            this.showControlWithTag(m_buttonAreaBackground, "Next", false);
            this.showControlWithTag(m_buttonAreaBackground, "Cancel", false);
            // Makes the launch button the screen's default control in place of the hidden
            // navigation buttons.
            this.m_defaultControl = m_launchButton;
        }

        /// <summary>
        /// Changes only the label, tag and button text. The click handler restarts only when
        /// RebootRequired is true, whatever text is shown.
        /// </summary>
        public   void SetRebootText()
        {
            this.m_stateSuccessStatusLabel.Text = "We need to restart your computer to ensure TurboTax updates take effect.  Be sure to save anything you've been working on before restarting.";
            this.m_launchButton.Tag = "Restart Now";
            this.m_launchButton.Text = "&Restart Now";
        }

        private void launchButton_Clicked(object sender, EventArgs e)
        {
            if (ApplicationUtils.RebootRequired)
            {
                
                // Runs the Windows shutdown command with /r /t 0, which restarts with no delay.
                Process.Start("ShutDown","/r /t 0");
            }
            else
            {
                Trace.WriteLine("Launching TurboTax 2012 application");



                string TTExeRelPath = (this.Owner as IInstallerDataDictionary).getInstallVariableForKey<MsiInstallVariable>("TTEXERELPATH").Value as string;
                string installDir = this.getApplicationInstallLocation();
                // If either the relative path or the install location is null, nothing is
                // launched, but the UI still exits below.
                if (TTExeRelPath != null && installDir != null)
                {
                    Trace.WriteLine("Install Dir " + installDir);

                    Trace.WriteLine(String.Format("Launching {0}\\{1}", installDir,
                      TTExeRelPath));
                    Trace.WriteLine("Launching TurboTax 2012 application");
                    try
                    {
                        string applicationToLaunch = System.IO.Path.Combine(installDir, TTExeRelPath);
                        // Vista and later start the application through RunProcessNonElevated;
                        // older systems use launchExecutable instead.
                        if (ApplicationUtils.getCurrentOSVersionInfo() >= WinOSVersionsUtility.OSVersionInfo.Vista)
                        {
                            ApplicationUtils.RunProcessNonElevated(applicationToLaunch, null, false);
                        }
                        else
                        {
                            ApplicationUtils.launchExecutable(applicationToLaunch, null, false, true, false);
                        }

                    }
                    catch (InstallerException ie)
                    {
                        // Only InstallerException is caught; a failed launch is traced and the
                        // handler goes on to exit.
                        Trace.WriteLine("Failed to launchTurboTax 2012 application " + ie.Message);
                    }
                }
            }
            // Reached on every path through the handler, whether it restarted, launched or failed
            // to launch.
            Owner.exitUI(true);
        }

        private string getApplicationInstallLocation()
        {
            string product = null;
            string productcode = null;
            // DETECTGUID is the key the repair screen sets from the package with InstallOrder 2,
            // and it is preferred. DETECTGUIDDEBUG is read only when DETECTGUID is missing.
            RuntimeVariable productCode = (this.Owner as IInstallerDataDictionary).getInstallVariableForKey<RuntimeVariable>
                ("DETECTGUID") as RuntimeVariable;
            if (productCode != null)
            {
                productcode = productCode.Value.ToString();
            }
            else
            {
                productCode = (this.Owner as IInstallerDataDictionary).getInstallVariableForKey<RuntimeVariable>
                    ("DETECTGUIDDEBUG") as RuntimeVariable;
                if (productCode != null)
                {
                    productcode = productCode.Value.ToString();
                }
            }


            try
            {
                // If neither key exists, productcode stays null and is passed on as is. An
                // MsiException leaves product null, which makes the click handler skip the launch.
                product = MsiHelper.GetProductInstallLocation(productcode);
            }
            catch (MsiException me)
            {
                Trace.WriteLine(String.Format("SuperPatchSuccessScreen: Product with GUID {0} is not installed, exception {1}", productCode, me.Message));
            }


            return product;
        }
    }
}
