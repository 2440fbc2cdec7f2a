using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Runtime.InteropServices.ComTypes;

namespace Intuit.Jalrato.Esd.Core.Specific.Native {
	/// <summary>
	/// Holds the definitions of the native MSI (Windows Installer) functions.
	/// </summary>
	[CLSCompliant(false)]
	public static class MsiNativeMethods {
		#region PInvoke Function declarations

		/// <summary>
		/// Obtains patch metadata for an unregistered patch package.
		/// </summary>
		/// <param name="szPatchPath">Fully qualified path of the patch package.</param>
		/// <param name="dwReserved">Reserved for future use.</param>
		/// <param name="szXMLData">Buffer to hold the returned XML patch data. Specify NULL to get the required XML buffer size.</param>
		/// <param name="pcchXMLData">Size in characters of the szXMLData buffer . Returns number of characters written to szXMLData not including the null terminator.</param>
		[DllImport(MsiApiDll, SetLastError = true, CharSet = CharSet.Auto)]
		public static extern uint MsiExtractPatchXMLData(string szPatchPath,
														 uint dwReserved,
														 StringBuilder szXMLData,
														 ref uint pcchXMLData);

		/// <summary>
		/// Returns information about an installed or registered patch package.
		/// </summary>
		/// <param name="szPatchCode">Patch package registration identifier (GUID), including opening and closing braces. Can be wildcard string "*" which enumerates all registered patch packages.</param>
		/// <param name="szProductCode">Installed product identifier GUID, including opening and closing braces. Can be wildcard string "*" which enumerates all registered patch packages.</param>
		/// <param name="szUserSid">User SID of the user under which the product is published, or a null reference (Nothing in Visual Basic) for all users, or the string "s-1-1-0" for Everyone.</param>
		/// <param name="dwContext">Identifies the user context from which to enumerate products. If the product code is not "*", bits may be combined from MsiInstallContext enumeration. If the product code is "*", this must be MsiInstallContext.UserManaged.</param>
		/// <param name="szProperty">Name of the patch property whose value is to be obtained.</param>
		/// <param name="lpValue">Buffer to hold the information returned by the function in a null-terminated string. If the input value of pcchValue(returns value of uint) is not large enough to hold the required string, and this parameter is not a null reference, the function will fill the buffer to capacity and return ERROR_MORE_DATA. If a null reference is passed in, the function will not return ERROR_MORE_DATA, even if pcchValue is not NULL; it will just continue to write as many bytes as possible up to the count specified by the caller.</param>
		/// <param name="pcchValue">On input, specifies the size in characters of the lpValueBuf buffer. On output, retains the number of characters returned, not counting the null terminator. This cannot be a null reference (Nothing in Visual Basic).</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiGetPatchInfoEx(string szPatchCode,
													string szProductCode,
													string szUserSid,
													MsiInstallContext dwContext,
													string szProperty,
													StringBuilder lpValue,
													ref int pcchValue);

		/// <summary>
		/// Sets the MSI internal user interface level.
		/// </summary>
		/// <param name="level">A value from the INSTALLUILEVEL enumeration.</param>
		/// <param name="parentWindow">Passes a pointer to a window of type HWND (IntPtr) to be used as the parent to any user interface dialog boxes displayed by the Windows Installer service. If the parent window does not exist, pass the desktop window.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern MsiInstallUILevel MsiSetInternalUI(MsiInstallUILevel level, ref IntPtr parentWindow);

