/*
 * Serves as the Windows Installer external UI record handler: the constructor installs the handler
 * and a UI level, and Dispose restores the previous ones, so the two bracket the install. The
 * installer calls OnExternalUIRecord for each message; it first honours pause and cancel requests
 * from PauseAsync, ResumeAsync and CancelAsync, then routes the record by type. Progress,
 * ActionData and CommonData records update one shared progress object raised through
 * ProgressChanged, while FilesInUse, RMFilesInUse and the InstallInitialize action start report
 * blocking processes through FilesInUseDetected. Error and FatalExit records become
 * LastInstallerException, and some retryable errors are retried automatically or shown in a timed
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.VisualBasic.Devices;

using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Esd.Core.Specific.RestartManager;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    /// <summary>
    /// Message processor for msi.dll
    /// </summary>
    internal class MsiMessageProcessor : IDisposable
    {
        // --------------------------------------------------------
        // Constants
        // --------------------------------------------------------
        private const int mAutoRetryMaxCount = 10;
        /// <summary>
        /// Each of the ten automatic retries in HandleError is preceded by this pause, so at most
        /// about ten seconds are spent sleeping before the user is asked.
        /// </summary>
        private const int mAutoRetryPauseDurationInSeconds = 1;

        // --------------------------------------------------------
        // Instance fields
        // --------------------------------------------------------
        private ManualResetEvent mCancelInstall    = new ManualResetEvent( false );
        /// <summary>
        /// Signaled means running; PauseAsync resets it and ResumeAsync sets it again. The cancel
        /// event above starts unsignaled and, since nothing here resets it, a cancel stays in force
        /// for every later record.
        /// </summary>
        private ManualResetEvent mResumeInstall    = new ManualResetEvent( true );
        /// <summary>
        /// Set only by HandleRMFilesInUse; once true, FilesInUse records are answered Ok without
        /// raising an event and the InstallInitialize check stops reporting the configured process.
        /// </summary>
        private bool mFilesInUseHandled            = false;
        /// <summary>
        /// Makes the first callback switch the installer's internal UI to basic, progress-only with
        /// the owner window, exactly once per instance.
        /// </summary>
        private bool mFirstTimeMicrosoftHack       = true;
        /// <summary>
        /// Passed by ref to MsiSetInternalUI, which takes the new owner window in and hands the old
        /// one back; Dispose passes it again to restore that old window.
        /// </summary>
        private IntPtr mPreviousOwnerWindowHandle  = IntPtr.Zero;
        /// <summary>
        /// Zero means no owner window: the source-resolution UI level is not added and HandleError
        /// never shows its own dialog.
        /// </summary>
        private IntPtr mOwnerWindowHandle          = IntPtr.Zero;

        /// <summary>
        /// Receives the handler that was registered before this one, so Dispose can put it back.
        /// </summary>
        private IntPtr mPreviousUIRecordHandler;
        private MsiNativeMethods.MsiInstallUILevel mPreviousUILevel;
        /// <summary>
        /// Held in a field so the delegate handed to native code stays reachable for the life of
        /// this object; if it were collected while the installer still held its pointer, the
        /// callback would call into freed code.
        /// </summary>
        private MsiNativeMethods.MsiInstallUIRecordHandler mUIRecordHandler;

        /// <summary>
        /// One instance is changed in place and passed with every ProgressChanged event, so
        /// handlers see later changes to it.
        /// </summary>
        private MsiProgressChangedEventArgs mProgressChangedEventArgs = MsiProgressChangedEventArgs.GetUpdateableProgressChangedEventArgs();
        /// <summary>
        /// Ticks to add per ActionData record, set by a progress subtype 1 record; null means
        /// ActionData records do not move the progress.
        /// </summary>
        private int? mActionDataStep                 = null;
        private bool mShowResolveSourceDialog        = false;
        /// <summary>
        /// When true, error dialogs offering Ignore or Continue are reduced to Retry and Cancel;
        /// holding Ctrl while answering such a dialog turns this off for the rest of the instance's
        /// life.
        /// </summary>
        private bool mHideIgnoreOption               = true;
        /// <summary>
        /// Here for auto setting of when we should show errors
        /// and when we should not show errors
        /// </summary>
        public bool ShowResolveSourceDialog
        {
            get { return mShowResolveSourceDialog;  }
            set { mShowResolveSourceDialog = value;  }
        }

        /// <summary>
        /// Both events are raised synchronously on the installer's callback thread, so a slow
        /// handler holds up the install.
        /// </summary>
        public event EventHandler<MsiProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<FilesInUseDetectedEventArgs> FilesInUseDetected;

        // --------------------------------------------------------
        // Constructor
        // --------------------------------------------------------
        public MsiMessageProcessor( IntPtr ownerWindowHandle )
        {
            mOwnerWindowHandle = ownerWindowHandle;
            mPreviousOwnerWindowHandle = mOwnerWindowHandle;

            mUIRecordHandler = OnExternalUIRecord;

            MsiNativeMethods.MsiInstallUILevel installUILevel = MsiNativeMethods.MsiInstallUILevel.None;

            // With no owner window the installer shows no UI at all; with one, it may still show
            // its source-resolution prompt.
            if ( ownerWindowHandle != IntPtr.Zero )
                installUILevel |= MsiNativeMethods.MsiInstallUILevel.SourceResOnly;

            // The returned level is the one in force before this call and is restored in Dispose.
            mPreviousUILevel = MsiNativeMethods.MsiSetInternalUI( installUILevel, ref mPreviousOwnerWindowHandle);

            // Asks the installer to send these message kinds to OnExternalUIRecord; kinds without
            // a case in its switch, such as PropertyDump or Verbose, fall to the default and are
            // answered with 0.
            MsiNativeMethods.MsiInstallLogMode eventMasks =
                MsiNativeMethods.MsiInstallLogMode.FatalExit |
                MsiNativeMethods.MsiInstallLogMode.Error |
                MsiNativeMethods.MsiInstallLogMode.Warning |
                MsiNativeMethods.MsiInstallLogMode.User |
                MsiNativeMethods.MsiInstallLogMode.Info |
                MsiNativeMethods.MsiInstallLogMode.ResolveSource |
                MsiNativeMethods.MsiInstallLogMode.OutOfDiskSpace |
                MsiNativeMethods.MsiInstallLogMode.ActionStart |
                MsiNativeMethods.MsiInstallLogMode.ActionData |
                MsiNativeMethods.MsiInstallLogMode.CommonData |
                MsiNativeMethods.MsiInstallLogMode.PropertyDump |
                MsiNativeMethods.MsiInstallLogMode.Verbose |
                MsiNativeMethods.MsiInstallLogMode.ExtraDebug |
                MsiNativeMethods.MsiInstallLogMode.ShowDialog |
                MsiNativeMethods.MsiInstallLogMode.FilesInUse |
                MsiNativeMethods.MsiInstallLogMode.RMFilesInUse;

            // The handler registered before this call is written back into
            // mPreviousUIRecordHandler for Dispose.
            MsiNativeMethods.MsiSetExternalUIRecord(
                mUIRecordHandler,
                eventMasks,
                IntPtr.Zero,
                ref mPreviousUIRecordHandler );
        }

        #region IDisposable Members

        /// <summary>
        /// Reverses the constructor: first the earlier record handler is reinstated with an empty
        /// message mask, then the earlier internal UI level and owner window.
        /// </summary>
        public void Dispose()
        {
            // Receives this object's own handler back; the value is not needed.
            IntPtr unusedHandlerOut = IntPtr.Zero;

            MsiNativeMethods.MsiSetExternalUIRecord(
                mPreviousUIRecordHandler,
                MsiNativeMethods.MsiInstallLogMode.None,
                IntPtr.Zero,
                ref unusedHandlerOut );

            MsiNativeMethods.MsiSetInternalUI(
                mPreviousUILevel,
                ref mPreviousOwnerWindowHandle );

            GC.SuppressFinalize( this );
        }

        #endregion

        // Should be private, but needs to be public for delegate conversion to work
        public int OnExternalUIRecord( IntPtr context, UInt32 messageType, UInt32 hRecord )
        {
            try
            {
                // Done on the first record rather than in the constructor; from then on the
                // internal UI level is basic and progress-only, parented to the owner window.
                if( mFirstTimeMicrosoftHack )
                {
                    // A copy is passed so the ref call cannot overwrite the owner handle; the
                    // previous window it returns is discarded.
                    IntPtr unusedHandle = mOwnerWindowHandle;

                    MsiNativeMethods.MsiSetInternalUI(
                        MsiNativeMethods.MsiInstallUILevel.Basic |
                        MsiNativeMethods.MsiInstallUILevel.ProgressOnly,
                        ref unusedHandle );

                    mFirstTimeMicrosoftHack = false;
                }

                // A zero timeout only tests the event. When paused, the installer's callback
                // thread blocks here until resume or cancel is signaled, so the install makes no
                // progress meanwhile.
                if( !mResumeInstall.WaitOne( 0, true ) )
                {
                    mLog.Info( "Pausing operation at user's request" );

                    WaitHandle.WaitAny( new WaitHandle[]
                    {
                       mResumeInstall,
                       mCancelInstall
                    } );
                }

                // Checked after the pause wait, so a cancel issued while paused ends the wait and
                // aborts at once; Abort is returned for whatever record arrives next, and for
                // every record after it.
                if( mCancelInstall.WaitOne( 0, true ) )
                {
                    mLog.Info( "Canceling operation at user's request" );

                    return (int)MsiNativeMethods.MsiActionResult.Abort;
                }

                if( hRecord == 0 )
                {
                    // MSI will send us empty hRecord from time to time.
                    // Docs say these are "informational only" and can be
                    // safely ignored.

                    if( mLog.IsTraceEnabled )
                    {
                        mLog.Trace( "Empty record" );
                    }

                    return (int)MsiNativeMethods.MsiActionResult.None;
                }

                // Only the message-kind part of the packed type is used for routing; HandleError
                // reads the message box style bits from the full value.
                MsiNativeMethods.MsiInstallMessage messageTypePart =
                    MsiNativeMethods.CrackMessageType( messageType );

                switch( messageTypePart )
                {
                    case MsiNativeMethods.MsiInstallMessage.Initialize:
                        {
                            return (int)MsiNativeMethods.MsiActionResult.None;
                        }
                    case MsiNativeMethods.MsiInstallMessage.Info:
                        {
                            return (int)MsiNativeMethods.MsiActionResult.None;
                        }
                    case MsiNativeMethods.MsiInstallMessage.ActionStart:
                        {
                            return HandleActionStart( hRecord );
                        }
                    case MsiNativeMethods.MsiInstallMessage.ActionData:
                        {
                            return HandleActionData( hRecord );
                        }
                    case MsiNativeMethods.MsiInstallMessage.Error:
                        {
                            return HandleError( messageType, hRecord );
                        }
                    case MsiNativeMethods.MsiInstallMessage.Warning:
                        {
                            return (int)MsiNativeMethods.MsiActionResult.None;
                        }
                    case MsiNativeMethods.MsiInstallMessage.User:
                        {
                            return (int)MsiNativeMethods.MsiActionResult.None;
                        }
                    case MsiNativeMethods.MsiInstallMessage.FilesInUse:
                        {
                            return HandleFilesInUse( hRecord );
                        }
                    case MsiNativeMethods.MsiInstallMessage.FatalExit:
                        {
                            return HandleFatalExit( hRecord );
                        }
                    case MsiNativeMethods.MsiInstallMessage.OutOfDiskSpace:
                        {
                            return (int)MsiNativeMethods.MsiActionResult.None;
                        }
                    case MsiNativeMethods.MsiInstallMessage.Terminate:
                        {
                            return (int)MsiNativeMethods.MsiActionResult.None;
                        }
                    case MsiNativeMethods.MsiInstallMessage.Progress:
                        {
                            return HandleProgress( hRecord );
                        }
                    case MsiNativeMethods.MsiInstallMessage.CommonData:
                        {
                            return HandleCommonData( hRecord );
                        }
                    case MsiNativeMethods.MsiInstallMessage.ShowDialog:
                        {
                            return (int)MsiNativeMethods.MsiActionResult.None;
                        }
                    case MsiNativeMethods.MsiInstallMessage.ResolveSource:
                        {
                            return HandleResolveSource();
                        }
                    case MsiNativeMethods.MsiInstallMessage.RMFilesInUse:
                        {
                            return HandleRMFilesInUse( hRecord );
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch(Exception e)
            {
                // Any exception from a handler, such as a parse failure on a malformed field or an
                // MsiException from ExtractField, is logged here, and the record is answered with
                // 0.
                mLog.Error(
                    "OnExternalUIRecord failed",
                    e);
            }

            // Unhandled message types and errors return 0
            return 0;
        }

        /// <summary>
        /// Can be called from any thread; OnExternalUIRecord sees it when the next record arrives.
        /// </summary>
        internal void CancelAsync()
        {
            mLog.Debug( "Setting cancel" );

            mCancelInstall.Set();
        }

        /// <summary>
        /// Takes effect when the next record arrives: that callback blocks until ResumeAsync or
        /// CancelAsync is called.
        /// </summary>
        internal void PauseAsync()
        {
            mLog.Debug( "Setting pause" );

            mResumeInstall.Reset();
        }

        /// <summary>
        /// Releases a callback blocked by PauseAsync; calling it while not paused has no effect.
        /// </summary>
        internal void ResumeAsync()
        {
            mLog.Debug( "Setting resume" );

            mResumeInstall.Set();
        }

        /// <summary>
        /// Set by AddProcessToExitWhenUpdating each time the configured process is found, and kept
        /// afterwards; it stays null if that process is never found.
        /// </summary>
        public Process SimulatedProcessInUse
        {
            get;
            private set;
        }

        /// <summary>
        /// Only the InstallInitialize action gets extra handling; every other action start is
        /// answered None.
        /// </summary>
        private int HandleActionStart( uint hRecord )
        {
            int result = (int)MsiNativeMethods.MsiActionResult.None;

            string[] parsedFields = ParseRecord( "ActionStart", hRecord );

            // Field 1 of an ActionStart record is the action name; the comparison is
            // case-sensitive.
            if( String.Compare( "InstallInitialize", parsedFields[0], false, CultureInfo.InvariantCulture ) == 0 )
            {
                result = HandleInitializeActionStart( parsedFields );
            }

            return result;
        }

        /// <summary>
        /// Reports the configured process to exit when updating, if it can be found, when
        /// InstallInitialize starts. It is skipped once an RMFilesInUse record has been handled,
        /// and nothing is raised when no such process is configured or found.
        /// </summary>
        private int HandleInitializeActionStart( string[] parsedFields )
        {
            if( !mFilesInUseHandled )
            {
                Collection<Process> processesWithFilesInUse = new Collection<Process>();

                AddProcessToExitWhenUpdating( processesWithFilesInUse );

                if( processesWithFilesInUse.Count > 0 )
                {
                    OnFilesInUseDetectedEvent(
                        processesWithFilesInUse );
                }
            }

            return (int)MsiNativeMethods.MsiActionResult.None;
        }

        /// <summary>
        /// Progress records carry a subtype in field 1: 0 resets the totals, 1 sets the ActionData
        /// step, 2 adds ticks; any other subtype is ignored.
        /// </summary>
        private int HandleProgress( uint hRecord )
        {
            string[] parsedFields = ParseRecord("Progress", hRecord);

            // ParseRecord pads to four entries, so a record with no fields yields null here rather
            // than an index error.
            if(parsedFields == null || parsedFields[0] == null || parsedFields[0] == string.Empty)
            {
                return (int)MsiNativeMethods.MsiActionResult.None;
            }

            switch(char.ToUpper(parsedFields[0][0]))
            {
                case '0':
                {
                    // Subtype 0 layout: field 2 total ticks, field 3 direction (0 forward), field
                    // 4 choosing between the phase labelled Initializing (1) and the phase
                    // labelled Installing Components (anything else).
                    int forwardOrReverse = int.Parse(parsedFields[2]);

                    mProgressChangedEventArgs.Direction = (forwardOrReverse == 0)
                        ? InstallProgressChangedEventArgs.ProgressDirection.Forward
                        : InstallProgressChangedEventArgs.ProgressDirection.Backward;

                    int feedbackInfo = int.Parse(parsedFields[3]);
                    int totalSteps = int.Parse(parsedFields[1]);

                    if(feedbackInfo == 1)
                    {
                        mProgressChangedEventArgs.Description = "Initializing...";
                        // Example: a reset record 0, 500, 0, 1 sets the description to
                        // Initializing with a total of 500; 0, 1200, 0, 0 starts Installing
                        // Components through Reset with 1200 ticks.
                        mProgressChangedEventArgs.Initialize(totalSteps);
                    }
                    else
                    {
                        mProgressChangedEventArgs.Description = "Installing Components...";
                        mProgressChangedEventArgs.Reset(totalSteps);
                    }

                    OnProgressChangedEvent();

                    break;
                }
                case '1':
                {
                    // Subtype 1: field 2 is the ticks per ActionData record, and a nonzero field 3
                    // enables stepping. For 1, 200, 1 each later ActionData adds 200 ticks; for 1,
                    // 200, 0 ActionData stops moving the progress.
                    int enableActionData = int.Parse(parsedFields[2]);

                    if(enableActionData == 0)
                    {
                        mActionDataStep = null;
                    }
                    else
                    {
                        mActionDataStep = int.Parse(parsedFields[1]);
                    }

                    break;
                }
                case '2':
                {
                    // Reports that arrive before any subtype 0 reset are dropped, since there is
                    // no total yet to measure them against. Example: with a total of 1000, a
                    // record 2, 150 moves TicksElapsed from 300 to 450.
                    if(mProgressChangedEventArgs.TotalTickCount != 0)
                    {
                        mProgressChangedEventArgs.TicksElapsed += int.Parse(parsedFields[1]);

                        OnProgressChangedEvent();
                    }

                    break;
                }
            }

            return (int)MsiNativeMethods.MsiActionResult.None;
        }

        /// <summary>
        /// Marks the shared progress object finished and raises it once more without recalculating
        /// the time estimate; with no handler attached, nothing happens and the object is not
        /// marked finished either.
        /// </summary>
        internal void PublishFinalUpdate()
        {
            EventHandler<MsiProgressChangedEventArgs> progressHandler = ProgressChanged;

            if(progressHandler != null)
            {
                mProgressChangedEventArgs.Finished();

                progressHandler(
                       this,
                       mProgressChangedEventArgs );
            }
        }

        /// <summary>
        /// The content of ActionData is ignored; the record only counts as one step of
        /// mActionDataStep ticks when subtype 1 enabled stepping.
        /// </summary>
        private int HandleActionData( uint hRecord )
        {
            string[] parsedFields = ParseRecord( "ActionData", hRecord );

            if(parsedFields == null)
            {
                return (int)MsiNativeMethods.MsiActionResult.None;
            }

            // This is reported even during cached patch application which sends it
            // even though we didn't call MsiConfigureProduct.  In that case we haven't
            // reported a total count yet and the ticks are meaningless.
            if(mProgressChangedEventArgs.TotalTickCount == 0)
            {
                return (int)MsiNativeMethods.MsiActionResult.None;
            }

            if(mActionDataStep != null)
            {
                mProgressChangedEventArgs.TicksElapsed += mActionDataStep.Value;

                OnProgressChangedEvent();
            }

            return (int)MsiNativeMethods.MsiActionResult.None;
        }

        /// <summary>
        /// CommonData subtype 2 controls the Cancel button: a field 2 of "0" disallows cancelation,
        /// and any other value, including a missing field read as null, allows it; each such record
        /// raises ProgressChanged.
        /// </summary>
        private int HandleCommonData( uint hRecord )
        {
            string[] parsedFields = ParseRecord( "CommonData", hRecord );

            if(parsedFields == null || parsedFields[0] == null || parsedFields[0] == string.Empty)
            {
                return (int)MsiNativeMethods.MsiActionResult.None;
            }

            switch(char.ToUpper(parsedFields[0][0]))
            {
                case '2':
                {
                    if("0" == parsedFields[ 1 ])
                    {
                        mProgressChangedEventArgs.AllowCancelation = false;
                    }
                    else
                    {
                        mProgressChangedEventArgs.AllowCancelation = true;
                    }

                    OnProgressChangedEvent();

                    break;
                }
                case '0':
                {
                    // ignore system language id reports.

                    break;
                }
                case '1':
                {
                    // ignore user language id reports.

                    break;
                }
            }

            return (int)MsiNativeMethods.MsiActionResult.None;
        }

        /// <summary>
        /// Matches by process id, so two Process objects for the same running process count as one;
        /// the search is linear in the collection size.
        /// </summary>
        private bool IsProcessInCollection(Process theProcess, Collection<Process> processes)
        {
            foreach(Process aProcess in processes)
            {
                if (theProcess.Id == aProcess.Id)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Once an RMFilesInUse record has been handled, later FilesInUse records are answered Ok
        /// without parsing and without raising an event.
        /// </summary>
        private int HandleFilesInUse( uint hRecord )
        {
            if(mFilesInUseHandled)
            {
                return (int)MsiNativeMethods.MsiActionResult.Ok;
            }

            string[] parsedFields = ParseRecord( "FilesInUse", hRecord );

            Collection<Process> processesWithFilesInUse = new Collection<Process>();

            // The configured process goes in first, so later matches with the same id are skipped
            // by the duplicate check.
            AddProcessToExitWhenUpdating( processesWithFilesInUse );

            // FilesInUse fields come in pairs: the process name at an even index, its main window
            // title after it. A two-field record is padded to four entries, so the loop also
            // performs a lookup with a null name and title.
            for (int recordCounter = 0; recordCounter < parsedFields.Length; recordCounter++, recordCounter++ ) // Yes, two increments per cycle
            {
                string processName = parsedFields[recordCounter];
                string mainWindowTitle = parsedFields[recordCounter + 1];

                Process [] allProcessesWithFile = FindProcesses( processName, mainWindowTitle );

                foreach( Process aProcessWithFileInUse in allProcessesWithFile )
                {
                    if ( !IsProcessInCollection( aProcessWithFileInUse, processesWithFilesInUse ))
                    {
                        processesWithFilesInUse.Add( aProcessWithFileInUse );

                        mLog.Info(
                            "FilesInUse message identified process: '" +
                            aProcessWithFileInUse.ProcessName +
                            "' with ID: '" + aProcessWithFileInUse.Id +
                            "' with main window title: '" +
                            aProcessWithFileInUse.MainWindowTitle + "'" );
                    }
                }
            }

            // Raised even when no process was found, with an empty collection; the record is then
            // answered Ok and mFilesInUseHandled is left unchanged.
            OnFilesInUseDetectedEvent(
                processesWithFilesInUse );

            return (int)MsiNativeMethods.MsiActionResult.Ok;
        }

        /// <summary>
        /// Adds the process whose id is in ApplicationRecovery.ProcessToExitWhenUpdating, if one is
        /// configured and can be opened by id, and records it as SimulatedProcessInUse; a failed
        /// lookup is logged as a warning and adds nothing.
        /// </summary>
        private void AddProcessToExitWhenUpdating(
            Collection<Process> processesWithFilesInUse )
        {
            if( !ApplicationRecovery.ProcessToExitWhenUpdating.HasValue )
            {
                return;
            }

            Process currentProcess;

            try
            {
                currentProcess =
                    Process.GetProcessById(
                        ApplicationRecovery.ProcessToExitWhenUpdating.Value );

                SimulatedProcessInUse = currentProcess;

                mLog.Info(
                    "Simulating files-in-use for process: '" +
                    SimulatedProcessInUse.ProcessName +
                    "' with ID: '" + SimulatedProcessInUse.Id +
                    "' with main window title: '" +
                    SimulatedProcessInUse.MainWindowTitle + "'" );
            }
            catch( Exception e )
            {
                mLog.Warning( e.ToString() );

                return;
            }

            processesWithFilesInUse.Add( SimulatedProcessInUse );
        }

        /// <summary>
        /// Scans every running process for an exact main window title match, then requires an exact
        /// process name match too, except on OS version 5.0 where the title alone decides. Returns
        /// an empty array when nothing matches.
        /// </summary>
        private Process[] FindProcesses( string processName, string mainWindowTitle )
        {
            Process[] allProcesses = Process.GetProcesses();

            List<Process> allProcessesWithFile = new List<Process>();

            foreach( Process aProcess in allProcesses )
            {
                if ( aProcess.MainWindowTitle == mainWindowTitle )
                {
                    bool foundProcess = false;

                    if ( Environment.OSVersion.Version.Major == 5 &&
                         Environment.OSVersion.Version.Minor == 0 )
                    {
                        foundProcess = true;
                    }
                    else if ( aProcess.ProcessName == processName )
                    {
                        foundProcess = true;
                    }

                    if ( foundProcess )
                    {
                        allProcessesWithFile.Add( aProcess );
                    }
                }
            }

            return allProcessesWithFile.ToArray();
        }

        /// <summary>
        /// Handles the Restart Manager form of the files-in-use message, whose fields come in pairs
        /// with the process id at even indices. Every process it can open is reported, the
        /// files-in-use work is marked done, and Retry is returned.
        /// </summary>
        private int HandleRMFilesInUse( uint hRecord )
        {
            string[] parsedFields = ParseRecord( "RMFilesInUse", hRecord );

            Collection<Process> processesWithFilesInUse =
                new Collection<Process>();

            AddProcessToExitWhenUpdating( processesWithFilesInUse );

            for (int recordCounter = 0; recordCounter < parsedFields.Length; recordCounter++, recordCounter++ ) // Yes, two increments per cycle
            {
                Process aProcessWithFileInUse = null;

                try
                {
                    int processId;

                    // A non-numeric id, including a null padding entry from ParseRecord, ends the
                    // loop. Example: fields 1234, App padded to four entries open process 1234,
                    // then stop at the null third entry.
                    if( !int.TryParse(
                        parsedFields[ recordCounter ],
                        out processId ) )
                    {
                        break;
                    }

                    // Throws when no process has that id; the error is logged and the entry is
                    // skipped without ending the loop.
                    aProcessWithFileInUse =
                        Process.GetProcessById(
                            processId );

                    mLog.Info(
                        "RMFilesInUse message identified process: '" +
                        aProcessWithFileInUse.ProcessName +
                        "' with ID: '" + aProcessWithFileInUse.Id +
                        "' with main window title: '" +
                        aProcessWithFileInUse.MainWindowTitle + "'" );
                }
                catch( Exception e )
                {
                    mLog.Error(
                        e );
                }

                if ( aProcessWithFileInUse != null )
                {
                    processesWithFilesInUse.Add( aProcessWithFileInUse );
                }
            }

            // Raised even when the collection is empty.
            OnFilesInUseDetectedEvent(
                processesWithFilesInUse );

            // From here on, FilesInUse records are answered Ok and InstallInitialize no longer
            // reports the configured process.
            mFilesInUseHandled = true;

            return (int)MsiNativeMethods.MsiActionResult.Retry;
        }

        private int HandleResolveSource()
        {
            // Showing of dialog has been disabled, MsiMessageHandler will log error, and we want to force a re-apply
            if (mShowResolveSourceDialog == false)
            {
                return (int)MsiNativeMethods.MsiActionResult.None;
            }

            return (int)MsiNativeMethods.MsiActionResult.Ok;
        }

        /// <summary>
        /// Most recent error from an Error or FatalExit record; null until one arrives, and each
        /// later one replaces it.
        /// </summary>
        public MsiException LastInstallerException
        {
            get
            {
                return(mLastInstallerException);
            }
        }
        /// <summary>
        /// Field 1 of an error record is the numeric error code. When it does not parse, TryParse
        /// leaves errorCode at 0, a generic MsiException is built, and the log line reads error 0.
        /// </summary>
        private MsiException ExtractError( uint hRecord )
        {
            string[] parsedFields = ParseRecord( "Error", hRecord );

            MsiException result;

            UInt32 errorCode;

            if ( UInt32.TryParse( parsedFields[0], out errorCode ) )
            {
                result = new MsiException(
                    errorCode,
                    hRecord );
            }
            else
            {
                result = new MsiException(
                    "An unexpected Microsoft Installer error occurred. Unable to retrieve errorCode from installation context message.");
            }

            mLog.Error(
                "MsiMessageProcessor encountered error " +
                errorCode + ".",
                result );

            return(result);
        }

        /// <summary>
        /// Sends the error code to the owner window in a custom message before the dialog is shown.
        /// With SMTO_ABORTIFHUNG the call gives up if that window is hung and otherwise waits up to
        /// 10 seconds; every failure is logged and swallowed so the dialog still appears.
        /// </summary>
        private void SendLastErrorToOwnerWindow( uint errorCode )
        {
            try
            {
                IntPtr unusedResult;

                IntPtr hr = User32NativeMethods.SendMessageTimeout(
                    mOwnerWindowHandle,
                    32810, // msg='Esd',
                    new IntPtr(1),
                    new IntPtr(errorCode),
                    2, // SMTO_ABORTIFHUNG
                    10 * 1000, // timeout values are in milliseconds, so wait 10 seconds
                    out unusedResult );

                // A zero result with a last error of 0 means the wait ran out; any other last
                // error is turned into a Win32Exception carrying that code.
                if( hr == IntPtr.Zero )
                {
                    int win32Error = Marshal.GetLastWin32Error();

                    if( win32Error == 0)
                    {
                        throw new TimeoutException( "Timed out waiting for response from owner window." );
                    }
                    else
                    {
                        throw new Win32Exception( win32Error );
                    }
                }
            }
            catch( Exception e )
            {
                mLog.Error( e );
            }
        }

        /// <summary>
        /// The button style is the low four bits of the style; the icon and default button bits
        /// above them do not count.
        /// </summary>
        private bool IsMessageBoxRetryable( uint buttonAndIconStyle )
        {
            // MB_RETRYCANCEL
            if((buttonAndIconStyle & 0xF) == 5)
            {
                return true;
            }

            // MB_ABORTRETRYIGNORE
            if((buttonAndIconStyle & 0xF) == 2)
            {
                return true;
            }

            // MB_CANCELTRYCONTINUE
            if((buttonAndIconStyle & 0xF) == 6)
            {
                return true;
            }

            // other combinations are not directly retryable since they don't
            // offer a retry action button.
            return false;
        }

        /// <summary>
        /// Handles the error itself only when the buttons offer a retry, the exception does not say
        /// a whole-file patch is likely to fix it, there is an in-context message, and an owner
        /// window exists; otherwise it answers None.
        /// </summary>
        private int HandleError( uint messageType, uint hRecord )
        {
            // Always extract error so we have it as Exception.InnerException in case
            // we end up needing to go full circle and fail the original I.M.E.
            mLastInstallerException = ExtractError( hRecord );

            // The low 24 bits of an Error message type are the button, icon and default-button
            // flags the installer asks for; the high byte holds the message kind.
            uint buttonAndIconStyle = 0x00FFFFFF & messageType;

            if( IsMessageBoxRetryable( buttonAndIconStyle ) &&
                !mLastInstallerException.IsWholeFilePatchLikelyToFix &&
                !String.IsNullOrEmpty( mLastInstallerException.InContextErrorMessage ) &&
                mOwnerWindowHandle != IntPtr.Zero )
            {
                // Bit numbers are 0-origin, so this is really bit number 16 (first bit
                // that is "beyond" modal icon and button styles.
                uint MB_SERVICE_NOTIFICATION = 0x00010000;

                buttonAndIconStyle |= MB_SERVICE_NOTIFICATION;

                // Rewrites the buttons to Retry and Cancel. Abort/Retry/Ignore (2): 2 xor 2 = 0,
                // or 5 gives 5. Cancel/Try/Continue (6) also has bit 1 set, so it takes the same
                // branch: 6 xor 2 = 4, or 5 gives 5. Icon and higher bits are kept.
                if(mHideIgnoreOption)
                {
                    if((buttonAndIconStyle & 0x2) == 0x2)
                    {
                        buttonAndIconStyle = buttonAndIconStyle ^ 0x2;
                        buttonAndIconStyle = buttonAndIconStyle | 0x5;
                    }
                    else if((buttonAndIconStyle & 0x6) == 0x6)
                    {
                        buttonAndIconStyle = buttonAndIconStyle ^ 0x6;
                        buttonAndIconStyle = buttonAndIconStyle | 0x5;
                    }
                }

                try
                {
                    // Handle conditions when we don't want to let user select action: 1) when they're 
                    // trying to hit our retry limit without getting a show-stopping error, and 2) when
                    // we got an error, but there's no way to communicate the error string to the owner window.
                    // In both situations, we don't want to show a UI request and the user can't be trusted
                    // to make the right decision - we need to force the right decision instead.

                    if (mAutoRetryAttempts < mAutoRetryMaxCount && (buttonAndIconStyle & 0x5) == 0x5)
                    {
                        mLog.Warning("Encountered retryable error. Sleeping for " + mAutoRetryPauseDurationInSeconds
                            + " seconds in the hope that problem condition will go away.");
                        // Blocks the installer's callback thread for the pause before answering
                        // Retry.
                        Thread.Sleep(mAutoRetryPauseDurationInSeconds * 1000);
                        mAutoRetryAttempts++;

                        return (int)MsiNativeMethods.MsiActionResult.Retry;
                    }
                    else
                    {
                        // With a real error code, the owner window is told about it first and the
                        // dialog gets a Help button; an error code of 0 skips both.
                        if (mLastInstallerException.ErrorCode != 0)
                        {
                            SendLastErrorToOwnerWindow(mLastInstallerException.ErrorCode);
                            buttonAndIconStyle |= 16384; //MB_HELP=0x00004000 flag force a help button
                        }

                        // Waits up to three minutes for the user; the result is a dialog button
                        // id, which is handed back to the installer unchanged as the answer to the
                        // record.
                        int returnValue = User32NativeMethods.MessageBoxTimeout(
                            mOwnerWindowHandle,
                            mLastInstallerException.InContextErrorMessage,
                            "Software Update Error",
                            buttonAndIconStyle,
                            0, // language ID. we let the OS pick the user's choice.
                            180000 //3 min wait for user response or "ActiveXHang" occurs at 3.5 minutes
                            );

                        const int RESULT_MESSAGEBOX_TIMEOUT = 32000; // Rough number to flag what our magic modified message box returns

                        // A timed-out dialog is answered with None, the same answer as for errors
                        // this object does not handle.
                        if (returnValue == RESULT_MESSAGEBOX_TIMEOUT)
                        {
                            mLog.Info("Timed out waiting for user to respond to error message dialog.");
                            return (int)MsiNativeMethods.MsiActionResult.None;
                        }
                        else
                        {
                            // Ctrl is read after the dialog closes; if it is held down, later
                            // dialogs keep their Ignore or Continue buttons for the rest of this
                            // instance's life.
                            Keyboard keyboard = new Keyboard();
                            if (keyboard.CtrlKeyDown)
                            {
                                mHideIgnoreOption = false;
                            }
                            // DialogResult values share their numbers with the Win32 button ids,
                            // so the enum gives a readable name for the log.
                            mLog.Info("User responded to error message dialog by selecting " + Enum.GetName(typeof(DialogResult), returnValue) + ".");
                            return returnValue;
                        }
                    }
                }
                catch( Exception e )
                {
                    // Fallback when anything above throws: the same prompt, possibly with the Help
                    // flag already added, is shown with the plain MessageBox, which has no timeout
                    // and waits for the user however long it takes.
                    mLog.Error( e );

                    int returnValue = User32NativeMethods.MessageBox(
                        mOwnerWindowHandle,
                        mLastInstallerException.InContextErrorMessage,
                        "Software Update Error",
                        buttonAndIconStyle );

                    mLog.Info(
                        "User responded to error message dialog by selecting " +
                        Enum.GetName( typeof( DialogResult ), returnValue ) + "." );

                    return returnValue;
                }
            }
            else
            {
                // This really means, let the I.M.E. return the error code directly.
                return (int)MsiNativeMethods.MsiActionResult.None;
            }
        }



        /// <summary>
        /// Keeps the error for LastInstallerException without showing anything; None leaves the
        /// fatal exit to the installer.
        /// </summary>
        private int HandleFatalExit( uint hRecord )
        {
            mLastInstallerException = ExtractError( hRecord );

            return (int)MsiNativeMethods.MsiActionResult.None;
        }

        /// <summary>
        /// Reads every field of the record into a zero-based array, with record field 1 at index 0,
        /// and traces them as messageType: 1:value 2:value. The array is at least four long, and
        /// slots past the real field count stay null, so callers may index 0 to 3 without a range
        /// check.
        /// </summary>
        private string[] ParseRecord( string messageType, uint hRecord )
        {
            StringBuilder tempFieldCollector = new StringBuilder();

            tempFieldCollector.Append( messageType + ":" );

            // The count excludes field 0, the template field, which is never read here.
            uint numberOfRecords = MsiNativeMethods.MsiRecordGetFieldCount( hRecord );

            const int MIN_NUMBER_OF_RECORD_FIELDS_TO_ALLOCATE = 4;

            //Documentation mentions that ActionData has as many as four fields, but apparently we
            //can end up with more, so allocate 4 fields even if less or nothing is expected,
            //thus avoiding an exception when we end up with more fields than expected.
            uint numberOfRecordsToAllocate = ( numberOfRecords > MIN_NUMBER_OF_RECORD_FIELDS_TO_ALLOCATE ) ?
                numberOfRecords : MIN_NUMBER_OF_RECORD_FIELDS_TO_ALLOCATE;

            // Example: a two-field record gives four slots with the last two null; a six-field
            // record gives six slots.
            string[] result = new string[numberOfRecordsToAllocate];

            for (uint recordIndex = 1; recordIndex <= numberOfRecords; recordIndex++)
            {
                result[recordIndex - 1] = ExtractField(hRecord, recordIndex);

                tempFieldCollector.Append(
                    " " +
                    recordIndex.ToString() +
                    ":" +
                    result[recordIndex - 1]);
            }

            // The trace text is built whether or not tracing is on; only writing it is skipped.
            if(mLog.IsTraceEnabled)
            {
                mLog.Trace( tempFieldCollector.ToString() );
            }

            return result;
        }

        /// <summary>
        /// Uses a two-call sizing pattern: the first call with a zero-length buffer reports the
        /// needed length, and the second reads the value. Any result other than success throws
        /// MsiException, which OnExternalUIRecord catches and answers with 0.
        /// </summary>
        private static string ExtractField( uint hRecord, uint fieldIndex )
        {
            uint stringLength = 0;

            StringBuilder tempResults = new StringBuilder( (int)stringLength );

            uint hr = MsiNativeMethods.MsiRecordGetString(
                hRecord,
                fieldIndex,
                tempResults,
                ref stringLength );

            // Example: for a field holding abc, the first call reports 3 characters, the length
            // becomes 4 to leave room for the terminator, and the second call reads abc.
            if( hr == MsiNativeMethods.ERROR_MORE_DATA )
            {
                // MSI doesn't explicitly mention a null-terminator expectation,
                // but experience shows that StringBuilder needs one.
                stringLength++;

                tempResults.EnsureCapacity(
                    (int)stringLength );

                hr = MsiNativeMethods.MsiRecordGetString(
                    hRecord,
                    fieldIndex,
                    tempResults,
                    ref stringLength );
            }

            if( hr != MsiNativeMethods.ERROR_SUCCESS )
            {
                mLog.Error( "Failed to extract record entry " + fieldIndex );

                throw
                    new MsiException(
                        hr,
                        "Failed to extract record entry " + fieldIndex + "." );
            }

            return tempResults.ToString();
        }



        // --------------------------------------------------------
        // Event Methods
        // --------------------------------------------------------
        private void OnProgressChangedEvent()
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null invocation.
            EventHandler<MsiProgressChangedEventArgs> progressHandler = ProgressChanged;

            if( progressHandler != null )
            {
                // The time-remaining estimate is refreshed before each raise.
                mProgressChangedEventArgs.CalculateTimeRemainingEstimate();
                progressHandler(
                        this,
                        mProgressChangedEventArgs );
            }
        }

        /// <summary>
        /// Wraps the caller's collection in a new args object on each raise; nothing is raised when
        /// there are no subscribers.
        /// </summary>
        private void OnFilesInUseDetectedEvent(
            Collection<Process> processes )
        {
            EventHandler<FilesInUseDetectedEventArgs> filesInUseDetectedHandler = FilesInUseDetected;

            if( filesInUseDetectedHandler != null )
            {
                FilesInUseDetectedEventArgs e = new FilesInUseDetectedEventArgs(
                    processes );

                filesInUseDetectedHandler(
                        this,
                        e );
            }
        }

        // --------------------------------------------------------
        // Fields
        // --------------------------------------------------------
        private static readonly DotNetLogger mLog = DotNetLogger.GetInstance( MethodInfo.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// Counts the automatic retries made in HandleError against the limit of ten; it is only
        /// ever incremented.
        /// </summary>
        private int mAutoRetryAttempts = 0;
        private MsiException mLastInstallerException = null;
    }
}
