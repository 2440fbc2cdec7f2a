using System;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	/// <summary>
	/// Installer package file with product code and version for comparing against installed or
	/// other packages.
	/// </summary>
	public class MicrosoftInstallerFileInfo : DeliveryPackageFileInfo
	{
		static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		
		internal MicrosoftInstallerFileInfo(MicrosoftInstallerData microsoftInstallerData, DeliveryPackageData deliveryPackageData)
			: base(microsoftInstallerData.InstallerFileName, deliveryPackageData)
		{
			ProductCode = microsoftInstallerData.ProductCode;
			ProductVersion = microsoftInstallerData.ProductVersion;
		}

		public string ProductCode
		{
			get;
			private set;
		}

		public string ProductVersion
		{
			get;
			private set;
		}

		public bool IsProductInstalled()
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());
				return MsiHelper.IsProductInstalled(ProductCode);
			}
			catch (Exception e)
			{
				sLogger.Error(e);
				if (!(e is BaseException))
				{
					throw new GeneralException(e.Message, e);
				}
				throw; //to be handled by client
			}
		}

		/// <summary>
		/// A missing product counts as newer, so the file is needed.
		/// </summary>
		public bool IsNewerThanInstalledProduct()
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());

				if (!IsProductInstalled())
				{
					return true;
				}

				string installedProductVersion = MsiHelper.GetProductVersion(ProductCode);
				// Both versions must parse as dotted numbers, or Version throws and the error is
				// wrapped.
				var installedVersion = new Version(installedProductVersion);
				var fileVersion = new Version(ProductVersion);

				// Equal versions count as not newer.
				if (fileVersion > installedVersion)
				{
					return true;
				}

				return false;
			}
			catch (Exception e)
			{
				sLogger.Error(e);
				if (!(e is BaseException))
				{
					throw new GeneralException(e.Message, e);
				}
				throw; //to be handled by client
			}
		}

		/// <summary>
		/// Checks whether this Microsoft installer package file is newer than the specified Microsoft Installer file
		/// and conditionally selects it for download.
		/// </summary>
		/// <param name="microsoftInstallerFileName">file name of other Microsoft Installer file</param>
		/// <returns>
		/// Whether the Microsoft Installer file is selected.
		/// </returns>
		/// <remarks>
		/// The value assigned to <see cref="DeliveryPackageFileInfo.RequiredForDownload"/> will be the same as the
		/// return value of this function.
		/// </remarks>
		public bool RequireIfNewerThanFile(string microsoftInstallerFileName)
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), microsoftInstallerFileName);

				// Clears the selection when not newer, so it can also deselect.
				if (IsNewerThanFile(microsoftInstallerFileName))
				{
					RequiredForDownload = true;
				}
				else
				{
					RequiredForDownload = false;
				}

				return RequiredForDownload;
			}
			catch (Exception e)
			{
				sLogger.Error(e);
				if (!(e is BaseException))
				{
					throw new GeneralException(e.Message, e);
				}
				throw; //to be handled by client
			}
		}

		/// <summary>
		/// Compares against the ProductVersion property read from the other installer file; equal
		/// is not newer.
		/// </summary>
		public bool IsNewerThanFile(string microsoftInstallerFileName)
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), microsoftInstallerFileName);
				string otherFileVersion = MsiInfoRetriever.ExtractPropertyValue(microsoftInstallerFileName, "ProductVersion");
				var otherVersion = new Version(otherFileVersion);
				var fileVersion = new Version(ProductVersion);

				if (fileVersion > otherVersion)
				{
					return true;
				}

				return false;
			}
			catch (Exception e)
			{
				sLogger.Error(e);
				if (!(e is BaseException))
				{
					throw new GeneralException(e.Message, e);
				}
				throw; //to be handled by client
			}
		}
	}
}