		/// <summary>
		/// Enables an external installation user interface handler to receive error, progress, and other messages from the installation engine.
		/// </summary>
		/// <param name="handler">Either a callback function or a null reference.</param>
		/// <param name="filter">Determines which messages are sent to the callback function.</param>
		/// <param name="context">Additional data that is passed to the callback on each call.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern MsiInstallUIHandler MsiSetExternalUI([MarshalAs(UnmanagedType.FunctionPtr)] MsiInstallUIHandler handler,
																  MsiInstallLogMode filter,
																  IntPtr context);

		/// <summary>
		/// Applies a patch to the specified installation location or to a new administrative installation.
		/// </summary>
		/// <param name="szPatchPath">Fully qualified path of the patch file.</param>
		/// <param name="szInstallPackage">Fully qualified path of the target install package, or a transform with the following syntax: "transformTargetProdCode[TRANSFORM_PATH]".</param>
		/// <param name="eInstallType">Type of install to apply: network image (for administrative installations) or a single installation.</param>
		/// <param name="szCommandLine">Command line property settings.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiApplyPatch(string szPatchPath,
												string szInstallPackage,
												MsiInstallType eInstallType,
												string szCommandLine);

		/// <summary>
		/// Installs or configures a product.
		/// </summary>
		/// <param name="szPackagePath">Fully qualified path to the Windows (.msi) file or to the database transform (.mst) file.</param>
		/// <param name="szCommandLine">Command line property settings. Properties have the form "Property=Value".</param>
		/// <remarks>MSI doesn't return until after product is installed.</remarks>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiInstallProduct(string szPackagePath,
													string szCommandLine);

		/// <summary>
		/// Applies multiple patches to a product installation and sets the order of precedence for patches.
		/// </summary>
		/// <param name="szPatchPackages">List of patch packages to apply to the product installation, separated by semicolons (;)</param>
		/// <param name="szProductCode">Installed product identifier (ProductCode property), including opening and closing braces. Can be set to NULL to enable MSI to determine the proper product to patch.</param>
		/// <param name="szPropertiesList">List of property settings to be applied to the product, separated by semicolons (;). Properties have the form "PropertyName=PropertyValue".</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiApplyMultiplePatches(string szPatchPackages,
														  string szProductCode,
														  string szPropertiesList);

		/// <summary>
		/// Verifies that the specified product file is a Windows Installer installation package.
		/// </summary>
		/// <param name="szPackagePath">Fully qualified path of a database file.</param>
		/// <remarks>We use this function to test for valid msi path.</remarks>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiVerifyPackage(string szPackagePath);

		/// <summary>
		/// Opens a product installation package for use in subsequent Windows Installer functions.
		/// </summary>
		/// <param name="szPackagePath">Fully qualified path to the Windows Installer (.msi) package.</param>
		/// <param name="hProduct">Pointer to a variable that receives an installation package handle.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiOpenPackage(string szPackagePath, out uint hProduct);

		/// <summary>
		/// Opens an extended installation package (.msi) or patch package (.msp) for use in subsequent functions.
		/// </summary>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiOpenPackageEx(string szPackagePath, MsiOpenPackageExOptions dwOptions, out uint hProduct);

		/// <summary>
		/// The persist mode travels as an IntPtr because the native parameter takes either an
		/// output database path or one of the small DatabaseOpenOptions values passed as a pointer,
		/// e.g. (IntPtr)DatabaseOpenOptions.ReadOnly. The handle returned in phDatabase must be
		/// released with MsiCloseHandle.
		/// </summary>
		[DllImport(MsiApiDll, SetLastError = true, CharSet = CharSet.Auto)]
		public static extern uint MsiOpenDatabase(string szDatabasePath, IntPtr szPersist, out uint phDatabase);

		/// <summary>
		/// Gets the value of a property from the Property table of an installation
		/// package.
		/// </summary>
		/// <param name="hProduct">Product package handle. Typically obtained from the MsiOpenPackage function.</param>
		/// <param name="szProperty">Property name.</param>
		/// <param name="lpValueBuf">Pointer to the buffer that receives the property value.</param>
		/// <param name="pcchValueBuf">Size, in characters, of the lpValueBuffer buffer. If the size is too small, the function returns the required count</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiGetProductProperty(uint hProduct, string szProperty, StringBuilder lpValueBuf, ref uint pcchValueBuf);

		/// <summary>
		/// Uninstalls patches on a managed or unmanaged installation.
		/// </summary>
		/// <param name="szPatchList">Semicolon-delimited list of baseline patch codes (GUIDs), including opening and closing braces.</param>
		/// <param name="szProductCode">Installed product identifier GUID, including opening and closing braces.</param>
		/// <param name="eUninstallType">Identifies the installation type.</param>
		/// <param name="szPropertyList">String of property settings of the form "Property=Value". To show progress information, include "UILevel=#", where "#" = one of the following: INSTALLUILEVEL_BASIC, INSTALLUILEVEL_REDUCED, or INSTALLUILEVEL_FULL. To remove files that are marked as removable files, include "REMOVE_FEATURE_FILES=1"</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiRemovePatches(string szPatchList,
												   string szProductCode,
												   MsiInstallType eUninstallType,
												   string szPropertyList);

		/// <summary>
		/// Determines the patch sequence information for a specific product.
		/// </summary>
		/// <param name="szProductCode">Product code for the product to be examined.</param>
		/// <param name="szUserSid">Security ID (SID) for the user to be examined.</param>
		/// <param name="dwContext">Values as described for the dwContext parameter of MsiGetPatchInfoEx.</param>
		/// <param name="cPatchInfo">Specifies the count of information structures pointed to by pPatchInfo. The MsiGetPatchInfoEx function can be used to obtain the registered patch products for a given system.</param>
		/// <param name="pPatchInfo">Pointer to an array of MSIPATCHSEQUENCEINFOW structures that specify the patches in the order of preference to be sequenced. The first patch in the array has the highest sequence number, and each subsequent patch in the list has a decreased sequence number.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiDeterminePatchSequence(string szProductCode, string szUserSid, MsiInstallContext dwContext, int cPatchInfo, IntPtr pPatchInfo);

		/// <summary>
		/// Determines the baseline products and patch packages that are applicable to a patch.
		/// </summary>
		/// <param name="szProductPackagePath">Fully qualified path to the product package that is to be checked. This can be .msi, .msp, .cab, or .exe file.</param>
		/// <param name="cPatchInfo">Specifies the count of information structures pointed to by pPatchInfo.</param>
		/// <param name="pPatchInfo">Pointer to an array of MSIPATCHSEQUENCEINFOW structures. The patch code for each MSIPATCHSEQUENCEINFO structure must be specified. The name of the baseline patch to be contained in the patch should also be specified.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiDetermineApplicablePatches(string szProductPackagePath, uint cPatchInfo, IntPtr pPatchInfo);

		/// <summary>
		/// Retrieves the error record for the last error that occurred.
		/// </summary>
		/// <remarks>
		/// Calling MsiGetLastErrorRecord clears the last error record for the current thread. The error record is automatically cleared by each call to a Windows Installer API.
		/// </remarks>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiGetLastErrorRecord();

		/// <summary>
		/// Gets product information for published, advertised, or installed products. 
		/// </summary>
		/// <param name="szProductCode">Product identifier (GUID) of the product to query, including opening and closing braces.</param>
		/// <param name="szUserSid">Security identifier (SID) of the user to query, or NULL to retrieve the information for the current user or the string "s-1-1-0" for the Everyone group.</param>
		/// <param name="dwContext">Indicates the context to query.</param>
		/// <param name="szProperty">Name of the property to query.</param>
		/// <param name="lpValue">Buffer that receives the requested information.</param>
		/// <param name="pcchValue">On input, the number of bytes that are available in the buffer pointed to by of lpValue. On output, the number of bytes written to the buffer excluding the terminating null character.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiGetProductInfoEx(string szProductCode,
													  string szUserSid,
													  MsiInstallContext dwContext,
													  string szProperty,
													  StringBuilder lpValue,
													  ref uint pcchValue);

		/// <summary>
		/// Allows customer to specify a log file for installer actions.
		/// </summary>
		/// <param name="dwLogMode">Log mode, comprised of one or more MsiInstallLogMode values. These flags indicate the type of information written to the log file.</param>
		/// <param name="szLogFile">Pointer to a null-terminated string that specifies the log file name.</param>
		/// <param name="dwLogAttributes">Log attributes, comprised of none or more MsiInstallLogAttributes values. These flags determine how the log operates.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiEnableLog(MsiInstallLogMode dwLogMode, string szLogFile, MsiInstallLogAttributes dwLogAttributes);

		/// <summary>
		/// Retrieves the list of files updated by a specified patch.
		/// </summary>
		/// <param name="szProductCode">Product code for the product to be patched.</param>
		/// <param name="szPatchList">String containing a semicolon-delimited list of patch packages to be applied.</param>
		/// <param name="pcFiles">Pointer to a variable which receives the number of files to be patched.</param>
		/// <param name="pphFileRecords">Pointer to an array of file records that are affected by this patch. The user of the function is responsible for freeing the array when finished.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiGetPatchFileList(string szProductCode,
													  string szPatchList,
													  out uint pcFiles,
													  out IntPtr pphFileRecords);

		/// <summary>
		/// Enables an external handler to receive messages after all standard installer message processing has been performed.
		/// </summary>
		/// <param name="handler">Pointer to a callback function.</param>
		/// <param name="dwMessageFilter">Messages to send to the callback function. If this is set to zero, the filter is disabled.</param>
		/// <param name="context">Context data that is passed to the callback each time it is called.</param>
		/// <param name="ppuiPrevHandler">Pointer to the previous user interface handler.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiSetExternalUIRecord([MarshalAs(UnmanagedType.FunctionPtr)] MsiInstallUIRecordHandler handler,
														 MsiInstallLogMode dwMessageFilter,
														 IntPtr context,
														 ref IntPtr ppuiPrevHandler);

		/// <summary>
		/// Puts back a handler that an earlier call handed out as ppuiPrevHandler.
		/// </summary>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiSetExternalUIRecord(IntPtr handler,
														 MsiInstallLogMode dwMessageFilter,
														 IntPtr context,
														 ref IntPtr ppuiPrevHandler);

		/// <summary>
		/// Returns the number of fields in an MSIHANDLE object.
		/// </summary>
		/// <param name="hRecord">Handle to the record.</param>
		[DllImport("msi.dll")]
		public static extern uint MsiRecordGetFieldCount(uint hRecord);

		/// <summary>
		/// The record calls for a handler that receives the record handle as an IntPtr.
		/// </summary>
		[DllImport(MsiApiDll)]
		public static extern uint MsiRecordGetFieldCount(IntPtr hRecord);

		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiRecordGetString(IntPtr hRecord, uint iField, StringBuilder buffer, ref int buf);

		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiSetExternalUIRecord([MarshalAs(UnmanagedType.FunctionPtr)] MsiInstallUIRecordPtrHandler handler,
														 MsiInstallLogMode dwMessageFilter,
														 IntPtr context,
														 ref IntPtr ppuiPrevHandler);

		/// <summary>
		/// Adds a source (folder or URL) to the source list of an installed product.
		/// </summary>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiSourceListAddSource(string szProduct, string szUserName, uint dwReserved, string szSource);

		/// <summary>
		/// Installs or removes a whole installed product (INSTALLSTATE_ABSENT removes it).
		/// </summary>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiConfigureProduct(string szProduct, MsiInstallLevel iInstallLevel, MsiInstallState eInstallState);

		/// <summary>
		/// Formats the fields of a record that contains a format string specifying the formatting of the other record fields.
		/// </summary>
		/// <param name="hInstall">Handle to the product being installed.</param>
		/// <param name="hRecord">Handle to the record.</param>
		/// <param name="szResultBuf">Pointer to a buffer to receive the formatted string.</param>
		/// <param name="pcchResultBuf">On input, specifies the size, in characters, of the buffer pointing to szResultBuf.</param>
		[DllImport(MsiApiDll, EntryPoint = "MsiFormatRecord", CharSet = CharSet.Auto)]
		public static extern uint MsiFormatRecord(uint hInstall,
												  uint hRecord,
												  [Out] System.Text.StringBuilder szResultBuf,
												  ref uint pcchResultBuf);

		/// <summary>
		/// Returns a string value from a given field of an MSIHANDLE record.
		/// </summary>
		/// <param name="hRecord">Handle to a record.</param>
		/// <param name="iField">Index of the desired field (one-based count).</param>
		/// <param name="buffer">Pointer to a buffer to receive the string.</param>
		/// <param name="buf">On input, specifies the count of characters that buffer can hold, including the terminating NULL. On output, specifies the count of characters written to the buffer, excluding the terminating NULL.</param>
		[DllImport(MsiApiDll, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern uint MsiRecordGetString(uint hRecord,
													 uint iField,
													 StringBuilder buffer,
													 ref uint buf);

		/// <summary>
		/// Enumerates through the products that are advertised or installed.
		/// </summary>
		/// <param name="szProductCode">Product code (GUID) to be enumerated, including opening and closing braces, or null to enumerate all products. Can be "s-1-1-0" for Everyone.</param>
		/// <param name="szUserSid">Security ID (SID) of the product user to be enumerated. Use null for all per machine products. Can be "s-1-1-0" for Everyone.</param>
		/// <param name="dwContext">Identifies the user context from which to enumerate products. If the product code is not "*", bits may be combined from the MSIINSTALLCONTEXT enumeration. If the product code is "*", this must be MSIINSTALLCONTEXT_USERMANAGED.</param>
		/// <param name="dwIndex">Index of the product in the set of products. To enumerate products, start with zero and increment until ERROR_NO_MORE_ITEMS ( = 259) is returned.</param>
		/// <param name="szInstalledProductCode">Pointer to a buffer that receives the product code (GUID) of the enumerated product, without brackets, published, advertised, or installed under the given product code or for all users on the system or managed users under the current process.</param>
		/// <param name="pdwInstalledContext">	 	 	Receives the context (MSIINSTALLCONTEXT_USERMANAGED, MSIINSTALLCONTEXT_USERUNMANAGED, or MSIINSTALLCONTEXT_MACHINE) that is valid for the product under the given product code. May be NULL.</param>
		/// <param name="szSid">Receives the user Security ID (SID) under which the product is installed. May be NULL. If NULL, the size of the SID is not returned. The SID size is available in the pcchSid parameter. The buffer must have a buffer size of 40 bytes.</param>
		/// <param name="pcchSid">Receives the size, in characters, of the szSid buffer. May be NULL.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint MsiEnumProductsEx(string szProductCode,
													string szUserSid,
													MsiInstallContext dwContext,
													uint dwIndex,
													StringBuilder szInstalledProductCode,
													IntPtr pdwInstalledContext,
													IntPtr szSid,
													IntPtr pcchSid);

		/// <summary>
		/// Enumerates the patches that are currently applied to a specific product.
		/// </summary>
		/// <param name="szProductCode">String GUID that represents the product code.</param>
		/// <param name="szUserSid">Security identifier (SID) to enumerate patches.</param>
		/// <param name="dwContext">Determines the context for which to enumerate patches.</param>
		/// <param name="dwFilter">Filter against which each patch state is tested. The function will enumerate only patches that belong to this filter.</param>
		/// <param name="dwIndex">One-based index value specifying the patch within the enumerated set to return.</param>
		/// <param name="szPatchCode">Pointer to a buffer that receives the patch code (GUID), without brackets. This may be NULL if no buffer is passed.</param>
		/// <param name="szTargetProductCode">Pointer to a buffer that receives the product code (GUID), without brackets, to which the patch was applied. This may be NULL if no buffer is passed.</param>
		/// <param name="pdwTargetProductContext">Value that receives the product context (MSIINSTALLCONTEXT_USERMANAGED, MSIINSTALLCONTEXT_USERUNMANAGED, or MSIINSTALLCONTEXT_MACHINE) to which the patch was applied. This may be NULL if this information is not required.</param>
		/// <param name="szTargetUserSid">Pointer to a buffer that receives the user Security ID (SID) under which the product is installed. May be NULL. The buffer must have a buffer size of 40 bytes. This may be NULL if this information is not required.</param>
		/// <param name="pcchTargetUserSid">Pointer to the size, in characters, of the szTargetUserSid buffer. On input, this specifies the number of characters available in the szTargetUserSid buffer. On output, this specifies the number of characters written to szTargetUserSid, not including the null terminator. This may be NULL if this information is not required.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiEnumPatchesEx(string szProductCode,
												   string szUserSid,
												   MsiInstallContext dwContext,
												   MsiInstallPatchStateFilter dwFilter,
												   uint dwIndex,
												   StringBuilder szPatchCode,
												   StringBuilder szTargetProductCode,
												   out MsiInstallContext pdwTargetProductContext,
												   StringBuilder szTargetUserSid,
												   ref uint pcchTargetUserSid);

		/// <summary>
		/// Closes an installer handle.
		/// </summary>
		/// <remarks>
		/// MsiCloseHandle returns ERROR_INVALID_HANDLE in the following situations:
		/// The specified handle is not valid or was already closed before calling this function.
		/// </remarks>
		/// <param name="hAny">Installer handle.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiCloseHandle(uint hAny);

		/// <summary>
		/// Prepares a database query and creates a view object.
		/// </summary>
		/// <param name="hDatabase">Handle to a database.</param>
		/// <param name="szQuery">Pointer to a SQL query string, which cannot exceed 1024 characters. Characters must match the case given in a table's CREATE statement.</param>
		/// <param name="phView">	 	Pointer to an MSIHANDLE which receives the handle of the view if successful.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Unicode,SetLastError = true)]
		public static extern uint MsiDatabaseOpenView(uint hDatabase,
													  string szQuery,
													  out uint phView);

		/// <summary>
		/// This function closes a view.
		/// </summary>
		/// <param name="hView">The handle of the view to be closed.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiViewClose(uint hView);

		/// <summary>
		/// Creates a new record object with the specified number of fields.
		/// </summary>
		/// <param name="cParams">Number of fields the record holds.</param>
		[DllImport(MsiApiDll)]
		public static extern uint MsiCreateRecord(uint cParams);

		/// <summary>
		/// Copies a string into the designated field of a record.
		/// </summary>
		/// <param name="hRecord">Handle to the record.</param>
		/// <param name="iField">Index of the field (one-based integer).</param>
		/// <param name="szValue">The string value of the field.</param>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto)]
		public static extern uint MsiRecordSetString(uint hRecord, uint iField, string szValue);

		/// <summary>
		/// Executes a parameterized query.
		/// </summary>
		/// <param name="hView">The handle of the view to be executed.</param>
		/// <param name="hRecord">Record containing parameters referenced by the query. May be NULL.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiViewExecute(uint hView, uint hRecord);

		/// <summary>
		/// Returns the next sequential record from a result set.
		/// </summary>
		/// <param name="hView">The handle of the view to be fetched.</param>
		/// <param name="phRecord">Pointer to an MSIHANDLE variable that receives the handle of the record.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiViewFetch(uint hView, out uint phRecord);

		/// <summary>
		/// Returns the size of a record field.
		/// </summary>
		/// <param name="hRecord">Handle to the record.</param>
		/// <param name="iField">Index of the field (one-based integer).</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiRecordDataSize(uint hRecord, uint iField);

		/// <summary>
		/// Reads a stream field of an MSIHANDLE object.
		/// </summary>
		/// <param name="hRecord">The handle of the record.</param>
		/// <param name="iField">Index of the desired field (one-based count).</param>
		/// <param name="szDataBuf">Pointer to a buffer that receives the data read or NULL to get the size of the buffer.</param>
		/// <param name="pcbDataBuf">On input, specifies the count of bytes that buffer can hold, including the terminating NULL. On output, specifies the count of bytes required.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiRecordReadStream(uint hRecord,
													  uint iField,
													  IntPtr szDataBuf,
													  ref uint pcbDataBuf);

		/// <summary>
		/// Saves all changes made to a database.
		/// </summary>
		/// <param name="hDatabase">Handle to a database.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiDatabaseCommit(uint hDatabase);

		/// <summary>
		/// Determines if the named table is persistent.
		/// </summary>
		/// <param name="hDatabase">Handle to a database.</param>
		/// <param name="szTableName">Pointer to the name of the table.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern MsiCondition MsiDatabaseIsTablePersistent(uint hDatabase, string szTableName);

		/// <summary>
		/// Creates a handle used to access the Summary Information stream of an installation package.
		/// </summary>
		/// <param name="hDatabase">Handle to an opened database. A read-only database can only be opened for read-only access since the Summary Information Stream is never saved in a read-only database.</param>
		/// <param name="szDatabasePath">Path to the database. May be NULL if hDatabase is specified; otherwise, specifies the full path to the database.</param>
		/// <param name="uiUpdateCount">Maximum number of updated values.</param>
		/// <param name="phSummaryInfo">Pointer to a variable that receives a handle used to access the Summary Information stream.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiGetSummaryInformation(uint hDatabase, string szDatabasePath, uint uiUpdateCount, out uint phSummaryInfo);

		/// <summary>
		/// Gets the number of the currently defined properties in the summary Information stream.
		/// </summary>
		/// <param name="hSummaryInfo">Handle to the Summary Information stream.</param>
		/// <param name="puiPropertyCount">Pointer to the count of specified properties in the Summary Information Stream.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiSummaryInfoGetPropertyCount(uint hSummaryInfo, out uint puiPropertyCount);

		/// <summary>
		/// Gets a property of the Summary Information stream.
		/// </summary>
		/// <param name="hSummaryInfo">Handle to the Summary Information stream.</param>
		/// <param name="uiProperty">Property identifier. See Summary Information Property Identifiers.</param>
		/// <param name="puiDataType">Pointer to a variable that receives the data type of the returned value. Contains Variant data type tags such as VT_EMPTY, VT_I2, VT_I4, VT_LPSTR, VT_FILETIME, and VT_ERROR. The pointer may be NULL.</param>
		/// <param name="piValue">Pointer to a variable that receives the property value if it is an integer type.</param>
		/// <param name="pftValue">Pointer to a variable that receives the FILETIME structure if the property value is a date or may be NULL.</param>
		/// <param name="szValueBuf">	Pointer to a variable that receives the property value if it is a string or NULL if you want to get only the size of the string. </param>
		/// <param name="pcchValueBuf">Contains the number of TCHARs that the szValueBuf can contain on input, and the number of characters returned for the property on output. If MSI returns ERROR_MORE_DATA, this member is the requested size excluding the null terminating character.</param>
		[DllImport(MsiApiDll, SetLastError = true)]
		public static extern uint MsiSummaryInfoGetProperty(uint hSummaryInfo,
															uint uiProperty,
															out SummaryInfoPropertyType puiDataType,
															out int piValue,
															out System.Runtime.InteropServices.ComTypes.FILETIME pftValue,
															StringBuilder szValueBuf,
															ref uint pcchValueBuf);

		/// <summary>
		/// Declared Unicode with an int result, unlike the uint-returning Auto declarations above.
		/// Enumeration starts at index zero and stops when ERROR_NO_MORE_ITEMS (259) is returned.
		/// lpProductBuf must hold a braced product code plus terminator, which is 39 characters.
		/// </summary>
		[DllImport(MsiApiDll, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int MsiEnumClients(string szComponent,
												UInt32 iProductIndex,
												StringBuilder lpProductBuf);

		/// <summary>
		/// dwInstallMode is a bit combination of reinstall flags passed straight through. It
		/// returns int like MsiEnumClients, so compare results with a cast when using the uint
		/// constants below.
		/// </summary>
		[DllImport(MsiApiDll, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int MsiReinstallProduct(string szProduct, uint dwInstallMode);

		/// <summary>
		/// dwOptions combines an MsiSourceType bit with an MsiCode bit, e.g. Network | Patch gives
		/// 0x40000001. Call with dwIndex 0, 1, 2 and so on until ERROR_NO_MORE_ITEMS (259). On
		/// ERROR_MORE_DATA (234), pcchSource holds the size needed, so grow szSource and retry the
		/// same index.
		/// </summary>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint MsiSourceListEnumSources(string szProductCodeOrPatchCode,
														   string szUserSid,
														   MsiInstallContext dwContext,
														   uint dwOptions,
														   uint dwIndex,
														   StringBuilder szSource,
														   ref uint pcchSource);

		/// <summary>
		/// dwOptions takes MsiCode so the same call can read source-list data for either a product
		/// or a patch code. The buffer follows the usual size protocol: on ERROR_MORE_DATA,
		/// pcchValue holds the required length without the terminator.
		/// </summary>
		[DllImport(MsiApiDll, CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint MsiSourceListGetInfo(string szProductCodeOrPatchCode,
													   string szUserSid,
													   MsiInstallContext dwContext,
													   MsiCode dwOptions,
													   String szProperty,
													   StringBuilder szValue,
													   ref uint pcchValue);
		#endregion

		/// <summary>
		/// Only the top byte of messageType names the message; the lower bits carry message box
		/// style flags. For example, 0x01000030 masked with 0xFF000000 gives 0x01000000, which is
		/// MsiInstallMessage.Error. The uint widens to long without sign extension, so RMFilesInUse
		/// (0x19000000) still matches.
		/// </summary>
		public static MsiInstallMessage CrackMessageType(uint messageType) {
			// Values not listed in MsiInstallMessage still cast without error, so callers must be
			// prepared for an unnamed enum value.
			return (MsiInstallMessage)(MessageTypeMask & messageType);
		}

		#region General Constants
		/// <summary>
		/// Passed where the native API requires a reserved argument, such as
		/// MsiExtractPatchXMLData's dwReserved.
		/// </summary>
		public static readonly uint DW_RESERVED = 0;
		/// <summary>
		/// Zero is the only success value. The reboot codes below also mean the operation
		/// succeeded, so checks against this constant alone will treat them as failures.
		/// </summary>
		public static readonly uint ERROR_SUCCESS = 0;
		/// <summary>
		/// Hex 669 is 1641: the install succeeded and a restart was started.
		/// </summary>
		public static readonly uint ERROR_SUCCESS_REBOOT_INITIATED = (Convert.ToUInt32(Convert.ToUInt16("669", 16)));
		/// <summary>
		/// Hex BC2 is 3010: the install succeeded but needs a restart to finish.
		/// </summary>
		public static readonly uint ERROR_SUCCESS_REBOOT_REQUIRED = (Convert.ToUInt32(Convert.ToUInt16("BC2", 16)));
		/// <summary>
		/// Hex ea is 234. String getters return it when the buffer is too small; the size argument
		/// then holds the length needed without the terminator, so allocate that plus one and call
		/// again.
		/// </summary>
		public static readonly uint ERROR_MORE_DATA = (Convert.ToUInt32(Convert.ToUInt16("ea", 16)));
		/// <summary>
		/// Hex 103 is 259. Enumerators return it after the last index, and it ends an enumeration
		/// loop rather than indicating an error.
		/// </summary>
		public static readonly uint ERROR_NO_MORE_ITEMS = (Convert.ToUInt32(Convert.ToUInt16("103", 16)));
		/// <summary>
		/// Hex 642 is 1602, returned when the user cancels the installation.
		/// </summary>
		public static readonly uint ERROR_INSTALL_USEREXIT = (Convert.ToUInt32(Convert.ToUInt16("642", 16)));
		/// <summary>
		/// Hex 645 is 1605, returned when the product code is not registered in the queried
		/// context.
		/// </summary>
		public static readonly uint ERROR_UNKNOWN_PRODUCT = (Convert.ToUInt32(Convert.ToUInt16("645", 16)));
		/// <summary>
		/// Hex 66f is 1647, returned when the patch code is not registered for the product.
		/// </summary>
		public static readonly uint ERROR_UNKNOWN_PATCH = (Convert.ToUInt32(Convert.ToUInt16("66f", 16)));
		/// <summary>
		/// Hex 648 is 1608, returned when the property is not known.
		/// </summary>
		public static readonly uint ERROR_UNKNOWN_PROPERTY = (Convert.ToUInt32(Convert.ToUInt16("648", 16)));
		#endregion

		#region MsiInstallProperty
		/// <summary>
		/// Obtains the values of select installer properties.
		/// </summary>
		/// <remarks>
		/// It is best to call MsiGetProductInfo because it does not require an installation session handle. If you 
		/// need to get a property that is not available in MsiGetProductInfo, pass in these properties to 
		/// MsiGetProductProperty.
		/// PRODUCTSTATE must always be an enumerable enumstate. 
		/// INSTALLEDPRODUCTNAME must be set after the product is installed. 
		/// VERSION is not available until after CostFinalize. 
		/// PRODUCTICON must be set after the Icon table entry for the product has been added to the Icon table. 
		/// PUBLISHER must be set after CostFinalize and before time of method invocation. 
		/// AUTHORIZED_LUA_APP must have a value equal to 1 or 0. 
		/// </remarks>
		public class MsiInstallProperty {
			/// <summary>
			/// The installation state of the product.
			/// </summary>
			public static readonly string PRODUCTSTATE = "State";

			/// <summary>
			/// The name of an installed product as it appears in Add or Remove Programs in Control Panel.
			/// </summary>
			public static readonly string INSTALLEDPRODUCTNAME = "InstalledProductName";

			/// <summary>
			/// The version string of an installed product.
			/// </summary>
			public static readonly string VERSION = "VersionString";

			/// <summary>
			///  The name of the publisher of the product.
			/// </summary>
			public static readonly string PUBLISHER = "Publisher";

			/// <summary>
			/// The installation date.
			/// </summary>
			public static readonly string INSTALLDATE = "InstallDate";

			/// <summary>
			///The product's Add or Remove Programs icon.
			/// </summary>
			public static readonly string PRODUCTICON = "ProductIcon";

			/// <summary>
			/// 1 if the package being queried is an authorized LUA package; otherwise 0. A package is considered an authorized LUA package when no DLL custom actions are called in a package installed under a LocalSystem token.
			/// </summary>
			public static readonly string AUTHORIZED_LUA_APP = "AuthorizedLUAApp";
		}
		#endregion

		#region MsiInstallContext
		/// <summary>
		/// Identifies the user associated with a product.
		/// </summary>
		public enum MsiInstallContext {
			/// <summary>
			/// Managed users associated with a product. This user installs the product with elevated privileges using the supported programmatic interfaces.
			/// </summary>
			UserManaged = 1,
			/// <summary>
			/// Unmanaged users associated with a product. A user who installed the product with elevated privileges using the Windows Installer user interface qualifies as an unmanaged user.
			/// </summary>
			UserUnmanaged = 2,
			/// <summary>
			/// Product is installed per-computer context.
			/// </summary>
			Machine = 4
		}
		#endregion

		#region MsiOpenPackageExOptions
		/// <summary>
		/// Controls aspects of the MsiOpenPackageEx function.
		/// </summary>
		public enum MsiOpenPackageExOptions {
			/// <summary>
			/// Performs the default action for opening the package.
			/// </summary>
			Default = 0x0,
			/// <summary>
			/// If opening a patch package, skip all machine state validation. This has the side effect of updating the baseline of patches marked as "Future".
			/// </summary>
			IgnoreMachineState = 0x1
		}
		#endregion

		#region MsiInstallLogAttributes
		/// <summary>
		/// Specifies how a MSI installation log operates.
		/// </summary>
		[Flags]
		public enum MsiInstallLogAttributes : uint {
			/// <summary>
			/// Specifies that new records be appended to the end of the file.
			/// </summary>
			Append = (0x1),
			/// <summary>
			/// Specifies that the log file be flushed following each log event. If this option is not set, the log file is buffered and must be flushed by calling MsiEnableLog with a NULL value for the szLogFile parameter.
			/// </summary>
			FlushEachLine = (0x2)
		}
		#endregion

		#region MsiInstallLogMode
		/// <summary>
		/// Specifies the types of messages to be logged. This enumeration is used by MsiEnableLog, MsiSetExternalUI and MsiSetExternalUIRecord.
		/// </summary>
		[Flags]
		public enum MsiInstallLogMode : uint {
			/// <summary>
			/// Disable logging.
			/// </summary>
			None = 0,
			/// <summary>
			/// Fatal exit information with no context. For example: "Error 1203. The Windows Installer service cannot access the source file."
			/// </summary>
			FatalExit = (1 << (Int32)MsiInstallMessage.FatalExit),
			/// <summary>
			/// Error messages.
			/// </summary>
			Error = (1 << ((Int32)MsiInstallMessage.Error >> 24)),
			/// <summary>
			/// A warning. For example: "Warning 1023. Error removing ODBC driver manager, ODBC error 5: Failed to remove directory, directory in use..."
			/// </summary>
			Warning = (1 << ((Int32)MsiInstallMessage.Warning >> 24)),
			/// <summary>
			/// User requests. For example: "Invoking remote install server."
			/// </summary>
			User = (1 << ((Int32)MsiInstallMessage.User >> 24)),
			/// <summary>
			/// Specifies non-error messages. For example: "WIClsidRegister. Entry: {00020802-0000-0000-C000-000000000046}, 0, LocalServer32, C:\PROGRA~1\MICROS~3\Office11\EXCEL.EXE"
			/// </summary>
			Info = (1 << ((Int32)MsiInstallMessage.Info >> 24)),
			/// <summary>
			/// Files in use.
			/// </summary>
			FilesInUse = (1 << ((Int32)MsiInstallMessage.FilesInUse >> 24)),
			/// <summary>
			/// Resolving source information.
			/// </summary>
			ResolveSource = (1 << ((Int32)MsiInstallMessage.ResolveSource >> 24)),
			/// <summary>
			/// Insufficient disk space.
			/// </summary>
			OutOfDiskSpace = (1 << ((Int32)MsiInstallMessage.OutOfDiskSpace >> 24)),
			/// <summary>
			/// Action start. For example: "Action start 12:47:19: RegisterUser."
			/// </summary>
			ActionStart = (1 << ((Int32)MsiInstallMessage.ActionStart >> 24)),
			/// <summary>
			/// Action data. For example: "Word 11.0 Db."
			/// </summary>
			ActionData = (1 << ((Int32)MsiInstallMessage.ActionData >> 24)),
			/// <summary>
			/// Common data included in each log entry.
			/// </summary>
			CommonData = (1 << ((Int32)MsiInstallMessage.CommonData >> 24)),
			/// <summary>
			/// Dump of the installer properties.
			/// </summary>
			PropertyDump = (1 << ((Int32)MsiInstallMessage.Progress >> 24)),
			/// <summary>
			/// Verbose output.
			/// </summary>
			Verbose = (1 << ((Int32)MsiInstallMessage.Initialize >> 24)),
			/// <summary>
			/// Additional debugging messages.
			/// </summary>
			ExtraDebug = (1 << ((Int32)MsiInstallMessage.Terminate >> 24)),
			/// <summary>
			/// Progress bar information. For example: "Progress: Complete, 0 percent."
			/// </summary>
			Progress = (1 << ((Int32)MsiInstallMessage.Progress >> 24)),
			/// <summary>
			/// Initialization.
			/// </summary>
			Initialize = (1 << ((Int32)MsiInstallMessage.Initialize >> 24)),
			/// <summary>
			/// Termination.
			/// </summary>
			Terminate = (1 << ((Int32)MsiInstallMessage.Terminate >> 24)),
			/// <summary>
			/// Show Dialog.
			/// </summary>
			ShowDialog = (1 << ((Int32)MsiInstallMessage.ShowDialog >> 24)),
			/// <summary>
			/// 0x19 is 25, so this is 1 &lt;&lt; 25. The bit lies far above the other flags, and it
			/// is not part of ExternalUI below.
			/// </summary>
			RMFilesInUse = (1 << ((Int32)MsiInstallMessage.RMFilesInUse >> 24)),
			/// <summary>
			/// This is a fixed literal, not built from MsiInstallMessage. Adding or changing a flag
			/// above does not change this combination, so update it by hand when needed.
			/// </summary>
			ExternalUI = 0x4F0F
		}
		#endregion

		#region MsiInstallMessage
		/// <summary>
		/// Defines UI message types. Note that MsiInstallMessage enumeration just shows high values of messages.
		/// </summary>
		public enum MsiInstallMessage : long {
			/// <summary>
			/// Premature termination.
			/// </summary>
			FatalExit = 0x0 << 24,
			/// <summary>
			/// Error related info (error number or message).
			/// </summary>
			Error = 0x1 << 24,
			/// <summary>
			/// Warning message (warning number or message).
			/// </summary>
			Warning = 0x2 << 24,
			/// <summary>
			/// User's request message (entire message).
			/// </summary>
			User = 0x3 << 24,
			/// <summary>
			/// Informative message.
			/// </summary>
			Info = 0x4 << 24,
			/// <summary>
			/// Files in use message (process information).
			/// </summary>
			FilesInUse = 0x5 << 24,
			/// <summary>
			/// Resolving source.
			/// </summary>
			ResolveSource = 0x6 << 24,
			/// <summary>
			/// Out of disk space message.
			/// </summary>
			OutOfDiskSpace = 0x7 << 24,
			/// <summary>
			/// ActionStart message (action name) at the beginning of each install action.
			/// </summary>
			ActionStart = 0x8 << 24,
			/// <summary>
			/// ActionData message (formatted data) sent as part of the action progress message during install actions.
			/// </summary>
			ActionData = 0x9 << 24,
			/// <summary>
			/// Progress message for providing progress data. For example: "Status: Registering product" Status: Configuring Word 11.0 features There can be thousands of these messages.
			/// </summary>
			Progress = 0xA << 24,
			/// <summary>
			/// Common data included with each message. If more that one of the following common data messages is sent, _INITIALIZE must be first and _TERMINATE must be last. _INTERIM need not always be sent, even if _INITITIALIZE and _TERMINATE are sent.
			/// </summary>
			CommonData = 0xB << 24,
			/// <summary>
			/// Initialization. Marks the beginning of common data when CommonData is active. See additional information in the preceding note.
			/// </summary>
			Initialize = 0xC << 24,
			/// <summary>
			/// Termination. Marks the ending of common data when CommonData is active. See additional information in the preceding note.
			/// </summary>
			Terminate = 0xD << 24,
			/// <summary>
			/// Specifies a dialog box message.
			/// </summary>
			ShowDialog = 0xE << 24,
			/// <summary>
			/// Reusable files in use. This is a message box with the type Message Box, and the format of the data can be anywhere from one to three columns:
			/// 
			/// Column 1 is just the process ID of the process that has a dll loaded from the folder. The name of the file was sent as part of the data portion of the record.
			/// Column 2 is the name of the process that has the file loaded and in use.
			/// Column 3 is the title of the main window of that process
			/// </summary>
			RMFilesInUse = 0x19 << 24
		}
		#endregion

		#region MsiInstallPatchStateFilter
		/// <summary>
		/// Defines the patch installed states retrieved by MsiEnumPatchesEx
		/// </summary>
		public enum MsiInstallPatchStateFilter : uint {
			/// <summary>
			/// Applied patches.
			/// </summary>
			MSIPATCHSTATE_APPLIED = 0x00000001,
			/// <summary>
			/// Superseded patches.
			/// </summary>
			MSIPATCHSTATE_SUPERSEDED = 0x00000002,
			/// <summary>
			/// Obsoleted patches.
			/// </summary>
			MSIPATCHSTATE_OBSOLETED = 0x00000004,
			/// <summary>
			/// Registered patches.
			/// </summary>
			MSIPATCHSTATE_REGISTERED = 0x00000008,
			/// <summary>
			/// All patches (Applied | Superseded | Obsoleted | Registered).
			/// </summary>       
			MSIPATCHSTATE_ALL = 0x0000000F
		}
		#endregion

		#region MsiInstallType
		/// <summary>
		/// Indicates the installation type for MsiApplyPatch
		/// </summary>
		public enum MsiInstallType {
			/// <summary>
			/// Update original package on which the base application of the patch is installed.
			/// </summary>
			Default = 0,
			/// <summary>
			/// Update installation image that resides on a network.
			/// </summary>
			NetworkImage = 1,
			/// <summary>
			/// Create single database-transform registered with Windows Installer.
			/// </summary>
			SingleInstance = 2
		}
		#endregion

		#region MsiOpenPackageOptions
		/// <summary>
		/// Specifies the open mode combined with database-file flags.
		/// </summary>
		[Flags]
		public enum DatabaseOpenOptions {
			/// <summary>
			/// Open database read-only.
			/// </summary>
			ReadOnly = 0,
			/// <summary>
			///   Open a database read/write in transaction mode.
			/// </summary>
			Transact = 1,
			/// <summary>
			///	Open a database directly in read-only or read/write mode, but do not create the changing database file.
			/// </summary>
			Direct = 2,
			/// <summary>
			/// Create a new database, read/write with initial tables created.
			/// </summary>
			Create = 3,
			/// <summary>
			/// Same as MSIDBASE_CREATE, but write directly.
			/// </summary>
			CreateDirect = 4,
			/// <summary>
			/// Open a database with database flag MSIDBOPEN_PATCHFILE.
			/// </summary>
			PatchFile = 16
		}
		#endregion

		#region MsiCondition
		/// <summary>
		/// States of persistence for a given table.
		/// </summary>
		public enum MsiCondition {
			/// <summary>
			/// The table is not persistent.
			/// </summary>
			FALSE = 0,
			/// <summary>
			/// The table is persistent.
			/// </summary>
			TRUE = 1,
			/// <summary>
			/// The condition is unknown.
			/// </summary>
			NONE = 2,
			/// <summary>
			/// An error occurred.
			/// </summary>
			ERROR = 3
		}
		#endregion

		#region MsiCode
		/// <summary>
		/// Specifies whether table applies to product or patch.
		/// </summary>
		[Flags]
		public enum MsiCode {
			/// <summary>
			/// Zero sets no bit, so a product query is simply the absence of Patch. Testing (value
			/// &amp; Product) is therefore always false; compare against Patch instead.
			/// </summary>
			Product = 0,
			/// <summary>
			/// The bit value does not fit a positive int, so unchecked keeps the cast legal.
			/// Combined with a MsiSourceType bit, it is passed in a uint dwOptions argument.
			/// </summary>
			Patch = unchecked((int)(0x40000000))
		}
		#endregion

		#region SummaryInfoPropertyId
		/// <summary>
		/// Contains the identifiers which are passed to the 
		/// MsiSummaryInfoSetProperty function to specify the property to be set.
		/// </summary>
		public enum SummaryInfoPropertyId {
			/// <summary>
			/// Specifies the code page.
			/// </summary>
			CodePage = 1,
			/// <summary>
			/// Specifies the package title.
			/// </summary>
			Title = 2,
			/// <summary>
			/// Specifies the product.
			/// </summary>
			Subject = 3,
			/// <summary>
			/// Specifies the creator of the database.
			/// </summary>
			Author = 4,
			/// <summary>
			/// Specifies keywords.
			/// </summary>
			Keywords = 5,
			/// <summary>
			/// Free text describing the package.
			/// </summary>
			Comments = 6,
			/// <summary>
			/// Specifies the platform and the supported language(s), separated by a semicolon (;).
			/// </summary>
			Template = 7,
			/// <summary>
			/// Specifies the editor of the database.
			/// </summary>
			LastAuthor = 8,
			/// <summary>
			/// For an installation package this holds the package code, and for a patch it holds
			/// the patch code and the replaced patch codes. It is read as a string, not a number.
			/// </summary>
			RevNumber = 9,
			/// <summary>
			/// No identifier 10 is declared, so the property identifiers are not contiguous. Do not
			/// loop from 1 up to the property count assuming every index exists.
			/// </summary>
			LastPrinted = 11,
			/// <summary>
			/// Read as a FILETIME through pftValue, with type VT_FILETIME.
			/// </summary>
			CreateDateTime = 12,
			/// <summary>
			/// Also a FILETIME value.
			/// </summary>
			LastSaveDateTime = 13,
			/// <summary>
			/// For installation packages this holds the minimum installer version required, as an
			/// integer (VT_I4).
			/// </summary>
			PageCount = 14,
			/// <summary>
			/// Holds source-image flags as an integer bit field.
			/// </summary>
			WordCount = 15,
			/// <summary>
			/// An integer value. Identifier 17 is not declared, so AppName jumps to 18.
			/// </summary>
			CharCount = 16,
			/// <summary>
			/// Specifies the program that created this document. This field is set by the authoring tool. If the authoring tool produces merge modules, you should make this field read "<authoring tool> Merge Module Builder".
			/// </summary>
			AppName = 18,
			/// <summary>
			/// Integer access restriction flags (VT_I4).
			/// </summary>
			Security = 19
		}
		#endregion

		#region SummaryInfoPropertyType
		/// <summary>
		/// Specifies the data type of a single property in the Summary Information stream.
		/// </summary>
		public enum SummaryInfoPropertyType {
			/// <summary>
			/// No value.
			/// </summary>
			VT_EMPTY = 0,
			/// <summary>
			/// Short integer.
			/// </summary>
			VT_I2 = 2,
			/// <summary>
			/// 4-byte integer.
			/// </summary>
			VT_I4 = 3,
			/// <summary>
			/// Pointer to a null-terminated string.
			/// </summary>
			VT_LPSTR = 30,
			/// <summary>
			/// Returned in puiDataType when the value comes back in pftValue rather than piValue or
			/// the string buffer. The numbers match the COM VARIANT type tags, so they must not be
			/// renumbered.
			/// </summary>
			VT_FILETIME = 64
		}
		#endregion

		#region MsiSourceType
		/// <summary>
		/// Bit flags for the kind of source location. They can be OR-ed with MsiCode in the
		/// dwOptions argument of MsiSourceListEnumSources.
		/// </summary>
		[Flags]
		public enum MsiSourceType {
			/// <summary>
			/// Zero means no type bit is set, so it cannot be tested with a bitwise AND.
			/// </summary>
			Unknown = 0,
			/// <summary>
			/// Network share source.
			/// </summary>
			Network = 1,
			/// <summary>
			/// Source reached by URL.
			/// </summary>
			Url = 2,
			/// <summary>
			/// Removable media source.
			/// </summary>
			Media = 4
		}
		#endregion

		#region MsiInstallUILevel
		/// <summary>
		/// Defines user interface style for Windows Installer package.
		/// </summary>
		public enum MsiInstallUILevel : uint {
			/// <summary>
			/// Set UI level to leave unchanged.
			/// </summary>
			NoChange = 0,
			/// <summary>
			/// Set UI to default level.
			/// </summary>
			Default = 1,
			/// <summary>
			/// Completely silent installation. This level can be combined with the source resolution level.
			/// </summary>
			None = 2,
			/// <summary>
			/// Simple progress and error handling.
			/// </summary>
			Basic = 3,
			/// <summary>
			/// Authored UI, wizard dialog boxes suppressed.
			/// </summary>
			Reduced = 4,
			/// <summary>
			/// Authored UI with wizards, progress, errors, and prompts.
			/// </summary>
			Full = 5,
			/// <summary>
			/// Displays a dialog box at the end of the installation.
			/// </summary>
			EndDialog = 128,
			/// <summary>
			/// Causes subsequent Basic non-silent installations that are run through Msiexec and the UI handler to display only the progress dialog box. The progress dialog box is displayed throughout the installation to give the user notification that the Windows Installer is running, but the user cannot cancel the installation. This level has no effect with any UI level other than Basic and no effect if MsiInstallProduct is called by the package being installed.
			/// </summary>
			ProgressOnly = 64,
			/// <summary>
			/// Disables the Cancel button on all installer dialog boxes.
			/// </summary>
			HideCancel = 32,
			/// <summary>
			/// Shows no user interface except for source resolution.
			/// </summary>
			SourceResOnly = 256
		}
		#endregion
		#region Delegates

		/// <summary>
		/// Defines a callback function used to process UI messages.
		/// </summary>
		/// <param name="context">Application-defined value that was given as the context parameter in the MsiSetExternalUI function.</param>
		/// <param name="messageType">Four high bits of the integer indicate a value selected from the Values section. Note that you must mask the bits since they contain other flags that are related to the message box style.</param>
		/// <param name="message">The message to be displayed.</param>
		/// <returns>0: An error occurred. -or- 1: The message was handled.</returns>
		public delegate int MsiInstallUIHandler(IntPtr context, uint messageType, [MarshalAs(UnmanagedType.LPTStr)] string message);
		#endregion

		#region Constants
		/// <summary>
		/// Mask that selects the message type bits of a message.
		/// </summary>
		private const uint MessageTypeMask = 0xFF000000;

		/// <summary>
		/// Name of the Windows Installer library.
		/// </summary>
		private const string MsiApiDll = "msi.dll";

		#endregion

		#region delegates

		/// <summary>
		/// Defines a callback function used to process messages after they are handled by the Windows Installer
		/// </summary>
		/// <param name="context">Specifies the application-defined value given to MsiSetExternalUIRecord.</param>
		/// <param name="messageType">Specifies the type of message and also indicates the default button definitions for the message box. The low nibble of the upper byte may be one of the following predefined values from the amsginfo.h header file.</param>
		/// <param name="hRecord">Contains the handle to a valid record containing the data as outlined in the Values section.</param>
		/// <returns>Zero if neither IDOK nor IDCANCEL is returned for INSTALLMESSAGE_USER; otherwise, 1.</returns>
		public delegate int MsiInstallUIRecordHandler(IntPtr context, uint messageType, uint hRecord);

		/// <summary>
		/// The same handler, receiving the record handle as an IntPtr.
		/// </summary>
		public delegate int MsiInstallUIRecordPtrHandler(IntPtr context, uint messageType, IntPtr hRecord);

		/// <summary>
		/// What an external UI handler returns for the button pressed.
		/// </summary>
		public const int IDOK = 1, IDCANCEL = 2, IDRETRY = 4;

		public enum MsiInstallLevel {
			INSTALLLEVEL_DEFAULT = 0
		}

		public enum MsiInstallState {
			INSTALLSTATE_ABSENT = 2
		}

		/// <summary>
		/// What an external UI handler returns: 0 when it did not handle the message, else the
		/// button pressed (the IDOK... values).
		/// </summary>
		public enum MsiActionResult {
			None = 0,
			Ok = 1,
			Abort = 3,
			Retry = 4
		}
		#endregion
	}
}
