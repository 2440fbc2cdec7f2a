using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Intuit.Jalrato.Esd.Core.Specific.Net;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    /// <summary>
    /// Thrown when there is a network failure.
    /// </summary>
    [Serializable]
    public class NetworkCommunicationException : BaseException
    {
        #region private data members

        /// <summary>
        /// These fields are optional. Which ones are set depends on the constructor used; any of
        /// them may be null.
        /// </summary>
        private Uri mUrl;

        private Uri mProxyUri;

        private string mProxyAuthenticationRealm;
        
        /// <summary>
        /// Set only when a status code is known, for example from a ProtocolError response.
        /// </summary>
        private HttpStatusCode? mHttpStatusCode = null;

        private WebExceptionStatus? mWebExceptionStatus = null;

        #endregion

        /// <summary>
        /// For internal usage.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected NetworkCommunicationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            mHttpStatusCode = (HttpStatusCode?)info.GetValue("mHttpStatusCode", typeof(HttpStatusCode?));
            mWebExceptionStatus = (WebExceptionStatus?)info.GetValue("mWebExceptionStatus", typeof(WebExceptionStatus?));
            // Each value is read with the same type it was written with. Null values come back as
            // null.
            mUrl = (Uri)info.GetValue("mUrl", typeof(Uri));
            mProxyUri = (Uri)info.GetValue("mProxyUri", typeof(Uri));
            mProxyAuthenticationRealm = (string)info.GetValue("mProxyAuthenticationRealm", typeof(string));
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Fields are added before the base data; both go into the same SerializationInfo.
            info.AddValue("mHttpStatusCode", mHttpStatusCode);
            info.AddValue("mWebExceptionStatus", mWebExceptionStatus);
            info.AddValue("mUrl", mUrl);
            info.AddValue("mProxyUri", mProxyUri);
            info.AddValue("mProxyAuthenticationRealm", mProxyAuthenticationRealm);
            
            // The base call serializes the message and inner exception.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="NetworkCommunicationException"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException() {}

        /// <summary>
        /// Creates a new instance of the <see cref="NetworkCommunicationException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message) : base(message) { }

        /// <summary>
        /// Creates a new instance of the <see cref="NetworkCommunicationException"/> class
        /// with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Creates a new instance of the <see cref="NetworkCommunicationException"/> class
        /// with a specified error message and a reference to the <see cref="HttpException"/> that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="httpException">The exception that is the cause of the current exception. May not be a null reference (Nothing in Visual Basic).</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message, HttpException httpException) : base(message, httpException)
        {
            mHttpStatusCode = httpException.HttpStatusCode;
            mWebExceptionStatus = httpException.WebExceptionStatus;
            mUrl = httpException.Url;
            mProxyUri = httpException.ProxyUri;
            mProxyAuthenticationRealm = httpException.ProxyAuthenticationRealm;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="NetworkCommunicationException"/> class
        /// with a specified error message and a reference to the <see cref="WebException"/> that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="webException">The WebException that is the cause of the current exception. May not be a null reference (Nothing in Visual Basic).</param>
        /// <param name="url">Url for HTTP request that is the cause of this exception.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message, WebException webException, Uri url) : base(message, webException)
        {
            // The status is always recorded. The HTTP code is only read for ProtocolError, where
            // the response holds the server's status.
            mWebExceptionStatus = webException.Status;
            if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
            {
                mHttpStatusCode = ((HttpWebResponse)webException.Response).StatusCode;
            }
            // The URL is taken from the caller, and the proxy fields stay null for this
            // constructor.
            mUrl = url;
        }

        /// <summary>
        /// Gets Http status code of the failed web request.
        ///AND/OR
        /// Gets proxy HTTP status code of the failed web request.
        /// </summary>
        /// <value>
        /// Null if <see cref="WebExceptionStatus"/> is not <see cref="WebExceptionStatus.ProtocolError"/>.
        /// AND/OR
        /// Null if <see cref="WebExceptionStatus"/> is not <see cref="WebExceptionStatus.ProtocolError"/>.
        /// </value>
        public HttpStatusCode? HttpStatusCode
        {
            get { return mHttpStatusCode; }
        }

        /// <summary>
        /// Gets <see cref="WebException.Status"/>.
        /// </summary>
        public WebExceptionStatus? WebExceptionStatus
        {
            get { return mWebExceptionStatus; }
        }

        /// <summary>
        /// Gets URL of the failed web request.
        /// </summary>
        public Uri Url
        {
            get { return mUrl; }
        }

        /// <summary>
        /// Gets proxy URL of the failed web request.
        /// </summary>
        /// <value>
        /// Null if the failed web request is not proxy web request.
        /// </value>
        public Uri ProxyUri
        {
            get { return mProxyUri; }
        }

        /// <summary>
        /// Gets the name of the HTTP authentication realm required to access proxy.
        /// Null if proxy isn't used or proxy doesn't require authentication.
        /// </summary>
        public string ProxyAuthenticationRealm
        {
            get { return mProxyAuthenticationRealm; }
        }
    }
}
