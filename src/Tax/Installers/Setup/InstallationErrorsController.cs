/*
 * Maps numeric Windows Installer error codes to user-facing descriptions, details and help links,
 * so that a failed install can show a friendly message. A single lazily created controller fills a
 * dictionary once, in its private constructor, and after that only reads it. Callers get the
 * shared instance through ControllerInstance and then call GetErrorObjectForCode, which never
 * returns null and builds a generic "Unexpected error" entry for codes that are not listed.
 * IsErrorCodeDefined lets a caller tell a listed code from one that would get that generic
 * fallback. InstallationError is an immutable holder for the code and its three strings.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace Intuit.Tax.Installers.Setup
{
     /// <summary>
     /// Singleton class used to manage native msi installer erorr messages 
     /// </summary>
     internal class InstallationErrorsController
     {
          #region  Constants

          /// <summary>
          /// Each link keeps a literal {sku#} token; nothing in this class replaces it, so
          /// ErrorSolutionURL hands it back exactly as written here.
          /// </summary>
          public const string FAQ_INSTALL_DOTNET_ERRORS_URL  = "http://help.example/support/in-product/install-dotnet-errors/?tmSrc=qs&pf=w&type={sku#}";
          public const string FAQ_CONFIGURATION_ERROR_URL    = "http://help.example/support/in-product/install-configuration-error/?tmSrc=qs&pf=w&type={sku#}";
          public const string FAQ_UNEXPECTED_ERROR_URL       = "http://help.example/support/in-product/install-unexpected-error/?tmSrc=qs&pf=w&type={sku#}";
          #endregion

          #region Member Vars

          /// <summary>
          /// Keyed by installer error code; written only by Initialize during construction, so
          /// every later call through the singleton only reads it.
          /// </summary>
          private Dictionary<uint,InstallationError> m_errorsDictionary = new Dictionary<uint, InstallationError>();
          /// <summary>
          /// Volatile, so that a thread taking the unlocked fast path in ControllerInstance sees a
          /// fully constructed instance and never a partly initialized one.
          /// </summary>
          private static volatile InstallationErrorsController s_instance;
          /// <summary>
          /// Static lock used only to guard creation of the single instance.
          /// </summary>
          private static object m_syncRoot = new Object();

          #endregion


          #region C'tors

          /// <summary>
          /// Private, so ControllerInstance is the only way to get a controller, and the dictionary
          /// is filled exactly once, before the instance is published.
          /// </summary>
          private InstallationErrorsController()
          {
               this.Initialize();
          }

          #endregion

          #region Main Properties

          /// <summary>
          /// Thread-safe singleton property
          /// </summary>
          public static InstallationErrorsController ControllerInstance
          {
               get
               {
                    // The first check skips the lock once the instance exists, so ordinary lookups
                    // cost no locking.
                    if(s_instance == null)
                    {
                         lock(m_syncRoot)
                         {
                              // The second check is needed because two threads can both pass the
                              // first check; the one that takes the lock second must not build a
                              // second controller.
                              if(s_instance == null)
                              { s_instance = new InstallationErrorsController(); }
                         }
                    }

                    return s_instance;
               }
          }

          #endregion


          #region Public Methods

          /// <summary>
          /// Each code is registered with Dictionary.Add, which throws ArgumentException on a
          /// repeated key; a duplicate code here would make the constructor, and so the
          /// ControllerInstance getter, throw, with s_instance left null.
          /// </summary>
          private void Initialize()
          {
               InstallationError errorObject = new InstallationError(1101, 
                    "Error reading from file",
                    "The Windows Installer can’t open the file. Delete the temporary files on your computer, and then install TurboTax.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1101, errorObject);

               errorObject = new InstallationError(1303, 
                    "Installer doesn’t have permission",
                    "The Windows Installer has insufficient privileges to access the folder. Install TurboTax again, and select a different installation folder.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1303, errorObject);

               errorObject = new InstallationError(1306, 
                    "File is in use",
                    "One or more files are being used by other applications. Close all applications and browser windows, and then install TurboTax.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1306, errorObject);

               errorObject = new InstallationError(1307, 
                    "Not enough disk space",
                    "There’s not enough disk space to continue installation. Free up some disk space, and then install TurboTax.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1307, errorObject);

               errorObject = new InstallationError(1310, 
                    "Error writing to file",
                    "The Windows Installer cannot create the file <file>. Install TurboTax again, and select a different installation folder.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1310, errorObject);

               errorObject = new InstallationError(1312, 
                    "Can’t create folder",
                    "The Windows Installer can’t create the folder, because a folder with this name already exists. Install TurboTax again, and select a different installation folder.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1312, errorObject);

               errorObject = new InstallationError(1315, 
                    "Can’t write to folder",
                    "The Windows Installer cannot write to a folder. Install TurboTax again, and select a different installation folder.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1315, errorObject);

               errorObject = new InstallationError(1317, 
                    "Can’t create folder",
                    "The Windows Installer can’t create the folder, because a folder with this name already exists. Install TurboTax again, and select a different installation folder.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1317, errorObject);

               errorObject = new InstallationError(1320, 
                    "Installation path is too long",
                    "The path is too long. Install TurboTax again, and select C:\\Program Files for the installation folder.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1320, errorObject);

               errorObject = new InstallationError(   1321, 
                    "Installer doesn’t have permission",
                    "The Windows Installer has insufficient privileges to modify the file. Log in as a computer administrator, and then install TurboTax.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1321, errorObject);

               errorObject = new InstallationError(   1324, 
                    "Invalid character",
                    "The folder <folder path> contains one or more of these invalid characters: / \\ : * ? \" < > |. Rename the folder, and then install TurboTax.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1324, errorObject);

               errorObject = new InstallationError(   1327, 
                    "Invalid drive",
                    "The Windows Installer cannot write to the specified drive. Install TurboTax again, and select a location on your hard drive.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1327, errorObject);

               errorObject = new InstallationError(   1328, 
                    "Cannot apply update",
                    "The Windows Installer cannot update the file.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1328, errorObject);

               errorObject = new InstallationError(     1330, 
                    "Invalid signature",
                    "A required file cannot be installed due to an invalid digital signature.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1330, errorObject);

               errorObject = new InstallationError(   1401, 
                    "Could not create key",
                    "Windows Installer could not create an entry in your system registry.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1401, errorObject);

               errorObject = new InstallationError(1406, 
                    "Could not write value to key",
                    "The Windows Installer could not record a value in your system registry.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1406, errorObject);

               errorObject = new InstallationError(   1500, 
                    "Another installation is in progress",
                    "Complete the first installation, and then install TurboTax.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1500, errorObject);

               // The codes 1601, 1603 and 1605 share the same retry message, and only their
               // descriptions differ.
               errorObject = new InstallationError(   1601, 
                    "Windows Installer is not accessible",
                    "Oops!  The TurboTax installation hit a snag.\n\nNo worries.  It's probably just a \"glitch\"(we know, computers can be dumb).  Try Again and we'll see if we can fix the problem.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1601, errorObject);

               errorObject = new InstallationError(1603, 
                    "Windows Installer error",
                    "Oops!  The TurboTax installation hit a snag.\n\nNo worries.  It's probably just a \"glitch\"(we know, computers can be dumb).  Try Again and we'll see if we can fix the problem.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1603, errorObject);

               errorObject = new InstallationError(   1605, 
                    "Windows Installer error",
                    "Oops!  The TurboTax installation hit a snag.\n\nNo worries.  It's probably just a \"glitch\"(we know, computers can be dumb).  Try Again and we'll see if we can fix the problem.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1605, errorObject);

               errorObject = new InstallationError(   1618, 
                    "Another installation is already in progress ",
                    "Complete the first installation, and then install TurboTax",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1618, errorObject);

               errorObject = new InstallationError(   1631, 
                    "Windows Installer failed to start",
                    "The Windows Installer did not start.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1631, errorObject);
               
               errorObject = new InstallationError(1638, 
                    "Another version of TurboTax 2012 is already installed",
                    "TurboTax 2012 tax software is already installed on your computer. " +
						  "Use Add/Remove Programs on the Control Panel to remove it, and then install this version of TurboTax.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(1638, errorObject);

               errorObject = new InstallationError(2318, 
                    "Unable to find Windows Installer file",
                    "TurboTax 2012 tax software is unable to locate an installer file in which to process.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(2318, errorObject);

               // The only entry that points to the configuration-error link instead of the shared
               // install link.
               errorObject = new InstallationError(32767, 
                    "Failed to verify installed files' signature",
                    "TurboTax 2012 installer failed to verify installed files' signature. " +
						  "If the installation rollback does not complete, use Add/Remove Programs on the Control Panel to remove TurboTax.",
                    FAQ_CONFIGURATION_ERROR_URL);
               m_errorsDictionary.Add(32767, errorObject);

               // Looking up 65535 returns this stored entry with the shared install link, not the
               // fallback built in GetErrorObjectForCode, even though the two texts match.
               errorObject = new InstallationError(65535, 
                    "Unexpected error",
                    "Installation cannot continue due to an unexpected Windows Installer error.",
                    FAQ_INSTALL_DOTNET_ERRORS_URL);
               m_errorsDictionary.Add(65535, errorObject);
          
          }

          /// <summary>
          /// Writes one line per registered error to the Trace listeners, in dictionary enumeration
          /// order, in the form "code : description ********* Details ..., URL Link ...".
          /// </summary>
          public void printAllErrorsToConsole()
          {
               foreach (InstallationError error in this.m_errorsDictionary.Values)
               {
                    Trace.WriteLine(string.Format("{0} : {1} ********* Details {2}, URL Link {3}", error.ErrorCode
                                                                                                    ,error.ErrorDescription 
                                                                                                    ,error.ErrorDetails
                                                                                                    ,error.ErrorSolutionURL));
               }
          }

          /// <summary>
          /// Never returns null: a listed code returns the shared stored object, and any other code
          /// gets a new object built on each call.
          /// </summary>
          public InstallationError GetErrorObjectForCode(uint code)
          {
               InstallationError errorObject = null;

               // TryGetValue does a single lookup and leaves errorObject null when the code is
               // missing, which the branch below then replaces.
               if (!m_errorsDictionary.TryGetValue(code,out errorObject))
               {
                    // The fallback keeps the caller's code, so for example code 1234 yields
                    // ErrorCode 1234 with the generic text and the unexpected-error link; it is
                    // not added to the dictionary.
                    errorObject = new InstallationError(code,"Unexpected error",
                         "Installation cannot continue due to an unexpected Windows Installer error.",FAQ_UNEXPECTED_ERROR_URL);
               }

               return errorObject;
          }

          /// <summary>
          /// True only for codes registered in Initialize; a false result means
          /// GetErrorObjectForCode would return the generic fallback.
          /// </summary>
          public bool IsErrorCodeDefined(uint code)
          {
               return m_errorsDictionary.ContainsKey(code);
          }
          #endregion

     }


     #region Helper class

     /// <summary>
     /// Simple holder class for installation errors to contain msi code, description and FAQ url
     /// </summary>
     public class InstallationError
     {
          #region Main Properties
          /// <summary>
          /// Private setters mean the four values are fixed by the constructor and cannot be
          /// changed from outside this class.
          /// </summary>
          public uint ErrorCode { get; private set; }
          public string ErrorDescription { get; private set; }
          public string ErrorDetails { get; private set; }
          public string ErrorSolutionURL { get; private set; }
          #endregion


          #region C'tors

          /// <summary>
          /// Stores its arguments as given, with no checks, so null strings are kept as null.
          /// </summary>
          public InstallationError(uint errorCode, string errorDescription, string errorDetails, string solutionURL)
          {
               ErrorCode = errorCode;
               ErrorDescription = errorDescription;
               ErrorDetails = errorDetails;
               ErrorSolutionURL = solutionURL;
          }

          #endregion
     }
     #endregion

}
