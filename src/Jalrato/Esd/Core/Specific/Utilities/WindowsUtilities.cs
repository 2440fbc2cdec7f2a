/*
 * Gathers static queries and actions on the running Windows session: the UAC setting,
 * administrator and elevation status, OS version and product type, starting a process under a
 * reduced copy of the shell's token, showing a tray balloon, and formatting byte counts. The UAC
 * and elevation checks return false below OS major version 6. Native calls that fail mostly become
 * a Win32Exception. IsUacEnabled, IsCurrentUserElevatableToAnAdmin and ShowNotification instead
 * log the error through the shared logger and return a fallback value.
 */
using System;
using System.Security.Principal;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;

namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
    public static class WindowsUtilities
    {
        /// <summary>
        /// The declaring type is found by reflection, so the logger is named after
        /// WindowsUtilities.
        /// </summary>
        private static readonly DotNetLogger mLog = DotNetLogger.GetInstance
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static bool IsUacEnabled
        {
            get
            {
                // Reads EnableLUA from the system policies key. An Int32 of 1 or more means on,
                // and a missing value or any other type or number means off. Any exception while
                // reading, such as a missing key, is logged and counted as enabled. Below version
                // 6 the answer is always false.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    try
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System"))
                        {
                            object value = key.GetValue("EnableLUA");
                            if (value == null)
                            {
                                return false;
                            }
                            else if (value is Int32 && ((Int32)value) >= 1)
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        mLog.Error("Failed to determine whether UAC is enabled, so assuming it is.", ex);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// This is the only reliable way prior to Vista to accurately determine this.
        /// </summary>
        public static bool IsCurrentUserRunningAsAnAdmin()
        {
            // Tests the current Windows identity against the built-in Administrators role. Under
            // UAC a non-elevated token holds that group for deny only, so this reports false there
            // until the process is elevated.
            return DetermineIfAdminThePreVistaWay();
        }

        /// <summary>
        /// Yields a null return value if we're unable to determine whether the user
        /// is an admin.
        /// </summary>
        public static bool? IsCurrentUserElevatableToAnAdmin()
        {
            // Below major version 6 the answer is false without any check. From 6 on, it comes
            // from the process token's elevation type.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                try
                {
                    return DetermineIfAdminTheVistaWay();
                }
                catch (Exception ex)
                {
                    mLog.Error("Failed to determine whether the current user is elevatable to an admin.", ex);
                    return null;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool IsXP
        {
            get
            {
                Version version = Environment.OSVersion.Version;
                // Only major 5, minor 1 matches; 5.2 and every other version give false.
                return version.Major == 5 && version.Minor == 1;
            }
        }

        [CLSCompliant(false)]
        public static Kernel32NativeMethods.OSVERSIONINFOEX GetOSVersionInfoEx()
        {
            // The size field must hold the structure's marshalled size before GetVersionEx reads
            // it. A false return throws a Win32Exception built from the last Win32 error.
            Kernel32NativeMethods.OSVERSIONINFOEX osVersionInfoEx = new Kernel32NativeMethods.OSVERSIONINFOEX();
            osVersionInfoEx.dwOSVersionInfoSize = (uint)Marshal.SizeOf(osVersionInfoEx);
            bool getResult = Kernel32NativeMethods.GetVersionEx(ref osVersionInfoEx);
            if (!getResult) throw new Win32Exception();
            return osVersionInfoEx;
        }

        public static bool IsWorkstationOperatingSystem
        {
            get
            {
                // Repeats the GetOSVersionInfoEx steps inline. Only the WorkStation product type
                // gives true; any other type gives false.
                Kernel32NativeMethods.OSVERSIONINFOEX osVersionInfoEx = new Kernel32NativeMethods.OSVERSIONINFOEX();
                osVersionInfoEx.dwOSVersionInfoSize = (uint)Marshal.SizeOf(osVersionInfoEx);
                bool getResult = Kernel32NativeMethods.GetVersionEx(ref osVersionInfoEx);
                if (!getResult) throw new Win32Exception();
                if (osVersionInfoEx.wProductType == Kernel32NativeMethods.ProductType.WorkStation)
                    return true;
                return false;
            }
        }

        private static bool DetermineIfAdminThePreVistaWay()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private static bool DetermineIfAdminTheVistaWay()
        {
            bool result;
            IntPtr hToken;

            // Opens the current process token for query only. Any elevation type other than
            // TokenElevationTypeDefault gives true, and Default, reported by a token with no
            // linked elevated or limited pair, gives false.
            result = Advapi32NativeMethods.OpenProcessToken(Kernel32NativeMethods.GetCurrentProcess(), Advapi32NativeMethods.TOKEN_QUERY, out hToken);

            if (!result)
            {
                int error = Marshal.GetLastWin32Error();
                throw new Win32Exception(error);
            }

            // Four bytes hold the enum value. The buffer and the token handle are released in
            // finally, whether or not the query succeeds.
            IntPtr ptrTokenIsElevated = Marshal.AllocHGlobal(4);
            try
            {
                uint uintReturnLength;

                result = Advapi32NativeMethods.GetTokenInformation(hToken, Advapi32NativeMethods.TOKEN_INFORMATION_CLASS.TokenElevationType, ptrTokenIsElevated, 4, out uintReturnLength);

                if (!result)
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Win32Exception(error);
                }

                Advapi32NativeMethods.TOKEN_ELEVATION_TYPE tet = (Advapi32NativeMethods.TOKEN_ELEVATION_TYPE)Marshal.ReadInt32(ptrTokenIsElevated);

                return (tet != Advapi32NativeMethods.TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault);
            }
            finally
            {
                Marshal.FreeHGlobal(ptrTokenIsElevated);
                Kernel32NativeMethods.CloseHandle(hToken);
            }
        }

        public static void CreateProcessNonElevated(string exeName, string commandLine, bool waitForExit)
        {
            // Runs exeName under a copy of the token of the process that owns the Progman desktop
            // window, not under this process's token. It opens that process, duplicates its token
            // as a primary token, strips a fixed privilege list from the copy, and launches with
            // CreateProcessWithTokenW. Each failed step that is checked throws a Win32Exception
            // from the last error.
            IntPtr hShellProcess = User32NativeMethods.FindWindow("Progman", null);

            uint dwShellProcessID = 0;
            User32NativeMethods.GetWindowThreadProcessId(hShellProcess, out dwShellProcessID);

            IntPtr hShellProcessToken;
            IntPtr hShellProcess1 = Kernel32NativeMethods.OpenProcess(0x001FFFFF, false, dwShellProcessID);
            if (hShellProcess1 == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            bool openProcessTokenRetVal = Advapi32NativeMethods.OpenProcessToken(hShellProcess1, Advapi32NativeMethods.TOKEN_ALL_ACCESS, out hShellProcessToken);
            if (!openProcessTokenRetVal) 
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            IntPtr hPrimaryToken ;
            Advapi32NativeMethods.SECURITY_ATTRIBUTES securityAttributes = new Advapi32NativeMethods.SECURITY_ATTRIBUTES();

            bool duplicateTokenExRetVal = Advapi32NativeMethods.DuplicateTokenEx(hShellProcessToken, Advapi32NativeMethods.TOKEN_ALL_ACCESS,
                ref securityAttributes, Advapi32NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                Advapi32NativeMethods.TOKEN_TYPE.TokenPrimary, out hPrimaryToken);

            if (!duplicateTokenExRetVal) 
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            ReducePrivilegesForMediumIntegrationLevel(hPrimaryToken);

            Advapi32NativeMethods.STARTUPINFO startupInfo = new Advapi32NativeMethods.STARTUPINFO();
            startupInfo.cb = (uint)Marshal.SizeOf(typeof(Advapi32NativeMethods.STARTUPINFO));
            Advapi32NativeMethods.PROCESS_INFORMATION processInfo = new Advapi32NativeMethods.PROCESS_INFORMATION();

            // The quoted executable is put in front, so for exeName app.exe and commandLine /q the
            // child receives "app.exe" /q.
            commandLine = '\"' + exeName + "\" " + commandLine;

            bool createProcessWithTokenWRetVal = Advapi32NativeMethods.CreateProcessWithTokenW(hPrimaryToken, 0, exeName, commandLine, 0, IntPtr.Zero, null, ref startupInfo, out processInfo);
            if (!createProcessWithTokenWRetVal)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            // When waiting, the child is found by its process id and given at most five seconds;
            // the method returns whether or not it has exited.
            if (!waitForExit) return;
            System.Diagnostics.Process process = Process.GetProcessById((int) processInfo.dwProcessId);
            process.WaitForExit(5000);
        }

        private static void RemovePrivilege(IntPtr tokenHandle, string privilegeName)
        {
            Advapi32NativeMethods.LUID tokenPrivilegeLuid;
            // The privilege name is resolved to its LUID on the local system, and a failed lookup
            // throws.
            bool lookupPrivilegeRetVal = Advapi32NativeMethods.LookupPrivilegeValue(null, privilegeName, out tokenPrivilegeLuid);
            if (!lookupPrivilegeRetVal) throw new Win32Exception(Marshal.GetLastWin32Error());

            // For privilege removal without leverage of privileges we need to provide
            // "SE_PRIVILEGE_REMOVED" flag and don't touch anything else.
            Advapi32NativeMethods.TOKEN_PRIVILEGES tokenPrivileges = new Advapi32NativeMethods.TOKEN_PRIVILEGES();
            tokenPrivileges.PrivilegeCount = 1;
            tokenPrivileges.Privileges = new Advapi32NativeMethods.LUID_AND_ATTRIBUTES[1];
            tokenPrivileges.Privileges[0].Luid = tokenPrivilegeLuid;
            tokenPrivileges.Privileges[0].Attributes = 0x00000004;//SE_PRIVILEGE_REMOVED;

            uint bufferLength;

            // Passing false for DisableAllPrivileges touches only the listed entry, and a zero
            // length with a null pointer asks for no previous state back. A false return throws.
            bool adjustTokenPrivilegesRetVal = Advapi32NativeMethods.AdjustTokenPrivileges_NoPreviousState(tokenHandle,
                false, ref tokenPrivileges, 0, IntPtr.Zero, out bufferLength);
            if (!adjustTokenPrivilegesRetVal) 
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Each privilege is removed by its own call, in this order. The first call that fails
        /// throws, and the privileges before it stay removed from the token.
        /// </summary>
        private static void ReducePrivilegesForMediumIntegrationLevel(IntPtr tokenHandle)
        {
            // These privileges can be removed one-by-one since lower level is lacking them.
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_CREATE_GLOBAL_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_BACKUP_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_CREATE_PAGEFILE_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_CREATE_SYMBOLIC_LINK_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_DEBUG_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_IMPERSONATE_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_INC_BASE_PRIORITY_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_INCREASE_QUOTA_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_LOAD_DRIVER_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_MANAGE_VOLUME_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_PROF_SINGLE_PROCESS_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_REMOTE_SHUTDOWN_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_RESTORE_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_SECURITY_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_SYSTEM_ENVIRONMENT_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_SYSTEM_PROFILE_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_SYSTEMTIME_NAME);
            RemovePrivilege(tokenHandle, Advapi32NativeMethods.SE_TAKE_OWNERSHIP_NAME);
        }

        public static Guid? ShowNotification(string balloonTipTitle, string balloonTipText)
        {
            try
            {
                // Adds a notification-area entry, identified by a fresh GUID, that carries the
                // balloon title and text, and returns that GUID. Any failure, including
                // Shell_NotifyIcon returning false, is logged and gives null.
                Shell32NativeMethods.NOTIFYICONDATA nid = new Shell32NativeMethods.NOTIFYICONDATA();

                nid.cbSize = 956; //32-bit binary-level compatibility with Windows 7 (2K does not support GUIDToolTip)

                nid.uFlags = 0x10 | 0x20; // NIF_INFO | NIF_GUID: the balloon text and guidItem are valid
                nid.szInfoTitle = balloonTipTitle;
                nid.szInfo = balloonTipText;
                // TimeSpan yields 10000.0 milliseconds, which the cast turns into 10000.
                nid.uTimeout = (uint)TimeSpan.FromSeconds(10).TotalMilliseconds;
                nid.dwInfoFlags = Shell32NativeMethods.NotificationIconInfoFlags.None;
                nid.guidItem = Guid.NewGuid();
                bool fSuccess = Shell32NativeMethods.Shell_NotifyIcon(Shell32NativeMethods.ShellNotifyIconMessageType.Add, ref nid);
                if (!fSuccess) throw new Win32Exception();
                return nid.guidItem;
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                return null;
            }
        }

        public static string GetDisplayableSize(long byteCount)
        {
            StringBuilder sb = new StringBuilder(30);
            // The shell formats the count into a buffer of capacity 30 and is told it has 29
            // characters. A zero pointer returned from StrFormatByteSizeW signals failure and
            // becomes an ArgumentOutOfRangeException carrying the argument's name and value.
            IntPtr errorCode = ShlwapiNativeMethods.StrFormatByteSizeW(byteCount, sb, (uint)(sb.Capacity - 1));
            if (errorCode == IntPtr.Zero) throw new ArgumentOutOfRangeException("byteCount", byteCount, "StrFormatByteSizeW failed");
            return sb.ToString();
        }
    }
}
