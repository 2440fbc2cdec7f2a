using System;
using System.Net;

namespace Intuit.Jalrato.Map.Core.Net
{
    /// <summary>
    /// Represents a base class for HTTP clients.
    /// </summary>
    public abstract class HttpClientBase
        : IDisposable
    {
        /// <summary>
        /// This stays null until Headers is first read.
        /// </summary>
        private WebHeaderCollection mHeaders;
        /// <summary>
        /// This is a backing field rather than an auto property because the setter also switches on
        /// LogResponseHeaders.
        /// </summary>
        private bool mEnableAkamaiDebugLogging;

        /// <summary>
        /// Checks if the host is reachable.
        /// </summary>
        /// <param name="uri">URI of the host to check reachability.</param>
        /// <param name="timeoutInMilliseconds">Time-out in milliseconds.</param>
        /// <returns>True if reachable, othwerwise false.</returns>
        public abstract bool CanConnect(Uri uri, int timeoutInMilliseconds);

        /// <summary>
        /// Occurs when download progress changes.
        /// </summary>
        public abstract event EventHandler<CancelableDownloadProgressChangedEventArgs> CancelableDownloadProgressChanged;

        /// <summary>
        /// Downloads XML string from the URI.
        /// </summary>
        /// <param name="uri">XML URI.</param>
        /// <param name="canceled">Indicates if download was canceled or not.</param>
        /// <param name="responseHeaders">Filled out with response headers.</param>
        /// <returns>XML in string format.</returns>
        public abstract string DownloadXml(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders);

        /// <summary>
        /// Downloads byte stream from the URI.
        /// </summary>
        /// <param name="uri">Endpoint URI.</param>
        /// <param name="canceled">Indicates if download was canceled or not.</param>
        /// <param name="responseHeaders">Filled out with response headers.</param>
        /// <returns>Byte stream.</returns>
        public abstract byte[] DownloadData(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders);

        /// <summary>
        /// Downloads a binary stream from the URI.
        /// </summary>
        /// <param name="uri">Endpoint URI.</param>
        /// <param name="fileName">File name to write into.</param>
        /// <param name="canceled">Indicates if download was canceled or not.</param>
        public abstract void DownloadFile(Uri uri, string fileName, out bool canceled);

        /// <summary>
        /// Posts data to the URI.
        /// </summary>
        /// <param name="uri">Endpoint URI.</param>
        /// <param name="contentType">Content type of the data.</param>
        /// <param name="data">The data to post.</param>
        /// <param name="canceled">Indicates if posting was canceled or not.</param>
        /// <param name="responseHeaders">Filled out with response headers.</param>
        /// <returns>Response from the remote endpoint.</returns>
        public abstract byte[] PostData(Uri uri, string contentType, byte[] data, out bool canceled, out WebHeaderCollection responseHeaders);

        /// <summary>
        /// Gets or seta user agent.
        /// </summary>
        public string UserAgent
        {
            // This is null until a caller assigns it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets IWebProxy.
        /// </summary>
        public IWebProxy Proxy
        {
            // This is null until a caller assigns it.
            get;
            set;
        }

        /// <summary>
        /// Gets headers collection.
        /// </summary>
        public WebHeaderCollection Headers
        {
            get
            {
                // The collection is created lazily. Every later read returns the same object, so
                // headers added through this property build up on this instance.
                if (mHeaders == null)
                {
                    mHeaders = new WebHeaderCollection();
                }
                return mHeaders;
            }
        }

        /// <summary>
        /// Occassionally we need to analyze headers that may come back from the backend. This is particularly
        /// useful for ESD where we log those to help identify the POP we are connecting to.
        /// </summary>
        public bool LogResponseHeaders
        {
            get;
            set;
        }

        /// <summary>
        /// Akamai debug logging is currently setting non-staple headers so modify our client
        /// behavior as follows when we are enabled.
        /// </summary>
        public bool EnableAkamaiDebugLogging
        {
            get { return mEnableAkamaiDebugLogging; }
            set
            {
                mEnableAkamaiDebugLogging = value;
                // Enabling debug logging forces header logging on. Disabling it leaves
                // LogResponseHeaders unchanged, so header logging must be switched off separately.
                if (mEnableAkamaiDebugLogging == true)
                {
                    LogResponseHeaders = true;
                }
            }
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
