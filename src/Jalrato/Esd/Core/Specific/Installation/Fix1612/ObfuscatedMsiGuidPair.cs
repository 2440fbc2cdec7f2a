using System;
using Intuit.Jalrato.Esd.Core.Specific.Installation.Fix1612;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation.Fix1612
{
    /// <summary>
    /// Represents a pair of a GUID and its obfuscated version.
    /// </summary>
    internal class ObfuscatedMsiGuidPair
    {
        /// <summary>
        /// Creates a pair using a specified GUID.
        /// </summary>
        public ObfuscatedMsiGuidPair(Guid guid)
        {
            Guid = guid;
            ObfuscatedGuidText = MsiGuidObfuscator.Obfuscate(guid);
        }

        /// <summary>
        /// Creates a pair using a specified obfuscated GUID.
        /// </summary>
        public ObfuscatedMsiGuidPair(string obfuscatedGuidText)
        {
            // Keeps the given text as passed and derives the GUID from it, so the text is not
            // normalized.
            ObfuscatedGuidText = obfuscatedGuidText;
            Guid = MsiGuidObfuscator.Deobfuscate(obfuscatedGuidText);
        }

        /// <summary>
        /// The non-obfuscated version of the GUID.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// The obfuscated version of the GUID.
        /// </summary>
        public string ObfuscatedGuidText { get; set; }
    }
}
