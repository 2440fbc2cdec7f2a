using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	/// <summary>
	/// Provides information about the custom package.
	/// </summary>
	public class CustomUpdatePackage : UpdatePackage
	{
		/// <summary>
		/// Custom update package made of basic files, installer patches and installer packages.
		/// </summary>
		static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		ReadOnlyCollection<DeliveryPackageFileInfo> mDeliveryPackageFileInfos;
		
		internal CustomUpdatePackage(DeliveryPackageDataReference deliveryPackageDataReference)
			: base(deliveryPackageDataReference)
		{ }

		/// <summary>
		/// List of package files in this package.
		/// </summary>
		public override ReadOnlyCollection<DeliveryPackageFileInfo> DeliveryPackageFileInfos
		{
			get
			{
				try
				{
					sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());

					// Built once and cached, so selection flags set on these objects persist
					// between reads.
					if (mDeliveryPackageFileInfos == null)
					{
						// List order is basic files, then patches, then installers; any null group
						// is skipped.
						var deliveryPackageFileInfosList = new List<DeliveryPackageFileInfo>();
						if (DeliveryPackageData.CustomFileSet.BasicFiles != null)
						{
							foreach (BasicFileData basicFileData in DeliveryPackageData.CustomFileSet.BasicFiles)
							{
								var basicFileInfo = new BasicFileInfo(basicFileData, DeliveryPackageData);
								deliveryPackageFileInfosList.Add(basicFileInfo);
							}
						}

						if (DeliveryPackageData.CustomFileSet.MicrosoftPatches != null)
						{
							foreach (MicrosoftPatchData microsoftPatchData in DeliveryPackageData.CustomFileSet.MicrosoftPatches)
							{
								var microsoftPatchFileInfo = new MicrosoftPatchFileInfo(microsoftPatchData, DeliveryPackageData);
								deliveryPackageFileInfosList.Add(microsoftPatchFileInfo);
							}
						}

						if (DeliveryPackageData.CustomFileSet.MicrosoftInstallers != null)
						{
							foreach (MicrosoftInstallerData microsoftInstallerData in DeliveryPackageData.CustomFileSet.MicrosoftInstallers)
							{
								var microsoftInstallerFileInfo = new MicrosoftInstallerFileInfo(microsoftInstallerData,
																								DeliveryPackageData);
								deliveryPackageFileInfosList.Add(microsoftInstallerFileInfo);
							}
						}

						mDeliveryPackageFileInfos = new ReadOnlyCollection<DeliveryPackageFileInfo>(deliveryPackageFileInfosList);
					}
					return mDeliveryPackageFileInfos;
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
		/// Gets the information about specific basic package file in this delivery package.
		/// </summary>
		/// <param name="fileName">file name for which information is required; file names are case insensitive</param>
		/// <returns>
		/// The specified basic file information; <b>null</b> if no basic package file with the specified file name is found.
		/// </returns>
		public BasicFileInfo GetBasicFileInfo(string fileName)
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), fileName);
				DeliveryPackageFileInfo packageFileInfo = GetDeliveryPackageFileInfo(fileName);
				if (packageFileInfo == null)
				{
					return null;
				}
				// Throws InvalidCastException, wrapped as GeneralException, if the name belongs to
				// a patch or installer.
				return (BasicFileInfo)packageFileInfo;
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
		/// Gets the information about specific Microsoft patch package file in this delivery package.
		/// </summary>
		/// <param name="fileName">file name for which information is required; file names are case insensitive</param>
		/// <returns>
		/// The specified Microsoft patch file information; <b>null</b> if no package file with the specified file name is found.
		/// </returns>
		public MicrosoftPatchFileInfo GetMicrosoftPatchFileInfo(string fileName)
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), fileName);
				DeliveryPackageFileInfo packageFileInfo = GetDeliveryPackageFileInfo(fileName);
				if (packageFileInfo == null)
				{
					return null;
				}
				// Throws InvalidCastException, wrapped, if the name belongs to another file kind.
				return (MicrosoftPatchFileInfo)packageFileInfo;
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
		/// Gets the information about specific Microsoft installer package file in this delivery package.
		/// </summary>
		/// <param name="fileName">file name for which information is required; file names are case insensitive</param>
		/// <returns>
		/// The specified Microsoft installer file information; <b>null</b> if no package file with the specified file name is found.
		/// </returns>
		public MicrosoftInstallerFileInfo GetMicrosoftInstallerFileInfo(string fileName)
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), fileName);
				DeliveryPackageFileInfo packageFileInfo = GetDeliveryPackageFileInfo(fileName);
				if (packageFileInfo == null)
				{
					return null;
				}
				// Throws InvalidCastException, wrapped, if the name belongs to another file kind.
				return (MicrosoftInstallerFileInfo)packageFileInfo;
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
		/// Requires all applicable Microsoft patches in this package for download for specified MSI product file names.
		/// </summary>
		public void RequireApplicableMicrosoftPatchesForDownload(IEnumerable<string> microsoftInstallerFileNames)
		{
			try
			{
				foreach (string microsoftInstallerFileName in microsoftInstallerFileNames)
				{
					RequireApplicableMicrosoftPatchesForDownload(microsoftInstallerFileName);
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
		/// Requires all applicable Microsoft patches in this package for download for specified MSI product file name.
		/// </summary>
		public ReadOnlyCollection<MicrosoftPatchFileInfo> RequireApplicableMicrosoftPatchesForDownload(string microsoftInstallerFileName)
		{
			try
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), microsoftInstallerFileName);
				// Patch metadata is built from each patch file's XML, name and size.
				var allMicrosoftPatches = new List<MsiPatchMetaInfo>();
				foreach (DeliveryPackageFileInfo packageFileInfo in DeliveryPackageFileInfos)
				{
					var microsoftPatchFileInfo = packageFileInfo as MicrosoftPatchFileInfo;
					if (microsoftPatchFileInfo != null)
					{
						var msiPatch = new MsiPatchMetaInfo(microsoftPatchFileInfo.PatchXml, microsoftPatchFileInfo.FileName, microsoftPatchFileInfo.FileSize);
						allMicrosoftPatches.Add(msiPatch);
					}
				}
				var applicableMicrosoftPatches = new List<MicrosoftPatchFileInfo>();
				// With no patches in the package, the installer helper is not called and an empty
				// list is returned.
				if (allMicrosoftPatches.Count > 0)
				{
					List<MsiPatchMetaInfo> applicableMsiPatches = MsiHelper.DetermineApplicablePatches(microsoftInstallerFileName, allMicrosoftPatches);
					foreach (MsiPatchMetaInfo msiPatch in applicableMsiPatches)
					{
						// Looks each applicable patch up again by file name, so names must match
						// those in this package.
						var applicableMicrosoftPatchFileInfo = (MicrosoftPatchFileInfo)GetDeliveryPackageFileInfo(msiPatch.FileName);
						applicableMicrosoftPatchFileInfo.RequiredForDownload = true;
						applicableMicrosoftPatches.Add(applicableMicrosoftPatchFileInfo);
					}
				}

				return new ReadOnlyCollection<MicrosoftPatchFileInfo>(applicableMicrosoftPatches);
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
