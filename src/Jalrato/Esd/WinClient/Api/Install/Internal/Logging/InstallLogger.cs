/*
 * Named logger for install code that runs shared, one-time log setup before handing out an
 * instance. GetInstance sets the static Logger settings only while Logger.Initialized is false,
 * then returns a logger named after the class's full type name.
 */
using System;
using System.Globalization;
using System.IO;

using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging
{
    internal class InstallLogger : DotNetLogger
    {
        public static InstallLogger GetInstance(Type classType)
        {
            InitializeInstallLogging();
            return new InstallLogger(classType.FullName);
        }

        protected static void InitializeInstallLogging()
        {
            if (!Logger.Initialized)
            {
                const LogType logType = LogType.Esd;
                const string logFileName = "InstallLog.txt";
                // Log files go into a fixed subfolder of the temp path.
                string temporaryFolder = Path.Combine(Path.GetTempPath(), @"Intuit\Update Service\v4\Install\Log");
                const bool addEveryoneAllAccessDirectoryPermissions = false;

                Logger.LogType = logType;
                Logger.DefaultLogFileName = logFileName;
                Logger.DefaultLogDirectoryPath = temporaryFolder;
                Logger.AddEveryoneAllAccessDirectoryPermissions = addEveryoneAllAccessDirectoryPermissions;

                InstallLogger logger = new InstallLogger("Intuit.Jalrato.Esd.WinClient.Api.Install");
                // The "F" format with invariant culture gives a full date and long time that does
                // not depend on the machine's locale.
                logger.Debug("Initialized logging: " + DateTime.Now.ToString("F", DateTimeFormatInfo.InvariantInfo));
            }
        }

        internal InstallLogger(string loggerName)
            : base(loggerName)
        {
            
        }
    }
}
