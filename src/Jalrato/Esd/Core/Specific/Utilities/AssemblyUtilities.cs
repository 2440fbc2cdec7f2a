/*
 * Reads an assembly's file version string from its AssemblyFileVersionAttribute.
 */
using System;
using System.Security.Permissions;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
	/// <summary>
	/// Assembly specific utility functions.
	/// </summary>
    public static class AssemblyUtilities
    {
		public static string GetFileVersion(Assembly assembly)
		{
			object[] r = assembly.GetCustomAttributes(typeof (AssemblyFileVersionAttribute), false);
			// If the assembly lacks that attribute, r is empty and this throws
			// IndexOutOfRangeException.
			return ((AssemblyFileVersionAttribute) r[0]).Version;
		}
    }
}
