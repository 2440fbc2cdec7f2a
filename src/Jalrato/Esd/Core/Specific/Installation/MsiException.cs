using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
	/// <summary>
	/// Contains information related to Windows Installer exception conditions.
	/// </summary>
	[Serializable]
	public class MsiException : CoreModuleException, IReportErrorOverride
	{
		#region constructors

		/// <summary>
		/// Default no-arg constructor.
		/// </summary>
		public MsiException() {}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info">
		/// The data to deserialize the object from.
		/// </param>
		/// <param name="context">
		/// The source for this deserialization.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// The info parameter is null.
		/// </exception>
		/// <exception cref="SerializationException">
		/// An exception occurred while deserializing the object. 
		/// </exception>
		public MsiException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
			// GetObjectData stores an unset code as null, which reads back as null here. Any other
			// value comes back as its decimal text and is parsed to a uint.
			string errorCodeStr = info.GetString("mErrorCode");
			if (errorCodeStr != null && errorCodeStr.Length > 0)
			{
				// This assigns the field directly rather than through ErrorCode. That skips the
				// FormatMessage lookup, because StandardErrorMessage is restored from the stream
				// below.
				mErrorCode = uint.Parse(errorCodeStr);
			}
			Handled = info.GetBoolean("Handled");
			ProductName = info.GetString("ProductName");
			SubProductName = info.GetString("SubProductName");
			Release = info.GetString("Release");
			Version = info.GetString("Version");
			StandardErrorMessage = info.GetString("StandardErrorMessage");
			InContextErrorMessage = info.GetString("InContextErrorMessage");
		}
		
		/// <summary>
		/// Enables serialization of this class.
		/// </summary>
		/// <param name="info">
		/// Holds the serialized object data. 
		/// </param>
		/// <param name="context">
		/// Describes the source and destination of a given 
		/// serialized stream.
		/// </param>
		/// <exception cref="SerializationException">
		/// An exception occurred while deserializing the object. 
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// The info parameter is null.
		/// </exception>
		/// <exception cref="SecurityException">
		/// The caller does not have the required permission.
		/// </exception>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key names must match the ones read in the deserialization constructor. A
			// renamed key makes GetString or GetBoolean throw SerializationException when the
			// object is read back.
			info.AddValue("mErrorCode", mErrorCode);
			info.AddValue("Handled", Handled);
			info.AddValue("ProductName", ProductName);
			info.AddValue("SubProductName", SubProductName);
			info.AddValue("Release", Release);
			info.AddValue("Version", Version);
			info.AddValue("StandardErrorMessage", StandardErrorMessage);
			info.AddValue("InContextErrorMessage", InContextErrorMessage);
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">
		/// The error message containing reasons for failure. 
		/// </param>
		public MsiException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msiErrorCode">
		/// The a Windows Installer error code containing the
		/// reason for failure and the error message.
		/// </param>
		[CLSCompliant(false)]
		public MsiException(uint msiErrorCode)
		{
			// Setting through the property also fills StandardErrorMessage with the system text
			// for the code.
			ErrorCode = msiErrorCode;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msiErrorCode">
		/// The a Windows Installer error code containing the
		/// reason for failure.
		/// </param>
		/// <param name="message">
		/// Allows a specific error message to be provided with
		/// the installer error code.
		/// </param>
		[CLSCompliant(false)]
		public MsiException(uint msiErrorCode, string message) : base(message)
		{
			ErrorCode = msiErrorCode;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msiErrorCode">
		/// A Windows Installer error code containing the reason for
		/// failure.
		/// </param>
		/// <param name="inContextMessageRecord">
		/// Allows a specific error message to be provided with
		/// the installer error code.  Due to the way the error message
		/// is extracted by the constructor the 'properties substitution' formatting
		/// functionality of Windows Installer is not utilized.  Therefore embedded
		/// property references such as [ProductVersion] will not be resolved.
		/// </param>
		/// <remarks>
		/// This constructor is useful when errors are reported to the installer
		/// in the form of a record.
		/// </remarks>
		[CLSCompliant(false)]
		public MsiException(uint msiErrorCode, uint inContextMessageRecord)
			: base("")
		{
			ErrorCode = msiErrorCode;

			// The first call passes a zero-length buffer only to learn the required length.
			// MsiFormatRecord reports ERROR_MORE_DATA with a length that excludes the terminator.
			uint bufferLengthInChars = 0;
			StringBuilder outBuffer = new StringBuilder((int)bufferLengthInChars);
			uint result = MsiNativeMethods.MsiFormatRecord(0, inContextMessageRecord, outBuffer, 
				ref bufferLengthInChars);
			// The second call runs only when the first one reported that the buffer was too small.
			if (result == MsiNativeMethods.ERROR_MORE_DATA)
			{
				bufferLengthInChars++; //need an extra spot for the null terminator
				outBuffer.EnsureCapacity((int)bufferLengthInChars);
				result = MsiNativeMethods.MsiFormatRecord(0, inContextMessageRecord, outBuffer, 
					ref bufferLengthInChars);
			}

			// On any failure InContextErrorMessage stays null, so Message falls back to
			// StandardErrorMessage.
			if (result == MsiNativeMethods.ERROR_SUCCESS)
			{
				InContextErrorMessage = outBuffer.ToString();
			}
			else
			{
				//Hmm... the error message record could not be extracted -> log it
				mLog.Error(new Win32Exception((int)result));
			}
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets the message describing the current exception and any inner exception.
		/// </summary>
		public override string Message
		{
			get
			{
				// The following will produce an exception message like the following:
				// File install failed: C:\Download\A459107BF7CE423DBCC8B5A8D94ADB66\Product2009-PS15.msp (error 5). Install package failed: Error 1310. Error writing to file: [ProductFilesFolder]Product.dll. Verify that you have access to that directory.
				// 
				// Which is much more informative than the message alone:
				// File install failed: C:\Download\A459107BF7CE423DBCC8B5A8D94ADB66\Product2009-PS15.msp (error 5)
				
				string message = "";
				
				// Put the message override, if present, before the installer error as it is more meaningful:
				if ( ! String.IsNullOrEmpty(base.Message) )
				{
					message = base.Message;
				}
				
				// Then include the Install Error Details, which is free form -- typically only included in exception reports:
				message += " Microsoft Installer error: " + ErrorCode + ", ";
				
				// Only one source is appended. The in-context text takes precedence over the
				// standard text.
				if (!String.IsNullOrEmpty(InContextErrorMessage))
				{
					string partialInstallerError = "";
					if (mErrorCode.HasValue)
					{
						// Example: a stored "Error 1310.Error writing..." reads back as "Error
						// 1310. Error writing...". Removing "Error 1310." and trimming leaves
						// "Error writing...".
						partialInstallerError = RemoveRedundantErrorCodeText(mErrorCode.Value, InContextErrorMessage);
					}
			        partialInstallerError = RemoveUserDirectives(partialInstallerError);
					message += partialInstallerError;
				}
				else if (!String.IsNullOrEmpty(StandardErrorMessage))
				{
					// System message text ends in a line break, which the CRLF replacement below
					// turns into a space.
					message += RemoveUserDirectives(StandardErrorMessage);
				}

				// The message is not logged verbatim so the multi-line message is more readable in the client logs
				message = message.Replace("\r\n", " "); 
				
				// Trim drops the leading space that remains when base.Message was empty.
				return message.Trim();
			}
		}

		/// <summary>
		/// The error message associated with the Windows Installer error code.
		/// </summary>
		public string StandardErrorMessage { get; set; }

		/// <summary>
		/// A clarifying error message for this particular error ocurrence.
		/// </summary>
		/// <remarks>
		/// Setting this property will overwrite the StandardErrorMessage property and 
		/// vice-versa. 
		/// </remarks>
		public string InContextErrorMessage
		{
			get 
			{ 
				if (mInContextErrorMessage == null)
				{
					return null;
				}
				// Example: "Error 1310.Error writing" reads as "Error 1310. Error writing".
				// Replace affects every occurrence, and text that already had a space gains a
				// second one.
				if (mErrorCode != null)
				{
					// If the in-context message used by Win32 starts with an error like 
					// "Error 123." insert a space between the "." and the rest of the 
					// message.
					string messageStartsWith = "Error " + mErrorCode.Value + ".";
					if (mInContextErrorMessage.StartsWith(messageStartsWith))
					{
						return mInContextErrorMessage.Replace(
							messageStartsWith, messageStartsWith + " ");
					}
				}
				return mInContextErrorMessage;
			}
			// The raw text is stored unchanged; the spacing fix is applied on each read.
			set { mInContextErrorMessage = value; }
		}

		/// <summary>
		/// Bool flag for including error message.
		/// </summary>
		public bool Handled
		{
			set { mHandled = value; }
			get { return mHandled; }
		}

		/// <summary>
		/// The product name for client log messages.
		/// </summary>
		public string ProductName { get; set; }

		/// <summary>
		/// Release string for client log messages.
		/// </summary>
		public string Release { get; set; }

		/// <summary>
		/// The sub product name for client log messages.
		/// </summary>
		public string SubProductName { get; set; }

		/// <summary>
		/// The product version for client log messages.
		/// </summary>
		public string Version { get; set; }

		/// <summary>
		/// The Windows Installer error code associated with this error.
		/// </summary>
		[CLSCompliant(false)]
		public uint ErrorCode 
		{
			set 
			{
				// Every assignment replaces StandardErrorMessage with a fresh lookup, including
				// any value set earlier by a caller.
				mErrorCode = value;

				// Set the standard error message
				if (mErrorCode.HasValue)
				{
					this.StandardErrorMessage = 
						ExtractStandardErrorMessage(mErrorCode.Value);
				}
			}
			get
			{
				if (mErrorCode.HasValue)
				{
					return (uint)mErrorCode.Value;
				}
				else
				{
					// An unset code and an explicit code of 0 both read as 0.
					return 0;
				}
			}
		}

		/// <summary>
		/// The Windows Installer error code associated with this error.
		/// </summary>
		int IReportErrorOverride.ErrorCode 
		{
			// These are unchecked casts: -1 set here becomes 4294967295. On the way back, codes
			// above int.MaxValue read as negative numbers.
			set { ErrorCode = (uint)value; }
			get { return (int)ErrorCode; }
		}
		
		#endregion

		#region methods

		/// <summary>
		/// Extracts the Windows Installer error message for a given error 
		/// code.
		/// </summary>
		/// <param name="errorCode">
		/// The error code to extract the error message from.
		/// </param>
		/// <returns>
		/// For example, error 5 returns "Access is denied".
		/// </returns>
		/// <exception cref="Win32Exception">
		/// if could not FormatMessage 
		/// </exception>
		[CLSCompliant(false)]
		public static string ExtractStandardErrorMessage(uint errorCode)
		{
			string message = "";
			try
			{
				const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
				const uint FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
				const uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
				// ALLOCATE_BUFFER makes the system allocate the buffer returned in messageBuffer.
				// IGNORE_INSERTS leaves %1-style placeholders as they are, since no arguments are
				// passed.
				uint formatMessageFlags = FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS | FORMAT_MESSAGE_ALLOCATE_BUFFER;
				IntPtr messageBuffer;
				uint numCharsWritten = 
					Kernel32NativeMethods.FormatMessage(
						formatMessageFlags,
						IntPtr.Zero, 
						errorCode, 
						0, 
						out messageBuffer, 
						0, 
						null);

				// A zero character count means the lookup failed.
				if (numCharsWritten == 0)
				{
					// The last error must be read before any further call can overwrite it.
					int errorNum = Marshal.GetLastWin32Error();

					// Errors not found in WinErr.h (HLM\Microsoft\CurrentVersion\ErrorMessages)
					// need to be handled separately. They are all errors related to MSI.
					message = GetMissingStandardErrorMessage(errorCode);

					// Only codes 1645 to 1651 have fallback text. The throw is caught below, so
					// the caller still gets a message rather than an exception.
					if (string.IsNullOrEmpty(message))
					{
						// If the function failed, then throw exception
						// with the last Win32 error.
						throw new Win32Exception(errorNum);
					}
				}
				else
				{
					// Get the message from the local stack but DO NOT deallocate it.
					message = Marshal.PtrToStringAuto(messageBuffer);

					//
					// Must call LocalFree() to (deallocate) the memory referenced 
					// by the buffer pointer. See the description of the FormatMessage API.
					//
					Marshal.FreeHGlobal(messageBuffer);
				}
			}
			catch (Exception ex)
			{
				// Handle missing standard error messages in the client side logs rather than
				// a report error exception -- to avoid this unhandled error exception on the map
				// report error server.
				mLog.Error(ex);
				// The method never throws to its caller; any failure yields this placeholder text.
				message = "Could not find error message for Microsoft Installer error: '" +
					errorCode + "'.";
			}
			return message;
		}

		/// <summary>
		/// Gets error messages in case the errors are not found in WinErr.h 
		/// (HLM\Microsoft\CurrentVersion\ErrorMessages).
		/// </summary>
		/// <param name="errorCode">
		/// The unique error code being searched.
		/// </param>
		/// <returns>
		/// The installer error messages for the missing error codes.
		/// </returns>
		private static string GetMissingStandardErrorMessage(uint errorCode)
		{
			// An empty string for any other code tells the caller that no text was found.
			switch (errorCode)
			{
				case 1645: 
					return "Windows Installer does not permit installation from a Remote Desktop Connection.";
				case 1646: 
					return "The patch package is not a removable patch package.";
				case 1647: 
					return "The patch is not applied to this product.";
				case 1648: 
					return "No valid sequence could be found for the set of patches.";
				case 1649: 
					return "Patch removal was disallowed by policy.";
				case 1650: 
					return "The XML patch data is invalid.";
				case 1651: 
					return "Administrative user failed to apply patch for a per-user managed or a per-machine application that is in advertise state.";
				default: 
					return "";
			}
		}

		/// <summary>
		/// Windows Installer often includes instructions
		/// that are directed at humans.  This method removes this
		/// bracelet.
		/// </summary>
		/// <param name="message">
		/// The original message.
		/// </param>
		/// <returns>
		/// The message without the instructions.
		/// </returns>
		private static string RemoveUserDirectives(string message)
		{
			// replaces occurance of phrase with empty string.
			message = message.Replace("For more information contact your patch vendor.", "");
			// Matching is exact and case-sensitive. The lowercase "contact your support
			// personnel." in a longer phrase below is therefore not consumed by the shorter
			// phrase.
			message = message.Replace("Contact your support personnel or package vendor.", "");
			message = message.Replace("Contact your support personnel.", "");
			message = message.Replace("Contact your support personnel for assistance.", "");
			message = message.Replace("Contact your system administrator.", "");
			message = message.Replace("Verify that the source exists and that you can access it.", "");
			message = message.Replace("Free some disk space and click Retry, or click Cancel to exit.", "");
			message = message.Replace("Please shut down all other applications, then click Retry.", "");
			message = message.Replace("If you can, please close the application that is using the file, then click Retry.", "");
			message = message.Replace("Verify that you have access to that directory.", "");
			message = message.Replace("Verify that you have sufficient access to that key, or contact your support personnel.", "");
			message = message.Replace("Contact your support personnel to verify that it is properly registered and enabled.", "");

			// Only the outer whitespace is trimmed. Double spaces left where a phrase was removed
			// stay in the text.
			return message.Trim();
		}
		
		/// <summary>
		/// Windows Installer often includes an error code (which sometimes
		/// has a different value) that is redundant information
		/// against what we'll report in the error snapshot. This method removes this
		/// data while we don't currently send it to the server.
		/// </summary>
		/// <param name="errorCode">
		/// The errorCode to guard against.
		/// </param>
		/// <param name="message">
		/// The original message.
		/// </param>
		/// <returns>
		/// The message without the error code text.
		/// </returns>
		private static string RemoveRedundantErrorCodeText(uint errorCode, string message)
		{
			// replaces occurance of phrase with empty string.
			message = message.Replace("Error " + errorCode + ".", "");
			// Every occurrence is removed, not only a leading one.
			return message.Trim();
		}
		
		/// <summary>
		/// Because this exception can't be tied down to a single error code,
		/// the associated "core error code" will be from this class.
		/// </summary>
		protected override CoreErrorEnum CoreError
		{
			get { return CoreErrorEnum.MsiError; }
		}

		/// <summary>
		/// Return true if a Full MSI rather than an Update might fix this.
		/// </summary>
		public bool IsWholeFilePatchLikelyToFix
		{
			get 
			{
				// Without a code there is nothing to judge, so a full package is not suggested.
				if (mErrorCode == null)
				{
					return false;
				}

				// The patch does not apply to the destination image (wrong version)
				// 1612: The installation source for this product is not available. 
				// Verify that the source exists and that you can access it. 
				// 1328: Error applying patch to file. It has probably been updated by other means, 
				// and can no longer be modified by the patch.
				// 1311: Source file not found
				if (mErrorCode == 1311 ||
					mErrorCode == 1328 ||
					mErrorCode == 1612 ||
					mErrorCode == 1706)
				{
					// Only these four codes count; every other code returns false.
					return true;
				}

				return false;
			}
		}

		#endregion

		#region private members

		/// <summary>
		/// Logs the diagnostic information for this module to the event log.
		/// </summary>
		static DotNetLogger mLog = DotNetLogger.GetInstance(
			System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private string mInContextErrorMessage;
		private uint? mErrorCode;
		/// <summary>
		/// Handled starts out true for every new instance.
		/// </summary>
		private bool mHandled = true;
		#endregion

	}
}
