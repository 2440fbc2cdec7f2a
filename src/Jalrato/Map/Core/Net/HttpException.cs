using System;
using System.Globalization;
using System.Net;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Net
{
    /// <summary>
    /// Represents HTTP exception that are thrown by HTTP stacks.
    /// </summary>
    [Serializable]
    public class HttpException : Exception
    {
        /// <summary>
        /// These fields are filled only by the constructor that takes a WebException, or by
        /// deserialization. The other constructors leave them null.
        /// </summary>
        private Uri mUrl;
        private string mProxyAuthenticationRealm;
        private Uri mProxyUri;

        /// <summary>
        /// Null means unknown. A status code is recorded only for ProtocolError failures, so
        /// timeouts and connection failures leave it null.
        /// </summary>
        private HttpStatusCode? mHttpStatusCode = null;
        private WebExceptionStatus? mWebExceptionStatus = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected HttpException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys must match those written in GetObjectData exactly. Renaming one on either
            // side breaks the round trip.
            mHttpStatusCode = (HttpStatusCode?)info.GetValue("mHttpStatusCode", typeof(HttpStatusCode?));
            mWebExceptionStatus = (WebExceptionStatus?)info.GetValue("mWebExceptionStatus", typeof(WebExceptionStatus?));

            mUrl = (Uri)info.GetValue("mUrl", typeof(Uri));
            mProxyAuthenticationRealm = (string)info.GetValue("mProxyAuthenticationRealm", typeof(string));
            mProxyUri = (Uri)info.GetValue("mProxyUri", typeof(Uri));
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The serialization constructor reads these keys back, so keep both lists in step. A
            // null nullable is stored as null and restored as null.
            info.AddValue("mHttpStatusCode", mHttpStatusCode);
            info.AddValue("mWebExceptionStatus", mWebExceptionStatus);

            info.AddValue("mUrl", mUrl);
            info.AddValue("mProxyAuthenticationRealm", mProxyAuthenticationRealm);
            info.AddValue("mProxyUri", mProxyUri);
            // The base call writes the message, inner exception and stack trace, so it must not be
            // dropped.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpException"/> class.
        /// </summary>
        public HttpException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpException"/> class with string.
        /// </summary>
        /// <param name="message">String message.</param>
        public HttpException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpException"/> class with string and inner exception.
        /// </summary>
        /// <param name="message">String message.</param>
        /// <param name="innerException">Inner exception.</param>
        public HttpException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpException"/> class with web exception and URL.
        /// </summary>
        /// <param name="message">String message.</param>
        /// <param name="webException"><see cref="WebException"/> object,</param>
        /// <param name="url">URL at which the exception has occurred.</param>
        /// <param name="proxy">Configured <see cref="IWebProxy"/> object.</param>
        public HttpException(string message, WebException webException, Uri url, IWebProxy proxy)
            : base(message, webException)
        {
            // The WebException may be null; ContentLengthMismatchException passes null. In that
            // case both status fields stay null.
            if (webException != null)
            {
                mWebExceptionStatus = webException.Status;
                // Only a ProtocolError carries the server's response with a status code. The cast
                // expects that response to be an HttpWebResponse.
                if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
                {
                    mHttpStatusCode = ((HttpWebResponse)webException.Response).StatusCode;
                }
            }

            // The realm is looked up only when the proxy answered 407 Proxy Authentication
            // Required.
            if (mHttpStatusCode == System.Net.HttpStatusCode.ProxyAuthenticationRequired &&
                mHttpStatusCode != null)
            {
                mProxyAuthenticationRealm = ExtractProxyAuthenticationRealm(webException);
            }

            // Both the proxy and the URL are needed to resolve which proxy the request went
            // through. Without either, ProxyUri stays null.
            if (proxy != null && url != null)
            {
                mProxyUri = proxy.GetProxy(url);
            }

            mUrl = url;
        }

        /// <summary>
        /// Gets the Url that generated the exception.
        /// </summary>
        public Uri Url
        {
            get { return mUrl; }
        }

        /// <summary>
        /// Gets the HTTP status that generated the exception.
        /// </summary>
        public HttpStatusCode? HttpStatusCode
        {
            get { return mHttpStatusCode; }
        }

        /// <summary>
        /// Gets the web exception status that generated the exception.
        /// </summary>
        public WebExceptionStatus? WebExceptionStatus
        {
            get { return mWebExceptionStatus; }
        }

        /// <summary>
        /// Gets the extracted proxy authentication realm.
        /// </summary>
        public string ProxyAuthenticationRealm
        {
            get { return mProxyAuthenticationRealm; }
        }

        /// <summary>
        /// Gets the proxy URI.
        /// </summary>
        public Uri ProxyUri
        {
            get { return mProxyUri; }
        }

        /// <summary>
        /// This never throws. Any failure while reading the response headers is traced and yields
        /// null, so building the exception cannot itself fail here.
        /// </summary>
        private static string ExtractProxyAuthenticationRealm(WebException webException)
        {
            try
            {
                HttpWebResponse httpWebResponse = (HttpWebResponse)webException.Response;
                string proxyAuthenticationHeader = httpWebResponse.Headers["Proxy-Authenticate"];
                // A missing or empty Proxy-Authenticate header returns null without tracing an
                // error.
                if (string.IsNullOrEmpty(proxyAuthenticationHeader))
                {
                    return null;
                }

                return ExtractProxyAuthenticationRealm(proxyAuthenticationHeader);
            }
            catch (Exception ex)
            {
                CoreTraceSource.Instance.Error("Failed to get response headers from webException", ex);
                return null;
            }
        }

        /// <summary>
        /// Worked example: for Basic realm="corp", "realm=" is found at 6. The start is 6 + 6 + 1 =
        /// 13, which skips the opening quote. The closing quote is at 17, so Substring(13, 4) gives
        /// corp.
        /// </summary>
        private static string ExtractProxyAuthenticationRealm(string proxyAuthenticateHeader)
        {
            try
            {
                // The +1 expects the value to be quoted. Matching is case-insensitive, but the
                // realm is cut from the original string, so its case is kept.
                int realmStartIndex = proxyAuthenticateHeader.ToLower().IndexOf("realm=") + "realm=".Length + 1;
                int realmEndIndex = proxyAuthenticateHeader.ToLower().IndexOf("\"", realmStartIndex);
                // If no closing quote follows, the end index is -1 and Substring throws. That is
                // caught below and gives null.
                string realm = proxyAuthenticateHeader.Substring(realmStartIndex, realmEndIndex - realmStartIndex);
                CoreTraceSource.Instance.Info("Proxy-Authenticate realm: '" + realm + "'");
                return realm;
            }
            catch (Exception ex)
            {
                CoreTraceSource.Instance.Error("Failed to get 'realm' value from 'Proxy-Authenticate' header.", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Represents HTTP headers exception where server specified content length doesn't match
    /// the size of actual response from the HTTP server.
    /// </summary>
    [Serializable]
    public class ContentLengthMismatchException : HttpException
    {
        /// <summary>
        /// This replaces the base message "Content-Length mismatch" with the detailed text. It is
        /// serialized under its own key because the base only stores its own message.
        /// </summary>
        private string mMessage;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentLengthMismatchException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected ContentLengthMismatchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            mMessage = (string)info.GetValue("mMessage", typeof(string));
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("mMessage", mMessage);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentLengthMismatchException"/> class.
        /// </summary>
        /// <param name="url">Content URL</param>
        /// <param name="advertisedContentLength">Advertised content length in 'Content-Length' HTTP response header.</param>
        /// <param name="actualContentLength">Actual content length.</param>
        public ContentLengthMismatchException(Uri url, long advertisedContentLength, long actualContentLength)
            : base("Content-Length mismatch", null, url, null)
        {
            // The base receives no WebException and no proxy, so the status codes, realm and
            // ProxyUri stay null and only Url is set. Example: 1000 advertised and 512 received
            // gives "Expected 1000 bytes ... but received 512 bytes."
            mMessage = string.Format(CultureInfo.InvariantCulture,
                "Unexpected HTTP response received. Expected {0} bytes as advertised by 'Content-Length' header, but received {1} bytes.",
                advertisedContentLength, actualContentLength);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentLengthMismatchException"/> class.
        /// </summary>
        public ContentLengthMismatchException()
        {
        }

        /// <summary>
        /// Gets the exception message.
        /// </summary>
        public override string Message
        {
            get
            {
                // With the parameterless or serialization constructor and no stored text, this
                // returns null.
                return mMessage;
            }
        }
    }
}
