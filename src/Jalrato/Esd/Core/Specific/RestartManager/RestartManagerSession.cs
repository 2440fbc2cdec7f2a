#region Imports
using System.Diagnostics;
using System.Security.Principal;
using System.Management;
using System.Collections.ObjectModel;
using Intuit.Jalrato.Esd.Core.Specific.RestartManager;
#endregion

namespace Intuit.Jalrato.Esd.Core.Specific.RestartManager
{ 
    /// <summary>
    /// Abstract class that provides simulated if OS does not support restart manager, or direct access to RM if supported
    /// </summary>
    public abstract class RestartManagerSession
    {       
        /// <summary>
        /// Method to register processes
        /// </summary>
        public abstract void RegisterProcesses(Collection<Process> processes);

        /// <summary>
        /// Method to initiate shutting down the processes in the RM list
        /// </summary>
        public abstract bool ShutdownProcesses();

        /// <summary>
        /// Method to initiate restarting processes after an update or install
        /// </summary>
        public abstract bool RestartProcesses();

        /// <summary>
        /// Method to end a RM session.
        /// </summary>
        public abstract void EndSession();

        /// <summary>
        /// Only way to create an instance of this class
        /// If the native restart manager is supported, this returns an instance of RestartManagerSessionHelper
        /// </summary>
        public static RestartManagerSession CreateInstance()
        {           
            // The check is made on every call, so each session uses native support or simulation
            // based on the current OS.
            if (RestartManagerSessionHelper.IsNativeRestartManagerSupported)
            {
                return new RestartManagerSessionHelper();
            }
            else
            {
                // Used when the OS lacks the native restart manager, so callers keep the same
                // interface either way.
                return new RestartManagerSessionSimulated();
            }
        }
    }
}
