using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	/// <summary>
	/// Definition for file content protocol
	/// that must be used by all plugins that 
	/// deliver content.
	/// </summary>
	[Serializable]
	public class FileContentData
	{
		/// <summary>
		/// Default no-arg constructor.
		/// </summary>
		public FileContentData()
		{
		}

		/// <summary>
		/// The file content base location.
		/// </summary>
		public string ContentNetworkBaseUri { get; set; }

		/// <summary>
		/// The file references.
		/// </summary>
		public FileReferenceData[] FileReferences 
		{
			get { return mFileReferences; }
			set { mFileReferences = value; }
		}

		/// <summary>
		/// Starting with an empty array lets readers enumerate without a null check, unless a
		/// caller later assigns null.
		/// </summary>
		private FileReferenceData[] mFileReferences = new FileReferenceData[0];
	}
}
