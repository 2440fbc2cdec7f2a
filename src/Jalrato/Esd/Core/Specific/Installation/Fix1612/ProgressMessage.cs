namespace Intuit.Jalrato.Esd.Core.Specific.Installation.Fix1612
{
    using Intuit.Jalrato.Esd.Core.Specific;
    using Intuit.Jalrato.Esd.Core.Specific.Installation.Fix1612;
    using Intuit.Jalrato.Esd.Core.Specific.Installation.Windows;
    using System;
    using System.Linq;

    /// <summary>
    /// A progress report from an install or uninstall action. Error is set only when the action
    /// failed.
    /// </summary>
    class ProgressMessage
    {
        /// <summary>
        /// The message/status type
        /// </summary>
        public ProgressMessageType MessageType { get; set; }

        /// <summary>
        /// The message/status
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Error, if any, from the install/uninstall action
        /// </summary>
        public Exception Error { get; set; }
    }
}
