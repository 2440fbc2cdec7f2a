/*
 * Metrics event for a successful package install. It names itself through the EventName override
 * and records the package, plus whether fallback mode was used.
 */
namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
	using Intuit.Jalrato.Esd.Core.Portable;
	using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;
    using System;
	
	[Serializable]
	public class InstallPackageSuccessEvent : ApplicationEvent, IPackageEvent
	{
		public PackageIdentifier PackageIdentifier { get; set; }
		
		protected override String EventName { get { return "InstallPackageSuccessEvent"; } }
		
		public Boolean FallbackMode { get; set; }
		
		/// <summary>
		/// Nullable, so it can be left unset when FallbackMode is false.
		/// </summary>
		public Int32? FallbackTrigger { get; set; }
	}
}
