namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	using Intuit.Jalrato.Esd.Core.Portable;
    using System;
    using System.Linq;

	/// <summary>
	/// Metadata for release notes with respect to a particular culture.
	/// Property names are self-explanatory.
	/// </summary>
	[Serializable]
	public class LocalizedReleaseNotes
	{
        /// <summary>
        /// Culture to which these release-notes are targeted.
        /// Example: "en-US"
        /// We don't use the term "Culture" here, since we perform culture-sensitive casing and ordering of file-names / query-paths, all of which has to be done in caller's platform of choice.
        /// </summary>
		public String Locale { get; set; }
		
		/// <summary>
		/// Name of root-level file for release-notes. Once retrieved (and uncompressed), this can be used as a starting point for displaying the release-notes document.
		/// Example: "FASTStart.htm"
		/// </summary>
		public String MainFile { get; set; }
        
        /// <summary>
	    /// Wrapper type for file defining release-notes. This type is self-contained and can be retrieved from an installer as well as the product catalog and independent of one another.
	    /// </summary>
		public FileContentData FileContent { get; set; }
	}
}
