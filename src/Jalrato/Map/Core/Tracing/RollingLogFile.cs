using System;
using System.Text;
using System.IO;
using System.Globalization;

using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Core.Tracing
{
	/// <summary>
	/// This is a logFile that appends logEntries to a file, constrained to specified total size and total file count.
	/// File is formatted with tabs separating the fields for each log entry with each log entry on a separate line.
	/// </summary>
	/// <remarks>
	/// Whenever writing a log entry would make the current log file larger than the maximum file size, it is closed and rolled:
	/// the highest numbered file is deleted, each other numbered file gets the next higher number in its file name,
	/// and the current file becomes number 1. The log entry is then written to a new current file.
	/// </remarks>
	internal class RollingLogFile
	{
		#region Internal Source ///////////////////////////////////////////////////////////////////////////////
		#region Constants /////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Default total of 8 MiB is split evenly over the default 4 files, so each file rolls at 2
		/// MiB (2,097,152 bytes).
		/// </summary>
		internal const int constDefaultMaxTotalSizeInBytes = 8 * 1024 * 1024;
		internal const int constDefaultMaxFileCount = 4;
		/// <summary>
		/// Arguments are base path without extension, sequence number and extension with dot, so
		/// "C:\logs\app.txt" rolls to "C:\logs\app.1.txt".
		/// </summary>
		internal const string constDefaultRolledFileNameFormat = "{0}.{1}{2}";
		internal const bool constDefaultAutoFlushState = true;
		internal const string constDefaultElementDelimiter = "\t";
		internal const string constDefaultElementDelimiterReplacement = " ";

		/// <summary>
		/// Content is scrubbed of this exact two-character sequence; a lone "\n" or "\r" inside a
		/// message is not replaced and will still break the line.
		/// </summary>
		internal const string constLineDelimiter = "\r\n";
		internal const string constDefaultLineDelimiterReplacement = " ";
		#endregion Constants //////////////////////////////////////////////////////////////////////////////////

		#region Constructors //////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// constructor
		/// </summary>
		public RollingLogFile(string fileName)
		{
			// No validation here, unlike the FilePath setter; an empty or invalid name fails
			// inside FileInfo.
			mFileInfo = new FileInfo(fileName);
		}
		#endregion Constructors //////////////////////////////////////////////////////////////////////////////////

		#region Public Properties ////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Whether this log file has been initialized
		/// </summary>
		public bool Initialized {get {return mInitialized;} set {mInitialized = value;}}
		
		/// <summary>
		/// Path to log file.
		/// </summary>
		public string FilePath
		{
			get	{return mFileInfo.FullName;}
			set
			{
				// Replacing FileInfo does not reopen the stream; an already open writer keeps
				// appending to the old path until Close and Open.
				ErrorUtilities.ValidateArgumentsNotEmptyOrNull("FilePath", value);
				mFileInfo = new FileInfo(value);
			}
		}

		/// <summary>
		/// Max total bytes in all the log files. Older log entries are aged by deleting the highest suffixed log file 
		/// and then incrementing the suffix on each other log file.
		/// </summary>
		/// <remarks>Minimum value is max file count.</remarks>
		public int MaxTotalSizeInBytes
		{
			get {return mMaxTotalSizeInBytes;}
			set 
			{
				// Compared against the current MaxFileCount, so setting MaxFileCount first can
				// reject a total that would be valid afterwards, and the reverse.
				if (value < mMaxFileCount)
				{
					throw new ArgumentOutOfRangeException("value", "MaxTotalSizeInBytes must be >= MaxFileCount. Value is " + value);
				}
				mMaxTotalSizeInBytes = value;
				// Integer division truncates: a total of 10 bytes over 4 files gives 2 bytes per
				// file, 8 bytes in all.
				mMaxFileSizeInBytes = mMaxTotalSizeInBytes / mMaxFileCount;
			}
		}

		/// <summary>
		/// Max number of log files to maintain. Older log entries are aged by deleting the highest suffixed log file
		/// when the files are rolled.
		/// </summary>
		/// <remarks>Valid values are between 1 and 100.</remarks>
		public int MaxFileCount
		{
			get {return mMaxFileCount;}
			set 
			{
				// The upper bound keeps the rename loop in RollLogFileIfNecessary short, since it
				// walks every suffix from MaxFileCount - 1 down to 0.
				if (value < 1 || value > 100)
				{
					throw new ArgumentOutOfRangeException("value", "MaxFileCount must be between 1 and 100. Value is " + value);
				}
				// Lowering the count later leaves any existing files numbered above the new count
				// untouched; rolling only deletes the file numbered MaxFileCount - 1.
				mMaxFileCount = value;
				mMaxFileSizeInBytes = mMaxTotalSizeInBytes / mMaxFileCount;
			}
		}

		/// <summary>
		/// SimpleFormat to use for the rolled log file names. E.G. "{0}.{1}{2}"
		/// </summary>
		/// <remarks>
		/// The format is required to have 3 arguments:
		/// 1. directory + name without extension of the log file
		/// 2. The sequence number, up to MaxFileCount.
		/// 3. The extension of the original log file name, including the dot, e.g. ".txt"
		/// </remarks>
		public string RolledFileNameFormat
		{
			get {return mRolledFileNameFormat;}
			set 
			{
				ErrorUtilities.ValidateArgumentsNotEmptyOrNull("RolledFileNameFormat", value);
				mRolledFileNameFormat = value;
			}
		}

		/// <summary>
		/// Whether to automatically flush the stream buffer after every write. Default is true.
		/// </summary>
		public bool AutoFlush {get {return mAutoFlush;} set {mAutoFlush = value;}}

		/// <summary>
		/// Elements of the LogEntry that should be written to our log file, in the sequence specified
		/// </summary>
		/// <remarks>Defaults to: DateTime, ProcessId, ThreadId, TraceSourceName, EventType, ClassName, MethodName, Message.</remarks>
		public TraceElement[] EntryContents {get {return mEntryContents;} set 
          {
				if (value == null)
				{
					throw new ArgumentNullException("EntryContents");
				}
				if (value.Length == 0)
				{
					throw new ArgumentOutOfRangeException("value", "EntryContents must not be empty");
				}
				mEntryContents = value;
			}
		}

		/// <summary>
		/// String which when found in log entry content causes it to be split into multiple columns.
		/// Defaults to tab ("\t") because tabs are a popular file delimiter and Map will pass multi-line messages in the Message field.
		/// One issue with tab is that it tends to make a log line very long since it has to pad to the tab stop
		/// after its added to the prior text.
		/// Another option would be to use vertical bar.
		/// </summary>
		public string ElementDelimiter 
        {
			get {return mElementDelimiter;} 
			set 
			{
				ErrorUtilities.ValidateArgumentsNotEmptyOrNull("ElementDelimiter", value);
				// A delimiter containing "\r\n" would survive MakeParseable's second replace and
				// split entries across lines.
				if (value.Contains(constLineDelimiter))
				{
					throw new ArgumentException("ElementDelimiter cannot contain a line delimiter");
				}
				mElementDelimiter = value;
			}
		}
		
		/// <summary>
		/// String to replace the elements delimiter in log entry content with when its written to the log file.
		/// </summary>
		public string ElementDelimiterReplacement 
        {
			get {return mElementDelimiterReplacement;} 
			set 
			{
				ErrorUtilities.ValidateArgumentsNotNull("ElementDelimiterReplacement", value);
				if (value.Contains(constLineDelimiter))
				{
					throw new ArgumentException("ElementDelimiterReplacement cannot contain a line delimiter");
				}
				// Checked against the current ElementDelimiter only; changing ElementDelimiter
				// afterwards does not recheck the replacements.
				if (value.Contains(ElementDelimiter))
				{
					throw new ArgumentException("ElementDelimiterReplacement cannot contain the ElementDelimiter");
				}
				mElementDelimiterReplacement = value;
			}
		}

		/// <summary>
		/// String to replace the line delimiter in log entry content with when its written to the log file.
		/// </summary>
		public string LineDelimiterReplacement 
        {
			get {return mLineDelimiterReplacement;} 
			set 
			{
				ErrorUtilities.ValidateArgumentsNotNull("LineDelimiterReplacement", value);
				if (value.Contains(constLineDelimiter))
				{
					throw new ArgumentException("LineDelimiterReplacement cannot contain a line delimiter");
				}
				if (value.Contains(ElementDelimiter))
				{
					throw new ArgumentException("LineDelimiterReplacement cannot contain the ElementDelimiter");
				}
				mLineDelimiterReplacement = value;
			}
		}
		#endregion Public Properties /////////////////////////////////////////////////////////////////////////////

		#region Public Methods ///////////////////////////////////////////////////////////////////////////////////
		
		/// <summary>
		/// Open stream to our file for appending to it.
		/// </summary>
		public void Open()
		{
			try
			{
				// FileShare.Read lets other processes read the log while it is written, but a
				// second writer on the same path fails to open.
				mFileStream = new FileStream (mFileInfo.FullName, FileMode.Append, FileAccess.Write, FileShare.Read);
				mStreamWriter = new StreamWriter(mFileStream);
				mStreamWriter.AutoFlush = mAutoFlush;
			}
			catch
			{
				// Releases whichever of the stream and writer did get created; the original open
				// failure is rethrown, not any error from Close.
				try
				{
					Close();
				}
				catch
				{}
				throw;
			}


		}

		/// <summary>
		/// Clean up our stream resources
		/// </summary>
		public void Close()
		{
			try
			{
				if (mStreamWriter != null)
				{
					// Closing the writer also closes the FileStream beneath it, so the second
					// block normally only clears the reference.
					mStreamWriter.Close();
					mStreamWriter = null;
				}
			}
			catch (Exception ex)
			{
				// Writes to the console rather than through tracing, since tracing a failure of
				// the trace file would re-enter this writer.
				Console.WriteLine("Error closing stream writer: " + ex.ToString()); // otherwise we will get stuck in trace filter recursion
				throw;
			}

			try
			{
				if (mFileStream != null)
				{
					mFileStream.Close();
					mFileStream = null;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error closing file stream: " + ex.ToString()); // otherwise we will get stuck in trace filter recursion
				throw;
			}
		}

		/// <summary>
		/// Write a line to our log file
		/// </summary>
		/// <param name="logEntry"></param>
		public void WriteLine(LogEntry logEntry)
		{			
			try
			{
				string logLine = Format(logEntry);
				// Passes a character count, which equals the byte count only for single-byte text;
				// the writer's default UTF-8 encoding makes multibyte characters exceed it, and
				// the trailing line delimiter is not counted.
				RollLogFileIfNecessary(logLine.Length);
				// Requires Open to have been called; mStreamWriter is null before it and after a
				// failed roll.
				mStreamWriter.WriteLine(logLine);
			}
			catch (Exception ex)
			{
				string entryDescription = null;
				try				
				{
					// Guarded separately so that a failing ToString cannot hide the original write
					// exception.
					entryDescription = logEntry.ToString();
				}
				catch
				{}

				Console.Error.WriteLine("Error writing logEntry=" + entryDescription + " to log file: " + ex.ToString()); // otherwise we will get stuck in trace filter recursion
				throw;
			}
		}
		#endregion Public Methods ////////////////////////////////////////////////////////////////////////////////

		#region Internal Methods /////////////////////////////////////////////////////////////////////////////////
		
		/// <summary>
		/// Roll the log file if its current length plus the length of the text to write to it
		/// exceeds our maximum file size.
		/// </summary>
		/// <param name="lengthToWrite">Number of characters we are going to write to the log file</param>
		internal void RollLogFileIfNecessary(int lengthToWrite)
		{
			// Refresh is needed because FileInfo caches Exists and would otherwise report the
			// state from before the file was first written.
			mFileInfo.Refresh();
			// BaseStream.Length includes only flushed bytes; with AutoFlush off, buffered text is
			// not counted and a file can exceed the limit.
			if (mFileInfo.Exists && mStreamWriter.BaseStream.Length + lengthToWrite > mMaxFileSizeInBytes)
			{
				// The file must be closed before it is moved or renamed.
				Close();

				// Delete the oldest (highest numbered) file, roll each other numbered file to the next higher number,
				// and finally roll the current file to the first.
				string nameBase = Path.Combine(mFileInfo.DirectoryName, Path.GetFileNameWithoutExtension(mFileInfo.FullName));
				// Walking downward frees each target name before the file below moves into it;
				// with 4 files: delete 3, move 2 to 3, move 1 to 2, then current to 1.
				for (int fileSuffixValue = mMaxFileCount - 1; fileSuffixValue >= 0; fileSuffixValue-- )
				{
					string fromName = string.Format(mRolledFileNameFormat, nameBase, fileSuffixValue, mFileInfo.Extension);
					string toName = string.Format(mRolledFileNameFormat, nameBase, fileSuffixValue + 1, mFileInfo.Extension);
					if ( fileSuffixValue == 0 )
					{
						// The current file always exists at this point because the roll condition
						// checked it.
						if (mMaxFileCount == 1)
						{
							File.Delete(mFileInfo.FullName);
						}
						else
						{
							File.Move(mFileInfo.FullName, toName);
						}
					}
					else if (File.Exists(fromName))
					{
						// With MaxFileCount of 1 this branch is never reached; the current file is
						// then the oldest file and is deleted rather than moved.
						if (fileSuffixValue == mMaxFileCount - 1)
						{
							File.Delete(fromName);
						}
						else
						{
							File.Move(fromName, toName);
						}
					}

				}
				// Reopening in append mode creates an empty current file for the pending entry.
				Open();
			}
		}

		/// <summary>
		/// Create a line with our log entry as delimited text
		/// </summary>
		/// <param name="logEntry"></param>
		/// <returns>Content of logEntry as a text line, but without a linefeed char.</returns>
		internal string Format(LogEntry logEntry)
		{
			StringBuilder line = new StringBuilder();
			foreach (TraceElement traceElement in mEntryContents)
			{
				// Separators go between elements only, so a line never starts or ends with the
				// delimiter.
				if (line.Length > 0)
				{
					line.Append(mElementDelimiter);
				}

				switch (traceElement)
				{
					case TraceElement.AppDomainName : line.Append(MakeParseable(logEntry.AppDomainName)); break;
					case TraceElement.ClassName : line.Append(MakeParseable(logEntry.ClassName)); break;
					case TraceElement.DateTime :
						// Round-trip "o" format with invariant culture keeps timestamps sortable
						// and parseable regardless of the user's locale.
						line.Append( logEntry.DateTime.ToString("o", CultureInfo.InvariantCulture));
						break;
					case TraceElement.EventId : line.Append(logEntry.EventId); break;
					// Only the first letter of the event type name is written, e.g. "E" for Error.
					case TraceElement.EventType: line.Append(logEntry.EventType.ToString().Substring(0,1)); break;
					case TraceElement.Message:
						{
							// Message text takes precedence over Format and Data; Data is used
							// alone only when both are null.
							if ( logEntry.Message != null)
							{
								line.Append(MakeParseable(logEntry.Message));
							}
							else if ( logEntry.Format != null )
							{
								line.Append(MakeParseable(string.Format(CultureInfo.InvariantCulture, logEntry.Format, logEntry.Data)));
							}
							else
							{
								// compose as csv of the .ToString()s of the data items.
								if ( logEntry.Data != null)
								{
									StringBuilder dataText = new StringBuilder();
									foreach(object dataItem in logEntry.Data)
									{
										if (dataText.Length > 0)
										{
											dataText.Append(", ");
										}
										// A null data item adds nothing, leaving an empty item.
										dataText.Append(dataItem);
									}

									line.Append(MakeParseable(dataText.ToString()));
								}
							}
							break;
						}
					case TraceElement.MethodName : line.Append(MakeParseable(logEntry.MethodName)); break;
					case TraceElement.ProcessId : line.Append(logEntry.ProcessId); break;
					case TraceElement.ThreadId : line.Append(MakeParseable(logEntry.ThreadId)); break;
					case TraceElement.TraceSourceName : line.Append(MakeParseable(logEntry.TraceSourceName)); break;

					// Unknown elements produce visible text rather than an exception so that the
					// line is still written.
					default: line.Append("Unsupported trace element " + traceElement.ToString()); break;
				}
			}
			return line.ToString();
		}

		/// <summary>
		/// Adjust the message text to make it suitable for output to a parseable file
		/// E.G. a tab delimited text file.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		internal string MakeParseable(string message)
		{
			string parseable = null;
			if ( message != null)
			{
				// The element delimiter is replaced first; the setters forbid either replacement
				// from containing the delimiters, so neither replacement reintroduces one.
				parseable = message.Replace(mElementDelimiter, mElementDelimiterReplacement).Replace(constLineDelimiter, mLineDelimiterReplacement);
			}
			// Null input stays null, and StringBuilder.Append(null) adds nothing, leaving an empty
			// column.
			return parseable;
		}
		#endregion Internal Methods //////////////////////////////////////////////////////////////////////////////

		#region Private Source ///////////////////////////////////////////////////////////////////////////////////

		#region Private attributes ///////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Reference to the file we are writing to
		/// </summary>
		private FileInfo mFileInfo;

		/// <summary>
		/// Reference to the stream we are using to write the log file.
		/// </summary>
		private FileStream mFileStream;

		/// <summary>
		/// Reference to our stream writer
		/// </summary>
		private StreamWriter mStreamWriter;

		/// <summary>
		/// Whether we've initialized our state
		/// </summary>
		private bool mInitialized;

		/// <summary>
		/// Max total bytes in our log files
		/// </summary>
		private int mMaxTotalSizeInBytes = constDefaultMaxTotalSizeInBytes;
		
		/// <summary>
		/// Max number of log files to maintain.
		/// </summary>
		private int mMaxFileCount = constDefaultMaxFileCount;
		
		/// <summary>
		/// Max size of any one file in our log file set, computed when maxFileCount and maxTotalSizeInBytes are set
		/// </summary>
		private int mMaxFileSizeInBytes = constDefaultMaxTotalSizeInBytes / constDefaultMaxFileCount;

		/// <summary>
		/// SimpleFormat to use for the rolled log file names.
		/// </summary>
		private string mRolledFileNameFormat = constDefaultRolledFileNameFormat;

		/// <summary>
		/// Whether to automatically flush the stream buffer after every write
		/// </summary>
		private bool mAutoFlush = constDefaultAutoFlushState;

		/// <summary>
		/// Elements of the LogEntry that should be written to our log file, in the sequence specified
		/// </summary>
		private TraceElement[] mEntryContents = new TraceElement[]{TraceElement.DateTime, TraceElement.ProcessId, TraceElement.ThreadId, TraceElement.TraceSourceName, TraceElement.EventType, 
				TraceElement.ClassName, TraceElement.MethodName, TraceElement.Message};

		/// <summary>
		/// String which when found in log entry content causes it to be split into multiple columns.
		/// </summary>
		private string mElementDelimiter = constDefaultElementDelimiter;

		// String to replace the element delimiter in log entry content with when its written to the log file.
		private string mElementDelimiterReplacement = constDefaultElementDelimiterReplacement;

		// String to replace the line delimiter in log entry content with when its written to the log file.
		private string mLineDelimiterReplacement = constDefaultLineDelimiterReplacement;
		#endregion Private attributes ///////////////////////////////////////////////////////////////////////////////

		#endregion Private Source ////////////////////////////////////////////////////////////////////////////////
		#endregion Internal Source   ///////////////////////////////////////////////////////////////////////////////
	}
}
