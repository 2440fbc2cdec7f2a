/*
 * Describes one failed package download as a metrics event: the package, its error result, how
 * many bytes arrived before the failure and the file that failed, plus the start and end times
 * inherited from ApplicationEvent.
 */
using System;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
	[Serializable]
	public class DownloadPackageFailureEvent : ApplicationEvent, IDownloadFailureEvent
	{
		public PackageIdentifier PackageIdentifier
		{
			get { return mPackageIdentifier; }
			set { mPackageIdentifier = value; }
		}

		public ErrorResult ErrorResult
		{
			get { return mErrorResult; }
			set { mErrorResult = value; }
		}

		/// <summary>
		/// Stays 0 unless set.
		/// </summary>
		public long BytesTransferred
		{
			get { return mBytesTransferred; }
			set { mBytesTransferred = value; }
		}

		public File FailedFile
		{
			get { return mFaileFile; }
			set { mFaileFile = value; }
		}

		protected override string EventName
		{
			get { return "DownloadPackageFailureEvent"; }
		}

		private PackageIdentifier mPackageIdentifier;
		private ErrorResult mErrorResult;
		private long mBytesTransferred;
		private File mFaileFile;
	}
}
