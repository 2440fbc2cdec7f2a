/*
 * Runs one check-and-download of installer updates for a caller that waits on a ManualResetEvent.
 * The constructor builds an UpdateRetriever from an embedded application descriptor, registers a
 * CustomApplicabilityHandler and the completion handlers, and subscribes a CheckForUpdates command
 * on the shared command mediator. ConnectToServer stores the event and publishes that command from
 * a background call. The handler starts the asynchronous check. Its completion either starts a
 * download or signals the event, and the download completion records where the executable landed
 * and then signals the event. Callers afterwards read CriticalUpdatesAvailable,
 * AreNonCriticalUpdateAvailable and UpdateCheckCompleted.
 */
using System;
using Intuit.Jalrato.Esd.WinClient.Api.Install;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Intuit.Tax.Installers.Setup.MSIAPI;

namespace Intuit.Tax.Installers.Setup
{
    public class InstallerUpdateDownloader : IDownloadHelper
    {
        /// <summary>
        /// Created once in the constructor; both the check and the download run through it.
        /// </summary>
        private UpdateRetriever mUpdateRetriever;

        /// <summary>
        /// Signalled by the completion handlers when the run ends. It stays null until
        /// ConnectToServer stores it, so a check has to be started through that method.
        /// </summary>
        internal ManualResetEvent mre;

        // When the updated installer is downloaded, it is unzipped in this dir. 
        internal string mDownloadDirectory;

        /// <summary>
        /// Set by CustomApplicabilityHandler in critical mode when it meets a non-required package,
        /// and never reset.
        /// </summary>
        private bool mNonCriticalUpdatesAvailable;
        /// <summary>
        /// Becomes true when the run ends, whether it found nothing, failed or finished
        /// downloading.
        /// </summary>
        private bool m_checkForUpdatesCompleted = false;

        /// <summary>
        /// The critical flag goes to the applicability handler and decides whether non-required
        /// packages stop the selection.
        /// </summary>
        internal InstallerUpdateDownloader(bool critical)
        {
            InitializeUpdateRetriever(critical);
        }

        private void InitializeUpdateRetriever(bool critical)
        {
            ApplicationDescriptor applicationDescriptor = ApplicationDescriptor.FromXml(this.LoadApplicationDescriptor());

            mUpdateRetriever = new UpdateRetriever(applicationDescriptor);
            // The handler receives this instance so it can call NonCriticalUpdateAvailable during
            // the check.
            mUpdateRetriever.RegisterApplicabilityHandler(new CustomApplicabilityHandler(this, critical));

            // The two progress handlers are empty; only the completion handlers change state.
            mUpdateRetriever.CheckForUpdatesProgressChanged += new EventHandler<CheckForUpdatesProgressChangedEventArgs>(CheckForUpdatesProgressChanged);
            mUpdateRetriever.CheckForUpdatesCompleted += new EventHandler<CheckForUpdatesCompletedEventArgs>(CheckForUpdatesCompleted);
            mUpdateRetriever.DownloadUpdatesProgressChanged += new EventHandler<DownloadUpdatesProgressChangedEventArgs>(DownloadUpdatesProgressChanged);
            mUpdateRetriever.DownloadUpdatesCompleted += new EventHandler<DownloadUpdatesCompletedEventArgs>(DownloadUpdatesCompleted);

            // setup the listeners for Mediator interactions
            InstallerUpdatesMediator.CommandMediator.Subscribe("Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderCommands.CheckForUpdates", new Mediator.CommandHandler(CheckForUpdates));
        }

        #region Mediator registered command and events
        /// <summary>
        /// Command handler reached through the mediator. It announces the start on the event
        /// mediator, then starts the retriever's asynchronous check and returns true without
        /// waiting for the result.
        /// </summary>
        private object CheckForUpdates(object sender, EventArgs args)
        {
            InstallerUpdatesMediator.EventMediator.Publish("Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderEvents.CheckForUpdatesStartedEvent", this, new EventArgs());
            mUpdateRetriever.CheckForUpdatesAsync();
            return true;
        }

        /// <summary>
        /// Runs the xml service call asynchronously so that the progress bar can
        /// be updated and the thread not blocked
        /// </summary>
        /// <returns></returns>
        private void CheckForUpdatesAsync()
        {
            // Publishing the command reaches CheckForUpdates through the subscription made in
            // InitializeUpdateRetriever.
            InstallerUpdatesMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderCommands.CheckForUpdates", null, new EventArgs());
        }
        #endregion

        #region IDownloadHelper Members

        /// <summary>
        /// Called by ConnectionProgress calling class
        /// </summary>
        /// <param name="mre"></param>
        public void ConnectToServer(ManualResetEvent mre)
        {
            // The event has to be stored before the check starts, because the completion handlers
            // call Set on it.
            this.mre = mre;
            // these guys need to go async so you can update the progress bar
            AsyncMethodCaller asyncCaller = new AsyncMethodCaller(CheckForUpdatesAsync);
            // BeginInvoke runs CheckForUpdatesAsync on a thread pool thread and is never ended, so
            // ConnectToServer returns at once.
            asyncCaller.BeginInvoke(null, null);
        }

        public void NonCriticalUpdateAvailable()
        {
            this.mNonCriticalUpdatesAvailable = true;
        }

