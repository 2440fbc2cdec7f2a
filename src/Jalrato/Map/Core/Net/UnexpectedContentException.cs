using System;
using System.Linq;
using System.Net;

namespace Intuit.Jalrato.Map.Core.Net
{
    /// <summary>
    /// Description: Raised when unexpected content is received from a URL, so that the
    /// Core level can interpret it at the MAP Exception level.
    /// </summary>
    [Serializable]
    public class UnexpectedContentException : HttpException
    {
        /// <summary>
        /// Constructs instance recording the URL that resulted in the invalid content being encountered.  
        /// </summary>
        /// <param name="url">URL that resulted in status code </param>
        public UnexpectedContentException(Uri url)
            : base("Unexpected content received.", (WebException)null, url, (IWebProxy)null)
        {
        }
    }
}
