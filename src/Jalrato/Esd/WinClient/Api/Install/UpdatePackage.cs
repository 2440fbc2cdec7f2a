using System;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	/// <summary>
	/// Provides information about the update package.
	/// </summary>
	public abstract class UpdatePackage : DeliveryPackage
	{
		/// <summary>
		/// Adds update summary, type and importance read from the package data.
		/// </summary>
		static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		internal UpdatePackage(DeliveryPackageDataReference deliveryPackageDataReference)
			: base(deliveryPackageDataReference)
		{ }
		
		/// <summary>
		/// Summary of this update package.
		/// </summary>
		public string Summary
		{
			get
			{
				try
				{
					// Only the first summary entry is used.
					return DeliveryPackageData.InstallerInfo.Summary[0].Text;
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
		/// Type of this update package.
		/// </summary>
		public UpdateType UpdateType
		{
			get
			{
				try
				{
					// Parsing ignores case; an unknown name throws ArgumentException, wrapped as
					// GeneralException.
					return (UpdateType)Enum.Parse(typeof(UpdateType), DeliveryPackageData.UpdateInfo.Type, true);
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
		/// Importance of this update package.
		/// </summary>
		public UpdateImportance Importance
		{
			get
			{
				try
				{
					return (UpdateImportance)Enum.Parse(typeof(UpdateImportance), DeliveryPackageData.UpdateInfo.Importance, true);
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
