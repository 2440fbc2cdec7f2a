namespace Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo
{
	/// <summary>
	/// Element of the resource manifest.
	/// </summary>
	[System.Serializable]
	public class MetricsSettings
	{
		/// <summary>
		/// Default no-arg constructor.
		/// </summary>
		public MetricsSettings()
		{
		}

		/// <summary>
		/// Enables sending of metrics.
		/// </summary>
		public bool SendingEnabled { get; set; }

		/// <summary>
		/// The sampling percentage for metrics.
		/// </summary>
		public int SamplePercent { get; set; }

		/// <summary>
		/// Enables sending of all failures.
		/// </summary>
		public bool SendAllFailures { get; set; }
	}
}
