/*
 * Holds process-wide settings as static properties. GetSupportedPublishingPhases turns the four
 * phase flags into a list in the fixed order Author, Test, Verified, Live.
 */
using System.Collections.Generic;
using Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	public static class EsdConfiguration
	{
		static EsdConfiguration()
		{
			// Live is the only phase on by default, so with no other setting the list holds just
			// Live.
			LivePhaseSupported = true;
		}

		public static string MessageServer { get; set; }

		public static bool AuthorPhaseSupported { get; set; }

		public static bool TestPhaseSupported { get; set; }

		public static bool VerifiedPhaseSupported { get; set; }

		public static bool LivePhaseSupported { get; set; }

		internal static IEnumerable<PublishingPhase> GetSupportedPublishingPhases()
		{
			var supportedPhases = new List<PublishingPhase>();
			if (AuthorPhaseSupported)
			{
				supportedPhases.Add(PublishingPhase.Author);
			}
			if (TestPhaseSupported)
			{
				supportedPhases.Add(PublishingPhase.Test);
			}
			if (VerifiedPhaseSupported)
			{
				supportedPhases.Add(PublishingPhase.Verified);
			}
			if (LivePhaseSupported)
			{
				supportedPhases.Add(PublishingPhase.Live);
			}
			// If every flag is false, the list is empty.
			return supportedPhases;
		}
	}
}
