namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    using System;

    /// <summary>
    /// A hash value paired with the name of its algorithm. Both are plain strings, and nothing here
    /// checks that they agree or are in a given format.
    /// </summary>
    [Serializable]
    public class HashData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HashData"/> class.
        /// </summary>
        public HashData()
        {
        }

        /// <summary>
        /// Gets or sets the algorithm with which the hash is computed. This is useful if there
        /// is a need to change the hashing algorithm in the future.
        /// </summary>
        /// <value>The hash algorithms.</value>
        public string Algorithm { get; set; }
        
        /// <summary>
        /// Gets or sets the hash value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }
    }
}
