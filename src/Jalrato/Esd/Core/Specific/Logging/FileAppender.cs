/*
 * Writes log entries to one file and rotates it to numbered backups when it grows past a size
 * limit. Settings come from a FileLog XML element or from the property setters. Open must precede
 * Write, and Close releases the file afterwards, as FlushFileQueueToLog does once per flush.
 */
using System;
using System.Xml;
using System.IO;
using System.Globalization;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
    class FileAppender
    {
        /// <summary>
        /// 2097152 bytes is 2 × 1024 × 1024, used unless maxFileSizeInMb says otherwise.
        /// </summary>
        private int mMaxFileSizeInBytes = 2097152;
        /// <summary>
        /// Off until Initialize or the Enabled setter turns it on.
        /// </summary>
        protected bool mEnabled = false;

        
        private string mLogFileName;

        private FileInfo mLogFileInfo;

        private FileStream mFileStream;

        private StreamWriter mStreamWriter;

        public void Initialize(XmlNode node, string logDirectory)
        {
            // The enabled and fileName attributes are read without a null check. Only the
            // case-insensitive text true enables the appender.
            string enabled = node.Attributes["enabled"].InnerText;
            this.Enabled = enabled.ToLower(CultureInfo.InvariantCulture).Equals("true");
            string domainName = node.Attributes["fileName"].InnerText;
            // fileName is taken relative to the log directory; Path.Combine returns it unchanged
            // if it is already rooted.
            this.mLogFileInfo = new FileInfo(Path.Combine(logDirectory, domainName));
            this.mLogFileName = this.mLogFileInfo.FullName;

            XmlAttribute amfsn = node.Attributes["maxFileSizeInMb"];
            if ( amfsn != null && amfsn.InnerText.Length > 0 )
            {
                // Fractional values are accepted: 1.5 gives 1.5 × 1024 × 1024 = 1572864 bytes.
                mMaxFileSizeInBytes = (int) (float.Parse(amfsn.InnerText) * 1024 * 1024);
            }
        }

        public FileAppender()
        {
        }

        public int MaxFileSizeInBytes
        {
            get
            {
                return mMaxFileSizeInBytes;
            }
            set
            {
                mMaxFileSizeInBytes = value;
            }
        }

        public bool Enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; } 
        }

        public string LogFileName
        {
            get { return mLogFileName; }
        }

        public FileInfo LogFileInfo
        {
            set { 
                // Keeps the path string used by Open and rotation in step with the FileInfo used
                // for the size check.
                mLogFileName = value.FullName; 
                mLogFileInfo = value;
            }
            get { return mLogFileInfo; }
        }

        public void Write(EsdLogEntry toLog)
        {
            try
            {
                // Errors from rotation or writing are reported on standard error and that entry is
                // lost, but the caller's loop continues with the next entry.
                RollLogFileIfNecessary();
                toLog.Write(mStreamWriter);
            }
            catch (Exception ex)
            {
                string msg = string.Format(CultureInfo.CurrentUICulture, 
                    "Exception: {0} {1}. {2}", 
                    ex.Message, ex.Source, toLog);
                Console.Error.WriteLine(msg);
            }
        }

        private void RollLogFileIfNecessary()
        {
            // Refresh is needed because FileInfo caches Exists and Length from an earlier read.
            mLogFileInfo.Refresh();
            
            if (mLogFileInfo.Exists && mLogFileInfo.Length > MaxFileSizeInBytes)
            {
                // The file must be closed before it can be renamed. After the shifts, .1 holds the
                // previous active file and .2 and .3 hold older ones, while the former .3 is
                // deleted, so at most three backups exist.
                Close();
                // keep a few old ones around
                // .2 => .3
                // .1 => .2 
                // active => .1
                string outFileName = mLogFileName + ".3";
                string inFileName = mLogFileName + ".2";
                string inFileName2 = mLogFileName + ".1";

                if (File.Exists(outFileName))
                {
                    File.Delete(outFileName);
                }

                if (File.Exists(inFileName))
                {
                    File.Move(inFileName, outFileName);
                }

                if (File.Exists(inFileName2))
                {
                    File.Move(inFileName2, inFileName);
                }
                File.Move(mLogFileName, inFileName2);
                // Reopening creates a fresh, empty active file at the original path.
                Open();
            }
        }

        public void Open()
        {
            // Append mode creates the file if it is missing. FileShare.Read lets others read the
            // log while it is open but not write to it.
            mFileStream = new FileStream(mLogFileName, FileMode.Append, FileAccess.Write, FileShare.Read);
            try
            {
                mStreamWriter = new StreamWriter(mFileStream);
            }
            catch (Exception)
            {
                // If the writer cannot be created, the stream is closed and the exception goes on
                // to the caller.
                mFileStream.Close();
                mFileStream = null;
                throw;
            }
        }

        /// <summary>
        /// Each close sits in its own try, so a failure on the writer still lets the stream close.
        /// Nulling the fields makes repeated Close calls, or a Close before any Open, do nothing.
        /// </summary>
        public void Close()
        {
            try
            {
                if (mStreamWriter != null)
                {
                    mStreamWriter.Close(); 
                    mStreamWriter = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error closing stream writer: " + ex.Message);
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
                Console.WriteLine("Error closing file stream:" + ex.Message);
            }
        }
    }
}
