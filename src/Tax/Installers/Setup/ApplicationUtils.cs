/*
 * Static helpers for a Windows setup program. The static constructor runs before any member is
 * used: it registers default handlers with a command mediator, parses the command-line switches
 * into a shared parsed-switch object, and sorts the machine into a customer type from the
 * registry. Most query methods read that shared switch object. Other members grant full-control
 * access on directories, registry keys and files to the current user and Administrators, build
 * installer, config, runtime and log paths, launch child processes, and find out which edition of
 * the tax application is running. A child process can also be started under the desktop shell's
 * token so that it runs without elevation.
 */
namespace Intuit.Tax.Installers.Setup
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Management;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Advapi32NativeMethods = Intuit.Jalrato.Esd.Core.Specific.Native.Advapi32NativeMethods;
    using Kernel32NativeMethods = Intuit.Jalrato.Esd.Core.Specific.Native.Kernel32NativeMethods;

    /// <summary>
    /// Every member is static, so the lists, flags and parsed switches below are shared by all
    /// callers for the life of the process.
    /// </summary>
    public static class ApplicationUtils
    {
        // The CUSTOMERTYPE values
        public enum CUSTOMER_TYPE
        {
            ReturningCustomer = 1, // the machine has previous TurboTax tax software version
            CompetitorsCustomer = 2,// not equal to returning customer, not equal to rookie 
            RookieTaxCustomer = 3,// the machine doesnot have any tax software
        }

        /// <summary>
        /// Chosen by isCommandLineMode from the argument of the silent switch: the letters a, s and
        /// m map to the three values in order.
        /// </summary>
        public enum UPDATE_TYPE
        {
            Automatic = 1,  // update cheaching mechanism as automatic
            AskFirst = 2, // update checking mechanism as Always ask me first
            Manual = 3   // update checking mechanism as manual
        }

        /// <summary>
        /// Compared as text against the string form of each GuidAttribute on a running process's
        /// main assembly in SetWhichTurboTaxRunning.
        /// </summary>
        private const string TTAX_GUID_STR = "C207D403-A25A-4D72-A824-3E91AE845FA0";
        /// <summary>
        /// Win32 access masks. The full masks are tried first by OpenProcess, OpenProcessToken and
        /// DuplicateTokenEx, and the STANDARD_RIGHTS_REQUIRED mask is the fallback when the full
        /// request fails.
        /// </summary>
        private const uint PROCESS_ALL_ACCESS = 0x1FFFFF;
        private const uint STANDARD_RIGHTS_REQUIRED = 0xF0000;
        private const uint TOKEN_ALL_ACCESS = 0xF01FF;
        /// <summary>
        /// Attribute value that RemovePrivilege puts on a LUID so that AdjustTokenPrivileges
        /// deletes that privilege from the token.
        /// </summary>
        private const uint SE_PRIVILEGE_REMOVED = 0x00000004;
        /// <summary>
        /// Capacity, in characters, of the buffer handed to the native GetWindowsDirectory call.
        /// </summary>
        private const uint WINDOWS_DIR_BUFFER_SIZE = 512;
        /// <summary>
        /// Built by ParseCommandLine. If the GetOpt constructor throws there, this stays null and
        /// every switch query below fails with NullReferenceException.
        /// </summary>
        internal static GetOpt s_commandLineArgs = null;
        /// <summary>
        /// Filled in by ParseCommandLine and compared with Vista in openUrlWithDefaultBrowser to
        /// choose how a browser is opened.
        /// </summary>
        private static WinOSVersionsUtility.OSVersionInfo s_osVersionInfo;
        public static List<MsiPackageVariable> msiPackages = null;

        /// <summary>
        /// Filled in by the static constructor with the current Windows identity name and the
        /// Administrators group; each permission method grants full control to every entry, in that
        /// order.
        /// </summary>
        private static List<string> userList = null;
        /// <summary>
        /// Directory names whose ACLs changeDirPermission has already updated, compared by exact
        /// string equality; changeDirAccess removes an entry again when a grant fails, so a later
        /// call can retry.
        /// </summary>
        internal static List<string> changeDirList;
        /// <summary>
        /// Checked by changeRegistryPermission so that a key name already in the list makes the
        /// method return early.
        /// </summary>
        internal static List<string> changeRegList;
        /// <summary>
        /// Files that changeFilePermission has handled: a name is added once the drive check passes
        /// and removed if the grant for any user fails.
        /// </summary>
        internal static List<string> changeFileList;
        /// <summary>
        /// Flipped by toggleVerboseLogging and read first in isVerboseLoggingMode, where true skips
        /// the switch and variable checks.
        /// </summary>
        private static bool verboseLoggingShortCut = false;
        private static bool rebootRequired = false;
        /// <summary>
        /// Compared with ttAppRunning in IsAssociatedTurboTaxRunning; a caller must set it through
        /// ProductClass first, because string.Contains throws ArgumentNullException for a null
        /// argument.
        /// </summary>
        static private string productClass = null;
        /// <summary>
        /// Result of the last SetWhichTurboTaxRunning scan: empty when nothing matched, otherwise
        /// one of the three tags below.
        /// </summary>
        static private string ttAppRunning = "";
        /// <summary>
        /// Tags written to ttAppRunning: one for a personal-edition window title, one for a
        /// business title, and one when processes of both kinds were seen in the same scan.
        /// </summary>
        public static string PER_IS_RUNNING = "PER";
        public static string BIZ_IS_RUNNING = "BIZ";
        public static string PER_AND_BIZ_ARE_RUNNING = "BOTH";
        private static CUSTOMER_TYPE customerType;

        public static string ProductClass
        {
            get
            {
                return productClass;
            }
            set
            {
                productClass = value;
            }
        }
        
        public static string TtAppRunning
        {
            get
            {
                return ttAppRunning;
            }
        }

        public static bool RebootRequired
        {
            get
            {
                return rebootRequired;
            }
            set
            {
                rebootRequired = value;
            }
        }

        /// <summary>
        /// For each of the three mediator commands, this publishes first and subscribes the default
        /// handler only when the result is null. A handler that was subscribed before this class
        /// was first touched and that answers with a value is therefore kept.
        /// </summary>
        static ApplicationUtils()
        {
            if ( ApplicationUtilsMediator.CommandMediator.Publish( ApplicationUtilsMediator.GetCommandLine, null, EventArgs.Empty ) as string[] == null )
            {
                ApplicationUtilsMediator.CommandMediator.Subscribe( ApplicationUtilsMediator.GetCommandLine, GetCommandLine );
            }
            if ( ApplicationUtilsMediator.CommandMediator.Publish( ApplicationUtilsMediator.GetExecutablePath, null, EventArgs.Empty ) as string == null )
            {
                ApplicationUtilsMediator.CommandMediator.Subscribe( ApplicationUtilsMediator.GetExecutablePath, GetExecutablePath );
            }
            if ( ApplicationUtilsMediator.CommandMediator.Publish( ApplicationUtilsMediator.GetErrorWindowDialog, null, EventArgs.Empty ) == null )
            {
                ApplicationUtilsMediator.CommandMediator.Subscribe( ApplicationUtilsMediator.GetErrorWindowDialog, GetDialog );
            }

            // Must follow the GetCommandLine subscription, because ParseCommandLine reads the
            // arguments by publishing that command.
            ParseCommandLine();
            // Runs after the static field initializers, so the previous install location it writes
            // is not reset by the initializer of prevInstallLocation.
            IdentifyCustomerType();

            userList = new List<string>();
            WindowsIdentity winIdentity = WindowsIdentity.GetCurrent();
            userList.Add( winIdentity.Name );
            userList.Add( "Administrators" );

            changeDirList = new List<string>();
            changeRegList = new List<string>();
            changeFileList = new List<string>();
        }

        /// <summary>
        /// Rescans the processes on every call. Returns true when ProductClass is a substring of
        /// the scan result or both editions are running. Example: with ProductClass "BIZ", a result
        /// of "PER" gives false and "BOTH" gives true.
        /// </summary>
        public static bool IsAssociatedTurboTaxRunning()
        {
            SetWhichTurboTaxRunning();
            return ((ttAppRunning.Contains(productClass)) || (ttAppRunning.Contains(PER_AND_BIZ_ARE_RUNNING)));
        }

        /// <summary>
        /// Rescans on every call and returns true when any of the three tags was recorded, whatever
        /// ProductClass holds.
        /// </summary>
        public static bool IsATurboTaxRunning()
        {
            SetWhichTurboTaxRunning();
            return ((ttAppRunning.Contains(PER_IS_RUNNING)) || (ttAppRunning.Contains(BIZ_IS_RUNNING)) || (ttAppRunning.Contains(PER_AND_BIZ_ARE_RUNNING)));
        }

        
        /// <summary>
        /// Resets the result, then loads the main module of each process with the fixed process
        /// name as an assembly and reads its custom attributes. Only a process whose GuidAttribute
        /// text contains the GUID constant is classified, by words in its main window title.
        /// Example: a personal-edition window followed by a business window gives PER, then BOTH. A
        /// process whose module cannot be read or loaded is traced and skipped.
        /// </summary>
        private static void SetWhichTurboTaxRunning()
        {
            ttAppRunning = "";
            Process[] processes = Process.GetProcessesByName("TurboTax");
            Assembly attrLoadAssembly=null;
            if (processes != null)
            {
                foreach (Process p in processes)
                {
                    try
                    {
                        // Assembly.LoadFile loads the other process's executable into this
                        // AppDomain just to read metadata; a native image or an access error
                        // throws and lands in the catch below.
                        attrLoadAssembly = Assembly.LoadFile(p.MainModule.FileName);
                        IList<CustomAttributeData> customAttributes = CustomAttributeData.GetCustomAttributes(attrLoadAssembly); 
                        foreach (CustomAttributeData data in customAttributes)
                        {
                            string temp = data.ToString();
                            // The match works on the attribute's ToString text rather than a
                            // parsed Guid, so both the attribute type name and the GUID string
                            // must appear in that text.
                            if (temp.Contains("GuidAttribute") && temp.Contains(TTAX_GUID_STR))
                            {
                                // Basic, Deluxe, Premier or Home in the title mark a personal
                                // edition and Business marks a business edition. Every branch
                                // breaks out of the attribute loop after the first GUID match, so
                                // a GUID match with neither word leaves the result unchanged for
                                // this process.
                                if (p.MainWindowTitle.Contains("Basic") || p.MainWindowTitle.Contains("Deluxe") || p.MainWindowTitle.Contains("Premier") || p.MainWindowTitle.Contains("Home"))
                                {
                                    if (ttAppRunning.Contains(BIZ_IS_RUNNING))
                                    {
                                        ttAppRunning=PER_AND_BIZ_ARE_RUNNING;
                                        break;
                                    }
                                    ttAppRunning=PER_IS_RUNNING;
                                    break;
                                }
                                if (p.MainWindowTitle.Contains("Business"))
                                {
                                    if (ttAppRunning.Contains(PER_IS_RUNNING))
                                    {
                                        ttAppRunning=PER_AND_BIZ_ARE_RUNNING;
                                        break;
                                    }
                                    ttAppRunning=BIZ_IS_RUNNING;
                                    break;
                                }
                                break;

                            }
                        }
                            
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine(String.Format("Assembly loading failed: {0}", e.ToString()) );
                    }
                } 
            }
        }

        /// <summary>
        /// Only flips the flag and reports the new state in a message box. A trace listener is
        /// added only when enableVerboseLogging is called again and sees the flag through
        /// isVerboseLoggingMode.
        /// </summary>
        public static void toggleVerboseLogging()
        {
            if (verboseLoggingShortCut)
            {
                verboseLoggingShortCut = false;
                MessageBox.Show("Verbose logging disabled.");
            }
            else
            {
                verboseLoggingShortCut = true;
                MessageBox.Show("Verbose logging enabled.");
            }
        }

        /// <summary>
        /// Returns early when the exact same string was already handled; "C:\A" and "c:\a" count as
        /// different entries. A directory that does not exist is skipped and not recorded.
        /// Otherwise it grants full control to each user in userList, and any exception is traced
        /// rather than thrown.
        /// </summary>
        public static void changeDirPermission(String dirName)
        {
            Trace.WriteLine(String.Format("changeDirPermission(): Changing directory access permissions on {0}", dirName));
            foreach (string d in changeDirList)
            {
                if (d == dirName)
                {
                    Trace.WriteLine(String.Format("changeDirPermission(): Directory permissions for {0} already changed", dirName));
                    return;
                }
            }
            try
            {
                DirectoryInfo di = new DirectoryInfo(dirName);
                if (di.Exists)
                {
                    // The name is recorded before the grants run so that changeDirAccess can take
                    // it out again on failure; it removes the DirectoryInfo FullName form.
                    changeDirList.Add(dirName);
                    // One DirectorySecurity object is shared across all users, so each user's
                    // grant is added on top of the state written for the previous user.
                    DirectorySecurity dirSec = di.GetAccessControl(AccessControlSections.All);
                    foreach (string user in userList)
                    {
                        changeDirAccess(di, dirSec, user);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Exception: changeDirPermission({0}): {1}", dirName, ex.Message));
            }
        }

        /// <summary>
        /// Finds the first explicit or inherited rule whose identity text contains the user string
        /// and removes it, writing the ACL at once. It then adds a full-control Allow rule and
        /// writes again. Matching is by substring, so "Administrators" matches
        /// "BUILTIN\Administrators". Only the first matching rule is removed.
        /// </summary>
        static private void changeDirAccess(DirectoryInfo di, DirectorySecurity dirSec, String user)
        {
            try
            {

                AuthorizationRuleCollection coll;
                coll = dirSec.GetAccessRules(true, true, typeof(NTAccount));
                foreach (FileSystemAccessRule rule in coll)
                {
                    if (rule.IdentityReference.Value.Contains(user))
                    {
                        dirSec.RemoveAccessRule(rule);
                        di.SetAccessControl(dirSec);
                        break;
                    }
                }
                // ContainerInherit with ObjectInherit and PropagationFlags.None lets subfolders
                // and files below this directory inherit the full-control grant.
                FileSystemAccessRule ctrl = new FileSystemAccessRule(user,
                                                                       FileSystemRights.FullControl,
                                                                       InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                                                       PropagationFlags.None,
                                                                       AccessControlType.Allow);
                dirSec.AddAccessRule(ctrl);
                di.SetAccessControl(dirSec);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Exception: SetAccess({0}): {1}", user, ex.Message));
                // Dropping the record lets a later changeDirPermission call for the same directory
                // try again instead of returning early.
                changeDirList.Remove(di.FullName);
            }
        }

        /// <summary>
        /// The key name is relative to HKEY_LOCAL_MACHINE. If opening the key or reading its ACL
        /// fails, for example because OpenSubKey returns null for a missing key, the error is
        /// traced and no user is processed. Otherwise every user in userList is granted full
        /// control through changeRegistryAccess.
        /// </summary>
        static public void changeRegistryPermission(String keyName)
        {
            Trace.WriteLine(String.Format("changeRegistryPermission(): Changing registry access permissions on {0}", keyName));
            foreach (string d in changeRegList)
            {
                if (d == keyName)
                {
                    Trace.WriteLine(String.Format("changeRegistryPermission(): Registry permissions for {0} already changed", keyName));
                    return;
                }
            }
            RegistryKey regKeyRoot = null;
            RegistrySecurity regSec;
            try
            {
                // ReadWriteSubTree together with the ChangePermissions right is what lets
                // SetAccessControl write the key's ACL later.
                regKeyRoot = Registry.LocalMachine.OpenSubKey(keyName, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.ChangePermissions);
                regSec = regKeyRoot.GetAccessControl(AccessControlSections.All);

            }
            catch (Exception exp)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("changeRegistryPermission(): {0}", exp.Message));
                return;
            }
            foreach (string user in userList)
            {
                changeRegistryAccess(regKeyRoot, regSec, user);
            }
        }

        /// <summary>
        /// Works like changeDirAccess on a registry key: it removes the first rule whose identity
        /// text contains the user, adds an inheritable full-control Allow rule, and writes after
        /// each change. Failures are only traced, because there is no list entry to roll back here.
        /// </summary>
        static private void changeRegistryAccess(RegistryKey regKeyRoot, RegistrySecurity regSec, String user)
        {
            try
            {

                AuthorizationRuleCollection coll;
                coll = regSec.GetAccessRules(true, true, typeof(NTAccount));
                foreach (RegistryAccessRule rule in coll)
                {
                    if (rule.IdentityReference.Value.Contains(user))
                    {
                        regSec.RemoveAccessRule(rule);
                        regKeyRoot.SetAccessControl(regSec);
                        break;
                    }
                }
                // ContainerInherit lets subkeys inherit the grant.
                RegistryAccessRule ctrl = new RegistryAccessRule(user,
                                                                       RegistryRights.FullControl,
                                                                       InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                                                       PropagationFlags.None,
                                                                       AccessControlType.Allow);
                regSec.AddAccessRule(ctrl);
                regKeyRoot.SetAccessControl(regSec);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("changeRegistryAccess(): Unable to change registry permissions for {0}{1}", user, ex.Message));
            }
        }

        /// <summary>
        /// Returns at once when the file does not exist, when it sits on a CD-ROM drive, or when
        /// DriveInfo throws for the path. For each user, it reads the file's ACL fresh, removes the
        /// first rule whose identity text contains the user, then adds full control and writes.
        /// </summary>
        public static void changeFilePermission(string filename)
        {
            if (!File.Exists(filename))
            {
                Trace.WriteLine(String.Format("changeFilePermission(): File: < {0} > does not exist.", filename));
                return;
            }

            Trace.WriteLine(String.Format("changeFilePermission(): Changing file permissions on {0}", filename));
            DriveInfo drive;
            try
            {
                drive = new DriveInfo(filename);
                if (drive.DriveType == DriveType.CDRom)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("changeFilePermission(): DriveInfo() exception {0}", ex.Message));
                return;
            }
            // There is no check against this list first, so a repeated call applies the grants
            // again and adds the name again. A failure for any user removes one occurrence.
            changeFileList.Add(filename);
            foreach (string user in userList)
            {
                try
                {
                    // The ACL is read again for each user, so each pass starts from what the
                    // previous user's write left on the file.
                    FileSecurity fileSec = File.GetAccessControl(filename);
                    AuthorizationRuleCollection coll = fileSec.GetAccessRules(true, true, typeof(NTAccount));
                    foreach (FileSystemAccessRule RemRights in coll)
                    {
                        if (RemRights.IdentityReference.Value.Contains(user))
                        {
                            fileSec.RemoveAccessRule(RemRights);
                            File.SetAccessControl(filename, fileSec);
                            break;
                        }
                    }
                    // This rule has no inheritance flags, because a file has no children to pass a
                    // rule to.
                    FileSystemAccessRule rule = new FileSystemAccessRule( user, FileSystemRights.FullControl, AccessControlType.Allow );
                    fileSec.AddAccessRule(rule);
                    File.SetAccessControl(filename, fileSec);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("changeFilePermission(): Unable to change file permissions for {0}{1}", user, ex.Message));
                    changeFileList.Remove(filename);
                }
            }
        }

        /// <summary>
        /// Default mediator handler for GetCommandLine. Environment.GetCommandLineArgs puts the
        /// program path first, ahead of the switches.
        /// </summary>
        static private object GetCommandLine( object sender, EventArgs args )
        {
            return Environment.GetCommandLineArgs();
        }

        /// <summary>
        /// Default handler for GetExecutablePath: the file name of the current process's main
        /// module.
        /// </summary>
        static private object GetExecutablePath( object sender, EventArgs args )
        {
            Process p = Process.GetCurrentProcess();
            ProcessModule cmdModule = p.MainModule;
            return cmdModule.FileName;
        }

        /// <summary>
        /// Default handler for GetErrorWindowDialog. The args must be WindowDialogEventArgs or the
        /// cast throws. The dialog is shown modally, so its DialogResult is set by the time Publish
        /// returns.
        /// </summary>
        static private object GetDialog( object sender, EventArgs args )
        {
            WindowDialogEventArgs dlgArgs = ( WindowDialogEventArgs )args;
            return dlgArgs.MessageWindow.ShowDialog();
        }

        /// <summary>
        /// Calls the local handler directly, bypassing any handler registered with the mediator,
        /// unlike getExecutableParentDirectory, which publishes the command.
        /// </summary>
        public static string GetCurrentExecutablePath()
        {
            return GetExecutablePath( null, EventArgs.Empty ) as string;
        }

        internal static void ParseCommandLine()
        {
            try
            {
                // The OS version is captured here as well, so getCurrentOSVersionInfo and
                // openUrlWithDefaultBrowser depend on this method having run.
                s_osVersionInfo = new WinOSVersionsUtility.OperatingSystemVersion();
                s_commandLineArgs = new GetOpt( ApplicationUtilsMediator.CommandMediator.Publish( ApplicationUtilsMediator.GetCommandLine, null, EventArgs.Empty ) as string[] );
                // The specs that include "=" (s, c, x, e) are the switches whose arguments are
                // later read with HasArgument and GetOptionArg; the others are only tested with
                // IsDefined.
                s_commandLineArgs.SetOpts( new string[] {
                                           "a?",    // passive/add-remove mode
                                           "s=?",   // silent installation
                                           "u?",    // uninstall-repair mode
                                           "t?",    // launch from temp
                                           "c=?",   // path of config file
                                           "l?",    // verbose logging mode
                                           "n?",    // apn.dat write mode
                                           "p?",    // force native registry mode
                                           "r?",    // recache mode
                                           "f?",    // flush mode
                                           "x=?",   // assets location
                                           "e=?"    // bootstrapper error code
                                           } );
                s_commandLineArgs.Parse();
            }
            catch(Exception ex)
            {
                // Parse errors are traced with the message, the stack and one level of inner
                // exception, and are not rethrown, so the static constructor still completes.
                Trace.WriteLine(String.Format("ApplicationUtils: Error parsing passed command line arguments {0}", ex.Message));
                string strExceptionDetails = String.Format("ApplicationUtils: Error parsing passed command line arguments, exception details: {0}" +
                                    "{1}" +
                                    "Stack trace: {2}" +
                                    "{3}", ex.Message, Environment.NewLine,
                                    ex.StackTrace, Environment.NewLine);
                    
                if ( ex.InnerException != null )
                    strExceptionDetails = strExceptionDetails + String.Format(" Inner exeption {0}{1}Stack Trace {2}", ex.InnerException.Message, Environment.NewLine, 
                        ex.InnerException.StackTrace);

                Trace.WriteLine( Environment.NewLine );
                Trace.WriteLine( "Installer Exception Details Start" );
                Trace.WriteLine( strExceptionDetails );
                Trace.Write( "Installer Exception Details End" );
                Trace.WriteLine( Environment.NewLine );
            }
        }

        public static bool executedFromAddRemove()
        {
            // True when the add/remove (passive) switch was given.
            return s_commandLineArgs.IsDefined("a");
        }

        public static bool isSwitchDefined(string str)
        {
            // Passes any switch letter straight to the parser; letters not declared in
            // ParseCommandLine's option list are never reported as defined by the shown calls.
            return s_commandLineArgs.IsDefined(str);
        }

        public static string getExecutableParentDirectory()
        {
            // Resolves the executable path through the mediator, so a substituted
            // GetExecutablePath handler changes every path built from this directory. Returns an
            // empty string when that file does not exist.
            string executablePath = ApplicationUtilsMediator.CommandMediator.Publish( ApplicationUtilsMediator.GetExecutablePath, null, EventArgs.Empty ) as string;
            FileInfo executableInfo = new FileInfo( executablePath );
            if ( executableInfo.Exists )
                return executableInfo.Directory.FullName;
            else
                return "";
        }

        /// <summary>
        /// In normal mode this returns the executable's own folder. In retry mode, when the x
        /// switch is present, it returns the full path of the x switch's argument, or an empty
        /// string if that switch has no argument. Any exception is traced and also gives an empty
        /// string.
        /// </summary>
        public static string getInstallerAssetsDirectory()
        {
            string strSetupExePath = "";
            try
            {
                if ( !retryInstallMode() )
                {
                    strSetupExePath = getExecutableParentDirectory();  //gets setup.exe's path.
                }
                else
                {
                    if ( s_commandLineArgs.IsDefined( "x" ) && s_commandLineArgs.HasArgument( "x" ) )
                    {

                        DirectoryInfo execInfo = new DirectoryInfo( s_commandLineArgs.GetOptionArg( "x" ) );
                        strSetupExePath = execInfo.FullName;  //gets setup.exe's path.
                    }
                }

            }
            catch ( Exception ex )
            {
                Trace.WriteLine( String.Format( "Failed to find installer assets path {0}", ex.Message ) );
            }
            return strSetupExePath;
        }
        public static string generateGuid()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns the e switch's argument with every leading '=' removed, for example "=5" gives
        /// "5", or an empty string when the switch or its argument is missing.
        /// </summary>
        static public string getBootStrapperErrorCode()
        {
            if (s_commandLineArgs.IsDefined("e") && s_commandLineArgs.HasArgument("e"))
            {
                string erroCode = s_commandLineArgs.GetOptionArg("e");
                erroCode = erroCode.TrimStart(new char[]{'='});
                return erroCode;
            }
            return "";

        }

        /// <summary>
        /// Search order: the c switch's argument, returned as given and not checked on disk; then
        /// the named file next to the executable; then the Runtime subfolder through
        /// getRuntimeItemPath, which can return null.
        /// </summary>
        public static string getConfigFilePath( string name )
        {
            if ( s_commandLineArgs.IsDefined( "c" ) && s_commandLineArgs.HasArgument( "c" ) )
            {
                return s_commandLineArgs.GetOptionArg( "c" );
            }

            string executableParentDir = getExecutableParentDirectory();

            // Check if executable is in a safe installer package directory.
            FileInfo file = new FileInfo( executableParentDir + "\\" + name );

            if ( file.Exists )
            {
                return file.FullName;
            }
            else
            {
                return getRuntimeItemPath( name );
            }
        }

        // Gets the given file located in the Runtime folder.
        // Returns null if file not located.
        public static string getRuntimeItemPath( string name )
        {
            string executableParentDir = getExecutableParentDirectory();

            // Example: for an executable in C:\Setup and name "x.xml", the path checked is
            // C:\Setup\Runtime\x.xml.
            FileInfo file = new FileInfo( executableParentDir + "\\Runtime\\" + name );

            if ( file.Exists )
            {
                return file.FullName;
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(String.Format("File does not exist in {0}", file.FullName));
                return null;
            }

        }

        /// <summary>
        /// Path.GetPathRoot gives the drive root of the system folder; for example
        /// "C:\Windows\System32" gives "C:\".
        /// </summary>
        public static string getBootVolume()
        {
            // SystemDirectory == [System Drive]:\Windows\System32.
            string sysDir = Environment.GetFolderPath( Environment.SpecialFolder.System );
            return System.IO.Path.GetPathRoot( sysDir );
        }

        // Get %windir%\system32 folder path.
        public static string getSystemFolderPath()
        {
            return Environment.GetFolderPath( Environment.SpecialFolder.System );
        }

        public static string getCommonApplicationDataPath()
        {
            return Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );
        }

        public static string getProgramFilesPath()
        {
            return Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles );
        }

        public static string getCommonProgramFilesPath()
        {
            return Environment.GetFolderPath( Environment.SpecialFolder.CommonProgramFiles );
        }

        public static string getDesktopFolderPath()
        {
            return Environment.GetFolderPath( Environment.SpecialFolder.Desktop );
        }

        /// <summary>
        /// Fixed subfolder of the all-users application data folder; getLogFilePath and
        /// WriteLiteLog build on it.
        /// </summary>
        public static string getLogFilesParentFolder()
        {
            return  Path.Combine( getCommonApplicationDataPath(), @"Intuit\TurboTax\MSI\TY12\Logs" );
        }

        /// <summary>
        /// Creates the log folder, including any missing parents, when it is absent, then returns
        /// the combined path. The file itself is not created here.
        /// </summary>
        public static string getLogFilePath(string filename)
        {
            string parentFolder = getLogFilesParentFolder();

            DirectoryInfo logDirInfo = new DirectoryInfo( parentFolder );

            if ( !logDirInfo.Exists )
            {
                logDirInfo.Create();
            }
            return Path.Combine( parentFolder, filename );
        }

        /// <summary>
        /// Starts the executable and, when wait is true, polls WaitForExit(50). In GUI mode it
        /// pumps messages with DoEvents between polls so the window stays responsive; in silent
        /// mode it sleeps 250 ms instead, so each round is about 300 ms. The exit code is returned
        /// only when waiting, otherwise 0. Any failure is wrapped in InstallerException.
        /// </summary>
        public static int launchExecutable( string exepath, string arg, bool wait, bool createWindow, bool useShell )
        {
            // isCommandLineMode also sets UpdateType from the silent switch's argument, so this
            // call has that side effect too.
            bool isCommandLineMode = ApplicationUtils.isCommandLineMode();
            Process process = null;
            int exitCode = 0;
            try
            {
                process = new Process();
                process.StartInfo.FileName = exepath;
                process.StartInfo.Arguments = arg;
                // CreateNoWindow only takes effect when UseShellExecute is false.
                process.StartInfo.CreateNoWindow = !createWindow;
                process.StartInfo.UseShellExecute = useShell;
                process.Start();

                if ( wait )
                {
                    while ( !process.WaitForExit( 50 ) )
                    {
                        if ( !isCommandLineMode )
                        {
                            Application.DoEvents();
                        }

                        else
                        {
                            Thread.Sleep( 250 );
                        }
                    }
                    exitCode = process.ExitCode;
                }
            }
            catch(Exception ex)
            {
                throw new InstallerException( string.Format( "Failed to launch Process {0}", exepath ), ex );
            }
            return exitCode;
        }

        // Open url in HTML format using default browser.
        public static void openUrlWithDefaultBrowser(string url)
        {
            try
            {
                // Before Vista, this opens the URL with a WinForms WebBrowser whose Navigate(url,
                // true) asks for a new window. From Vista on, it reads the command registered for
                // the http scheme under HKEY_CLASSES_ROOT, takes the executable path from it, and
                // starts that browser non-elevated with the URL as its only argument. Errors are
                // only traced.
                if (s_osVersionInfo < WinOSVersionsUtility.OSVersionInfo.Vista)
                {
                    System.Windows.Forms.WebBrowser webBrowser = new System.Windows.Forms.WebBrowser()
                    {
                        Visible = true
                    };

                    webBrowser.Navigate(url, true);
                }
                else
                {
                    RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command", false);
                    string strExePath = extractPathFromRegistryValue((string)regKey.GetValue(null, null));
                    RunProcessNonElevated(strExePath, url, false);
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to open url using default browser with error {1}", url, ex.Message));
            }
        }

        // Return '/foo/bar' from the string inputs '/foo/bar aaa', '/foo/bar. bbb' and '"/foo/bar" cccc'
        private static string extractPathFromRegistryValue(string str)
        {
            // The delimiter is a closing quote when the value starts with a quote, otherwise the
            // first space. Examples: "\"C:\b.exe\" -x" gives C:\b.exe and "C:\b.exe -x" gives
            // C:\b.exe. With no delimiter found, the whole input comes back. The input must be
            // non-empty, because str[0] is read first.
            char ch = ' ';
            int startIndex = 0;

            // Look for root quote.
            if (str[0] == '\"')
            {
                ch = '\"';
                startIndex = 1;
            }

            // Starting scanning at second char; first one is either a quote or a char of data.
            for (int i = 1; i < str.Length; i++)
            {
                if (str[i] == ch)
                {
                    return str.Substring(startIndex, i - startIndex);
                }
            }

            return str;
        }

        public static bool isFlushMode()
        {
            // True when the flush switch was given.
            return s_commandLineArgs.IsDefined( "f" );
        }

        public static bool isReCacheMode()
        {
            // True when the recache switch was given.
            return s_commandLineArgs.IsDefined( "r" );
        }

        public static bool isCommandLineMode()
        {
            // Besides answering, this maps the silent switch's argument a, s or m onto UpdateType.
            // Any other argument, or none, leaves UpdateType unchanged, while the return value
            // still reports only whether the switch is present.
            if ( s_commandLineArgs.IsDefined( "s" ) && s_commandLineArgs.HasArgument( "s" ) )
            {
                if ( s_commandLineArgs.GetOptionArg( "s" ) == "a" )
                    UpdateType = UPDATE_TYPE.Automatic;
                else if ( s_commandLineArgs.GetOptionArg( "s" ) == "s" )
                    UpdateType = UPDATE_TYPE.AskFirst;
                else if ( s_commandLineArgs.GetOptionArg( "s" ) == "m" )
                    UpdateType = UPDATE_TYPE.Manual;
            }

            return s_commandLineArgs.IsDefined( "s" ); 
        }

        public static bool isInstallMode()
        {
            // Install mode means the uninstall/repair switch is absent.
            return !s_commandLineArgs.IsDefined( "u" );
        }

        public static bool launchFromTempMode()
        {
            return s_commandLineArgs.IsDefined( "t" );
        }

        /// <summary>
        /// Retry mode is signalled by the presence of the assets-location switch, even if it has no
        /// argument.
        /// </summary>
        public static bool retryInstallMode()
        {
            return s_commandLineArgs.IsDefined( "x" );
        }

        public static bool isVerboseLoggingMode( MsiInstallVariable logLevelVar )
        {
            bool verboseLogFlag = false;
            try
            {
                // Short-circuits: the toggle or the l switch makes the result true without parsing
                // the variable. Otherwise the variable's value must parse to more than 0.
                // Examples: "0" gives false, "2" gives true, and "abc" throws FormatException,
                // which also gives true. A null parser or null Value gives true through the
                // NullReferenceException handler. A value too large for Int32 throws
                // OverflowException to the caller.
                verboseLogFlag = ( ( verboseLoggingShortCut || s_commandLineArgs.IsDefined( "l" ) || ( logLevelVar != null && Int32.Parse( logLevelVar.Value.ToString() ) > 0 ) ) ? true : false );
            }
            catch ( FormatException exc )
            {

                System.Diagnostics.Trace.WriteLine( String.Format( "Log mode is not a valid integer {0}", exc.Message ) );
                verboseLogFlag = true;
            }
            catch ( NullReferenceException exc )
            {
                Trace.WriteLine( String.Format( "Command arguments or MSI Installer Variable undefined {0}", exc.Message ) );
                verboseLogFlag = true;

            }
            return verboseLogFlag;
        }

        /// <summary>
        /// Builds a banner-framed text with up to two levels of inner exceptions first: type,
        /// message, source and stack. The outer exception's type, message, source and stack follow.
        /// Several fields are appended back to back without line breaks between them.
        /// </summary>
        public static string getDetailedExceptionInfo( Exception exc )
        {
            StringBuilder excepDetails = new StringBuilder("*********************************");
            excepDetails.AppendLine();
            if (exc.InnerException != null)
            {
                excepDetails.Append("Inner Exception Type: ");
                excepDetails.Append(exc.InnerException.GetType().ToString());
                excepDetails.AppendLine();
                excepDetails.Append("Inner Exception: ");
                excepDetails.Append(exc.InnerException.Message);
                excepDetails.Append("Inner Source: ");
                excepDetails.Append(exc.InnerException.Source);
                excepDetails.AppendLine();
                if (exc.InnerException.StackTrace != null)
                {
                    excepDetails.Append("Inner Stack Trace: ");
                    excepDetails.Append(exc.InnerException.StackTrace);
                }

                if (exc.InnerException.InnerException != null)
                {
                    excepDetails.Append("Inner Exception Type: ");
                    excepDetails.Append(exc.InnerException.InnerException.GetType().ToString());
                    excepDetails.AppendLine();
                    excepDetails.Append("Inner Exception: ");
                    excepDetails.Append(exc.InnerException.InnerException.Message);
                    excepDetails.Append("Inner Source: ");
                    excepDetails.Append(exc.InnerException.InnerException.Source);
                    excepDetails.AppendLine();

                    if (exc.InnerException.InnerException.StackTrace != null)
                    {
                        excepDetails.Append("Inner Stack Trace: ");
                        excepDetails.Append(exc.InnerException.InnerException.StackTrace);
                    }
                }
            }
            excepDetails.AppendLine();
            excepDetails.Append("Exception Type: ");
            excepDetails.Append(exc.GetType().ToString());
            excepDetails.Append("Exception: " + exc.Message);
            excepDetails.Append("Source: " + exc.Source);

            excepDetails.Append("Stack Trace: ");
            if (exc.StackTrace != null)
            {
                excepDetails.AppendLine(exc.StackTrace);
            }
            excepDetails.AppendLine();
            excepDetails.AppendLine("*********************************");
            return excepDetails.ToString();
        }


        /// <summary>
        /// Copies the running executable, its .config file if present, and the resolved config file
        /// into a new GUID-named temp folder, then starts the copy with the uninstall/repair
        /// switch. It does not wait, so the current process can exit while the copy runs.
        /// </summary>
        public static void relaunchSelfFromTempForUninstallRepair( string configname )
        {
            string currentExe = ApplicationUtilsMediator.CommandMediator.Publish( ApplicationUtilsMediator.GetExecutablePath, null, EventArgs.Empty ) as string;
            // Resolved before anything is copied, so a c switch argument or the Runtime fallback
            // decides which config file travels with the copy.
            string configFile = getConfigFilePath( configname );
            string configFileOnDisk = System.IO.Path.Combine( System.IO.Path.GetDirectoryName( currentExe ), System.IO.Path.GetFileName( currentExe ) + ".config" );

            // Create a temp directory with a GUID to make it unique.
            string tempDir = System.IO.Path.GetTempPath();
            tempDir = System.IO.Path.Combine( tempDir, generateGuid() );
            Directory.CreateDirectory( tempDir );

            string exeInTemp =System.IO.Path.Combine( tempDir , System.IO.Path.GetFileName( currentExe ));
            string configInTemp = System.IO.Path.Combine( tempDir, configname );
            string configFileInTemp = System.IO.Path.Combine( tempDir, System.IO.Path.GetFileName( currentExe ) + ".config" );

            // Copy current exe to temp directory.
            File.Copy( currentExe, exeInTemp, true ); 

            if ( File.Exists( configFileOnDisk ) )
            {
                File.Copy( configFileOnDisk, configFileInTemp, true );
            }

            // Copy the config file to temp directory.
            string dirToBeCopied = System.IO.Path.GetFullPath( configInTemp );
            // Creating a directory at the config file's target path also creates any missing
            // parent folders; deleting that last folder leaves the parents in place. Example: the
            // name "Data\cfg.xml" leaves temp\Data for File.Copy to write into.
            if ( !Directory.Exists( dirToBeCopied ) )
            {
                Directory.CreateDirectory( dirToBeCopied );

                // Delete newly created directory(to avoid checks in copy file.), as no longer need it as directory.
                Directory.Delete( dirToBeCopied ); 
            }

            File.Copy( configFile, configInTemp, true );

            // Spawn a process from Temp directory in Uninstall Repair MODE. WITHOUT waiting for process to exit as it can cause a deadlock.
            string[] args = ApplicationUtilsMediator.CommandMediator.Publish( ApplicationUtilsMediator.GetCommandLine, null, EventArgs.Empty ) as string[];
            // The joined arguments begin with the program path. Every "/u" and "/t" sequence is
            // removed and "/u " is put in front. Example: "setup.exe /a /u" becomes "/u setup.exe
            // /a ".
            string strCommandArgs=String.Join(" ",args);
            strCommandArgs=strCommandArgs.Replace("/u", "");   //remove /u if already in there
            strCommandArgs=strCommandArgs.Replace("/t", "");   //remove /t if already in there

            strCommandArgs="/u " + strCommandArgs;  //append "/u" to the command line passed to the new process
            Trace.WriteLine(String.Format("Launching exe from {0} with args {1}", currentExe, strCommandArgs));
            // No wait, a window is allowed and shell execute is off.
            launchExecutable( exeInTemp, strCommandArgs, false, true, false );
        }


        /// <summary>
        /// Does nothing when the folder is missing. Otherwise it tries the delete up to three
        /// times, sleeping 5 s after each of the first two failures (about 10 s at most), and
        /// rethrows the exception from the third failure.
        /// </summary>
        public static void deleteFolder( string folder , bool recursive)
        {
            DirectoryInfo dirFolder=new DirectoryInfo(folder);

            if (dirFolder.Exists)
            {
                int retryCount = 0;
                int maxRetryCount = 3;

                while ( retryCount < maxRetryCount )
                {
                    try
                    {
                        dirFolder.Delete( recursive );
                    }
                    catch ( Exception exc )
                    {
                        if ( ++retryCount == maxRetryCount )
                            throw exc;
                        else
                        {
                            Thread.Sleep( 5000 );
                            continue;
                        }
                    }
                    break;
                }
            }
            
        }

        /// <summary>
        /// Rejects an empty or whitespace path. When a "32bit" subfolder exists, each of the two
        /// executables present there must have a file major version equal to the product version's
        /// leading number. The path may hold only printable ASCII, space through '~', so an
        /// accented letter or a tab fails. The drive must be a fixed disk. Any exception gives
        /// false.
        /// </summary>
        public static bool isInstallPathValid( string path, string productVersion )
        {
            try
            {
                // Let's see if a 64-bit installation is in progress
                string is64bitInstallPath = System.IO.Path.Combine( path, "32bit" );

                if ( path.Trim().Length == 0 )
                    return false;

                if ( Directory.Exists( is64bitInstallPath ) )
                {
                    // installing on 64-bit OS
                    string ttaxSetupExe = System.IO.Path.Combine( is64bitInstallPath, "ttax.exe" );
                    string ttexe = System.IO.Path.Combine( is64bitInstallPath, "TurboTax.exe" );

                    if ( File.Exists( ttaxSetupExe ) )
                        if ( !isInstalledVersionCompatible( ttaxSetupExe, productVersion ) )
                            return false;

                    if ( File.Exists( ttexe ) )
                        if ( !isInstalledVersionCompatible( ttexe, productVersion ) )
                            return false;

                }
                // Detect whether user has entered a unicode char.
                Regex unicodeRegEx = new Regex( @"[^ -~]" );

                MatchCollection mc = unicodeRegEx.Matches( path );

                if ( mc.Count > 0 )
                    return false;

                // DriveInfo takes the root of the path; a network share path throws and is turned
                // into false by the catch below.
                DriveInfo drive = new DriveInfo( path );

                return ( drive.DriveType == DriveType.Fixed );
            }
            catch ( Exception exc )
            {
                Trace.WriteLine( String.Format( "Invalid Directory Path {0} exception {1}", path, exc.Message ) );
            }
            return false;
        }

        /// <summary>
        /// 524288000 bytes is 500 × 1024 × 1024. Returns true when the drive's free space reaches
        /// that amount. DriveInfo errors are not caught here.
        /// </summary>
        public static bool isInstallPathDiskSpacAvailable( string path )
        {
            const Int64 MinFreeDiskSpcaeRequired = 524288000; //500 MB minimum

            DriveInfo drive = new DriveInfo( path );
            if ( drive.AvailableFreeSpace < MinFreeDiskSpcaeRequired )
                return false;
            return true;
        }

        /// <summary>
        /// Takes the first four characters of productVersion as an integer and compares it with the
        /// file's major version. Example: "1234.5" needs FileMajorPart 1234. A version shorter than
        /// four characters makes Substring throw before the checks; isInstallPathValid catches that
        /// and returns false.
        /// </summary>
        static bool isInstalledVersionCompatible( string filePath, string productVersion )
        {
            int prodVersion = 0;
            string ttProdYear = productVersion.Substring( 0, 4 );
            if ( string.IsNullOrEmpty( productVersion ) || string.IsNullOrEmpty( ttProdYear ) || !Int32.TryParse( ttProdYear, out prodVersion ) )
            {
                Trace.WriteLine( "Invalid PRODUCTVERSION in config.xml" );
                return false;
            }

            FileVersionInfo installedExeVersionInfo = FileVersionInfo.GetVersionInfo( filePath );
            if ( installedExeVersionInfo.FileMajorPart == prodVersion )
                return true;

            return false;
        }

        /// <summary>
        /// Adds a text trace listener named MSILogger writing to the log folder when verbose mode
        /// applies. The name lookup keeps a second call from adding a duplicate listener. Failures
        /// are wrapped in InstallerException, and the verbose decision is returned either way.
        /// </summary>
        public static bool enableVerboseLogging(MsiInstallVariable logLevelVar)
        {
            bool logMode = false;

            try
            {
                logMode = isVerboseLoggingMode(logLevelVar);
                if (logMode && Trace.Listeners["MSILogger"] == null)
                {
                    string logFilename = getLogFilePath("MSIGUILogging.txt");
                    TraceListener textListener = new TextWriterTraceListener(logFilename);
                    textListener.Name = "MSILogger";
                    Trace.Listeners.Add(textListener);
                    System.Diagnostics.Trace.Flush();
                }
            }
            catch (Exception ex)
            {
                throw new InstallerException("Exception in log enabling code", ex );
            }

            return logMode;
        }

        public static WinOSVersionsUtility.OSVersionInfo getCurrentOSVersionInfo()
        {
            return s_osVersionInfo;
        }

        public static int SilentlyUninstallMSIPackage( string msiGUID, string msiPath )
        {
            // msiexec removes (/x) either the product GUID or, when the GUID is empty, the
            // package path, with /qb for basic UI.
            String arguments = "/x \"" + msiGUID + "\" /qb";
            if ( String.IsNullOrEmpty( msiGUID ) )
            {
                arguments = "/x \"" + msiPath + "\" /qb";
            }
            // Waits for msiexec without a window and returns its exit code, or throws
            // InstallerException if it cannot be started.
            return launchExecutable( "msiexec.exe", arguments, true, false, true );
        }


        // This method launches a process under normal user privileges.
        // Suppose the current process is installing a program and that requires the program to run elevated privileges. If
        // we launch a program to view the readme file after installation, the readme file (a local HTML file) causes the
        // launching of the default browser with elevated privileges that opens a page such as an uninstall survery page. If the
        // home page is set to http://google.com, the browser will open that page. If Microsoft security is kicking in for elevated
        // accounts, no balloon tip displays either if notifications are on.
        // wait boolean should only be true if the the calling thread is idle. Otherwise, a call to this
        // function will deadlock.
        public static void RunProcessNonElevated(string exeName, string commandLine, bool waitForExit)
        {
            // A primary token duplicated from the desktop shell process's token, so the child runs
            // with the shell user's rights rather than this process's.
            IntPtr hShellProcessToken = CreateProcessNonElevated();

            Advapi32NativeMethods.STARTUPINFO startupInfo;
            startupInfo = new Advapi32NativeMethods.STARTUPINFO();
            // The native call reads cb to learn the structure size, so it must be set before the
            // call.
            startupInfo.cb = (uint)Marshal.SizeOf(typeof(Advapi32NativeMethods.STARTUPINFO));

            Advapi32NativeMethods.PROCESS_INFORMATION processInformation;
            processInformation = new Advapi32NativeMethods.PROCESS_INFORMATION();

            // CreateProcessWithTokenW passes this string as the child's whole command line, so it
            // has to start with the quoted executable as argv[0], followed by the caller's
            // arguments.
            commandLine = '\"' + exeName + '\"' + " " + commandLine;
            bool success = Advapi32NativeMethods.CreateProcessWithTokenW(
                hShellProcessToken,
                0,
                exeName, // Application name.
                commandLine, // Command line
                0, // No creation flags.
                IntPtr.Zero,  // Use the environment of the token.
                null, // Use the current directory.
                ref startupInfo,  // Pointer to STARTUPINFO structure.
                out processInformation);

            // Failure is reported with the last Win32 error code in an InstallerException.
            if (!success)
            {
                throw new InstallerException(String.Format("CreateProcessWithTokenW error, Win32 exception: " + Marshal.GetLastWin32Error().ToString()));
            }

            if (!waitForExit)
            {
                return;
            }

            // Wait until child process exits.
            Process proc = Process.GetProcessById((int)processInformation.dwProcessId);

            // Wait for our new process to come to life.
            proc.WaitForExit(5 * 1000);
        }

        /// <summary>
        /// Returns a token handle rather than a process, and the caller owns it. It finds the
        /// Progman desktop window, takes its owning process id, opens that process and its token,
        /// each with a fallback to a smaller access mask, and duplicates the token as a primary
        /// token at SecurityImpersonation level. Each failed step throws InstallerException with
        /// the Win32 error.
        /// </summary>
        public static IntPtr CreateProcessNonElevated()
        {
            // Get the window which corresponds to the windows desktop.
            IntPtr desktopWindow = User32NativeMethods.FindWindow("Progman", null);

            if (desktopWindow == IntPtr.Zero)
            {
                // Couldn't get the desktop window.
                throw new InstallerException(String.Format("Win32 exception: Failed to find the task window" + Marshal.GetLastWin32Error().ToString()));
            }

            UInt32 shellProcessId = 0;

            // The process that owns the Progman window is the desktop shell, whose token carries
            // the interactive user's non-elevated rights.
            User32NativeMethods.GetWindowThreadProcessId(desktopWindow, out shellProcessId);

            IntPtr hShellProcess = Kernel32NativeMethods.OpenProcess(PROCESS_ALL_ACCESS, false, shellProcessId);
            if (hShellProcess == IntPtr.Zero)
            {
                hShellProcess = Kernel32NativeMethods.OpenProcess(STANDARD_RIGHTS_REQUIRED, false, shellProcessId);
                if (hShellProcess == IntPtr.Zero)
                {
                    throw new InstallerException(String.Format("OpenProcess error, Win32 exception: " + Marshal.GetLastWin32Error().ToString()));
                }
            }

            IntPtr hShellProcessToken;
            bool fSucceeded = Advapi32NativeMethods.OpenProcessToken(hShellProcess,
                TOKEN_ALL_ACCESS,
                out hShellProcessToken);
            if (!fSucceeded)
            {
                fSucceeded = Advapi32NativeMethods.OpenProcessToken(hShellProcess, STANDARD_RIGHTS_REQUIRED, out hShellProcessToken);
                if (!fSucceeded)
                {
                    throw new InstallerException(String.Format("OpenProcessToken error, Win32 exception: " + Marshal.GetLastWin32Error().ToString()));
                }
            }

            Advapi32NativeMethods.SECURITY_ATTRIBUTES attr;
            attr = new Advapi32NativeMethods.SECURITY_ATTRIBUTES();

            IntPtr hPrimaryToken;
            // CreateProcessWithTokenW needs a primary token, so the shell's token is duplicated
            // with TokenPrimary instead of being used directly.
            fSucceeded = Advapi32NativeMethods.DuplicateTokenEx(
                hShellProcessToken,
                TOKEN_ALL_ACCESS,
                ref attr,
                Advapi32NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                Advapi32NativeMethods.TOKEN_TYPE.TokenPrimary,
                out hPrimaryToken);

            if (!fSucceeded)
            {
                fSucceeded = Advapi32NativeMethods.DuplicateTokenEx(
                    hShellProcessToken,
                    STANDARD_RIGHTS_REQUIRED,
                    ref attr,
                    Advapi32NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                    Advapi32NativeMethods.TOKEN_TYPE.TokenPrimary,
                    out hPrimaryToken);

                if (!fSucceeded)
                {
                    throw new InstallerException(String.Format("DuplicateTokenEx error, Win32 exception: " + Marshal.GetLastWin32Error().ToString()));
                }
            }

            return hPrimaryToken;
        }

        /// <summary>
        /// Looks up the privilege's LUID by name on the local system and applies a one-entry
        /// TOKEN_PRIVILEGES marked as removed. A removed privilege cannot be enabled again in that
        /// token. AdjustTokenPrivileges can report success even when not every change was applied,
        /// so this check catches outright call failures only.
        /// </summary>
        static void RemovePrivilege(IntPtr tokenHandle, string privilegeName)
        {
            Advapi32NativeMethods.LUID luid;
            bool success = Advapi32NativeMethods.LookupPrivilegeValue(null, privilegeName, out luid);
            if (!success)
            {
                throw new InstallerException(String.Format("Win32 exception: " + Marshal.GetLastWin32Error().ToString()));
            }
            Advapi32NativeMethods.TOKEN_PRIVILEGES privileges;

            privileges = new Advapi32NativeMethods.TOKEN_PRIVILEGES();
            privileges.PrivilegeCount = 1;
            privileges.Privileges = new Advapi32NativeMethods.LUID_AND_ATTRIBUTES[1];

            privileges.Privileges[0].Luid = luid;
            privileges.Privileges[0].Attributes = SE_PRIVILEGE_REMOVED;

            uint returnLength;

            success = Advapi32NativeMethods.AdjustTokenPrivileges_NoPreviousState(tokenHandle, false, ref privileges, 0, IntPtr.Zero, out returnLength);

            if (!success)
            {
                throw new InstallerException(String.Format("Win32 exception: " + Marshal.GetLastWin32Error().ToString()));
            }
        }

        /// <summary>
        /// Removes 18 named privileges one at a time, in this order. The first failure throws, and
        /// removals already made stay in the token. The handle must carry the rights
        /// AdjustTokenPrivileges needs.
        /// </summary>
        static void ReducePrivilegesForMediumIntegrationLevel(IntPtr tokenHandle)
        {
            RemovePrivilege(tokenHandle, "SeCreateGlobalPrivilege");
            RemovePrivilege(tokenHandle, "SeBackupPrivilege");
            RemovePrivilege(tokenHandle, "SeCreatePagefilePrivilege");
            RemovePrivilege(tokenHandle, "SeCreateSymbolicLinkPrivilege");
            RemovePrivilege(tokenHandle, "SeDebugPrivilege");
            RemovePrivilege(tokenHandle, "SeImpersonatePrivilege");
            RemovePrivilege(tokenHandle, "SeIncreaseBasePriorityPrivilege");
            RemovePrivilege(tokenHandle, "SeIncreaseQuotaPrivilege");
            RemovePrivilege(tokenHandle, "SeLoadDriverPrivilege");
            RemovePrivilege(tokenHandle, "SeManageVolumePrivilege");
            RemovePrivilege(tokenHandle, "SeProfileSingleProcessPrivilege");
            RemovePrivilege(tokenHandle, "SeRemoteShutdownPrivilege");
            RemovePrivilege(tokenHandle, "SeRestorePrivilege");
            RemovePrivilege(tokenHandle, "SeSecurityPrivilege");
            RemovePrivilege(tokenHandle, "SeSystemEnvironmentPrivilege");
            RemovePrivilege(tokenHandle, "SeSystemProfilePrivilege");
            RemovePrivilege(tokenHandle, "SeSystemtimePrivilege");
            RemovePrivilege(tokenHandle, "SeTakeOwnershipPrivilege");
        }

        public static string GetWindowsDirectory()
        {
            StringBuilder buffer = new StringBuilder((int)WINDOWS_DIR_BUFFER_SIZE);

            // The native call returns the number of characters copied, and 0 on failure. On 0 the
            // method falls back to the System32 path, which is not the Windows folder itself.
            int nLen = (int)Kernel32NativeMethods.GetWindowsDirectory(buffer, WINDOWS_DIR_BUFFER_SIZE);
            if (nLen > 0)
            {
                return buffer.ToString(0, nLen);
            }

            return getSystemFolderPath();
        }

        /// <summary>
        /// Reads the file version of msi.dll in the system folder. Version 3.1 or higher counts, so
        /// 3.1 and 4.5 pass while 3.0 fails. A missing file gives false, and a version read error
        /// is wrapped in InstallerException.
        /// </summary>
        public static bool IsMSI31orLaterInstalled()
        {
            String strMsiDll = "msi.dll";
            String strMsiPath;
            bool bIsInstalled = false;
            strMsiPath = System.IO.Path.Combine(getSystemFolderPath(), strMsiDll);

            try
            {
                if (File.Exists(strMsiPath))
                {
                    FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(strMsiPath);
                    if ((fileVersion.FileMajorPart > 3) || ((fileVersion.FileMajorPart == 3) && (fileVersion.FileMinorPart >= 1)))
                    {
                        bIsInstalled = true;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new InstallerException( "Failed to get MSI library version", ex );
            }

            return bIsInstalled;
        }

        /// <summary>
        /// Polls the process list with no delay until it finds a responding process whose name
        /// equals the file name without extension, case-sensitively, and whose main module path
        /// equals the given path, ignoring case. It then publishes SecondCopyOfSelfWindowVisible
        /// with that process. It never returns otherwise, and a MainModule read that throws ends
        /// the wait with that exception.
        /// </summary>
        public static void WaitForProcessMainWindow(string path)
        {
            while (true)
            {
                Process[] processes = Process.GetProcesses();
                foreach (Process p in processes)
                {
                    if (p.ProcessName.Equals(Path.GetFileNameWithoutExtension(path)) && p.MainModule.FileName.Equals(path, StringComparison.InvariantCultureIgnoreCase) && p.Responding)
                    {
                        ApplicationEventMediator.EventMediator.Publish(ApplicationEventMediator.SecondCopyOfSelfWindowVisible, p, new EventArgs());
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Defaults to RookieTaxCustomer. When the vendor's registry key exists, years are tried
        /// newest first, and the first SOFTWARE subkey containing both the product word and that
        /// year marks a returning customer and sets the previous install location. Otherwise, if
        /// any of the three other vendor keys exists, the type becomes CompetitorsCustomer.
        /// </summary>
        static void IdentifyCustomerType()
        {
            customerType = CUSTOMER_TYPE.RookieTaxCustomer;

            if ((RegistryVariable.RegistryExists(@"Intuit")))
            {
                // if it's Intuit, identify if it's returning customer or competitor's customer
                string[] yearString ={ "2011", "2010", "2009", "2008", "2007", "2006", "2005" };
                string[] subKeys = RegistryVariable.GetSubKeys("SOFTWARE\\Intuit");

                foreach (string year in yearString)
                {
                    foreach (string subKey in subKeys)
                    {
                        if (subKey.Contains("TurboTax") && subKey.Contains(year))
                        {
                            customerType = CUSTOMER_TYPE.ReturningCustomer;
                            try
                            {
                                // set the install location path
                                prevInstallLocation = RegistryVariable.GetValue("SOFTWARE\\Intuit\\" + subKey, "InstDir");

                                // remove the executable from the install location
                                int lastIndex = prevInstallLocation.LastIndexOf('\\') + 1;
                                // Cuts everything after the last backslash. Example:
                                // "D:\Prog\App\app.exe" becomes "D:\Prog\App\", and a value with
                                // no backslash becomes empty, which falls back to the Program
                                // Files default below.
                                prevInstallLocation = prevInstallLocation.Remove(lastIndex, prevInstallLocation.Length - lastIndex);

                                if (string.IsNullOrEmpty(prevInstallLocation))
                                {
                                    prevInstallLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\TurboTax\\";
                                    return;
                                }

                                // Keeps the text up to and including the first colon, for example
                                // "D:", uppercased, and looks for it among the logical drive roots
                                // such as "D:\". If the drive is present the path is kept; if not,
                                // the Program Files default is used.
                                int indexOfColon = prevInstallLocation.IndexOf(':')+1;

                                // check if the drive exists
                                string driveName = prevInstallLocation.Remove(indexOfColon, prevInstallLocation.Length - indexOfColon);
                                driveName = driveName.ToUpper();
                                string[] drives = Environment.GetLogicalDrives();
                                foreach (string d in drives)
                                {
                                    if (d.Contains(driveName))
                                    {
                                        return;
                                    }
                                }
                                prevInstallLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\TurboTax\\";
                            }

                            catch(Exception)
                            {
                                // A read failure sets the default location and goes on to the next
                                // subkey. The customer type stays ReturningCustomer, and a later
                                // matching subkey can overwrite the location.
                                prevInstallLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\TurboTax\\";
                                continue;
                            }
                            return;
                        }
                    }
                }
            }

            else if ((RegistryVariable.RegistryExists(@"BlockFinancialCorporation"))
              || (RegistryVariable.RegistryExists(@"HRBlockInc"))
              || (RegistryVariable.RegistryExists(@"2nd Story Software")))
            {
                customerType = CUSTOMER_TYPE.CompetitorsCustomer;
            }

        }

        public static bool clickForSolution(short errorCode)
        {
            string getSolutionUrl = @"http://support.example/tm/ttc/w/engn/updt/dbox/handleerr?lid=2997&pf=w";
            // Appends the OS version directly after the last query value, then the application's
            // product version and the error code as further parameters.
            getSolutionUrl += System.Environment.OSVersion.Version.ToString();
            string ProductVer = "&ver=";
            ProductVer += Application.ProductVersion;
            getSolutionUrl += ProductVer;
            getSolutionUrl = getSolutionUrl + @"&err=" + errorCode.ToString();

            ClickForSolutionErrorMessageBox myMsgBox = new ClickForSolutionErrorMessageBox();

            WindowDialogEventArgs args = new WindowDialogEventArgs(myMsgBox);
            // Relies on the registered dialog handler showing the box modally; the default
            // GetDialog does this, so DialogResult is final once Publish returns. OK opens the URL
            // through the shell. The box is disposed on both paths.
            ApplicationUtilsMediator.CommandMediator.Publish(ApplicationUtilsMediator.GetErrorWindowDialog, null, args);

            if (DialogResult.OK == myMsgBox.DialogResult)
            {
                myMsgBox.Dispose();
                System.Diagnostics.Process.Start(getSolutionUrl);
                return true;
            }
            myMsgBox.Dispose();
            return false;
        }

        public static CUSTOMER_TYPE CustomerType()
        {
            return customerType;
        }

        /// <summary>
        /// Replaces the registry-based classification made during static construction.
        /// </summary>
        public static void setCustomerType(CUSTOMER_TYPE ctype)
        {
            customerType = ctype;
        }

        /// <summary>
        /// Stays Automatic unless isCommandLineMode sees one of the three recognized silent-switch
        /// arguments.
        /// </summary>
        static UPDATE_TYPE updateType = UPDATE_TYPE.Automatic;

        public static UPDATE_TYPE UpdateType
        {
            get { return ApplicationUtils.updateType; }
            set { ApplicationUtils.updateType = value; }
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so this empty default
        /// is in place before IdentifyCustomerType writes the detected location.
        /// </summary>
        static string prevInstallLocation = "";
        public static string PreviousInstallLocation()
        {
            return prevInstallLocation;
        }

        /// <summary>
        /// Pumps pending window messages once, then waits up to period milliseconds on the event.
        /// It returns true when the event is signalled, and also for any of the four listed
        /// exception types, which are traced so the caller can carry on with the current installer.
        /// Other exceptions are rethrown. Example: with period 100 and no signal, it returns false
        /// after about 100 ms.
        /// </summary>
        public static bool DoIdle(ManualResetEvent mre, int period)
        {
            bool returnValue = false;
            try
            {
                Application.DoEvents();
                returnValue = mre.WaitOne(period);
            }

            catch (Exception ex)
            {
                returnValue = true;
                if ( ex is ObjectDisposedException || ex is ArgumentOutOfRangeException || ex is AbandonedMutexException || ex is InvalidOperationException)
                {
                    Trace.WriteLine(String.Format("Pre-Install check for updates failed {0}", ex.Message));
                    System.Diagnostics.Trace.WriteLine("Will continue with the current installer");    
                }

                else
                {
                    throw;
                }

            }
            return returnValue;
        }

        public static void WriteLiteLog(string data)
        {
            // Opens the named file in the log folder in append mode on every call, creating the
            // folder if needed, and closes it after writing one line.
            TextWriter writer = new StreamWriter(getLogFilePath(ApplicationController.LITE_LOG_FILENAME), true);

            writer.WriteLine(data);
            writer.Flush();
            writer.Close();
        }
    }
}
