/*
 * Serializable description of the client for metrics: its version and settings, a solicitation
 * value kept as text, and whether this client sends metrics.
 */
using System;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    [Serializable]
    public class EsdClient
    {
        #region instance variables

        public Version Version { get; set; }

        public Settings Settings { get; set; }

        public string UserSolicited { get; set; } 

        public bool IsMetricsSender { get; set; } 

        #endregion
    }
}
