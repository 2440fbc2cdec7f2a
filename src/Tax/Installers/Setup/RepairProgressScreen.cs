/*
 * Runs a product repair and shows its progress. When the screen loads it disables the window's
 * close button and stores the reinstall settings in the owner's variable dictionary. It then asks
 * the owner to start the install process. Progress events from the owner come back through
 * installProgressChanged, which moves the bar. Once the bar reaches its maximum, that method
 * reports completion to the owner, advances to the next screen and re-enables the close button.
 * The other IInstallProcessOwner members only write a trace line.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Cache;

using Intuit.Dalvevik.Esd.Core.Specific;
using System.Diagnostics;
using System.Threading;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Describes the screen that shows the progress of a repair while
    /// the MSI installer is running.
    /// </summary>
    public partial class RepairProgressScreen : InstallerScreen, IInstallProcessOwner
    {
        public RepairProgressScreen(IInstallerScreenOwner owner, string name, string prev, string next) 
            : base(owner, name, prev, next) 
        {
            InitializeComponent();
            // Back, Next and Cancel are hidden because the user has nothing to choose while the
            // repair runs; the screen advances by itself when progress completes.
            this.showControlWithTag(m_buttonAreaBackground, "Next", false);
            this.showControlWithTag(m_buttonAreaBackground, "Back", false);
            this.showControlWithTag(m_buttonAreaBackground, "Cancel", false);

        }

        #region IInstallProcessOwner Methods

        /// <summary>
        /// Starting, uninstalling and cancelling only log here, because the repair is started from
        /// repairScreenLoaded through the owner instead.
        /// </summary>
        public void startInstallProcess()
        {
            Trace.WriteLine("Repair Screen: Nothing to do");
        }

        public void startUninstallProcess()
        {
            Trace.WriteLine("Repair Screen: Nothing to do");
        }
        public void cancelInstallProcess()
        {
            Trace.WriteLine("Repair Screen: Nothing to do");
        }
        public void installProgressChanged(Object obj, MsiProgressChangedEventArgs arg)
        {
            Trace.WriteLine(String.Format("Repair Screen: Incrementing Progress Bar {0}", arg.ProgressPercentage));
            Trace.WriteLine(String.Format("Repair Screen: Current Status {0}", arg.Description));
            m_installRepairProgressBar.Value = arg.ProgressPercentage;
            m_installRepairProgressBar.Refresh();
            m_repairStatusLabel.Text = "Repairing...";
            // Completion is found by comparing the bar's value with the MaxValue set in the
            // designer (600). The first event whose value is at or above it reports the finish and
            // then advances.
            if (m_installRepairProgressBar.Value >= m_installRepairProgressBar.MaxValue)
            {
                installProcessFinished(obj, arg);
                transitionToNextScreen(this, EventArgs.Empty);
            }
        }
        public void installFilesInUseDetected(Object sender, FilesInUseDetectedEventArgs e)
        {
            Trace.WriteLine("Repair Screen: Can't install, file is in use by other processes");
        }

        public void installProcessFinished(Object obj, EventArgs args)
        {
            Trace.WriteLine("Repair Screen: Repair is done");
            // Passes the same sender and arguments on to the owner unchanged.
            Owner.installProcessFinished(obj, args);
        }

        private void transitionToNextScreen(Object sender, EventArgs e)
        {
            Trace.WriteLine("Timer event: Transition to the next screen");
            Trace.WriteLine("Source of the event " + sender.ToString());
            // Reuses the base Next handler to move on, then turns back on the close button that
            // repairScreenLoaded disabled.
            base.nextButton_Click(this, e);
            Owner.ParentWindow.toggleFormCloseButton(true);
        }
        #endregion

        private void repairScreenLoaded(object sender, EventArgs e)
        {

            // The close button stays disabled from here until transitionToNextScreen re-enables
            // it.
            Owner.ParentWindow.toggleFormCloseButton(false);
            MsiInstallVariable REINSTALL = new MsiInstallVariable("REINSTALL", "ALL"); 
            MsiInstallVariable REINSTALLMODE = new MsiInstallVariable("REINSTALLMODE", "vomu");
            RuntimeVariable ADDFEATURE = new RuntimeVariable("ADDFEATURE", 2);
            Owner.setInstallVariableForKey("REINSTALL", REINSTALL);
            Owner.setInstallVariableForKey("REINSTALLMODE", REINSTALLMODE);
            Owner.setInstallVariableForKey("ADDFEATURE", ADDFEATURE);
            //Setting the DetectGUID 
            List<MsiPackageVariable> allPackageNames = (Owner as IInstallerDataDictionary).getVariablesOfType<MsiPackageVariable>();
            // Each package with InstallOrder 2 writes DETECTGUID, so if several match, the last
            // one in the list wins. If none match, the key is left as it was.
            foreach (MsiPackageVariable package in allPackageNames)
            {
                MsiPackageVariable msiPackage = package as MsiPackageVariable;
                if (2 == msiPackage.InstallOrder)
                {
                    RuntimeVariable productCode = new RuntimeVariable("DETECTGUID", msiPackage.MsiProductCode);
                    Owner.setInstallVariableForKey("DETECTGUID", productCode);
                }
            }
            Owner.setInstallVariableForKey("REPAIRMODE", new RuntimeVariable("REPAIRMODE", 1));
            // All repair variables, including REPAIRMODE 1, are placed in the owner's dictionary
            // before startInstallProcess is called on it.
            Owner.startInstallProcess();

        }


    }
}
