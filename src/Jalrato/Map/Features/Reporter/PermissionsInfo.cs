/*
 * Collects the discretionary access list of a file or folder through WMI and records each access
 * entry as name/value pairs on the report. The constructor validates the path, records it as
 * "Filename" and calls Initialize with it; CollectData reads the path back as its first
 * initialization argument. CollectData builds a Win32_LogicalFileSecuritySetting object path,
 * calls GetSecurityDescriptor, and passes the descriptor's Dacl array to DumpACEs. DumpACEs writes
 * the trustee, the entry type and one pair per set access-mask bit for every entry.
 */
using System;
using System.IO;
using System.Management;
using System.Collections;
using System.Globalization;

using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Data collection class for gathering permission information
    /// </summary>
    [Serializable]
    public sealed class PermissionsInfo : ReportInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fullName">Name of the file or folder to get permissions</param>
        public PermissionsInfo(string fullName)
        {
            ReporterTraceSource.Instance.Enter(fullName);

            // Null or empty names are rejected before any pair is recorded or any WMI work starts.
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("fullName", fullName);

            InfoDisplayName = "Permissions Info"; 

            // The path is recorded before Initialize runs, so it is present ahead of the per-entry
            // pairs that collection adds.
            AddNameValuePair("Filename", fullName);

            Initialize(fullName);

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// collect permissions information
        /// </summary>
        /// <param name="initializationArgs"></param>
        protected override void CollectData(params object[] initializationArgs)
        {
            string fullName = (string)initializationArgs[0];
            ReporterTraceSource.Instance.Enter();
        
            // A trailing backslash is dropped, so "C:\Data\" is queried as "C:\Data".
            if (fullName.EndsWith("\\", StringComparison.OrdinalIgnoreCase))
            {
                fullName = fullName.Substring(0, fullName.Length - 1);
            }

            //initialize our Win32_LogicalFileSecuritySettings object    
            ManagementPath securityPath = new ManagementPath();
            // "." selects the local machine, and root\cimv2 is the WMI namespace that holds the
            // Win32 file security classes.
            securityPath.Server = ".";
            securityPath.NamespacePath = @"root\cimv2";
            // Single quotes are escaped so they do not end the quoted key value early; for
            // example, a folder named it's becomes it\'s inside Path='...'.
            securityPath.RelativePath =
                String.Format(CultureInfo.InvariantCulture,"Win32_LogicalFileSecuritySetting.Path='{0}'", fullName.Replace("'", "\\'"));

            // Only the path is set here; the WMI object is bound when the method is invoked on the
            // next step.
            ManagementObject objFileSecSetting = new ManagementObject(securityPath);

            //call GetSecurityDescriptor()
            ManagementBaseObject objRetFsd = objFileSecSetting.InvokeMethod("GetSecurityDescriptor", null, null);
            //validate returned value
            if ((uint)objRetFsd.Properties["ReturnValue"].Value == 0)
            {
                //objRetFsd.Properties["Descriptor"].Value  is ManagementBaseObject of Win32_SecurityDescriptor
                ManagementBaseObject objFsd = (ManagementBaseObject)objRetFsd.Properties["Descriptor"].Value;
                // Dacl holds one Win32_ACE object per access entry, in descriptor order.
                ManagementBaseObject[] daclObjects = (ManagementBaseObject[])objFsd.Properties["Dacl"].Value;
                DumpACEs(daclObjects);
            }

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Walks the access control list
        /// </summary>
        /// <param name="daclObject">Access control list to walk</param>
        private void DumpACEs(ManagementBaseObject[] daclObject)
        {
            try
            {
                ReporterTraceSource.Instance.Enter();

                // Position in this table is the bit number in the access mask: there are 32
                // entries, one per bit, so bit 0 is FILE_READ_DATA and bit 16 is "DELETE ". Bits
                // without a name map to a single space, so a set bit at one of those positions
                // still adds an AccessMask pair whose value is " ".
                String[] objAccessMaskType = new String[] {
    "FILE_READ_DATA", "FILE_WRITE_DATA","FILE_APPEND_DATA","FILE_READ_EA","FILE_WRITE_EA","FILE_EXECUTE",
    "FILE_DELETE_CHILD","FILE_READ_ATTRIBUTES","FILE_WRITE_ATTRIBUTES"," "," "," "," "," "," "," ","DELETE "
    , "READ_CONTROL", "WRITE_DAC", "WRITE_OWNER", "SYNCHRONIZE "
    ," ", " ", " ", "ACCESS_SYSTEM_SECURITY", "MAXIMUM_ALLOWED", " ", " ", "GENERIC_ALL", "GENERIC_EXECUTE", "GENERIC_WRITE", "GENERIC_READ"
};

                // Each entry adds TrusteeName, TrusteeDomain, AceType and then zero or more
                // AccessMask pairs, so these names repeat once per entry. A null array makes the
                // foreach throw, which the catch below logs.
                foreach (ManagementBaseObject objAce in daclObject)
                {
                    ManagementBaseObject objTrustee = (ManagementBaseObject)objAce["Trustee"];

                    AddNameValuePair("TrusteeName", GetAsString(objTrustee.Properties["Name"].Value));
                    AddNameValuePair("TrusteeDomain", GetAsString(objTrustee.Properties["Domain"].Value));

                    // AceType is compared as text: "1" is reported as Denied, and every other
                    // value is reported as Allowed.
                    if ((objAce["AceType"]).ToString() == "1")
                    {
                        AddNameValuePair("AceType", "Denied");
                    }
                    else
                    {
                        AddNameValuePair("AceType", "Allowed");
                    }

                    UInt32 access = (UInt32)objAce["AccessMask"];
                    // The cast keeps the bit pattern in the default unchecked context. For
                    // example, 0x001F01FF sets bits 0 to 8 and 16 to 20, which yields the nine
                    // FILE_ names followed by DELETE, READ_CONTROL, WRITE_DAC, WRITE_OWNER and
                    // SYNCHRONIZE.
                    BitArray bit = new BitArray(new Int32[] { (Int32)access });
                    Int32 index = 0;
                    // BitArray enumerates from bit 0 upward, so index stays aligned with the table
                    // positions.
                    foreach (bool bitValue in bit)
                    {
                        if ((bool)bitValue)
                        {
                            AddNameValuePair("AccessMask", objAccessMaskType[index]);
                        }

                        index++;
                    }
                }
            }
            catch (Exception e)
            {
				// Any failure is only traced. Pairs already added for earlier entries remain, and
				// the constructor completes normally.
				ReporterTraceSource.Instance.Error(e);
            }

            ReporterTraceSource.Instance.Exit();
        }
    }
}
