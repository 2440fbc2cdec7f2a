/*
 * A system event that carries an ErrorResult and reports the fixed name "ErrorEvent" to the base
 * class.
 */
using System;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    [Serializable]
    public class ErrorEvent : SystemEvent, IFailureEvent
    {
        public ErrorResult ErrorResult { get; set; }

        protected override String EventName
        {
            get { return "ErrorEvent"; }
        }
    }
}
