using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	/// <summary>
	/// Definition for installer information.
	/// </summary>
	/// <remarks>
	/// It is publicly available
	/// information that can be displayed at any time pre,during,post
	/// install.
	/// </remarks>
	[Serializable]
	public class InstallerInfoData
	{
		/// <summary>
		/// Default no-arg constructor.
		/// </summary>
		public InstallerInfoData()
		{
		}

		/// <summary>
		/// Textual description of the installer data.
		/// </summary>
		public LocalizedText[] Summary
		{
			get { return mSummary; }
			set { mSummary = value; }
		}

		/// <summary>
		/// Release Notes for the associated package (Installer
		/// or Update).
		/// </summary>
		public LocalizedReleaseNotes[] ReleaseNotes
		{
			get { return mReleaseNotes; }
			set { mReleaseNotes = value; }
		}

		/// <summary>
		/// Entire End User License Agreement localized.
		/// </summary>
		public LocalizedEndUserLicenseAgreement[] EndUserLicenseAgreement
		{
			get { return mEndUserLicenseAgreement; }
			set { mEndUserLicenseAgreement = value; }
		}

		/// <summary>
		/// Conditional statement as to whether the package requires a restart.
		/// </summary>
		public string RequiresComputerRestart { get; set; }

		/// <summary>
		/// The arrays start empty so an instance with nothing set enumerates cleanly. A setter can
		/// still assign null.
		/// </summary>
		private LocalizedText[] mSummary = new LocalizedText[0];
		private LocalizedReleaseNotes[] mReleaseNotes = new LocalizedReleaseNotes[0];
		private LocalizedEndUserLicenseAgreement[] mEndUserLicenseAgreement =
			new LocalizedEndUserLicenseAgreement[0];
	}
}
