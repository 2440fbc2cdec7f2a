using System;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
    /// <summary>
    /// Writes log entries to the console when enabled.
    /// </summary>
    class ConsoleAppender
    {
        private bool mEnabled = false;

        public bool Enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        public void Write(EsdLogEntry toLog)
        {
            toLog.Write(Console.Out);
        }
    }
}
