using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    /// <summary>
    /// KeyId selects the public key from PublicKeyStore. Value and Hash are both base 64.
    /// </summary>
    [Serializable]
    public class SignatureData
    {
        #region public properties

        /// <summary>
        /// The algorithm used to generate the hash and signature.
        /// </summary>
        public string Algorithm { get; set; }
        /// <summary>
        /// An ID identifying the public key that can decode this signature.
        /// </summary>
        public int KeyId { get; set; }
        /// <summary>
        /// Signature value encoded as base 64.
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Signed hash value encoded as base 64.
        /// </summary>
        public string Hash { get; set; }

        #endregion public properties

    }
}
