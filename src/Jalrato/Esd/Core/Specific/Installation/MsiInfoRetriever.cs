using System;
using System.ComponentModel;
using System.Text;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices.ComTypes;
using System.Globalization;
using System.Data;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
	/// <summary>
	/// Each method opens the package read-only and disposes it before returning, so no database
	/// handle outlives a call.
	/// </summary>
	public static class MsiInfoRetriever
	{
		/// <summary>
		/// Extracts the value for the property from the msi (e.g. February 22 2008)
		/// </summary>
		/// <param name="msiFileName"></param>
		/// <param name="propertyName">e.g. CreatingApp</param>
		/// <returns></returns>
		public static string ExtractPropertyValue(string msiFileName, string propertyName)
		{
			using (MsiDbDataAdaptor msiDatabase = new MsiDbDataAdaptor())
			{
				msiDatabase.Open(msiFileName, MsiNativeMethods.DatabaseOpenOptions.ReadOnly);
				// Quotes are stripped from the name so it cannot end the SQL literal.
				return msiDatabase.ExecuteScalar("SELECT Value FROM Property WHERE Property='" + RemoveQuotes(propertyName) + "'");
			}
		}

		/// <summary>
		/// Extracts the values of all properies from the msi (e.g. February 22 2008)
		/// </summary>
		/// <param name="msiFileName"></param>
		/// <returns></returns>
		public static Dictionary<string, string> ExtractPropertyValues(string msiFileName)
		{
			// Keys ignore case. The indexer assignment below lets a later row overwrite an earlier
			// one that differs only in case, instead of throwing.
			var properties = new Dictionary<String, String>(StringComparer.InvariantCultureIgnoreCase);
			using (MsiDbDataAdaptor msiDatabase = new MsiDbDataAdaptor())
			{
				msiDatabase.Open(msiFileName, MsiNativeMethods.DatabaseOpenOptions.ReadOnly);
				DataTable propertyListTable = msiDatabase.ExecuteQuery("SELECT * FROM Property");
				foreach (DataRow propertyRow in propertyListTable.Rows)
				{
					// Column 0 is the property name and column 1 its value, following the Property
					// table's column order.
					properties[propertyRow[0].ToString()] = propertyRow[1].ToString();
				}
			}
			return properties;
		}

		/// <summary>
		/// Extracts the values of all summary information properties from the msi.
		/// </summary>
		/// <param name="msiFileName"></param>
		/// <returns></returns>
		public static Dictionary<string, object> ExtractSummaryPropertyValues(string msiFileName)
		{
			var summaryProperties = new Dictionary<String, Object>(
				StringComparer.InvariantCultureIgnoreCase);

			using (MsiDbDataAdaptor msiDatabase = new MsiDbDataAdaptor())
			{
				msiDatabase.Open(msiFileName, MsiNativeMethods.DatabaseOpenOptions.ReadOnly);

				// Open the summary.
				uint summaryInfoHandle;
				uint result = MsiNativeMethods.MsiGetSummaryInformation(msiDatabase.DatabaseHandle,
					null, int.MaxValue, out summaryInfoHandle);
				// A failure here throws before the try, so there is no handle to close.
				if (result != 0)
				{
					throw new Win32Exception((int)result);
				}
				try
				{
					// Determine number of SummaryInformation properties.
					uint numProperties;
					result = MsiNativeMethods.MsiSummaryInfoGetPropertyCount(summaryInfoHandle,
						out numProperties);
					if (result != 0)
					{
						throw new Win32Exception((int)result);
					}

					//loop through summary property ids
					uint numPropertiesFound = 0;
					// IDs are probed as 1, 2, 3 and so on. Missing IDs return null and are skipped
					// until the reported count of values has been found.
					for (uint i = 1; numPropertiesFound < numProperties; ++i)
					{
						// Extract summary property.
						object propValue = GetSummaryProperty(summaryInfoHandle, i);
						if (propValue != null)
						{
							numPropertiesFound++;

							// Get propery name for nice display.
							string propName =
								Enum.GetName(typeof(MsiNativeMethods.SummaryInfoPropertyId), i);
							// Enum.GetName returns null for IDs without a named member, giving
							// names such as "Unknown Property ID 20".
							if (string.IsNullOrEmpty(propName))
							{
								propName = "Unknown Property ID " + i;
							}
							summaryProperties[propName] = propValue;
						}
					}
				}
				finally
				{
					// Close handle to SummaryInformation.
					if (summaryInfoHandle != 0)  // NULL == 0
					{
						// The handle is closed even when reading a property throws.
						result = MsiNativeMethods.MsiCloseHandle(summaryInfoHandle);
						if (result != 0)
						{
							throw new Win32Exception((int)result);
						}
					}
				}


			}
			return summaryProperties;
		}

		private static object GetSummaryProperty(uint summaryInfoHandle, uint propertyId)
		{
			// The first call passes an empty buffer and numChars 0. It learns the type and, for
			// strings, the length excluding the terminator.
			StringBuilder stringValue = new StringBuilder("");

			// Get value buffer length.
			uint numChars = 0;
			MsiNativeMethods.SummaryInfoPropertyType propertyType;
			int intValue;
			System.Runtime.InteropServices.ComTypes.FILETIME FiletimeValue;
			uint result = MsiNativeMethods.MsiSummaryInfoGetProperty(
				summaryInfoHandle, propertyId,
				out propertyType, out intValue,
				out FiletimeValue, stringValue, ref numChars);

			// An unknown property returns null, which the caller treats as absent.
			if (result == MsiNativeMethods.ERROR_UNKNOWN_PROPERTY)
			{
				//don't have this one
				return null;
			}

			// ERROR_MORE_DATA is expected here for any non-empty string, because the buffer was
			// empty.
			if (result != MsiNativeMethods.ERROR_SUCCESS &&
				result != MsiNativeMethods.ERROR_MORE_DATA)
			{
				throw new Win32Exception((int)result);
			}

			// Get summary property.
			switch (propertyType)
			{
				case MsiNativeMethods.SummaryInfoPropertyType.VT_EMPTY:
					//this field is not populated by this installer
					return null;

				// Both integer widths come back as int.
				case MsiNativeMethods.SummaryInfoPropertyType.VT_I2:
				case MsiNativeMethods.SummaryInfoPropertyType.VT_I4:
					return intValue;

				case MsiNativeMethods.SummaryInfoPropertyType.VT_FILETIME:
					return FileTime2DateTime(FiletimeValue);

				case MsiNativeMethods.SummaryInfoPropertyType.VT_LPSTR:
					// Need to call 'MsiSummaryInfoGetProperty' again with properly sized buffer.
					stringValue = new StringBuilder((int)numChars + 1);
					numChars = (uint)stringValue.Capacity;
					result = MsiNativeMethods.MsiSummaryInfoGetProperty(summaryInfoHandle,
						propertyId, out propertyType, out intValue,
						out FiletimeValue, stringValue, ref numChars);
					if (result != MsiNativeMethods.ERROR_SUCCESS)
					{
						throw new Win32Exception((int)result);
					}
					return stringValue.ToString();

				// Any other type returns null, so it is not counted as a found property.
				default:
					System.Console.Beep();
					System.Console.WriteLine("Unexpected Windows Installer package Summary Property type");
					return null;
			}



		}

		#region Certificate
		/// <summary>
		/// Extract the Patch Certificate object contained in the patch.
		/// </summary>
		/// <param name="msiFileName">
		/// The fully qualified name to a Windows Installer package file (can be patch or not).
		/// </param>
		/// <returns></returns>
		public static X509Certificate2Collection ExtractPatchCertificates(string msiFileName)
		{
			//We need to extract the matchching certificate from the patch.
			//In the msp "ESD_806098_V1.0_Patch_3661.msp"
			//		The Database contains:  6 tables, and are prefixed with "_" and the column names suffixed with "_".
			//		MsiPatchCertificate contains:  1 record of ValidationFlag_(0), and DigitalCertificate_(_ObK_I_HOlypsbYiwYWRpsXYi4B_I)
			//		MsiDigitalCertificate contains: 1 record of DigitalCertificate(_ObK_I_HOlypsbYiwYWRpsXYi4B_I) and CertData (tHX0nqX15b[BUNCH OF BINARY CHARS]6coZ-fG), which is the X509 pub key of the Win32 BLOB
			//MSP DB
			//		MsiPatchMetadata:			CompanyName, DisplayName, Description, ManufacturerName, MinorUpdateTargetRTM, MoreInfoURL, Property, Subject, Version, StageOf.
			//		MsiPatchMetadataForExternalTransform: same as MsiPatchMetadata
			//		MsiPatchMetadataForOriginalPatch: same as MsiPatchMetadata
			//		MsiPatchMetadataForPreviousPatch: same as MsiPatchMetadata
			//		MsiPatchSequence:			PatchFamily, Target, Sequence, Supersede, Attributes

			var certificates = new X509Certificate2Collection();
			using (var msiDatabase = new MsiDbDataAdaptor())
			{
				msiDatabase.Open(msiFileName, MsiNativeMethods.DatabaseOpenOptions.ReadOnly);
				// Without this table the result is an empty collection. It is also empty when
				// MsiDigitalCertificate is absent.
				if (msiDatabase.IsTablePresent("MsiPatchCertificate"))
				{
					//if so, parse the Certificates

					// 1 or more certs from table MsiPatchCertificate in the patch database:
					DataTable patchCertKeys = msiDatabase.ExecuteQuery("SELECT DigitalCertificate_ FROM MsiPatchCertificate");
					// Get the CertData column value by (patch) certificate key-value from table MsiDigitalCertificate:
					if (msiDatabase.IsTablePresent("MsiDigitalCertificate"))
					{
						foreach (DataRow patchCertKey in patchCertKeys.Rows)
						{
							// Each key is looked up on its own, with quotes stripped from it.
							byte[] rawCertificateData = msiDatabase.ExecuteScalarBinary
								("SELECT CertData FROM MsiDigitalCertificate WHERE DigitalCertificate='" + RemoveQuotes(patchCertKey[0].ToString()) + "'");
							// Bytes that are not a certificate make the constructor throw, and
							// that exception leaves this method.
							var certificate = new X509Certificate2(rawCertificateData);
							certificates.Add(certificate);
						}
					}
				}
			}

			return certificates;
		}

		private static DateTime FileTime2DateTime(System.Runtime.InteropServices.ComTypes.FILETIME ft)
		{
			var dt = DateTime.MaxValue;
			// The low word is cast to uint so its top bit is not sign-extended. Example: a low
			// word of 0x80000000 would otherwise subtract instead of add.
			long wft = ((long)ft.dwHighDateTime << 32) + (uint)ft.dwLowDateTime;
			try
			{
				// FromFileTimeUtc throws for negative values or those past DateTime.MaxValue. In
				// that case MaxValue is returned as the result.
				dt = DateTime.FromFileTimeUtc(wft);
			}
			catch (ArgumentOutOfRangeException)
			{
				dt = DateTime.MaxValue;
			}
			return dt;
		}

		/// <summary>
		/// Extract the Shared Components from the Component table.
		/// </summary>
		/// <param name="msiFileName">
		/// The fully qualified name of the Windows Installer package to
		/// extract the components from.
		/// </param>
		public static List<String> ExtractSharedComponents(string msiFileName)
		{
			const int msidbComponentAttributesSharedDllRefCount = 8;

			var listOfSharedComponents = new List<String>();
			using (var msiDatabase = new MsiDbDataAdaptor())
			{
				msiDatabase.Open(msiFileName, MsiNativeMethods.DatabaseOpenOptions.ReadOnly);
				using (DataTable sharedComponentTable
					= msiDatabase.ExecuteQuery("SELECT Component, Attributes FROM Component"))
				{
					foreach (DataRow sharedComponent in sharedComponentTable.Rows)
					{
						var componentName = sharedComponent[0].ToString();
						// Only the flag bit matters here. Example: 24 (16 + 8) counts as shared,
						// while 16 does not.
						var attributes = int.Parse(sharedComponent[1].ToString(), NumberFormatInfo.InvariantInfo);

						// Is this a shared component?
						if ((attributes & msidbComponentAttributesSharedDllRefCount) == msidbComponentAttributesSharedDllRefCount)
						{
							listOfSharedComponents.Add(componentName);
						}
					}
				}
			}
			return listOfSharedComponents;
		}


		/// <summary>
		/// Extract the Files from the File table for the given component.
		/// </summary>
		/// <param name="msiFileName">
		/// The fully qualified name of the Windows Installer package to
		/// extract the files from.
		/// </param>
		/// <param name="component">the component to retrieve the child files from</param>
		public static List<String> ExtractFiles(string msiFileName, string component)
		{
			var listOfFiles = new List<String>();
			using (var msiDatabase = new MsiDbDataAdaptor())
			{
				msiDatabase.Open(msiFileName, MsiNativeMethods.DatabaseOpenOptions.ReadOnly);
				// The File column is the table's key, not the FileName column, so the list holds
				// file keys.
				using (DataTable fileTable
					= msiDatabase.ExecuteQuery("SELECT File FROM File WHERE Component_='" + RemoveQuotes(component) + "'"))
				{
					foreach (DataRow file in fileTable.Rows)
					{
						var relativeFilePath = file[0].ToString();
						listOfFiles.Add(relativeFilePath);
					}
				}
			}
			return listOfFiles;
		}
		#endregion

		/// <summary>
		/// Removes single quotes so a value cannot end a Windows Installer SQL string literal.
		/// </summary>
		private static string RemoveQuotes(string value)
		{
			// Null passes through unchanged. Example: "O'Brien" becomes "OBrien", so a value that
			// really contains a quote is looked up without it.
			return value == null ? null : value.Replace("'", "");
		}
	}
}
