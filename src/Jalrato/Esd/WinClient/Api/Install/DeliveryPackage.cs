using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	/// <summary>
	/// Provides information about the update package.
	/// </summary>
	public abstract class DeliveryPackage
	{
		/// <summary>
		/// Every public member below logs errors and rethrows, wrapping anything that is not a
		/// BaseException in GeneralException so callers see one exception family.
		/// </summary>
		static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		
		NameValueCollection mExtensionProperties;

		/// <summary>
		/// Keeps the parsed data and the raw XML it came from.
		/// </summary>
		internal DeliveryPackage(DeliveryPackageDataReference deliveryPackageDataReference)
		{
			DeliveryPackageData = deliveryPackageDataReference.DeliveryPackageData;
			DeliveryPackageXml = deliveryPackageDataReference.DeliveryPackageXml;
		}

		/// <summary>
		/// List of package files in this package.
		/// </summary>
		public abstract ReadOnlyCollection<DeliveryPackageFileInfo> DeliveryPackageFileInfos
		{
			get;
		}

		internal DeliveryPackageData DeliveryPackageData
		{
			get;
			private set;
		}

		internal string DeliveryPackageXml
		{
			get;
			private set;
		}

		/// <summary>
		/// Delivery package unique Id.
		/// </summary>
		/// <remarks>
		/// This Id is unique across package versions.
		/// </remarks>
		public string UniqueId
		{
			get
			{
				try
				{
					return DeliveryPackageData.GetUniqueId();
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

		/// <summary>
		/// Delivery package version character independent unique id.
		/// </summary>
		/// <remarks>
		/// Format: "Domain~ParentName~Name~Version~Platform~InternalName"
		/// </remarks>
		public string VersionIndependentId
		{
			// ParentName is not checked, so it may be empty, giving "~~" in the result.
			get
			{
				try
				{
					ParamValidator.CheckIsNotNullOrEmptyString(DeliveryPackageData.Domain, "Domain");
					ParamValidator.CheckIsNotNullOrEmptyString(DeliveryPackageData.DeliveryTarget.Name, "Name");
					ParamValidator.CheckIsNotNullOrEmptyString(DeliveryPackageData.DeliveryTarget.Version, "Version");
					ParamValidator.CheckIsNotNullOrEmptyString(DeliveryPackageData.DeliveryTarget.Platform, "Platform");
					ParamValidator.CheckIsNotNullOrEmptyString(InternalName, "InternalName");

					// Example: "D~P~N~1.0~Win~X".
					return DeliveryPackageData.Domain
							+ "~"
							+ DeliveryPackageData.DeliveryTarget.ParentName
							+ "~"
							+ DeliveryPackageData.DeliveryTarget.Name
							+ "~"
							+ DeliveryPackageData.DeliveryTarget.Version
							+ "~"
							+ DeliveryPackageData.DeliveryTarget.Platform
							+ "~"
							+ InternalName;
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

		/// <summary>
		/// Domain to which this delivery package is targetted.
		/// </summary>
		public string Domain
		{
			get
			{
				try
				{
					return DeliveryPackageData.Domain;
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

		/// <summary>
		/// Package internal name.
		/// </summary>
		public string InternalName
		{
			get
			{
				try
				{
					return DeliveryPackageData.InternalName;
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

		/// <summary>
		/// Delivery target information about this package.
		/// </summary>
		public DeliveryTarget DeliveryTarget
		{
			// Returns a new copy each call, so changes to it do not reach the package; Platform is
			// not copied.
			get
			{
				try
				{
					return new DeliveryTarget
					{
						Domain = DeliveryPackageData.DeliveryTarget.Domain,
						ParentName = DeliveryPackageData.DeliveryTarget.ParentName,
						Name = DeliveryPackageData.DeliveryTarget.Name,
						Version = DeliveryPackageData.DeliveryTarget.Version
					};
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

		/// <summary>
		/// Title of this package.
		/// </summary>
		public string DisplayTitle
		{
			get
			{
				try
				{
					// Only the first title is used; an empty list throws and is wrapped.
					return DeliveryPackageData.DisplayTitle[0].Text;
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

		/// <summary>
		/// Major version of this package.
		/// </summary>
		/// <remarks>
		/// This value is only meaningful in conjunction with <see cref="MinorVersion"/> property to determine package version. For example, if major version property is set to 3 and minor version value is set to 1 then package version is 3.1.
		/// </remarks>
		public int MajorVersion
		{
			get
			{
				try
				{
					return DeliveryPackageData.MajorVersion;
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

		/// <summary>
		/// Minor version of this package.
		/// </summary>
		/// <remarks>
		/// This value is only meaningful in conjunction with <see cref="MajorVersion"/> property to determine package version. For example, if major version property is set to 3 and minor version value is set to 1 then package version is 3.1.
		/// </remarks>
		public int MinorVersion
		{
			get
			{
				try
				{
					return DeliveryPackageData.MinorVersion;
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

		/// <summary>
		/// Indexed collection of arbitrary name-value properties.
		/// </summary>
		public NameValueCollection ExtensionProperties
		{
			// Built once on first read and cached; later edits to the data are not seen.
			get
			{
				try
				{
					if (mExtensionProperties == null)
					{
						mExtensionProperties = new NameValueCollection();
						foreach (ExtensionProperty extensionProperty in DeliveryPackageData.ExtensionProperties)
						{
							// Add keeps duplicate names, joining their values under one key.
							mExtensionProperties.Add(extensionProperty.Name, extensionProperty.Value);
						}
					}
					return mExtensionProperties;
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

		/// <summary>
		/// Gets the information about specific package file in this delivery package.
		/// </summary>
		/// <param name="fileName">file name for which information is required; case insensitive</param>
		/// <returns>
		/// The specified file information; <b>null</b> if no package file with the specified file name is found.
		/// </returns>
		public DeliveryPackageFileInfo GetDeliveryPackageFileInfo(string fileName)
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), fileName);
				foreach (DeliveryPackageFileInfo packageFileInfo in DeliveryPackageFileInfos)
				{
					// Matching ignores case; a name given with forward slashes will not match the
					// stored backslash form.
					if (string.Compare(fileName, packageFileInfo.FileName, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						return packageFileInfo;
					}
				}
				// No match returns null rather than throwing.
				return null;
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
		/// Selects all files in this package (for download).
		/// </summary>
		public void RequireAllFilesForDownload()
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());

				foreach (var packageFileInfo in DeliveryPackageFileInfos)
				{
					packageFileInfo.RequiredForDownload = true;
				}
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
		/// Deselects all files in this package from download.
		/// </summary>
		public void UnrequireAllFilesForDownload()
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());

				foreach (var packageFileInfo in DeliveryPackageFileInfos)
				{
					packageFileInfo.RequiredForDownload = false;
				}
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
		/// Gets the directory containing the downloaded data for this package.
		/// </summary>
		public string DownloadDirectory
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets the download size in bytes based on which files are selected for download.
		/// </summary>
		internal long DownloadableSizeInBytes
		{
			// Sums only selected files; 0 when nothing is selected.
			get
			{
				try
				{
					long downloadableSize = 0;
					foreach (var packageFileInfo in DeliveryPackageFileInfos)
					{
						if (packageFileInfo.RequiredForDownload)
						{
							downloadableSize += packageFileInfo.FileSize;
						}
					}
					return downloadableSize;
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
}
