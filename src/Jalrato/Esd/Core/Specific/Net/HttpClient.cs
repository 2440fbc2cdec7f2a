using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Intuit.Jalrato.Esd.Core.Specific.Logging;

namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
    /// <summary>
    /// HTTP client implementation
    /// </summary>
    public class HttpClient : HttpClientBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userAgent">HTTP user agent string</param>
        public HttpClient(string userAgent)
        {
            UserAgent = userAgent;
        }

        /// <summary>
        /// Fired as file is downloaded
        /// </summary>
        public override event EventHandler<CancelableDownloadProgressChangedEventArgs> CancelableDownloadProgressChanged;

        /// <summary>
        /// Checks that the user agent is set
        /// </summary>
        private void CheckUserAgent()
        {
            if (UserAgent == null)
            {
                throw new ApplicationException("UserAgent not set.");
            }
        }

        /// <summary>
        /// Tell us if we can connect to the given URI
        /// </summary>
        /// <param name="uri">URI to test</param>
        /// <param name="timeoutInMilliseconds">timeout in milliseconds</param>
        /// <returns>true if we can connect, false otherwise</returns>
        public override bool CanConnect(Uri uri, int timeoutInMilliseconds)
        {
            var canConnect = false;

            /* Time request in case connection is the problem */
            var timeToConnect = Stopwatch.StartNew();

            // Any response, including an HTTP error status, proves the server was reached. Only
            // transport-level failures count as "cannot connect".
            try
            {
                // Specify the URL to receive the request
                var connectionRequest = WebRequest.Create(uri);

                connectionRequest.Timeout = timeoutInMilliseconds;
                // The response is disposed at once and never read; only reaching the server
                // matters.
                connectionRequest.UseDefaultCredentials = true;

                // Send the request to the server and retrieve the WebResponse object
                using (connectionRequest.GetResponse())
                {
                    canConnect = true;
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    e.Response.Close();
                }
                // ProtocolError means the server answered with an error status such as 404 or 500,
                // so the host was reachable.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    canConnect = true;
                }
                else
                {
                    sLogger.Debug("Unable to connect to server '" + uri + "'", e);
                }
            }

            sLogger.Debug("CanConnect=" + canConnect + ", elapsed=" + timeToConnect.ElapsedMilliseconds.ToString(NumberFormatInfo.InvariantInfo) + "ms");
            return canConnect;
        }

        /// <summary>
        /// Download XML from given URI
        /// </summary>
        /// <param name="uri">uri to get xml from</param>
        /// <param name="canceled">Flag set if download was canceled</param>
        /// <returns>XML string</returns>
        public override string DownloadXml(Uri uri, out bool canceled)
        {
            // Initialize
            canceled = false;

            // Open resource and read content into memory stream
            var contentStream = new MemoryStream();
            // The stream is closed inside the using block before ToArray. ToArray still works on a
            // closed MemoryStream; the later Dispose does nothing more.
            using (contentStream)
            {
                // Transfer content
                DoDataTransfer(uri, null, null, contentStream, out canceled);

                // HACK: Needed to avoid lock; couldn't come up with a more straight-forward way to do this; any better ideas?
                contentStream.Close();

                // Get array from memory stream
                var contentData = contentStream.ToArray();

                // Make sure we received some data back
                if (contentData.Length < 5)
                {
                    // The shortest valid content is "<?xml", five bytes, which also makes the two-
                    // and three-byte BOM checks below index safely.
                    throw new UnexpectedContentException(uri);
                }

                // Initialize
                string content;

                // UTF-8
                if (contentData[0] == 0xEF && contentData[1] == 0xBB && contentData[2] == 0xBF)
                {
                    byte[] data = new byte[contentData.Length - 3];
                    Array.Copy(contentData, 3, data, 0, data.Length);
                    content = Encoding.UTF8.GetString(data);
                }

                    // Chomp off UTF-16
                else if (contentData[0] == 0xFE && contentData[1] == 0xFF || contentData[0] == 0xFF && contentData[1] == 0xFE)
                {
                    byte[] data = new byte[contentData.Length - 2];
                    Array.Copy(contentData, 2, data, 0, data.Length);
                    content = (contentData[0] == 0xFE ? Encoding.BigEndianUnicode : Encoding.Unicode).GetString(data);
                }
                    // No BOM, use default
                else
                {
                    // Without a byte order mark the data is taken as UTF-8.
                    content = Encoding.UTF8.GetString(contentData);
                }

                // Make sure content at least looks like XML
                if (!content.StartsWith("<?xml", StringComparison.InvariantCulture))
                {
                    throw new UnexpectedContentException(uri);
                }

                // Return content
                return content;
            }
        }

        /// <summary>
        /// Download file from given URI
        /// </summary>
        /// <param name="uri">Uri to to download from</param>
        /// <param name="fileName">fileName to download to</param>
        public override void DownloadFile(Uri uri, string fileName, out bool canceled)
        {
            canceled = false;

            // Download file
            var directory = new FileInfo(fileName).DirectoryName;
            // This creates the target folder if it is missing. A bare file name gives a directory
            // of the current folder, which already exists.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // File.Create truncates any existing file, so a canceled or failed download leaves a
            // partial file in place.
            var outputStream = File.Create(fileName);

            using (outputStream)
            {
                // Transfer content
                DoDataTransfer(uri, null, null, outputStream, out canceled);
            }
        }

        /// <summary>
        /// Post a block of data to the given uri, return response
        /// </summary>
        /// <param name="uri">Uri to to download from</param>
        /// <param name="contentType">Content type of data being uploaded</param>
        /// <param name="data">Data to be uploaded</param>
        /// <param name="canceled">set to true if data transfer was canceled</param>
        public override byte[] PostData(Uri uri, string contentType, byte[] data, out bool canceled)
        {
            canceled = false;

            var responseData = new MemoryStream();

            using (responseData)
            {
                // Transfer content
                DoDataTransfer(uri, contentType, data, responseData, out canceled);

                // HACK: Needed to avoid lock; couldn't come up with a more straight-forward way to do this; any better ideas?
                responseData.Close();

                // Get array from memory stream
                var responseBytes = responseData.ToArray();
                return responseBytes;
            }
        }

        /// <summary>
        /// Do data transfer
        /// </summary>
        /// <param name="uri">URI to transfer from, must not be null</param>
        /// <param name="uploadContentType">content type of data to be uploaded</param>
        /// <param name="uploadContent">data to be uploaded, may be null</param>
        /// <param name="outputStream">Data to download to; must not be null</param>
        /// <param name="canceled">true if the transfer process was canceled</param>
        private void DoDataTransfer(Uri uri, string uploadContentType, byte[] uploadContent, Stream outputStream, out bool canceled)
        {
            // Fail before doing any network work if no user agent was set.
            CheckUserAgent();

            // Initialize
            canceled = false;

            HttpWebRequest request = null;

            try
            {
                // Start rate stopwatch
                StartDownloadRateStopwatch();

                // Create request
                request = (HttpWebRequest)WebRequest.Create(uri);
                request.UserAgent = UserAgent;

                // Workaround .NET HTTPS proxy bug; if HTTPS, blank out proxy
                WorkAroundProxyBug(uri, request);

                // Check proxy credentials
                var proxyCredentials = ProxyCredentials.NetworkCredential;
                if (proxyCredentials != null)
                {
                    sLogger.Info("Setting proxy credentials");
                    // This writes to the request's current Proxy. For HTTPS that is the empty
                    // WebProxy set just above, so the credentials go to that object.
                    request.Proxy.Credentials = proxyCredentials;
                }
                else
                {
                    request.UseDefaultCredentials = true;
                }

                // Set headers (if any)
                if (Headers != null && Headers.Count > 0)
                {
                    request.Headers = Headers;
                    request.UserAgent = UserAgent;
                }

                // Set read/write timeout
                request.ReadWriteTimeout = 150000;

                // Log Akamai debug info?
                if (EnableAkamaiDebugLogging)
                {
                    request.Headers.Add(HttpRequestHeader.Pragma, "akamai-x-cache-on, akamai-x-cache-remote-on, akamai-x-check-cacheable, akamai-x-get-cache-key, akamai-x-get-extracted-values, akamai-x-get-nonces, akamai-x-get-ssl-client-session-id, akamai-x-get-true-cache-key, akamai-x-serial-no");
                }

                // Do upload first if told to; modeled after http://www.devx.com/tips/Tip/17591
                if (uploadContent != null)
                {
                    // Stop rate stopwatch while we're sending
                    StopDownloadRateStopwatch();

                    // Set request method to POST
                    request.Method = "POST";
                    request.ContentType = uploadContentType;
                    // The exact length is set before the request stream is opened; a stream that
                    // opens without it would not know how much body to expect.
                    request.ContentLength = uploadContent.Length;

                    // Transfer data to server
                    using (var dataStream = request.GetRequestStream())
                    {
                        dataStream.Write(uploadContent, 0, uploadContent.Length);
                    }

                    // Start rate stopwatch again since we're downloading now
                    StartDownloadRateStopwatch();
                }

                // Do request
                var response = (HttpWebResponse)request.GetResponse();

                // Read content into memory stream
                using (response)
                {
                    // Log response headers?
                    if (LogResponseHeaders)
                    {
                        sLogger.Info("Response headers: '" + response.Headers + "'");
                    }

                    var responseStream = response.GetResponseStream();
                    using (responseStream)
                    {
                        int bytesRead;

                        // While there's stuff to read, read it
                        do
                        {
                            // Read remaining data to be downloaded (Content-Length minus total bytes read so far)
                            var remainingLength = response.ContentLength >= 0 ? response.ContentLength - outputStream.Length : long.MaxValue;
                            // Stop when the bytes written reach the Content-Length. A missing
                            // Content-Length is -1, so the body is read until the stream ends, and
                            // the length check below is skipped because it needs ContentLength >= 0.
                            if (remainingLength <= 0)
                            {
                                // Done (or unknown content length)
                                break;
                            }

                            // Initialize try block buffer
                            var byteBuffer = new byte[(int)Math.Min(256, remainingLength)];

                            bytesRead = responseStream.Read(byteBuffer, 0, byteBuffer.Length);

                            // Did we read any bytes?
                            if (bytesRead == 0)
                            {
                                // No; done
                                break;
                            }

                            // Write content to output stream
                            outputStream.Write(byteBuffer, 0, bytesRead);

                            // Add to grand total of bytes downloaded
                            var newGrandTotalBytesDownloaded = sGrandTotalBytesDownloaded + bytesRead;
                            // Detect grand total wrap
                            if (newGrandTotalBytesDownloaded < 0)
                            {
                                // Reset
                                sGrandTotalBytesDownloaded = 0;

                                // Restart rate stopwatch
                                RestartDownloadRateStopwatch();
                            }

                            // Add new bytes to grand total
                            Interlocked.Add(ref sGrandTotalBytesDownloaded, bytesRead);

                            // A handler can cancel after any chunk. The loop condition reads the
                            // flag, so the chunk already written stays in the output stream.
                            RaiseDownloadProgressChangedEvent(outputStream.Length, response.ContentLength, null, out canceled);
                        } while (!canceled);

                        if (!canceled)
                        {
                            // Verify content-length matches amount downloaded
                            if (response.ContentLength >= 0 && outputStream.Length != response.ContentLength)
                            {
                                throw new ContentLengthMismatchException(uri, response.ContentLength, outputStream.Length);
                            }

                            // Raise a final event once the length is confirmed. A handler that
                            // cancels here only sets the out flag; the data is already complete.
                            RaiseDownloadProgressChangedEvent(outputStream.Length, response.ContentLength, null, out canceled);
                        }
                        else
                        {
                            sLogger.Warning("Download canceled");
                        }
                    }
                }
            }
            catch (WebException e)
            {
                sLogger.Error(e);
                // Log response and headers, if present
                if (e.Response != null && e.Response.Headers != null)
                {
                    sLogger.Info("Response headers: '" + e.Response.Headers + "'");
                }
                if (e.Response != null)
                {
                    e.Response.Close();
                }
                // request cannot be null here, because WebRequest.Create either returns a request
                // or throws a non-WebException that the next catch handles.
                throw new HttpException(e.Message, e, uri, request.Proxy);
            }
            catch (Exception e)
            {
                sLogger.Error(e);
                throw new HttpException("Unexpected error downloading content.", e);
            }
            finally
            {
                // Always stop the rate stopwatch, even on failure or cancel, so time spent between
                // transfers is not counted toward the rate.
                StopDownloadRateStopwatch();
            }
        }

        /// <summary>
        /// Raise DownloadProgressChanged event
        /// </summary>
        /// <param name="bytesDownloaded"></param>
        /// <param name="totalBytesToDownload"></param>
        /// <param name="userState"></param>
        /// <param name="canceled"></param>
        private void RaiseDownloadProgressChangedEvent(long bytesDownloaded, long totalBytesToDownload, object userState, out bool canceled)
        {
            canceled = false;

            // With no subscriber, the transfer can never be canceled.
            if (CancelableDownloadProgressChanged == null)
            {
                // Nothing to do
                return;
            }

            var args = new CancelableDownloadProgressChangedEventArgs(bytesDownloaded, totalBytesToDownload, userState);
            CancelableDownloadProgressChanged(this, args);

            // Only the Cancel value the handlers leave on the shared args counts.
            canceled = args.Cancel;
        }

        /// <summary>
        /// Work around .NET HTTPS proxy bug; if HTTPS, blank out proxy
        /// https://connect.microsoft.com/VisualStudio/feedback/details/585380/httpwebrequest-proxy-parameter-is-completely-ignored-if-request-is-https-01
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="httpWebRequest"></param>
        private static void WorkAroundProxyBug(Uri uri, HttpWebRequest httpWebRequest)
        {
            // The scheme comes back from Uri in lowercase, so this exact comparison matches any
            // casing of "https".
            if (uri.Scheme == "https")
            {
                // An empty WebProxy has no address, so HTTPS requests connect directly instead of
                // going through a proxy.
                httpWebRequest.Proxy = new WebProxy();
            }
        }

        /// <summary>
        /// Start rate stopwatch
        /// </summary>
        private static void StartDownloadRateStopwatch()
        {
            lock (sSyncRoot)
            {
                sDownloadRateStopwatch.Start();
            }
        }

        /// <summary>
        /// Stop rate stopwatch
        /// </summary>
        private static void StopDownloadRateStopwatch()
        {
            lock (sSyncRoot)
            {
                sDownloadRateStopwatch.Stop();
            }
        }

        /// <summary>
        /// Restart rate stopwatch
        /// </summary>
        private static void RestartDownloadRateStopwatch()
        {
            lock (sSyncRoot)
            {
                // Reset then Start, instead of Restart, because Stopwatch.Restart does not exist
                // on .NET Framework 4.0.
                sDownloadRateStopwatch.Reset();
                sDownloadRateStopwatch.Start();
            }
        }

        /// <summary>
        /// Download rate in bytes per second
        /// </summary>
        public static float? DownloadRateInBytesPerSecond
        {
            get
            {
                // Ignore the first bit of data we capture
                if (sGrandTotalBytesDownloaded <= 100)
                {
                    return null;
                }

                // This divides the total bytes by the seconds spent downloading across all
                // transfers. For example, 5,000,000 bytes over 10 s gives 500000 bytes per second.
                // The read is not locked, so it can be slightly out of step with a transfer that
                // is in progress.
                var bytesPerSecond = sGrandTotalBytesDownloaded / (float)sDownloadRateStopwatch.Elapsed.TotalSeconds;
                return bytesPerSecond;
            }
        }

        /// <summary>
        /// logger
        /// </summary>
        private static readonly DotNetLogger sLogger = DotNetLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Synchronization Root object (used to protect download rate stopwatch)
        /// </summary>
        private static readonly object sSyncRoot = new object();

        /// <summary>
        /// Total bytes downloaded
        /// </summary>
        private static long sGrandTotalBytesDownloaded = 0;

        /// <summary>
        /// Download rate stopwatch; gives us downloads per second
        /// </summary>
        private static Stopwatch sDownloadRateStopwatch = new Stopwatch();
    }
}
