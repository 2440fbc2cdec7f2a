/*
 * Serializable holder that ties a delivery target's state to its metrics settings and its
 * packages.
 */
using System;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo
{
    [Serializable]
    public class CoreDeliveryTargetInfo
    {
        public DeliveryTargetState State { get; set; }
        public MetricsSettings MetricsSettings { get; set; }

        /// <summary>
        /// No initializer, so this stays null until assigned.
        /// </summary>
        public CoreDeliveryPackageInfo[] DeliveryPackages { get; set; }
    }
}
