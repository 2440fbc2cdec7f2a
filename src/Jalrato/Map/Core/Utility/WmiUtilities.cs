/*
 * Small WMI helpers: one uses a meta_class query to check whether a class is defined, and the
 * others read one property from the first instance of a class. The reading helpers check both
 * names against an identifier pattern before joining them into WQL text.
 */
using System;
using System.Management;
using System.Text.RegularExpressions;

namespace Intuit.Jalrato.Map.Core.Utility
{
    public static class WmiUtilities
    {
        /// <summary>
        /// Checks whether the given WMI class is available on this machine.
        /// </summary>
        public static bool DoesWmiClassExist(string className)
        {
            // Backslashes and double quotes are escaped for the quoted WQL literal, so a"b becomes
            // a\"b; a null name is searched as an empty name.
            string escapedName = (className ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM meta_class WHERE __CLASS = \"" + escapedName + "\"");
            ManagementObjectCollection results = searcher.Get();
            if (results == null)
            {
                return false;
            }
            if (results.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the value of the given property from the first instance of the given WMI class,
        /// or null if there is no instance.
        /// </summary>
        public static object QueryWmi(string className, string field)
        {
            // Both names are concatenated into the query, so only identifiers pass. Win32_BIOS is
            // accepted, while Win32 BIOS or a name that starts with a digit throws
            // ArgumentException.
            ValidateWmiName(className, "className");
            ValidateWmiName(field, "field");

            object result = null;
            WqlObjectQuery query = new WqlObjectQuery("SELECT " + field + " FROM " + className);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection results = searcher.Get();
            if (results != null && results.Count >= 1)
            {
                foreach (ManagementObject mo in results)
                {
                    // Returns from inside the loop, so only the first instance is read; the
                    // property value itself may be null.
                    return mo[field];
                }
            }
            return result;
        }

        public static string QueryWmiText(string domain, string field)
        {
            // The direct cast throws InvalidCastException for a non-string value, while null
            // passes through.
            return (string)QueryWmi(domain, field);
        }

        private static void ValidateWmiName(string name, string paramName)
        {
            if (name == null || !Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new ArgumentException("Invalid WMI name: " + name, paramName);
            }
        }
    }
}
