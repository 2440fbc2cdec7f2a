using System.IO;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
    /// <summary>
    /// The kind of log the Logger sets up.
    /// </summary>
    public enum LogType
    {
        Esd
    }

    /// <summary>
    /// The process-wide log settings. Once the file name and folder are given, the next
    /// DotNetLogger created configures log4net once with the default Esd configuration
    /// (a buffered rolling log file DefaultLogFileName in DefaultLogDirectoryPath).
    /// </summary>
    public static class Logger
    {
        private static readonly object sSyncRoot = new object();

        public static bool Initialized { get; private set; }

        public static LogType LogType { get; set; }

        public static string DefaultLogFileName { get; set; }

        public static string DefaultLogDirectoryPath { get; set; }

        public static bool AddEveryoneAllAccessDirectoryPermissions { get; set; }

        internal static void EnsureInitialized()
        {
            lock (sSyncRoot)
            {
                if (Initialized || DefaultLogFileName == null || DefaultLogDirectoryPath == null)
                {
                    return;
                }
                DirectoryUtilities.CreateDirectoryIfMissing(DefaultLogDirectoryPath, AddEveryoneAllAccessDirectoryPermissions);
                string logFullName = Path.Combine(DefaultLogDirectoryPath, DefaultLogFileName);
                EsdLog4NetLog.Initialize(LogType.ToString(), logFullName, EsdLog4NetLog.GetDefaultDotNetXmlConfiguration(logFullName));
                Initialized = true;
            }
        }
    }
}
