using System.ComponentModel;

namespace Intuit.Jalrato.Map.Core.Net
{
    /// <summary>
    /// CancelableDownloadProgressChangedEventArgs allow initializing the
    /// DownloadProgressChangedEventArgs with TotalBytesToDownload and BytesDownloaded
    /// and allows cancelling
    /// </summary>
    public class CancelableDownloadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Constructor that allows initializing the ProgressPercentage based upon
        /// the value of the parameters.
        /// </summary>
        /// <param name="bytesDownloaded">number of bytes downloaded</param>
        /// <param name="totalBytesToDownload">total number of bytes to download</param>
        /// <param name="userState">the user state</param>
        public CancelableDownloadProgressChangedEventArgs(
            long bytesDownloaded,
            long totalBytesToDownload,
           object userState)
            : base((int)((float)bytesDownloaded / (float)totalBytesToDownload * 100.0f), userState)
        {
            BytesDownloaded = bytesDownloaded;
            TotalBytesToDownload = totalBytesToDownload;
        }

        /// <summary>
        /// Number of bytes downloaded
        /// </summary>
        public long BytesDownloaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Total bytes in download operation.
        /// </summary>
        public long TotalBytesToDownload
        {
            get;
            private set;
        }

        /// <summary>
        /// Set to true to cancel the download operation.
        /// </summary>
        public bool Cancel
        {
            // Handlers set this flag; the code that raises the event must check it after the
            // handlers return.
            get;
            set;
        }
    }
}
