/*
 * A serializable metrics record that pairs an application identifier string with its
 * DeliveryTarget; both start unset.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    [Serializable]
    public class Application
    {
        public String ApplicationId
        {
            get;
            set;
        }

        public DeliveryTarget DeliveryTarget
        {
            get;
            set;
        }
    }
}