        public bool AreNonCriticalUpdateAvailable()
        {
            return this.mNonCriticalUpdatesAvailable;
        }

        /// <summary>
        /// Free the remote connection
        /// </summary>
        /// <returns></returns>
        public bool DisconnectFromServer()
        {
            // Nothing is held open, so this only reports success.
            return true;
        }

        public string UpdatesDirectoryPath()
        {
            // Null until a successful download finds the executable.
            return this.mDownloadDirectory;
        }

        public string UpdaterApplicationPath()
        {
            // Path.Combine throws ArgumentNullException while UpdatesDirectoryPath is still null,
            // so call this only after a download has located the executable.
            return Path.Combine(UpdatesDirectoryPath(), "TurboTax 2009 Installer.exe");
        }

        #endregion

        private string LoadApplicationDescriptor()
        {
            // ApplicationDescriptor.FromXml parses this embedded descriptor to identify the
            // application to the update service; its component list is empty.
            const string applicationDescriptorXml = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
                            <ApplicationDescriptor>
                            <!-- Required Properties... See API for details-->
                            <Domain>DALVEVIK</Domain>
                            <Name>TurboTaxInstaller</Name>
                            <Version>2009</Version>
                            <ComponentDescriptors>
                                <!--<ComponentDescriptor>
                                    <Name>??</Name>
                                </ComponentDescriptor>-->
                            </ComponentDescriptors>
                            </ApplicationDescriptor>";

            return applicationDescriptorXml;
        }

        void CheckForUpdatesProgressChanged(object sender, CheckForUpdatesProgressChangedEventArgs e)
        {
        }

        void CheckForUpdatesCompleted(object sender, CheckForUpdatesCompletedEventArgs e)
        {
            try
            {
                // Only an error-free result with updates starts a download. The download's
                // completion handler then signals mre, so this branch leaves the event unset.
                if (e.Error == null && e.UpdatesAvailable)
                {
                    mUpdateRetriever.DownloadUpdatesAsync(e.UpdatePackages);  // asynch
                }
                else
                {
                    // No updates, or an error reported in the result, ends the run here.
                    m_checkForUpdatesCompleted = true;
                    this.mre.Set();
                }

            }
            catch (GeneralException ex)
            {
                // Only GeneralException is caught. Its message and up to two levels of inner
                // messages go to Trace before the run is marked finished and the event is
                // signalled.
                System.Diagnostics.Trace.WriteLine(
                    String.Format("Error downloading updates {0}", ex.Message));

                if (ex.InnerException != null)
                {
                    System.Diagnostics.Trace.WriteLine(
                        String.Format("Error downloading updates {0}",
                        ex.InnerException.Message));

                    if (ex.InnerException.InnerException != null)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            String.Format("Error downloading updates {0}",
                            ex.InnerException.InnerException.Message));
                    }
                }
                m_checkForUpdatesCompleted = true;
                this.mre.Set();
            }
        }

        void DownloadUpdatesProgressChanged(object sender, DownloadUpdatesProgressChangedEventArgs e)
        {
        }

        void DownloadUpdatesCompleted(object sender, DownloadUpdatesCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    // Searches the unpacked download recursively; when several copies exist, the
                    // first path returned decides the directory.
                    String[] exeFiles = Directory.GetFiles(e.DownloadDirectory, "TurboTax 2009 Installer.exe", SearchOption.AllDirectories);
                    if (exeFiles.Length > 0)
                    {
                        FileInfo exeFileInfo = new FileInfo(exeFiles[0]);
                        mDownloadDirectory = exeFileInfo.DirectoryName;
                    }
                }
            }
            catch (GeneralException ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    String.Format("Error downloading updates {0}", ex.Message));

                if (ex.InnerException != null)
                {
                    System.Diagnostics.Trace.WriteLine(
                        String.Format("Error downloading updates {0}",
                        ex.InnerException.Message));

                    if (ex.InnerException.InnerException != null)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            String.Format("Error downloading updates {0}",
                            ex.InnerException.InnerException.Message));
                    }
                }
            }
            finally
            {
                // The finally block marks completion, announces it on the event mediator and
                // signals mre whether or not the download or the search succeeded.
                m_checkForUpdatesCompleted = true;
                InstallerUpdatesMediator.EventMediator.Publish("Intuit.Tax.Installers.Setup.InstallerUpdateDownloaderEvents.DownloadUpdatesCompletedEvent", this, new EventArgs());
                this.mre.Set();
            }
        }

        /// <summary>
        /// Used to determine whether or not there are installer updates available from the server.
        /// </summary>
        /// <returns></returns>
        public bool CriticalUpdatesAvailable
        {
            get
            {
                bool criticalUpdatesAvailable = false;

                // True only when a download directory was recorded and it directly holds at least
                // one file; subdirectories are not counted. Before any download it is false.
                if (mDownloadDirectory != null && Directory.GetFiles(mDownloadDirectory).Length > 0)
                {
                    criticalUpdatesAvailable = true;
                }

                return criticalUpdatesAvailable;
            }
        }

        public bool UpdateCheckCompleted
        {
            get
            {
                return m_checkForUpdatesCompleted;
            }

        }

        /// <summary>
        /// Parameterless delegate type that lets ConnectToServer call CheckForUpdatesAsync through
        /// BeginInvoke.
        /// </summary>
        public delegate void AsyncMethodCaller();
    }
}
