using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	/// <summary>
	/// Contains the information that uniquely identifies the Microsoft 
	/// Patch that is currently offered through the ESD and some other
	/// information useful while applying the patch.
	/// </summary>
	[Serializable]
	public class MicrosoftPatchData
	{
		/// <summary>
		/// All three properties start as null.
		/// </summary>
		public MicrosoftPatchData()
		{
		}

		/// <summary>
		/// Additional command line arguments to pass to the installer 
		/// that is performing the patch.
		/// </summary>
		public string CommandLineArgs { get; set; }

		/// <summary>
		/// The file name of the microsoft patch that can be consumed
		/// by the Windows Installer.
		/// </summary>
		public string PatchFileName { get; set; }

		/// <summary>
		/// The XML data of this patch.
		/// </summary>
		public string PatchXml { get; set; }
	}
}
