/*
 * Exception for a failed HTTP request that keeps the URL, the WebException status, the HTTP status
 * of a protocol error, the proxy URI and, for a 407 response, the realm from Proxy-Authenticate.
 * The four-argument constructor derives all of these from the WebException and proxy; the other
 * constructors leave them null. GetObjectData writes each field under its own name and the
 * protected constructor reads the same keys back, so both lists must change together.
 */
namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
	using Intuit.Jalrato.Esd.Core.Specific.Logging;
    using System;
    using System.Linq;
	using System.Net;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	
	[Serializable]
	public class HttpException : Exception
	{
		private static readonly DotNetLogger sLogger = DotNetLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		
		protected HttpException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// GetValue throws SerializationException if a key written by GetObjectData is absent.
			mHttpStatusCode = (HttpStatusCode?)info.GetValue("mHttpStatusCode", typeof(HttpStatusCode?));
			mWebExceptionStatus = (WebExceptionStatus?)info.GetValue("mWebExceptionStatus", typeof(WebExceptionStatus?));
			mUrl = (Uri)info.GetValue("mUrl", typeof(Uri));
			mProxyAuthenticationRealm = (string)info.GetValue("mProxyAuthenticationRealm", typeof(string));
			mProxyUri = (Uri)info.GetValue("mProxyUri", typeof(Uri));
		}
		
	    [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("mHttpStatusCode", mHttpStatusCode);
			info.AddValue("mWebExceptionStatus", mWebExceptionStatus);
			info.AddValue("mUrl", mUrl);
			info.AddValue("mProxyAuthenticationRealm", mProxyAuthenticationRealm);
			info.AddValue("mProxyUri", mProxyUri);
			base.GetObjectData(info, context);
		}
		
		private HttpStatusCode? mHttpStatusCode = null;
		private WebExceptionStatus? mWebExceptionStatus = null;
		private Uri mUrl;
		private string mProxyAuthenticationRealm;
		private Uri mProxyUri;
		
		public HttpException()
		{
		}
		
		public HttpException(String message)
			: base(message)
		{
		}
		
		public HttpException(String message, Exception innerException)
			: base(message, innerException)
		{
		}
		
		public HttpException(String message, WebException webException, Uri url, IWebProxy proxy)
			: base(message, webException)
		{
			if (webException != null)
			{
				mWebExceptionStatus = webException.Status;
				// Only a protocol error with a response carries a server status code; the cast
				// expects an HttpWebResponse.
				if ((webException.Status == System.Net.WebExceptionStatus.ProtocolError) && (webException.Response != null))
				{
					mHttpStatusCode = ((HttpWebResponse)(webException.Response)).StatusCode;
				}
			}
			
			// The realm lookup runs only for a 407 status, so other failures leave
			// ProxyAuthenticationRealm null.
			if ((mHttpStatusCode == System.Net.HttpStatusCode.ProxyAuthenticationRequired) && mHttpStatusCode.HasValue)
			{
				mProxyAuthenticationRealm = ExtractProxyAuthenticationRealm(webException);
			}
			
			if ((proxy != null) && (url != null))
			{
				// An important fact to realize is that you need an absolute URI to convert into proxy URI (http://stackoverflow.com/questions/407402/c-sharp-net-getting-the-actual-http-proxy-uri)
				mProxyUri = proxy.GetProxy(url);
			}
			
			mUrl = url;
		}
		
		public Uri Url
		{
			get
			{
				return mUrl;
			}
		}
		
		public HttpStatusCode? HttpStatusCode
		{
			get
			{
				return mHttpStatusCode;
			}
		}
		
		public WebExceptionStatus? WebExceptionStatus
		{
			get
			{
				return mWebExceptionStatus;
			}
		}
		
		public string ProxyAuthenticationRealm
		{
			get
			{
				return mProxyAuthenticationRealm;
			}
		}
		
		public Uri ProxyUri
		{
			get
			{
				return mProxyUri;
			}
		}
		
		/// <summary>
		/// Doesn't throw: an absent or empty header returns null, and any error reading the headers
		/// is logged and also gives null.
		/// </summary>
		private static string ExtractProxyAuthenticationRealm(WebException webException)
		{
			try
			{
				var httpWebResponse = (HttpWebResponse)(webException.Response);
				var proxyAuthenticateHeader = httpWebResponse.Headers["Proxy-Authenticate"];
				
				if (String.IsNullOrEmpty(proxyAuthenticateHeader))
				{
					return null;
				}
				
				return ExtractProxyAuthenticationRealm(proxyAuthenticateHeader);
			}
			catch (Exception ex)
			{
				sLogger.Error("Failed to get response headers from webException", ex);
				return null;
			}
		}

		private static string ExtractProxyAuthenticationRealm(String proxyAuthenticateHeader)
		{
			try
			{
				// The +1 skips the opening quote. For example, with Basic realm="corp", IndexOf
				// gives 6, so the start is 6+6+1=13, the closing quote is at 17, and Substring(13,
				// 4) yields corp. A header without a closing quote makes the length negative, so
				// the catch returns null.
				var realmStartIndex = proxyAuthenticateHeader.ToLower().IndexOf("realm=") + "realm=".Length + 1;
				var realmEndIndex = proxyAuthenticateHeader.ToLower().IndexOf("\"", realmStartIndex);
				var realm = proxyAuthenticateHeader.Substring(realmStartIndex, realmEndIndex - realmStartIndex);
				sLogger.Info("Proxy-Authenticate realm: '" + realm + "'");
				return realm;
			}
			catch (Exception ex)
			{
				sLogger.Error("Failed to get 'realm' value from 'Proxy-Authenticate' header.", ex);
				return null;
			}
		}
	}
}
