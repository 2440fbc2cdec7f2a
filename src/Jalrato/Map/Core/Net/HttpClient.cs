/*
 * Runs blocking HTTP transfers on HttpWebRequest: connection checks, XML, byte and file downloads,
 * and posts of a byte array. Each public transfer method first calls ResetRequest, stores the URI,
 * optional upload body and destination stream in fields, then starts TransferData on a new thread
 * and joins it at once, so the caller blocks until the transfer ends. The worker reports back only
 * through the shared fields mCanceled, mError and mResponseHeaders, which the caller checks after
 * Join in that order. Every transfer shares these fields, so calls on one instance must not
 * overlap.
 */
using Intuit.Jalrato.Map.Core.Tracing;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;

namespace Intuit.Jalrato.Map.Core.Net
{
  public class HttpClient : HttpClientBase
  {
    private Uri mUri;
    private string mUploadContentType;
    private byte[] mUploadContent;

    /// <summary>
    /// Worker thread for the current transfer, created and joined within a single public call.
    /// </summary>
    private Thread mTransferDataThread;
    private HttpWebRequest mHttpWebRequest;
    private Stream mDownloadedContentStream;
    private WebHeaderCollection mResponseHeaders;
    /// <summary>
    /// Set from the progress handler's Cancel flag on the worker thread, and checked first after
    /// Join, so a canceled transfer returns null or returns early instead of throwing.
    /// </summary>
    private bool mCanceled;
    /// <summary>
    /// Exception caught on the worker thread and rethrown by the calling method after Join, because
    /// an exception escaping the worker thread would not reach the thread waiting in Join.
    /// </summary>
    private Exception mError;


    public HttpClient(string userAgent)
    {
      this.UserAgent = userAgent;
    }


    public override event EventHandler<CancelableDownloadProgressChangedEventArgs> CancelableDownloadProgressChanged;


    /// <summary>
    /// Returns true when any HTTP response arrives, including error statuses, and false only for
    /// transport failures such as timeouts or unresolved hosts. Only WebException is caught, so
    /// other exception types propagate to the caller. The elapsed time is logged on both outcomes.
    /// </summary>
    public override bool CanConnect(Uri uri, int timeoutInMilliseconds)
    {
      bool canConnect = false;

      Stopwatch stopwatch = Stopwatch.StartNew();

      try
      {
        WebRequest webRequest = WebRequest.Create(uri);
        webRequest.Timeout = timeoutInMilliseconds;

        webRequest.UseDefaultCredentials = true;

        using (WebResponse response = webRequest.GetResponse())
        {
          canConnect = true;
        }
      }
      catch (WebException webException)
      {
        // The error response holds a connection, so it is closed before the status is examined.
        if (webException.Response != null)
        {
          webException.Response.Close();
        }
        // ProtocolError means the server answered with a non-success status such as 404, which
        // still proves it is reachable.
        if (webException.Status == WebExceptionStatus.ProtocolError)
        {
          canConnect = true;
        }
        else
        {
          CoreTraceSource.Instance.Info("Unable to connect to server '" + uri.ToString() + "' Exception: '" + webException.ToString() + "'");
        }
      }

      CoreTraceSource.Instance.Info("CanConnect=" + canConnect + ", elapsed=" + stopwatch.ElapsedMilliseconds.ToString(NumberFormatInfo.InvariantInfo) + "ms");

      return canConnect;
    }


    public override string DownloadXml(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders)
    {
      ResetRequest();

      canceled = false;
      responseHeaders = null;

      mUri = uri;
      mDownloadedContentStream = new MemoryStream();

      // The using block disposes the memory stream on every exit, including the canceled return
      // and the rethrow of mError.
      using (mDownloadedContentStream)
      {
        mTransferDataThread = new Thread(TransferData);
        mTransferDataThread.Start();
        mTransferDataThread.Join();

        if (mCanceled)
        {
          canceled = true;
          return null;
        }

        if (mError != null)
        {
          throw mError;
        }

        // Headers are only passed out on success; when mError is rethrown above, the out parameter
        // stays null.
        if (mResponseHeaders != null)
        {
          responseHeaders = mResponseHeaders;
        }

        // MemoryStream.ToArray remains valid after Close, so the buffered bytes are still read on
        // the next line.
        mDownloadedContentStream.Close();

        byte[] contentBytes = ((MemoryStream)mDownloadedContentStream).ToArray();

        // make sure it's xml content
        string xml = System.Text.Encoding.UTF8.GetString(contentBytes);
        if (xml.Length < 6 || !xml.Substring(0, 6).Contains("<?xml"))
        {
          throw new UnexpectedContentException(uri);
        }

        return xml;
      }
    }


