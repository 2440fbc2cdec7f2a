/*
 * Serializable bag of hardware, display, locale and OS details for one machine, used as metrics
 * data. It has no logic of its own, and each value is whatever the caller assigns.
 */
namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
	using Intuit.Jalrato.Esd.Core.Portable;
	using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;
    using System;
	
	[Serializable]
	public class ComputerInfo
	{
		public Int64 NetworkSpeedInBytesPerSecond { get; set; }
		
		public Int64 PhysicalRamInGB { get; set; }
		
		public Int64 PhysicalRamInMB { get; set; }
		
		public String ProcessorType { get; set; }
		
		public Int32 ProcessorCount { get; set; }
		
		/// <summary>
		/// Nullable, unlike the other numeric fields, so this value can stay unset when it isn't
		/// known.
		/// </summary>
		public Single? WindowsExperienceIndex { get; set; }
		
		public String Locale { get; set; }
		
		public String ScreenResolution { get; set; }
		
		public Int64 DiskSpaceInGB { get; set; }

        public OSInfo OSInfo { get; set; }
	}
}
