/*
 * Carries the outcome of an update download, with one constructor each for success, error or
 * cancellation. Both result properties call RaiseExceptionIfNecessary first, so reading them after
 * an error or cancel throws, and a non-BaseException is wrapped in GeneralException.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	public class DownloadUpdatesCompletedEventArgs : AsyncCompletedEventArgs
	{
		static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		ReadOnlyCollection<UpdatePackage> mUpdatePackages;
		string mDownloadDirectory;

		/// <summary>
		/// Success case: only this constructor sets the package list and directory.
		/// </summary>
		internal DownloadUpdatesCompletedEventArgs(ReadOnlyCollection<UpdatePackage> updatePackages, string downloadDirectory, object userState)
			: base(null, false, userState)
		{
			mUpdatePackages = updatePackages;
			mDownloadDirectory = downloadDirectory;
		}

		internal DownloadUpdatesCompletedEventArgs(Exception error, object userState)
			: base(error, false, userState)
		{ }

		/// <summary>
		/// Cancelled case: the result fields stay null, and reading them throws.
		/// </summary>
		internal DownloadUpdatesCompletedEventArgs(object userState)
			: base(null, true, userState)
		{ }

		public ReadOnlyCollection<UpdatePackage> UpdatePackages
		{
			get
			{
				try
				{
					RaiseExceptionIfNecessary();
					return mUpdatePackages;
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

		public string DownloadDirectory
		{
			get
			{
				try
				{
					RaiseExceptionIfNecessary();
					return mDownloadDirectory;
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
		/// Hides the base UserState so this type reports null, though the base class still holds
		/// the value passed in.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new object UserState
		{
			get { return null; }
		}
	}
}
