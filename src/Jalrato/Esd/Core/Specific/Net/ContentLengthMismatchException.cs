/*
 * HTTP exception for a response whose received byte count differs from its Content-Length header.
 * Its Message override returns a formatted text in place of the base message.
 */
namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
	using Intuit.Jalrato.Esd.Core.Specific;
	using Intuit.Jalrato.Esd.Core.Specific.Logging;
    using System;
	using System.Globalization;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	
	[Serializable]
	public class ContentLengthMismatchException : HttpException
	{
		private string mMessage;

        protected ContentLengthMismatchException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Reads back the same key that GetObjectData writes, while the base constructor
			// restores the HttpException fields.
			mMessage = (string)info.GetValue("mMessage", typeof(string));
		}
		
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("mMessage", mMessage);
			base.GetObjectData(info, context);
		}

        /// <summary>
        /// This passes no WebException or proxy to the base, so Url is the only HTTP detail set.
        /// The two lengths survive only inside the message text, formatted with the invariant
        /// culture.
        /// </summary>
        public ContentLengthMismatchException(Uri url, Int64 advertisedContentLength, Int64 actualContentLength)
			: base("Content-Length mismatch", null, url, null)
		{
			mMessage = String.Format(CultureInfo.InvariantCulture, 
			                           "Unexpected HTTP response received. Expected {0} bytes as advertised by 'Content-Length' header, but received {1} bytes.", 
			                           advertisedContentLength, actualContentLength);
		}
		
		public ContentLengthMismatchException()
		{
		}
		
		public override string Message
		{
			get
			{
				return mMessage;
			}
		}
	}
}
