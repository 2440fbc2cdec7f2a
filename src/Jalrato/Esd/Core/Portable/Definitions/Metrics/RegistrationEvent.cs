using System;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
	/// <summary>
	/// Registration event.
	/// </summary>
	[Serializable]
	public class RegistrationEvent : ApplicationEvent
	{
		/// <summary>
		/// See base class.
		/// </summary>
		protected override string EventName 
		{
			// This fixed string is the event name; renaming the class does not change it.
			get { return "RegistrationEvent"; }
		}

		/// <summary>
		/// Computer Info
		/// </summary>
		public ComputerInfo ComputerInfo { get; set; }
	}
}
