#region Imports
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Management;
#endregion

namespace Intuit.Jalrato.Esd.Core.Specific.RestartManager
{ 
	/// <summary>
	/// This class contains direct call to native code of Rstrtmgr.dll via p-invoke.
	/// </summary>
	internal class RestartManagerNativeMethods 
	{
		/// <summary>
		/// Callback receiving the percentage of completion of a shutdown or restart.
		/// </summary>
		public delegate void StatusCallback(uint nPercentComplete);

		/// <summary>
		/// Length of a session key, in characters, without the terminating null.
		/// </summary>
		public const int CCH_RM_SESSION_KEY = 32;

		/// <summary>
		/// 234: the array passed to RmGetList is too small.
		/// </summary>
		public const uint ERROR_MORE_DATA = 234;

		/// <summary>
		/// Called to start a new RM session. After called, we use the RM sessionHandle to register resources and then 
		/// get a list of locked processes that hold onto those resources.
		/// </summary>
		/// <param name="pSessionHandle">The session handle of the new session</param>
		/// <param name="dwSessionFlags">Reserved - must be zero</param>
		/// <param name="strSessionKey">A null-terminated string guid that identifies this new session.</param>
		/// <returns>A win32 error code</returns>
		[DllImport("Rstrtmgr.dll", CharSet = CharSet.Unicode)]
		public static extern uint RmStartSession(out uint pSessionHandle, uint dwSessionFlags, char[] strSessionKey);

		/// <summary>
		/// Ends the given RM session.
		/// </summary>
		[DllImport("Rstrtmgr.dll")]
		public static extern uint RmEndSession(uint dwSessionHandle);

		/// <summary>
		/// Joins an existing RM session identified by its session key.
		/// </summary>
		[DllImport("Rstrtmgr.dll", CharSet = CharSet.Unicode)]
		public static extern uint RmJoinSession(out uint pSessionHandle, char[] strSessionKey);

		/// <summary>
		/// Registers files, processes and services as resources of the RM session.
		/// </summary>
		[DllImport("Rstrtmgr.dll", CharSet = CharSet.Unicode)]
		public static extern uint RmRegisterResources(uint dwSessionHandle,
		                                              uint nFiles,
		                                              IntPtr[] rgsFilenames,
		                                              uint nApplications,
		                                              RM_UNIQUE_PROCESS[] rgApplications,
		                                              uint nServices,
		                                              IntPtr[] rgsServiceNames);

		/// <summary>
		/// Adds a filter for a file-name or a service-name.
		/// </summary>
		[DllImport("Rstrtmgr.dll", EntryPoint = "RmAddFilter", CharSet = CharSet.Unicode)]
		public static extern uint RmAddFilter_FilenameOrServiceName(uint dwSessionHandle,
		                                                            string strFilename,
		                                                            IntPtr application,
		                                                            string strShortServiceName,
		                                                            RM_FILTER_ACTION actionType);

		/// <summary>
		/// Adds a filter for a unique process only.
		/// </summary>
		[DllImport("Rstrtmgr.dll", EntryPoint = "RmAddFilter", CharSet = CharSet.Unicode)]
		public static extern uint RmAddFilter_UniqueProcessOnly(uint dwSessionHandle,
		                                                        string strFilename,
		                                                        ref RM_UNIQUE_PROCESS application,
		                                                        string strShortServiceName,
		                                                        RM_FILTER_ACTION actionType);

		/// <summary>
		/// Adds a filter to the RM session.
		/// </summary>
		[DllImport("Rstrtmgr.dll", CharSet = CharSet.Unicode)]
		public static extern uint RmAddFilter(uint dwSessionHandle,
		                                      string strFilename,
		                                      ref RM_UNIQUE_PROCESS application,
		                                      string strShortServiceName,
		                                      RM_FILTER_ACTION actionType);

		/// <summary>
		/// Retrieves the filters of the RM session.
		/// </summary>
		[DllImport("Rstrtmgr.dll")]
		public static extern uint RmGetFilterList(uint dwSessionHandle, IntPtr pbFilterBuf, uint cbFilterBuf, out uint cbFilterBufNeeded);

		/// <summary>
		/// Shuts down the applications holding the registered resources.
		/// </summary>
		[DllImport("Rstrtmgr.dll")]
		public static extern uint RmShutdown(uint dwSessionHandle, RM_SHUTDOWN_TYPE lActionFlags, StatusCallback fnStatus);

		/// <summary>
		/// Restarts the applications that were shut down by RmShutdown.
		/// </summary>
		[DllImport("Rstrtmgr.dll")]
		public static extern uint RmRestart(uint dwSessionHandle, uint dwRestartFlags, StatusCallback fnStatus);

		/// <summary>
		/// Calls RmGetList to find out the number of affected processes.
		/// </summary>
		[DllImport("Rstrtmgr.dll", EntryPoint = "RmGetList")]
		public static extern uint RmGetList_GetProcessCount(uint dwSessionHandle,
		                                                    out uint pnProcInfoNeeded,
		                                                    ref uint pnProcInfo,
		                                                    IntPtr rgAffectedApps,
		                                                    ref uint lpdwRebootReasons);

		/// <summary>
		/// Called after RmStartSession and subsequent calls to RmRegister* are completed.
		/// This contacts the RM server we're using to request the list of locked processes that
		/// have a lock on the resources we've registered for.
		/// Call multiple times after register until the error code returned is not ERROR_MORE_DATA.
		/// </summary>
		/// <param name="dwSessionHandle">The session handle</param>
		/// <param name="pnProcInfoNeeded">The number of processes we'll need info for</param>
		/// <param name="pnProcInfo">The number of processes the buffer can hold</param>
		/// <param name="rgAffectedApps">A pointer to an RM_PROCESS_INFO buffer that is filled.</param>
		/// <param name="lpdwRebootReasons">The reasons a restart of the system is needed</param>
		/// <returns>A win32 error code</returns>
		[DllImport("Rstrtmgr.dll")]
		public static extern uint RmGetList(uint dwSessionHandle,
		                         	  out uint pnProcInfoNeeded,
		                         	  ref uint pnProcInfo,
		                         	  IntPtr rgAffectedApps,
		                         	  out uint lpdwRebootReasons);

		/// <summary>
		/// Cancels the current operation of the RM session.
		/// </summary>
		[DllImport("Rstrtmgr.dll")]
		public static extern uint RmCancelCurrentTask(uint dwSessionHandle);
	}
}
