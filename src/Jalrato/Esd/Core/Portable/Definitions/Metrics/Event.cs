/*
 * Abstract base for metric events: each subclass supplies a fixed name through EventName, which
 * GetEventName exposes, and XmlInclude lets XML serialization handle derived types.
 */
using System;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    [Serializable]
    [XmlInclude(typeof(SystemEvent))]
    [XmlInclude(typeof(ApplicationEvent))]
    public abstract class Event
    {
        protected abstract string EventName
        {
            get;
        }

        public Context Context { get; set; }

        public string GetEventName()
        {
            return EventName;
        }
    }
}