    /// <summary>
    /// Same sequence as DownloadXml, but returns the raw body bytes without checking the content.
    /// </summary>
    public override byte[] DownloadData(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders)
    {
      ResetRequest();

      canceled = false;
      responseHeaders = null;

      mUri = uri;
      mDownloadedContentStream = new MemoryStream();

      using (mDownloadedContentStream)
      {
        mTransferDataThread = new Thread(TransferData);
        mTransferDataThread.Start();
        mTransferDataThread.Join();

        if (mCanceled)
        {
          canceled = true;
          return null;
        }

        if (mError != null)
        {
          throw mError;
        }

        if (mResponseHeaders != null)
        {
          responseHeaders = mResponseHeaders;
        }

        mDownloadedContentStream.Close();

        byte[] contentBytes = ((MemoryStream)mDownloadedContentStream).ToArray();

        return contentBytes;
      }
    }


    /// <summary>
    /// Writes the body straight into the file, creating its directory first. File.Create truncates
    /// an existing file. A canceled or failed transfer leaves the partial file on disk after the
    /// using block closes it.
    /// </summary>
    public override void DownloadFile(Uri uri, string fileName, out bool canceled)
    {
      ResetRequest();

      canceled = false;

      mUri = uri;
      string fileDirectory = new FileInfo(fileName).DirectoryName;
      if (!Directory.Exists(fileDirectory))
      {
        Directory.CreateDirectory(fileDirectory);
      }
      mDownloadedContentStream = File.Create(fileName);

      using (mDownloadedContentStream)
      {
        mTransferDataThread = new Thread(TransferData);
        mTransferDataThread.Start();
        mTransferDataThread.Join();

        if (mCanceled)
        {
          canceled = true;
          return;
        }

        if (mError != null)
        {
          throw mError;
        }
      }
    }


    public override byte[] PostData(Uri uri, string contentType, byte[] data, out bool canceled, out WebHeaderCollection responseHeaders)
    {
      ResetRequest();

      canceled = false;
      responseHeaders = null;

      mUri = uri;
      mUploadContentType = contentType;
      // A non-null upload body is what makes TransferData send a POST instead of the default GET.
      mUploadContent = data;
      mDownloadedContentStream = new MemoryStream();

      using (mDownloadedContentStream)
      {
        mTransferDataThread = new Thread(TransferData);
        mTransferDataThread.Start();
        mTransferDataThread.Join();

        if (mCanceled)
        {
          canceled = true;
          return null;
        }

        if (mError != null)
        {
          throw mError;
        }

        if (mResponseHeaders != null)
        {
          responseHeaders = mResponseHeaders;
        }

        mDownloadedContentStream.Close();

        byte[] contentBytes = ((MemoryStream)mDownloadedContentStream).ToArray();

        return contentBytes;
      }
    }


