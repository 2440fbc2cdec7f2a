/*
 * Adds a string DateTime to events and registers ErrorEvent for XML serialization.
 */
using System;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    [Serializable]
    [XmlInclude(typeof(ErrorEvent))]
    public abstract class SystemEvent : Event
    {
        public String DateTime { get; set; }
    }
}
