/*
 * Wraps a Windows Restart Manager session so that processes and services using given files can be
 * found, shut down and later restarted. A session is started or joined on construction, and
 * resources are registered. After that, ShutdownApplicationsAndServices and then
 * RestartApplicationsAndServices are called, and every later native call uses the stored session
 * handle until Dispose or EndSession ends it. For an admin caller or a server OS, shutdown first
 * records the executable path and restart arguments of main-window processes, and restart
 * relaunches from that record instead of calling RmRestart. Helpers at the end convert strings,
 * process identities and result arrays to and from unmanaged memory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;

namespace Intuit.Jalrato.Esd.Core.Specific.RestartManager
{
    /// <summary>
    /// Helper class for the Restart Manager APIs.
    /// </summary>
    public class RestartManagerSessionHelper : RestartManagerSession, IDisposable
    {
        /// <summary>
        /// Set only by the starting constructor; a joined session leaves it null, so SessionKey
        /// returns null there.
        /// </summary>
        private string mSessionKey = null;
        /// <summary>
        /// Nullable so Dispose can tell whether a session was ever opened; it becomes 0 once the
        /// session ends.
        /// </summary>
        private uint? mSessionHandle = null;
        /// <summary>
        /// Filled by SaveApplicationRestartSettings during shutdown and read by the relaunch
        /// workaround; null until then.
        /// </summary>
        private ReadOnlyCollection<ProcessDescriptor> mRestartableProcesses = null;
        /// <summary>
        /// Makes Dispose end the native session at most once, whether reached through Dispose,
        /// EndSession or the finalizer.
        /// </summary>
        private bool mDisposed = false;

        private static readonly DotNetLogger mLog = DotNetLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Begins a new Restart Manager Session
        /// </summary>
        public RestartManagerSessionHelper()
        {
            // Throws PlatformNotSupportedException before any native call when the OS major
            // version is below 6.
            CheckRestartManagerSupported();

            // Build the session key buffer.
            char[] sessionKey = new char[RestartManagerNativeMethods.CCH_RM_SESSION_KEY + 1];

            // Start the new Restart Manager Session.
            uint sessionHandle;
            // The buffer holds CCH_RM_SESSION_KEY characters plus one for the terminating null,
            // and the flags argument is 0. A nonzero result becomes a Win32Exception with that
            // error code, and no handle is kept.
            uint ret = RestartManagerNativeMethods.RmStartSession(out sessionHandle, 0, sessionKey);
            if (ret != 0)
                throw new Win32Exception((int)ret);

            // Assign the output to member variables.
            mSessionHandle = sessionHandle;
            // Substring drops the trailing null slot, so the key has exactly CCH_RM_SESSION_KEY
            // characters and can be passed to Join.
            mSessionKey = (new string(sessionKey)).Substring(0, RestartManagerNativeMethods.CCH_RM_SESSION_KEY);

            mLog.Info("Restart Manager session started. Session key: '" + mSessionKey + "'.");
        }

        /// <summary>
        /// Joins an existing Restart Manager Session
        /// </summary>
        /// <param name="sessionKey">The key of the Restart Manager Session to join</param>
        public RestartManagerSessionHelper(string sessionKey)
        {
            // The extra slot stays '\0' and terminates the key. CopyTo throws
            // ArgumentOutOfRangeException when sessionKey is shorter than CCH_RM_SESSION_KEY, and
            // characters past that length are ignored.
            char[] key = new char[RestartManagerNativeMethods.CCH_RM_SESSION_KEY + 1];
            sessionKey.CopyTo(0, key, 0, RestartManagerNativeMethods.CCH_RM_SESSION_KEY);

            uint sessionHandle;
            uint ret = RestartManagerNativeMethods.RmJoinSession(out sessionHandle, key);
            if (ret != 0)
                throw new Win32Exception((int)ret);

            mSessionHandle = sessionHandle;
        }

        private static void CheckRestartManagerSupported()
        {
            if (!IsNativeRestartManagerSupported)
            {
                throw new PlatformNotSupportedException("Restart Manager not supported on this Operating System.");
            }
        }

        public static bool IsNativeRestartManagerSupported
        {
            get
            {
                Version ver = Environment.OSVersion.Version;

                return (ver.Major >= 6); // Exclude Windows XP
            }
        }

        /// <summary>
        /// Disposes the Restart Manager Session, if not explicitly disposed.
        /// </summary>
        ~RestartManagerSessionHelper()
        {
            // Runs only when Dispose was not called, because Dispose suppresses finalization; it
            // still ends the native session.
            Dispose(false);
        }

        /// <summary>
        /// Static constructor that joins an existing Restart Manager Session
        /// </summary>
        /// <param name="sessionKey">The key of the Restart Manager Session to join</param>
        public static RestartManagerSessionHelper Join(string sessionKey)
        {
            // The joining constructor does not check the OS itself, so the check is made here
            // before joining.
            CheckRestartManagerSupported();
            return new RestartManagerSessionHelper(sessionKey);
        }

        #region Public Properties

        /// <summary>
        /// Returns the Restart Manager Session Key
        /// </summary>
        public string SessionKey
        {
            get
            {
                return mSessionKey;
            }
        }

        /// <summary>
        /// Returns the Restart Manager Session Handle
        /// </summary>
        [CLSCompliant(false)]
        public uint SessionHandle
        {
            get
            {
                // Both constructors either assign the handle or throw, so Value is present; after
                // Dispose it reads 0.
                return mSessionHandle.Value;
            }
        }

        #endregion Public Properties

        #region Resource Registration

        /// <summary>
        /// Adds a collection of resources that are to be shutdown and restarted by the Restart Manager.
        /// </summary>
        public void RegisterResources(Collection<string> fileNames, Collection<Process> applications, Collection<string> serviceNames)
        {
            Collection<RM_UNIQUE_PROCESS> uniqueProcessList = null;

            // A null applications collection passes null on, so no processes are registered.
            if (applications != null)
            {
                // Convert Processes to RM_UNIQUE_PROCESS structures
                uniqueProcessList = new Collection<RM_UNIQUE_PROCESS>();

                foreach (Process proc in applications)
                {
                    RM_UNIQUE_PROCESS uniqueProcess = new RM_UNIQUE_PROCESS();
                    // Restart Manager identifies a process by its id together with its start time,
                    // so a later process that reuses the id does not match.
                    uniqueProcess.dwProcessId = (uint)proc.Id;

                    DateTime? processStartTime = null;
                    // StartTime throws when the process belongs to another user or has exited;
                    // such a process is logged and left out of the registration instead of failing
                    // the whole call.
                    try
                    {
                        processStartTime = proc.StartTime;
                    }
                    catch(Exception e)
                    {
                        mLog.Warning("Error encountered retrieving process Start Time; must be a service running under a different user.", e);
                    }

                    if (processStartTime != null)
                    {
                        uniqueProcess.ProcessStartTime = ConvertDateTimeToFileTime(processStartTime.Value);
                        uniqueProcessList.Add(uniqueProcess);
                    }
                }
            }

            RegisterResources(fileNames, uniqueProcessList, serviceNames);
        }

        private void RegisterResources(Collection<string> fileNames, Collection<RM_UNIQUE_PROCESS> applications, Collection<string> serviceNames)
        {
            IntPtr[] nativeFileNames = null;
            IntPtr[] nativeServiceNames = null;

            try
            {
                uint fileCount = 0;
                // Null and empty collections both pass a count of 0 with a null array for that
                // kind of resource.
                if ((fileNames != null) && (fileNames.Count > 0))
                {
                    fileCount = (uint)fileNames.Count;
                    // Each name is copied into its own unmanaged UTF-16 block; the finally block
                    // frees these whether or not the native call succeeds.
                    nativeFileNames = AllocStringPointerArray((string[])(new System.Collections.ArrayList(fileNames)).ToArray(typeof(string)));
                }

                RM_UNIQUE_PROCESS[] uniqueProcessApplications = null;
                uint uniqueApplicationsCount = 0;
                if ((applications != null) && (applications.Count > 0))
                {
                    uniqueApplicationsCount = (uint)applications.Count;
                    uniqueProcessApplications = (new List<RM_UNIQUE_PROCESS>(applications)).ToArray();
                }

                uint serviceCount = 0;
                if ((serviceNames != null) && (serviceNames.Count > 0))
                {
                    serviceCount = (uint)serviceNames.Count;
                    nativeServiceNames = AllocStringPointerArray((string[])(new System.Collections.ArrayList(serviceNames)).ToArray(typeof(string)));
                }

                // Each count comes from the same collection Count that built its array, so counts
                // and array lengths agree; a nonzero result throws after the finally block has
                // freed memory.
                uint ret = RestartManagerNativeMethods.RmRegisterResources(
                    mSessionHandle.Value, fileCount, nativeFileNames, uniqueApplicationsCount, uniqueProcessApplications, serviceCount, nativeServiceNames);

                if (ret != 0)
                    throw new Win32Exception((int)ret);                
            }
            finally 
            {
                // Only arrays that were actually allocated are freed; an exception from allocation
                // or registration still reaches here.
                if (nativeFileNames != null)
                {
                    FreeStringPointerArray(nativeFileNames);
                }
                if (nativeServiceNames != null)
                {
                    FreeStringPointerArray(nativeServiceNames);
                }   
            }

        }
        #endregion Resource Registration

        #region Process Enumeration
        /// <summary>
        /// Enumerates the processes that are currently using a resource registered with the Restart Manager.
        /// </summary>
        [CLSCompliant(false)]
        public ReadOnlyCollection<ProcessDescriptor> GetAffectedProcesses(out RebootReason rebootReason)
        {
            uint arrayLength = 0;
            uint arraySize = 0;
            uint lpdwRebootReasons = 0;
            List<ProcessDescriptor> procList = new List<ProcessDescriptor>();

            // The first call passes a zero-size buffer and a null pointer only to learn how many
            // entries exist, and arrayLength returns that count.
            uint ret = RestartManagerNativeMethods.RmGetList_GetProcessCount(
                mSessionHandle.Value, out arrayLength, ref arraySize, IntPtr.Zero, ref lpdwRebootReasons);

            // ERROR_MORE_DATA is expected when processes are found, due to 0 arraySize.
            if (ret == RestartManagerNativeMethods.ERROR_MORE_DATA)
            {
                // Freed in finally whether marshaling succeeds or throws.
                IntPtr coTaskPtr = IntPtr.Zero; // Pointer to our unmanaged memory array
                // The count from the first call sizes the buffer: 3 processes take 3 times
                // Marshal.SizeOf(RM_PROCESS_INFO) bytes, and arraySize is set to 3 so the second
                // call knows its capacity in entries.
                try
                {
                    // Set actual memory length.
                    arraySize = arrayLength;

                    // Derive element size using Marshal.
                    int elementSize = Marshal.SizeOf(typeof(RM_PROCESS_INFO));

                    // Allocate memory.
                    coTaskPtr = Marshal.AllocCoTaskMem(((int)arrayLength) * elementSize);

                    // Call again with the Co-Task Mem pointer.
                    ret = RestartManagerNativeMethods.RmGetList(mSessionHandle.Value, out arrayLength, ref arraySize, coTaskPtr, out lpdwRebootReasons);
                    // Any nonzero result from the second call throws, including ERROR_MORE_DATA if
                    // the buffer is now too small, and the buffer is still freed.
                    if (ret != 0)
                    {
                        throw new Win32Exception((int)ret);
                    }

                    // Marshal the unmanaged memory results to our RM_PROCESS_INFO array.
                    RM_PROCESS_INFO[] arrayResults = (RM_PROCESS_INFO[])MarshalPointerToArray(coTaskPtr, arrayLength, typeof(RM_PROCESS_INFO));

                    // arrayLength was overwritten by the second call with the number of entries
                    // actually written, which is how many were marshaled; the reboot reason also
                    // comes from this call.
                    rebootReason = (RebootReason)lpdwRebootReasons;

                    foreach (RM_PROCESS_INFO rmProcessInfo in arrayResults)
                    {
                        // Each native record is copied into a managed ProcessDescriptor; the
                        // numeric type and status fields are cast straight to the managed enums,
                        // so those enum values must match the native constants.
                        ProcessDescriptor procDesc = new ProcessDescriptor();

                        UniqueProcess uniq = new UniqueProcess();
                        uniq.ProcessId = rmProcessInfo.dwProcessId;
                        uniq.ProcessStartTime = rmProcessInfo.ProcessStartTime;
                        procDesc.UniqueProcess = uniq;

                        procDesc.ApplicationType = (ApplicationType)rmProcessInfo.ApplicationType;
                        procDesc.ApplicationStatus = (ApplicationStatus)rmProcessInfo.AppStatus;
                        procDesc.Restartable = rmProcessInfo.bRestartable;

                        procDesc.ServiceShortName = rmProcessInfo.strServiceShortName;
                        procDesc.TerminalServicesSessionId = rmProcessInfo.TSSessionId;

                        procList.Add(procDesc);
                    }

                }
                finally
                {
                    if (coTaskPtr != IntPtr.Zero)
                    {
                        // Free pointer memory.
                        Marshal.FreeCoTaskMem(coTaskPtr);
                    }
                }
            }
            else if (ret != 0)
            {
                // Any other failure from the first call throws.
                throw new Win32Exception((int)ret);
            }
            else
            {
                // A zero result from the first call means no process uses the registered
                // resources, so the list stays empty and only the reboot reason is reported.
                rebootReason = (RebootReason)lpdwRebootReasons;
            }

            return new ReadOnlyCollection<ProcessDescriptor>(procList);
        }
        #endregion Process Enumeration

        #region Filter Methods

        /// <summary>
        /// Identifies a resource that should not be shut down when calling the Restart Manager's 
        /// RmShutdown method. 
        /// </summary>
        public void DisableExecutableShutdown(string exeName)
        {
            // A file name with a null service name adds a filter by executable, and IntPtr.Zero
            // supplies no process identity; a nonzero result throws.
            uint ret = RestartManagerNativeMethods.RmAddFilter_FilenameOrServiceName(
                mSessionHandle.Value, exeName, IntPtr.Zero, null, RM_FILTER_ACTION.NoShutdown);

            if (ret != 0)
                throw new Win32Exception((int)ret);
        }

        /// <summary>
        /// Identifies a resource that should not be restarted when calling the Restart Manager's 
        /// RmRestart method. 
        /// </summary>
        public void DisableExecutableRestart(string exeName)
        {
            uint ret = RestartManagerNativeMethods.RmAddFilter_FilenameOrServiceName(
                mSessionHandle.Value, exeName, IntPtr.Zero, null, RM_FILTER_ACTION.NoRestart);

            if (ret != 0)
                throw new Win32Exception((int)ret);
        }

        /// <summary>
        /// Identifies a resource that should not be shut down when calling the Restart Manager's 
        /// RmShutdown method. 
        /// </summary>
        public void DisableServiceShutdown(string serviceName)
        {
            // Here the file name is null and the service name is set, so the filter matches a
            // service by short name rather than an executable.
            uint ret = RestartManagerNativeMethods.RmAddFilter_FilenameOrServiceName(
                mSessionHandle.Value, null, IntPtr.Zero, serviceName, RM_FILTER_ACTION.NoShutdown);

            if (ret != 0)
                throw new Win32Exception((int)ret);
        }

        /// <summary>
        /// Identifies a resource that should not be restarted when calling the Restart Manager's 
        /// RmRestart method. 
        /// </summary>
        public void DisableServiceRestart(string serviceName)
        {
            uint ret = RestartManagerNativeMethods.RmAddFilter_FilenameOrServiceName(
                mSessionHandle.Value, null, IntPtr.Zero, serviceName, RM_FILTER_ACTION.NoRestart);

            if (ret != 0)
                throw new Win32Exception((int)ret);
        }

        /// <summary>
        /// Identifies a resource that should not be shut down when calling the Restart Manager's 
        /// RmShutdown method. 
        /// </summary>
        public void DisableApplicationShutdown(int processId, DateTime processStartTime)
        {
        }

        /// <summary>
        /// Identifies a resource that should not be restarted when calling the Restart Manager's 
        /// RmRestart method. 
        /// </summary>
        public void DisableApplicationRestart(int processId, DateTime processStartTime)
        {
        }

        #endregion Filter Methods

        #region Shutdown/Restart Methods

        /// <summary>
        /// Passed to RmShutdown and RmRestart as the progress callback; progress values are
        /// ignored.
        /// </summary>
        private void StatusCallback(uint percentComplete)
        {
            // no-op
        }

        private string SafelyGetMainModuleFileName(Process process)
        {
            // MainModule throws for a process this one cannot inspect, such as one that has exited
            // or lacks access; the error is logged and null is returned, which later keeps the
            // process out of the relaunch.
            try
            {
                if (process.MainModule == null)
                {
                    return null;
                }
                else
                {
                    return process.MainModule.FileName;
                }
            }
            catch (Exception e)
            {
                mLog.Error(e);
                return null;
            }
        }

        private void SaveApplicationRestartSettings()
        {
            RebootReason rebootReason;
            // Path and restart arguments are read from the live processes, so this runs before
            // RmShutdown terminates them.
            ReadOnlyCollection<ProcessDescriptor> processList = GetAffectedProcesses(out rebootReason);
            foreach (ProcessDescriptor procDesc in processList)
            {
                // Only main-window processes are recorded for relaunch; other types keep a null
                // path and are skipped by the workaround.
                if (procDesc.ApplicationType == ApplicationType.MainWindow)
                {
                    // GetProcessById throws if the process has already exited; that exception
                    // leaves this method and makes ShutdownApplicationsAndServices return false
                    // before RmShutdown is called.
                    Process netProc = Process.GetProcessById((int)procDesc.UniqueProcess.ProcessId);
                    if (netProc != null)
                    {
                        procDesc.ExecutablePath = SafelyGetMainModuleFileName(netProc);
                        if (procDesc.ExecutablePath != null)
                        {
                            // Arguments are read only when a path was found; if the handle or the
                            // settings cannot be read they come back as an empty string.
                            procDesc.RestartCommandLineArgs = ApplicationRecoveryHelper.GetApplicationRestartCommandLineArgs(netProc);
                        }
                    }
                }
            }

            // The whole list is stored, including non-main-window entries, which the relaunch loop
            // filters again.
            mRestartableProcesses = processList;
        }

        /// <summary>
        /// Discovers processes and services which are using a set of resources and shuts them down.
        /// </summary>
        /// <returns>True if all applications and services are successfuly shut down.</returns>
        public bool ShutdownApplicationsAndServices()
        {
            try
            {
                // Settings are captured for admin callers and on server systems;
                // RestartApplicationsAndServices uses native RmRestart for a non-admin caller on a workstation.
                if (WindowsUtilities.IsCurrentUserRunningAsAnAdmin() || !WindowsUtilities.IsWorkstationOperatingSystem)
                {
                    SaveApplicationRestartSettings();
                }

                // ForceShutdown asks Restart Manager to terminate processes and services that do
                // not close when asked.
                uint ret = RestartManagerNativeMethods.RmShutdown(mSessionHandle.Value, RM_SHUTDOWN_TYPE.ForceShutdown, StatusCallback);
                if (ret != 0)
                    throw new Win32Exception((int)ret);

                return true;
            }
            catch (Exception e)
            {
                // Every failure, including one from capturing settings, is logged and reported as
                // false instead of being thrown.
                mLog.Error("Failure calling RmShutdown", e);
                return false;
            }
        }

        /// <summary>
        /// Restarts a set of applications and services that were previously shut down by the RmShutdown. 
        /// </summary>
        /// <returns>True if the applications and services were restarted.</returns>
        public bool RestartApplicationsAndServices()
        {
            try
            {
                // This test is the negation of the one in ShutdownApplicationsAndServices, so
                // restart takes the path that matches what shutdown prepared: native RmRestart
                // here, otherwise the saved list.
                if (!WindowsUtilities.IsCurrentUserRunningAsAnAdmin() && WindowsUtilities.IsWorkstationOperatingSystem)
                {
                    mLog.Info("Restarting applications (and services) using native Restart Manager (RmRestart)");

                    // The second argument is 0 flags; a nonzero result throws and is turned into
                    // false below.
                    uint ret = RestartManagerNativeMethods.RmRestart(mSessionHandle.Value, 0, StatusCallback);
                    if (ret != 0)
                    {
                        throw new Win32Exception((int)ret);
                    }
                    return true;
                }
                else
                {
                    // Needs the list saved during shutdown; if shutdown was not called, the null
                    // list makes the loop throw, which is logged and returned as false.
                    return RestartApplicationsUsingWorkaround();
                }

            }
            catch (Exception e)
            {
                mLog.Error(e);
                return false;
            }
        }

        private bool RestartApplicationsUsingWorkaround()
        {
            // Starts true and turns false on any single failed launch; the remaining processes are
            // still attempted.
            bool retVal = true;
            bool isUacEnabled = WindowsUtilities.IsUacEnabled;
            bool isWorkstationOS = WindowsUtilities.IsWorkstationOperatingSystem;

            foreach (ProcessDescriptor procDesc in mRestartableProcesses)
            {
                if ((procDesc.ApplicationType == ApplicationType.MainWindow) && (procDesc.ExecutablePath != null))
                {
                    // With UAC enabled on a workstation, the launch goes through
                    // CreateProcessNonElevated; otherwise Process.Start starts the process under
                    // this process's own account and rights.
                    if (isUacEnabled && isWorkstationOS)
                    {
                        try
                        {
                            mLog.Info("Starting non-elevated process: '" + procDesc.ExecutablePath + "' with arguments: '" + procDesc.RestartCommandLineArgs + "'.");
                            WindowsUtilities.CreateProcessNonElevated(procDesc.ExecutablePath, procDesc.RestartCommandLineArgs, false);
                        }
                        catch (Exception e)
                        {
                            mLog.Error("Failed to start non-elevated process: '" + procDesc.ExecutablePath + "' with arguments: '" + procDesc.RestartCommandLineArgs + "'.", e);
                            retVal = false;
                        }
                    }
                    else
                    {
                        try
                        {
                            mLog.Info("Starting process using Process.Start(...): '" + procDesc.ExecutablePath + "' with arguments: '" + procDesc.RestartCommandLineArgs + "'.");

                            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                            start.FileName = procDesc.ExecutablePath;
                            start.Arguments = procDesc.RestartCommandLineArgs;

                            using (Process process = System.Diagnostics.Process.Start(start))
                            {
                                // Waits up to 30000 ms (30 seconds) for the new process to become
                                // idle for input; a timeout does not count as a failure, but an
                                // exception from the wait does.
                                process.WaitForInputIdle(30000);
                            }
                        }
                        catch (Exception e)
                        {
                            mLog.Error("Failed to start process: '" + procDesc.ExecutablePath + "' with arguments: '" + procDesc.RestartCommandLineArgs + "'.", e);
                            retVal = false;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Cancels the current Restart Manager operation.
        /// </summary>
        public void CancelCurrentTask()
        {
            // RestartManagerNativeMethods.RmCancelCurrentTask requires Win Vista or later.
            uint ret = RestartManagerNativeMethods.RmCancelCurrentTask(mSessionHandle.Value);

            if (ret != 0)
                throw new Win32Exception((int)ret);
        }

        #endregion Shutdown/Restart Methods

        #region Session Management
        /// <summary>
        /// Ends the Restart Manager Session.
        /// </summary>
        public override void EndSession()
        {
            // Ends the session through Dispose, so finalization is suppressed and later Dispose
            // calls do nothing.
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The native end runs only once, and the handle check skips an object whose handle was
            // never assigned.
            if (!mDisposed && mSessionHandle != null)
            {
                // Always call EndSession, even if disposing is false.
                uint ret = RestartManagerNativeMethods.RmEndSession(mSessionHandle.Value);
                // The error is wrapped in a Win32Exception only to log its message and is never
                // rethrown, because this may run on the finalizer thread, where an escaping
                // exception ends the process.
                if (ret != 0)
                {
                    try
                    {
                        throw new Win32Exception((int)ret);
                    }
                    catch (Exception e)
                    {
                        mLog.Error(e);
                    }
                }

                // Set to 0 rather than null, so SessionHandle reads 0 after the session ends.
                mSessionHandle = 0;
            }

            // Marked disposed even when there was no handle, so a later finalizer run does
            // nothing.
            mDisposed = true;
        }
        #endregion Session Management


        #region System DateTime to FILETIME Conversion

        static DateTime ConvertFileTimeToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME fileTime)
        {
            // The high half is shifted up 32 bits, and the low half is cast to uint first so that
            // a set top bit is not sign-extended over the high half: high 1 and low -1 give
            // 0x1FFFFFFFF.
            return DateTime.FromFileTime((((long)fileTime.dwHighDateTime) << 32) | ((uint)fileTime.dwLowDateTime));
        }


        internal static System.Runtime.InteropServices.ComTypes.FILETIME ConvertDateTimeToFileTime(DateTime dateTime)
        {
            // ToFileTime gives UTC 100-nanosecond ticks since 1601 and throws for earlier dates.
            // For 0x180000000 the high half is 1 and the low half keeps the bit pattern 0x80000000
            // as a negative int.
            long time = dateTime.ToFileTime();
            System.Runtime.InteropServices.ComTypes.FILETIME fileTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
            fileTime.dwHighDateTime = HiWord(time);
            fileTime.dwLowDateTime = LoWord(time);
            return fileTime;
        }
        #endregion System DateTime to FILETIME Conversion

        #region System DateTime to FILETIME Conversion

        static int LoWord(long value)
        {
            // Masks to the low 32 bits; the int cast keeps the bit pattern, so values from
            // 0x80000000 up become negative ints.
            return (int)(value & 0xFFFFFFFF);
        }


        static int HiWord(long value)
        {
            // For non-negative file times this shift yields exactly the upper 32 bits.
            return (int)(value >> 32);
        }
        #endregion System DateTime to FILETIME Conversion


        #region Marshalling Helper Methods

        /// <summary>
        /// Returns the structures using an pointer to an array.
        /// </summary>
        /// <param name="pointer">A pointer to an array of structures</param>
        /// <param name="elementCount">The array length.</param>
        /// <param name="elementType">The structure type of each element.</param>
        /// <returns>An array of structure, converted from the pointer.</returns>
        object MarshalPointerToArray(IntPtr pointer, uint elementCount, Type elementType)
        {
            ArrayList result = new ArrayList();

            // Elements are read at offsets 0, size, 2 times size and so on; three 40-byte elements
            // would be read at 0, 40 and 80.
            int elementSize = Marshal.SizeOf(elementType);
            int ptr = 0;
            for (uint i = 0; i < elementCount; i++)
            {
                object element = Marshal.PtrToStructure(new IntPtr(pointer.ToInt64() + ptr), elementType);
                ptr += elementSize;
                result.Add(element);
            }

            // ToArray with the element type returns a typed array, which lets the caller cast the
            // result to RM_PROCESS_INFO[]; with 0 elements it is an empty array.
            return result.ToArray(elementType);
        }

        IntPtr[] AllocStringPointerArray(string[] vals)
        {
            IntPtr[] ptrs = new IntPtr[vals.Length];
            for (int i = 0; i < vals.Length; i++)
            {
                // Each string gets its own unmanaged UTF-16 copy, owned by the caller until
                // FreeStringPointerArray releases it.
                ptrs[i] = Marshal.StringToHGlobalUni(vals[i]);
            }
            return ptrs;
        }

        void FreeStringPointerArray(IntPtr[] ptrs)
        {
            for (int i = 0; i < ptrs.Length; i++)
            {
                if (ptrs[i] != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrs[i]);
                    // Zeroing each freed slot makes a second call on the same array skip it
                    // instead of freeing it twice.
                    ptrs[i] = IntPtr.Zero;
                }
            }
        }
        #endregion

        /// <summary>
        /// Implements the base session operations with Restart Manager: only processes are
        /// registered, with no files or services, and shutdown and restart return the same true or
        /// false as the methods above.
        /// </summary>
        public override void RegisterProcesses(Collection<Process> processes)
        {
            this.RegisterResources(null, processes, null);
        }

        public override bool ShutdownProcesses()
        {
            return ShutdownApplicationsAndServices();
        }

        public override bool RestartProcesses()
        {
            return RestartApplicationsAndServices();
        }
    } // class RestartManagerSessionHelper
}