    /// <summary>
    /// Worker-thread body. It builds the request, sends any upload, and copies the response body
    /// into mDownloadedContentStream in chunks while raising progress events. Outcomes go into
    /// mCanceled, mError and mResponseHeaders, never through a return value or a thrown exception.
    /// </summary>
    private void TransferData()
    {
      HttpWebResponse webResponse = null;
      Stream responseStream = null;

      try
      {
        try
        {
          CheckUserAgent();

          mHttpWebRequest = (HttpWebRequest)WebRequest.Create(mUri);
          mHttpWebRequest.UserAgent = this.UserAgent;

          if (this.Proxy != null)
          {
            mHttpWebRequest.Proxy = this.Proxy;
          }
          else
          {
            WorkAroundProxyBug(mUri, mHttpWebRequest);
          }

          // The credentials are applied to whatever proxy the request now has, whether configured
          // or replaced just above.
          System.Net.NetworkCredential proxyCredentials = ProxyCredentials.NetworkCredential;
          if (proxyCredentials != null)
          {
            CoreTraceSource.Instance.Info("Setting proxy credentials");
            mHttpWebRequest.Proxy.Credentials = proxyCredentials;
          }

          // Assigning Headers replaces the whole collection, which drops the user agent set
          // earlier, so it is assigned again.
          if (this.Headers != null)
          {
            mHttpWebRequest.Headers = this.Headers;
            mHttpWebRequest.UserAgent = this.UserAgent;
          }

          // Timeout, 240000 ms or 4 minutes, limits GetResponse and GetRequestStream.
          // ReadWriteTimeout, 200000 ms, limits each single read or write on the streams.
          mHttpWebRequest.Timeout = 240000;
          mHttpWebRequest.ReadWriteTimeout = 200000;

          if (this.EnableAkamaiDebugLogging)
          {
            mHttpWebRequest.Headers.Add(HttpRequestHeader.Pragma, "akamai-x-cache-on, akamai-x-cache-remote-on, akamai-x-check-cacheable, akamai-x-get-cache-key, akamai-x-get-extracted-values, akamai-x-get-nonces, akamai-x-get-ssl-client-session-id, akamai-x-get-true-cache-key, akamai-x-serial-no");
          }

          if (mUploadContent != null)
          {
            mHttpWebRequest.Method = "POST";
            mHttpWebRequest.ContentType = mUploadContentType;
            // ContentLength must be set before GetRequestStream, and it must match the number of
            // bytes written.
            mHttpWebRequest.ContentLength = mUploadContent.Length;

            using (Stream requestStream = mHttpWebRequest.GetRequestStream())
            {
              requestStream.Write(mUploadContent, 0, mUploadContent.Length);
            }
          }

          webResponse = (HttpWebResponse)mHttpWebRequest.GetResponse();

          if (this.LogResponseHeaders)
          {
            CoreTraceSource.Instance.Info("Response headers: '" + webResponse.Headers + "'");
          }
          mResponseHeaders = webResponse.Headers;

          responseStream = webResponse.GetResponseStream();

          const int bufferSize = 256;

          do
          {
            // With a known length, each pass asks for min(256, remaining). For ContentLength 600
            // the passes ask for 256, 256 and 88, then remaining is 0 and the loop breaks. With an
            // unknown length (-1), it asks for 256 each time until Read returns 0. Read may return
            // fewer bytes than asked.
            long bytesRemaining = webResponse.ContentLength >= 0 ? webResponse.ContentLength - mDownloadedContentStream.Length : bufferSize;
            if (bytesRemaining <= 0)
            {
              break;
            }
            int bytesToDownload = (int)Math.Min(bufferSize, bytesRemaining);
            byte[] dataBuffer = new byte[bytesToDownload];
            int bytesDownloaded = responseStream.Read(dataBuffer, 0, dataBuffer.Length);
            if (bytesDownloaded == 0)
            {
              break;
            }
            mDownloadedContentStream.Write(dataBuffer, 0, bytesDownloaded);

            // The handler runs on this worker thread, and setting Cancel ends the loop after the
            // current chunk.
            RaiseDownloadProgressChangedEvent(mDownloadedContentStream.Length, webResponse.ContentLength, null, out mCanceled);
          } while (!mCanceled);

          if (mCanceled)
          {
            CoreTraceSource.Instance.Info("Download canceled");
            return;
          }

          // A stream that ended early with a known length throws here. The general catch below
          // then stores the exception in mError.
          if (webResponse.ContentLength >= 0 && mDownloadedContentStream.Length != webResponse.ContentLength)
          {
            throw new ContentLengthMismatchException(mUri, webResponse.ContentLength, mDownloadedContentStream.Length);
          }

          // A final event at completion. A Cancel set by this handler still sets mCanceled, so the
          // caller reports the finished transfer as canceled.
          RaiseDownloadProgressChangedEvent(mDownloadedContentStream.Length, webResponse.ContentLength, null, out mCanceled);
        }
        catch (WebException webException)
        {
          CoreTraceSource.Instance.Error(webException);

          // Wraps the failure with the URI and the proxy used, so the rethrow in the caller
          // carries that context.
          mError = new HttpException(webException.Message, webException, mUri, mHttpWebRequest.Proxy);

          if (webException.Response != null && webException.Response.Headers != null)
          {
            CoreTraceSource.Instance.Info("Response headers: '" + webException.Response.Headers + "'");
            mResponseHeaders = webException.Response.Headers;
          }

          if (webException.Response != null)
          {
            webException.Response.Close();
          }
        }
        catch (Exception exception)
        {
          CoreTraceSource.Instance.Error(exception);

          mError = exception;
        }
      }
      finally
      {
        // Runs on every outcome, so the response and its stream are closed even after an exception
        // or a cancel.
        if (webResponse != null)
        {
          webResponse.Close();
          webResponse = null;
        }
        if (responseStream != null)
        {
          responseStream.Close();
          responseStream = null;
        }
      }
    }

    /// <summary>
    /// With no subscriber, canceled stays false and the transfer runs to completion.
    /// </summary>
    private void RaiseDownloadProgressChangedEvent(long bytesDownloaded, long totalBytesToDownload, object userState, out bool canceled)
    {
      canceled = false;

      if (CancelableDownloadProgressChanged != null)
      {
        CancelableDownloadProgressChangedEventArgs eventArgs = new CancelableDownloadProgressChangedEventArgs(bytesDownloaded, totalBytesToDownload, userState);

        CancelableDownloadProgressChanged(this, eventArgs);

        canceled = eventArgs.Cancel;
      }
    }


    private void WorkAroundProxyBug(Uri uri, HttpWebRequest httpWebRequest)
    {
      if (uri.Scheme == "https")
      {
        // There's a bug in .NET with automatic proxy detection when the uri is https.  Just blow away the proxy and it works.
        httpWebRequest.Proxy = new System.Net.WebProxy();
      }
    }

    /// <summary>
    /// Clears every per-request field, so an error, cancel flag or upload body left by the previous
    /// call cannot affect the next. Clearing mUploadContent is what makes a download after a post
    /// use GET again.
    /// </summary>
    void ResetRequest()
    {
      mUri = null;
      mUploadContentType = null;
      mUploadContent = null;
      mTransferDataThread = null;
      mHttpWebRequest = null;
      mDownloadedContentStream = null;
      mResponseHeaders = null;
      mCanceled = false;
      mError = null;
    }

    /// <summary>
    /// Runs first in TransferData, so a null user agent becomes mError before any request is
    /// created.
    /// </summary>
    void CheckUserAgent()
    {
      if (this.UserAgent == null)
      {
        throw new ApplicationException("UserAgent not set.");
      }
    }
  }
}
