namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{
    /// <summary>
    /// The hash algorithms a file hasher can use; the names are those the .NET crypto classes take.
    /// </summary>
    public enum HashAlgorithmEnum
    {
        SHA1,
        SHA256
    }

    /// <summary>
    /// Hashes a file.
    /// </summary>
    public interface IFileHasher
    {
        /// <summary>
        /// The hash of the file, Base64 encoded.
        /// </summary>
        string HashFile(string path);

        byte[] HashFileAsBytes(string path);
    }

    /// <summary>
    /// Verifies signatures against a public key.
    /// </summary>
    public interface IAsymmetricSignatureVerifier
    {
        /// <summary>
        /// Checks the Base64 signature of the file's hash.
        /// </summary>
        bool VerifyFileSignature(string path, string signature);

        /// <summary>
        /// Checks the one XML-DSig Signature element of the document.
        /// </summary>
        bool VerifyXmlSignature(string xml);
    }
}
