using System;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
	/// <summary>
	/// Application events base.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(InstallPackageFailureEvent))]
	[XmlInclude(typeof(RegistrationEvent))]
	[XmlInclude(typeof(CheckForUpdatesFailureEvent))]
	[XmlInclude(typeof(DownloadPackageFailureEvent))]
	[XmlInclude(typeof(DownloadPackageSuccessEvent))]
	[XmlInclude(typeof(InstallPackageSuccessEvent))]
	public abstract class ApplicationEvent : Event
	{
		/// <summary>
		/// Operation start time.
		/// </summary>
		public string StartTime { get; set; }

		/// <summary>
		/// Operation end time.
		/// </summary>
		public string EndTime { get; set; }
	}
}
