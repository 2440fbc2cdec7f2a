/*
 * Serializable metrics payload types: an error summary, a delivery target identity, and the
 * context saying where metrics come from (source, application, client and operating system). Every
 * member is a plain settable property with no validation.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    [Serializable]
    public class ErrorResult
    {
        #region instance variables

        /// <summary>
        /// Nullable, so a missing code stays distinct from a code of 0.
        /// </summary>
        public int? ResultCode { get; set; }

        public string Message { get; set; }

        public string Details { get; set; }

        public string StackTrace { get; set; }

        #endregion instance variables
    }

    [Serializable]
    public class DeliveryTarget
    {
        #region instance variables

        public string ParentName { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Platform { get; set; }
        public string Version { get; set; }

        #endregion instance variables
    }

    [Serializable]
    public class Context
    {
        #region instance variables

        public string MetricsSource { get; set; }

        public Application Application { get; set; }

        public EsdClient EsdClient { get; set; }

        public OperatingSystem OS { get; set; }

        #endregion instance variables
    }
}
