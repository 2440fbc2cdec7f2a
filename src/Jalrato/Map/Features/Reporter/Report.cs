namespace Intuit.Jalrato.Map.Features.Reporter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security.Cryptography;
    using Intuit.Jalrato.Map.Core.ExceptionHandling;
    using Intuit.Jalrato.Map.Features.Reporter.Tracing;

    /// <summary>
    /// Report is a composite class, it stores the complete information about the error occured in the JALRATO 
    /// application along with the attachments, which are suspected cause of the failure.
    /// </summary>
    [Serializable] //***** NOTE: Do not change the access modifier
    public class Report : IDisposable, ICloneable
    {
        /// <summary>
        /// Cached value of the report source
        /// </summary>
        private static string sReportSource;

        /// <summary>
        /// Object for locking so that thread safety should be there.
        /// </summary>
        private object lockobj = new object();

        /// <summary>
        /// Name of the report object
        /// </summary>
        private string mName = "Report";

        /// <summary>
        /// List of collection of report information
        /// </summary>
        private List<ReportInfo> mReportInfos = new List<ReportInfo>();

        /// <summary>
        /// List of collection of attachment information
        /// </summary>
        private List<Attachment> mAttachments = new List<Attachment>();
        

        /// <summary>
        /// Initializes a new instance of the <see cref="Report"/> class.
        /// </summary>
        /// <param name="name">The name of the failed operation or the process that fails.</param>
        public Report(string name)
        {
            ReporterTraceSource.Instance.Enter(name);
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("name", name);

            this.mName = name;
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Gets the source of the report, i.e. the guid stored in the
        /// report source file.
        /// </summary>
        /// <value>The report source.</value>
        public string ReportSource
        {
            get
            {
                lock (this.lockobj)
                {
                    try
                    {
                        // The identifier is held in a static field, so after the first successful
                        // read or creation every Report instance returns it without touching the
                        // disk.
                        if (sReportSource != null)
                        {
                            return sReportSource;
                        }

                        // The identifier is kept per user account under LocalApplicationData, so
                        // every report from that account on this machine carries the same value.
                        // The file text is returned exactly as read, with no trimming or format
                        // check.
                        string repFl = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Intuit\Common\Reporter\ReportSource.txt");
                        if (File.Exists(repFl))
                        {
                            sReportSource = File.ReadAllText(repFl);
                            return sReportSource;
                        }

                        Guid repsrc = Guid.NewGuid();
                        string repstr = repsrc.ToString();


                        // WriteAllText fails when the folder is missing. CreateDirectory does
                        // nothing if the folder already exists.
                        Directory.CreateDirectory(Path.GetDirectoryName(repFl));
                        File.WriteAllText(repFl, repstr);
                        // The identifier is cached only after the write succeeds. If writing
                        // throws, this call returns "Unknown" and the next call tries again with a
                        // fresh Guid.
                        sReportSource = repstr;

                        return sReportSource;
                    }
                    catch (Exception exp)
                    {
                        /// Ignore all exception
                        ReporterTraceSource.Instance.Error(exp);
                        // "Unknown" is never cached, so a later call can still read or create the
                        // file.
                        return "Unknown";
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the report
        /// </summary>
        /// <value><see cref="Name"/></value>
        public string Name
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(this.mName);
                return this.mName;
            }
        }

        /// <summary>
        /// Gets  the attachments collection
        /// </summary>
        public AttachmentEnumerator Attachments
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.Exit();
                // The enumerator reads the live list. Adding an attachment while it is in use
                // makes its next MoveNext throw InvalidOperationException.
                IEnumerator enmumerator = this.mAttachments.GetEnumerator();
                return new AttachmentEnumerator(enmumerator);
            }
        }

        /// <summary>
        /// Gets the information collection
        /// </summary>
        public ReportInfoEnumerator ReportInfos
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.Exit();
                return new ReportInfoEnumerator(this.mReportInfos.GetEnumerator());
            }
        }

        /// <summary>
        /// Adds additional information in the report
        /// </summary>
        /// <param name="info">additional information</param>
        public void AddInfo(ReportInfo info)
        {
            ErrorUtilities.ValidateArgumentsNotNull("ReportInfo", info);

            ReporterTraceSource.Instance.Enter(info);
            this.mReportInfos.Add(info);
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Adds attachment in the report
        /// </summary>
        /// <param name="attachment">Attachment that user dessists to add in the report</param>
        public void AddAttachment(Attachment attachment)
        {
            ErrorUtilities.ValidateArgumentsNotNull("attachment", attachment);

            ReporterTraceSource.Instance.Enter(attachment);

            // The attachment is added before its file details are built. If building them throws,
            // the attachment stays in the list without a matching entry.
            this.mAttachments.Add(attachment);
            // Adding File detail information, users file path, chekcsun size of the attachment's file.
            FileDetailInfo fileInfo = new FileDetailInfo(attachment.FullName);
            // Each attachment also gets a FileDetailInfo entry, so ReportInfos and
            // GetReportInfosCollection include these along with the entries passed to AddInfo.
            this.mReportInfos.Add(fileInfo);

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Adds specified attachment in the report
        /// </summary>
        /// <param name="fullName">Full name of the file with complete file path</param>
        public void AddAttachment(string fullName)
        {
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("fullName", fullName);
            ReporterTraceSource.Instance.Enter(fullName);

            Attachment attachment = new Attachment(fullName);
            this.AddAttachment(attachment);

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Adds all files from the specified directory as attachments in the report
        /// </summary>
        /// <param name="directoryPathName">Complete directory path</param>
        /// <param name="bAddFromSubdirectories">if set to <c>true</c> [b add from subdirectories].</param>
        public void AddAttachments(string directoryPathName, bool bAddFromSubdirectories)
        {
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("directoryPathName", directoryPathName);
            // Trimming rejects a path made only of whitespace. The trimmed path is also the one
            // opened below.
            ErrorUtilities.ValidateArgumentsNotEmpty("directoryPathName", directoryPathName.Trim());

            ReporterTraceSource.Instance.Enter(directoryPathName, bAddFromSubdirectories);

            DirectoryInfo directoryInfo = new DirectoryInfo(directoryPathName.Trim());
            // A folder that does not exist adds nothing and raises no error.
            if (directoryInfo.Exists)
            {
                foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    this.AddAttachment(fileInfo.FullName);
                }

                // Subfolders are walked depth first, and the flag is passed on so the whole tree
                // is included.
                if (bAddFromSubdirectories)
                {
                    foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
                    {
                        // Adding subdirectories' files
                        this.AddAttachments(subDirectoryInfo.FullName, bAddFromSubdirectories);
                    }
                }
            }

            ReporterTraceSource.Instance.Exit();
        }


        /// <summary>
        /// Gets the report infos collection.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        internal Collection<T> GetReportInfosCollection<T>() where T : ReportInfo
        {
            ReporterTraceSource.Instance.Enter();
            Collection<T> list = new Collection<T>();
            T asType = null;

            /// Iterating throuh all of the report infos
            foreach (ReportInfo info in this.mReportInfos)
            {
                /// Trying to cast into the required one
                asType = info as T;
                // The "as" test also matches types derived from T. A new collection is built on
                // each call and is empty when nothing matches.
                if (null != asType)
                {
                    /// Adding to the list
                    list.Add(asType);
                }
            }

            ReporterTraceSource.Instance.Exit();
            return list;
        }

        /// <summary>
        /// Disposes the report object
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Diposes the object in the controlled manner
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #region ICloneable Members

        /// <summary>
        /// Clones the current report instance as a deep copy.
        /// </summary>
        /// <returns>Copy of current Report object</returns>
        public object Clone()
        {
            lock (this.lockobj)
            {
                // 1000 is only the starting capacity, and the stream grows as needed.
                MemoryStream memoryStream = new MemoryStream(1000);
                BinaryFormatter formatter = new BinaryFormatter();
                // Every field is serialized, including each ReportInfo and Attachment, so their
                // types must be serializable or this throws. The static identifier is not copied,
                // and the clone gets its own lock object.
                formatter.Serialize(memoryStream, this);
                // Serialize leaves the stream position at the end, so it must be rewound before
                // Deserialize.
                memoryStream.Seek(0, SeekOrigin.Begin);
                Report window = (Report)formatter.Deserialize(memoryStream);

                memoryStream.Close();
                return window;
            }
        }
        #endregion
    }
}
