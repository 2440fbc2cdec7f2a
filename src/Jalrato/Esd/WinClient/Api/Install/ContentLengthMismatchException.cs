/*
 * Reports an HTTP body whose byte count differs from its Content-Length header. The formatted text
 * lives in its own field, which overrides Message and is carried through serialization.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	[Serializable]
	public class ContentLengthMismatchException : NetworkCommunicationException
	{
		string mMessage;

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected ContentLengthMismatchException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			mMessage = (string)info.GetValue("mMessage", typeof(string));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This key is the one the deserializing constructor reads, so the message survives a
			// round trip.
			info.AddValue("mMessage", mMessage);
			base.GetObjectData(info, context);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ContentLengthMismatchException(long advertisedContentLength, long actualContentLength)
		{
			// For example, 1024 advertised and 900 received gives "Expected 1024 bytes ... but
			// received 900 bytes."
			mMessage = String.Format(CultureInfo.InvariantCulture,
				"Unexpected HTTP response received. Expected {0} bytes as advertised by 'Content-Length' header, but received {1} bytes.",
				advertisedContentLength, actualContentLength);
		}

		/// <summary>
		/// Leaves mMessage null, so Message returns null.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ContentLengthMismatchException()
			: base()
		{
		}

		public override string Message
		{
			get { return mMessage; }
		}		
	}
}
