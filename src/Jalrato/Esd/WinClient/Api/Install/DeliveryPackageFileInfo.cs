/*
 * Describes one file of a delivery package. The constructor finds the file's reference entry by
 * local path and derives its size and download URL from it, and the file starts selected for
 * download. RequiredForDownload is the switch the package code toggles and sums sizes over, and
 * each change through it is logged.
 */
using System;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	/// <summary>
	/// Basic information about ESD delivery package file.
	/// </summary>
	public abstract class DeliveryPackageFileInfo
	{
		static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		FileReferenceData mFileReferenceData;
		bool mRequiredForDownload;

		internal DeliveryPackageFileInfo(string fileName, DeliveryPackageData deliveryPackageData)
		{
			// The stored name uses backslashes, but the lookup below compares the unchanged
			// argument against LocalPath.
			FileName = fileName.Replace("/", "\\");
			// Every matching reference is applied, so the last match wins; with no match, FileSize
			// stays 0 and Url and the reference stay null.
			foreach (FileReferenceData fileReferenceData in deliveryPackageData.FileContent.FileReferences)
			{
				if (string.Compare(fileName, fileReferenceData.LocalPath, StringComparison.OrdinalIgnoreCase) == 0)
				{
					mFileReferenceData = fileReferenceData;
					FileSize = fileReferenceData.FileSize;
					string originalFileLocation = deliveryPackageData.FileContent.ContentNetworkBaseUri;

					// A separator is added only when the base lacks a trailing slash, so base
					// "root" and path "x/y.exe" join as "root/x/y.exe".
					if (!originalFileLocation.EndsWith("/", StringComparison.OrdinalIgnoreCase))
					{
						originalFileLocation += "/";
					}

					originalFileLocation += fileReferenceData.ContentNetworkPath;
					Url = new Uri(originalFileLocation);
				}
			}

			// Files start selected; this bypasses the setter, so nothing is logged.
			mRequiredForDownload = true;
		}

		/// <summary>
		/// File name of this package file.
		/// </summary>
		/// <remarks>
		/// Example: "Redist\vcredist.exe"
		/// </remarks>
		public string FileName
		{
			get;
			private set;
		}

		/// <summary>
		/// Indicates whether this package file is selected for download.
		/// </summary>
		public bool RequiredForDownload
		{
			get { return mRequiredForDownload; }
			set
			{
				sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), value);

				mRequiredForDownload = value;

				if (mRequiredForDownload)
				{
					sLogger.Info("'" + FileName + "' marked as required for download.");
				}
				else
				{
					sLogger.Info("'" + FileName + "' marked as NOT required for download.");
				}
			}
		}

		/// <summary>
		/// File size
		/// </summary>
		internal long FileSize
		{
			get;
			private set;
		}

		/// <summary>
		/// Url from which this package file should be downloaded.
		/// </summary>
		internal Uri Url
		{
			get;
			private set;
		}

		internal SignatureData Signature
		{
			get { return mFileReferenceData.Signature; }
		}

		internal bool IsCompressed
		{
			get
			{
				// True when the URL ends in .gz but the name does not, e.g. "setup.exe.gz" for
				// "setup.exe"; a file named "data.gz" counts as not compressed.
				if (Url.ToString().EndsWith(".gz", StringComparison.OrdinalIgnoreCase) &&
					!FileName.EndsWith(".gz", StringComparison.OrdinalIgnoreCase))
				{ return true; }
				else
				{ return false; }
			}
		}
	}
}
