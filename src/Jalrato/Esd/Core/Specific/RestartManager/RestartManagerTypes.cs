using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.Core.Specific.RestartManager
{
    /// <summary>
    /// RM_UNIQUE_PROCESS: a process by its id and start time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RM_UNIQUE_PROCESS
    {
        public uint dwProcessId;
        public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
    }

    /// <summary>
    /// RM_PROCESS_INFO, with its RM_UNIQUE_PROCESS laid out in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct RM_PROCESS_INFO
    {
        public uint dwProcessId;
        public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strAppName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string strServiceShortName;
        public int ApplicationType;
        public uint AppStatus;
        public uint TSSessionId;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bRestartable;
    }

    internal enum RM_FILTER_ACTION
    {
        NoRestart = 1,
        NoShutdown = 2
    }

    internal enum RM_SHUTDOWN_TYPE
    {
        ForceShutdown = 1
    }

    /// <summary>
    /// RM_REBOOT_REASON: why a restart of the computer is needed.
    /// </summary>
    [Flags]
    public enum RebootReason
    {
        None = 0
    }

    /// <summary>
    /// RM_APP_TYPE.
    /// </summary>
    public enum ApplicationType
    {
        MainWindow = 1
    }

    /// <summary>
    /// RM_APP_STATUS.
    /// </summary>
    [Flags]
    public enum ApplicationStatus
    {
    }

    /// <summary>
    /// A process that uses registered resources, as the Restart Manager describes it, with the
    /// path and arguments it is restarted with.
    /// </summary>
    [CLSCompliant(false)]
    public class ProcessDescriptor
    {
        public UniqueProcess UniqueProcess { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public ApplicationStatus ApplicationStatus { get; set; }
        public bool Restartable { get; set; }
        public string ServiceShortName { get; set; }
        public uint TerminalServicesSessionId { get; set; }
        public string ExecutablePath { get; set; }
        public string RestartCommandLineArgs { get; set; }
    }

    /// <summary>
    /// Stands in for the Restart Manager where the system has none: closes the registered
    /// processes' main windows (then kills what is left) and starts their executables again.
    /// </summary>
    internal class RestartManagerSessionSimulated : RestartManagerSession
    {
        private const int ExitTimeoutMilliseconds = 10000;

        private readonly Collection<string> mExecutablePaths = new Collection<string>();
        private Collection<Process> mProcesses = new Collection<Process>();

        public override void RegisterProcesses(Collection<Process> processes)
        {
            mProcesses = processes;
        }

        public override bool ShutdownProcesses()
        {
            bool allExited = true;
            foreach (Process process in mProcesses)
            {
                try
                {
                    string path = process.MainModule.FileName;
                    if (!process.CloseMainWindow() || !process.WaitForExit(ExitTimeoutMilliseconds))
                    {
                        process.Kill();
                        process.WaitForExit(ExitTimeoutMilliseconds);
                    }
                    mExecutablePaths.Add(path);
                }
                catch (Exception)
                {
                    allExited = false;
                }
            }
            return allExited;
        }

        public override bool RestartProcesses()
        {
            bool allStarted = true;
            foreach (string path in mExecutablePaths)
            {
                try
                {
                    Process.Start(path);
                }
                catch (Exception)
                {
                    allStarted = false;
                }
            }
            return allStarted;
        }

        public override void EndSession()
        {
            mProcesses = new Collection<Process>();
            mExecutablePaths.Clear();
        }
    }

    /// <summary>
    /// Where the system cannot restart applications, the command line is only checked.
    /// </summary>
    internal class ApplicationRecoverySimulated : ApplicationRecovery
    {
        public override void RegisterApplicationRestart(string commandLineArgs)
        {
            CheckCommandLineArgsLength(commandLineArgs);
            CheckCommandLineContainsValidCharacters(commandLineArgs);
        }
    }
}
