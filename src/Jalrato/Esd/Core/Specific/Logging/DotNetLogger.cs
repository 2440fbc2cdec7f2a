using System;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Portable.Logging;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
    /// <summary>
    /// The named log4net logger the Esd classes write to; the first one created after the
    /// Logger settings are given sets up the log file.
    /// </summary>
    public class DotNetLogger : EsdLog4NetLog
    {
        public static DotNetLogger GetInstance(Type classType)
        {
            return new DotNetLogger(classType.FullName);
        }

        protected internal DotNetLogger(string loggerName)
            : base(loggerName)
        {
            Logger.EnsureInitialized();
        }

        /// <summary>
        /// Traces a call of the given method with its arguments.
        /// </summary>
        public void Method(MethodBase method, params object[] args)
        {
            if (IsTraceEnabled)
            {
                Trace(method.DeclaringType.Name + "." + method.Name + "(" + string.Join(", ", args) + ")");
            }
        }
    }
}
