/*
 * A factory returns a native restart registration when the Windows major version is 6 or above,
 * and a simulated one otherwise. The base class supplies argument checks that subclasses can call.
 * The native subclass checks the length, registers a restart command line with the kernel and
 * turns a failing HRESULT into an exception. It also reads back another process's registered
 * restart arguments, which the Restart Manager session helper uses before shutting processes down.
 * A process id for exiting during updates is held in static state shared by all instances.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Core.Specific.RestartManager
{
    public abstract class ApplicationRecovery
    {

        #region Static Methods

        public static ApplicationRecovery CreateInstance()
        {
            if (IsNativeApplicationRecoverySupported)
            {
                return new ApplicationRecoveryHelper();
            }
            else
            {
                return new ApplicationRecoverySimulated();
            }
        }

        static bool IsNativeApplicationRecoverySupported
        {
            get
            {
                Version ver = Environment.OSVersion.Version;

                return (ver.Major >= 6) ; // Exclude Windows XP
            }
        }

        #endregion Static Methods

        #region Instance Methods

        public abstract void RegisterApplicationRestart(string commandLineArgs);

        /// <summary>
        /// Rejects tab, carriage return and line feed, checked in that order, so an argument
        /// containing both a tab and a line feed reports the tab. A null argument throws
        /// NullReferenceException from Contains.
        /// </summary>
        protected void CheckCommandLineContainsValidCharacters(string commandLineArgs)
        {
            // Check for invalid characters.
            if (commandLineArgs.Contains("\t"))
            {
                throw new ArgumentOutOfRangeException(commandLineArgs, "Tab character not allowed");
            }
            if (commandLineArgs.Contains("\r"))
            {
                throw new ArgumentOutOfRangeException(commandLineArgs, "Carriage return ('\r') character not allowed");
            }
            if (commandLineArgs.Contains("\n"))
            {
                throw new ArgumentOutOfRangeException(commandLineArgs, "Line feed ('\n') character not allowed");
            }
        }

        /// <summary>
        /// Up to 2047 characters pass and 2048 throws; GetApplicationRestartCommandLineArgs reads
        /// back into a 2048-character buffer, one more than this limit, leaving room for the
        /// terminating null.
        /// </summary>
        protected void CheckCommandLineArgsLength(string commandLineArgs)
        {
            if (commandLineArgs.Length > 2047)
            {
                throw new ArgumentOutOfRangeException(commandLineArgs, "Max length exceeded");
            }
        }


        #endregion Instance Methods

        #region RegisterProcessToExitWhenUpdating

        /// <summary>
        /// Static, so a value set through any instance is seen by every instance and by the static
        /// getter; null means no process is registered.
        /// </summary>
        static int? sProcessToExitWhenUpdating;

        public static int? ProcessToExitWhenUpdating
        {
            get { return ApplicationRecovery.sProcessToExitWhenUpdating; }
        }

        /// <summary>
        /// Registers the executable that launches the Updater (e.g., mojo), so that is can be terminated after the
        ///  Updater executable is launched.
        /// </summary>
        public void RegisterProcessToExitWhenUpdating(int? processId)
        {
            ApplicationRecovery.sProcessToExitWhenUpdating = processId;
        }
        #endregion RegisterProcessToExitWhenUpdating

    }

    class ApplicationRecoveryHelper : ApplicationRecovery
    {
        public override void RegisterApplicationRestart(string commandLineArgs)
        {
            CheckCommandLineArgsLength(commandLineArgs);

            int hr = Kernel32NativeMethods.RegisterApplicationRestart(commandLineArgs, Kernel32NativeMethods.ApplicationRestartFlags.None);
            // ThrowExceptionForHR throws only for failure HRESULTs, so a success code returns
            // normally.
            Marshal.ThrowExceptionForHR(hr);
        }

        #region Portable code

        private static readonly DotNetLogger mLog = DotNetLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        public static string GetApplicationRestartCommandLineArgs(Process process)
        {
            IntPtr processHandle;
            // Reading Handle throws when the process has exited or access is denied; the method
            // then logs a warning and returns an empty string instead of throwing.
            try
            {
                processHandle = process.Handle;
            }
            catch (Exception e)
            {
                mLog.Warning("Could not access handle for process: '" + process.ProcessName + "'.", e);
                return "";
            }

            StringBuilder commandLineBuilder = new StringBuilder(2048);
            uint commandLineBuilderCapacity = (uint)commandLineBuilder.Capacity;

            uint flags;
            // The capacity is passed by reference so the native call knows the buffer size; any
            // nonzero HRESULT yields an empty string rather than an exception.
            int hr = Kernel32NativeMethods.GetApplicationRestartSettings(processHandle, commandLineBuilder, ref commandLineBuilderCapacity, out flags);
            if (hr != 0)
            {
                return "";
            }

            return commandLineBuilder.ToString();
        }

        #endregion Portable code
    }
}
