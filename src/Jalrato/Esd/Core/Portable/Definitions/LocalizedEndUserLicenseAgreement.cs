namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	using Intuit.Jalrato.Esd.Core.Portable;
    using System;
    using System.Linq;

	/// <summary>
	/// Metadata for license information to be made visibile in product installer.
	/// Property names are self-explanatory.
	/// </summary>
    [Serializable]
	public class LocalizedEndUserLicenseAgreement
	{
		/// <summary>
		/// Culture to which this version of the license information is targeted.
		/// Example: "en-US"
		/// We don't use the term "Culture" here, since we perform culture-sensitive casing and ordering of file-names / query-paths, all of which has to be done in caller's platform of choice.
		/// </summary>
		public String Locale { get; set; }
		
		/// <summary>
		/// Name of root-level file for license information. Once retrieved (and uncompressed), this can be used as a starting point for displaying the document.
		/// Example: "FASTStart.htm"
		/// </summary>
		public String MainFile { get; set; }
		
		/// <summary>
	    /// Wrapper type for file defining license information. This type is self-contained and can be retrieved from an installer as well as the product-catalog independent of one another.
	    /// </summary>
		public FileContentData FileContent { get; set; }
    }
}
