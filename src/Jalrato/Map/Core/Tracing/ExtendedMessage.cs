using System;

namespace Intuit.Jalrato.Map.Core.Tracing
{
	/// <summary>
	/// Represents the content of our effective log message with client class and method names
	/// </summary>
	internal class ExtendedMessage
	{
		#region ExtendedMessage Definition

		internal const string constExtendedMessageMarker = "(*)";
		internal const char constDelimiter = '\t';

		public ExtendedMessage(string className, string methodName, string message)
		{
			mClassName = className;
			mMethodName = methodName;
			mMessage = message;
		}

		public ExtendedMessage(string extendedMessage)
		{
			if ( !IsExtendedMessage(extendedMessage))
			{
				throw new ArgumentException("Not an extended message: " + extendedMessage);
			}
			// Both the class and method parts are required; the message part may itself contain
			// tabs and is rejoined below.
			string[] lines = extendedMessage.Substring(constExtendedMessageMarker.Length).Split(constDelimiter);
			mClassName = (lines[0] != string.Empty) ? lines[0] : null;
			mMethodName = (lines[1] != string.Empty ) ? lines[1] : null;
			// Empty message segments are dropped and a tab is added only after non-empty text, so
			// consecutive or leading tabs in the message are not reproduced exactly.
			for(int line = 2; line < lines.Length; line ++)
			{
				if (mMessage != null && mMessage.Length > 0)
				{
					mMessage += constDelimiter;
				}
				if ( lines[line] != string.Empty)
				{
					mMessage += lines[line];
				}
			}
		}

		public override string ToString()
		{
			// Null class, method or message become empty text, which the parsing constructor reads
			// back as null.
			return constExtendedMessageMarker + mClassName + constDelimiter + mMethodName + constDelimiter + mMessage;
		}

		public static bool IsExtendedMessage(string message)
		{
			if ( message != null && message.StartsWith(constExtendedMessageMarker))
			{
				// Needs at least two tabs, giving class, method and message parts.
				return ( message.Split(constDelimiter).Length >= 3 );
			}
			return false;
		}
		#endregion ExtendedMessage Definition

		#region ExtendedMessage Properties

		/// <summary>
		/// Name of the class containing the method that generated the message
		/// </summary>
		public string ClassName {get {return mClassName;} }

		/// <summary>
		/// Name of the method containing the code that generated the message
		/// </summary>
		public string MethodName {get {return mMethodName;} }

		/// <summary>
		/// Text content of the message - detail description of the event that occurred.
		/// </summary>
		public string Message {get {return mMessage;} }

		#endregion ExtendedMessage Properties

		#region attributes

		/// <summary>
		/// Name of the class containing the method that generated the message
		/// </summary>
		private string mClassName;

		/// <summary>
		/// Name of the method containing the code that generated the message
		/// </summary>
		private string mMethodName;

		/// <summary>
		/// Text content of the message - detail description of the event that occurred.
		/// </summary>
		private string mMessage;
		#endregion attributes

	}
}
