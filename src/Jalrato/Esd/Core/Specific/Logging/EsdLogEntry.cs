/*
 * Represents one log record and renders it as a single tab-separated line. The constructor
 * captures the thread id and local time when the entry is created, so an entry that sits in a
 * queue keeps its original time. Process name, process id and assembly version are computed once
 * per process and cached in static fields. Write appends the fields, then a quoted description of
 * the exception and each inner exception, gathered partly by reflection over public properties.
 * Finally it strips line breaks so the record stays on one line.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using Intuit.Jalrato.Esd.Core.Portable.Logging;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
    class EsdLogEntry
    {
        /// <summary>
        /// Message and Source have defaults here, but callers may assign null. String concatenation
        /// in Write then prints nothing for them.
        /// </summary>
        private String mMessage = "";
        private String mSource = "Unknown";
        private string mTypeName;

        private static String mProcessName;
        private static String mProcessId;
        private static String mVersion;

        private String mThreadId;
        private String mNow;
        private Exception mException;


        private EsdLogEntryType mEntryType = EsdLogEntryType.Debug;

        public virtual String Message
        {
            get {return mMessage; }
            set {mMessage = value; }
        }

        public virtual String Source
        {
            get { return mSource; }
            set { mSource = value; }
        }

        public static EsdLogEntry CreateLogEntry(EsdLogEntryType entryType)
        {
            return new EsdLogEntry(entryType);
        }

        public EsdLogEntryType EntryType
        {
            get {return mEntryType; }
            set {mEntryType = value; }
        }

        public virtual Exception Exception
        {
            get { return mException; }
            set { mException = value; }
        }

        public EsdLogEntry(EsdLogEntryType entryType)
        {
            mEntryType = entryType;
            try
            {
                // Each lookup falls back to a placeholder, so building an entry never fails on it.
                mThreadId = "TID(" + Thread.CurrentThread.ManagedThreadId + ")";
            }
            catch
            {
                mThreadId = "TID(?)";
            }
            try
            {
              // Invariant 12-hour format with milliseconds after a colon and an AM/PM marker, so
              // the output does not vary with the machine's culture.
              mNow = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss:fff tt", DateTimeFormatInfo.InvariantInfo);
            }
            catch
            {
                mNow = "?";
            }
        }

        public String TypeName
        {
            get
            {
                if (mTypeName == null)
                {
                    // Cached upper-case enum name; for example, Warning becomes WARNING. An
                    // assigned value replaces it.
                    mTypeName = EntryType.ToString().ToUpper(CultureInfo.InvariantCulture);
                }
                return mTypeName;
            }
            set
            {
                mTypeName = value;
            }
        }

        private static String ProcessName
        {
            get
            {
                if (mProcessName == null)
                {

                    // File name taken from the first command-line argument, which is the program
                    // path; it is computed once and shared by all entries.
                    mProcessName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                }
                return mProcessName;
            }
        }

        private static String ProcessId
        {
            get
            {
                if (mProcessId == null)
                {
                    try
                    {
                        Process p = Process.GetCurrentProcess();
                        mProcessId = "PID(" + p.Id + ")";
                    }
                    catch
                    {
                        mProcessId = "PID(?)";
                    }
                }
                return mProcessId;
            }
        }

        private static String Version
        {
            get
            {
                if (mVersion == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // Version of the assembly containing this class, not of the host program.
                    mVersion = assembly.GetName().Version.ToString();
                }
                return mVersion;
            }
        }

        public void Write(TextWriter tw)
        {
            StringBuilder sb = new StringBuilder();
            // Field order is process, PID, TID, version, time, level, source, message. Each field
            // is followed by a tab, so an entry without an exception still ends in a tab.
            sb.Append(ProcessName + "\t");
            sb.Append(ProcessId + "\t");
            sb.Append(mThreadId + "\t");
            sb.Append(Version + "\t");
            sb.Append(mNow + "\t");
            sb.Append(TypeName + "\t");
            sb.Append(Source + "\t");
            sb.Append(Message + "\t");

            if (Exception != null)
            {
                sb.Append("\"");
                StringBuilder builder = new StringBuilder();
                StringBuilder tab = new StringBuilder("\t");
                FormatDescriptionWithException(Exception, builder, tab);
                // Double quotes inside the description become single quotes, so the surrounding
                // quotes delimit it unambiguously.
                sb.Append(builder.ToString().Replace("\"", "'"));
                sb.Append("\"");
            }

            // Carriage returns are removed and line feeds become spaces, so a multi-line stack
            // trace stays on one line; CRLF then ends the record.
            string result = sb.ToString().Replace("\r", "").Replace('\n', ' ');
            tw.Write(result + "\r\n");
        }

        /// <summary>
        /// Appends the main fields, any extra subclass properties and the stack, then recurses into
        /// InnerException. The tab builder is shared and grows by " Inner " per level. Property
        /// lines of the first inner exception therefore carry a tab followed by " Inner ", and the
        /// next level carries two such markers.
        /// </summary>
        private void FormatDescriptionWithException(Exception ex, StringBuilder builder, StringBuilder tab)
        {
            builder.Append("Exception Message: '" + ex.Message + "'");
            builder.Append(" Source: '" + ex.Source + "'");
            builder.Append(" Site: '" + ex.TargetSite + "' ");
            builder.Append(" Type: '" + ex.GetType().ToString() + "'");
            WriteProperties(ex, builder, tab);
            builder.Append(" Stack: '" + ex.StackTrace + "'");

            if (ex.InnerException != null)
            {
                tab.Append(" Inner ");
                FormatDescriptionWithException(ex.InnerException, builder, tab);
            }
        }

        private static void WriteProperties(Exception extra, StringBuilder builder, StringBuilder tab)
        {
            // Properties declared by System.Exception itself are skipped, leaving only those added
            // by derived exception types.
            Type t = typeof(Exception);
            PropertyInfo[] props = extra.GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                try
                {
                    if (prop.DeclaringType == t)
                    {
                        continue;
                    }
                    // Each property is prefixed with the current indent and its declaring type's
                    // name. A null value prints "null" without the property name.
                    builder.Append(tab.ToString() + ":" + prop.DeclaringType.Name + " ");
                    object val = prop.GetValue(extra, null);
                    if (val == null)
                    {
                        builder.Append("null ");
                        continue;
                    }
                    builder.Append(prop.Name + ": ");
                    ICollection collection = val as ICollection;
                    // Collection values are expanded element by element, one tab deeper, instead
                    // of being printed through ToString.
                    if (collection != null)
                    {
                        StringBuilder bld = new StringBuilder(tab.ToString());
                        bld.Append("\t");
                        WriteProperties(collection, builder, bld);
                    }
                    else
                    {
                        builder.Append(val.ToString());
                    }
                    builder.Append(" ");
                }
                catch
                {
                    // A throwing getter is noted and the loop moves on, so one bad property does
                    // not lose the rest.
                    builder.Append(" :" + prop.DeclaringType.Name + " error getting value ");
                }
            }
        }

        /// <summary>
        /// Writes every public property of each element. It applies no filter on Exception-declared
        /// properties and does not expand nested collections further.
        /// </summary>
        private static void WriteProperties(ICollection collection, StringBuilder builder, StringBuilder tab)
        {
            foreach (object o in collection)
            {
                PropertyInfo[] props = o.GetType().GetProperties();
                foreach (PropertyInfo prop in props)
                {
                    try
                    {
                        builder.Append(tab.ToString() + ":" + prop.DeclaringType.Name + " ");
                        object val = prop.GetValue(o, null);
                        if (val != null)
                        {
                            builder.Append(prop.Name + "- " + val.ToString());
                        }
                        else
                        {
                            builder.Append("null");
                        }
                        builder.Append(" ");
                    }
                    catch
                    {
                        // Unlike the other overload, this error note repeats the indent.
                        builder.Append(tab.ToString() + ":" + prop.DeclaringType.Name + " error getting value ");
                    }
                }
            }
        }
    }
}
