/*
 * Checks DSA signatures over SHA-1 against a public key looked up by id when the verifier is
 * built. One method hashes a file and checks a Base64 detached signature against it. The other
 * checks an XML digital signature embedded in an XML string. Both report failure by logging and
 * returning false rather than throwing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Util;

namespace Intuit.Jalrato.Esd.Core.Specific.FileManagement
{
    class DsaSha1AsymmetricSignatureVerifier : IAsymmetricSignatureVerifier
    {
        private static readonly DotNetLogger sLogger = DotNetLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private AsymmetricAlgorithm mKey;

        internal DsaSha1AsymmetricSignatureVerifier(int keyId)
        {
            // The key is fetched once here and reused for every verification this instance
            // performs.
            this.mKey = PublicKeyAccess.GetInstance()[keyId];
        }

        bool IAsymmetricSignatureVerifier.VerifyFileSignature(String path, String signature)
        {
            try
            {
                IFileHasher hasher = FileHasherFactory.CreateFileHasher(HashAlgorithmEnum.SHA1);
                // The signature is checked against the SHA-1 digest of the file's bytes.
                byte[] hash = hasher.HashFileAsBytes(path);
                DSASignatureDeformatter deformatter = new DSASignatureDeformatter(mKey);
                // The enum member's name doubles as the hash algorithm name the deformatter
                // expects.
                deformatter.SetHashAlgorithm(HashAlgorithmEnum.SHA1.ToString());
                // Convert.FromBase64String throws on malformed input; that exception lands in the
                // catch and returns false, just like a mismatch.
                bool verified = deformatter.VerifySignature(hash, Convert.FromBase64String(signature));
                if (!verified)
                {
                    sLogger.Error(String.Format("The signature '{0}' of file '{1}' did not verify.", signature, path));
                }
                return verified;
            }
            catch (Exception ex)
            {
                sLogger.Error(String.Format("An error occurred when verifying the signature '{0}' of file '{1}'.", signature, path), ex);
                return false;
            }
        }

        bool IAsymmetricSignatureVerifier.VerifyXmlSignature(String xml)
        {
            MemoryStream memoryStream = null;
            XmlTextReader textReader = null;
            try
            {
                ParamValidator.CheckIsNotNullOrEmptyString(xml, "xml");
                memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
                textReader = new XmlTextReader(memoryStream);
                // Both resolvers are null so parsing does not fetch external DTDs or entities.
                textReader.XmlResolver = null;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Whitespace must be kept exactly as received, because it is part of the signed
                // content and dropping it would change the digest.
                xmlDoc.PreserveWhitespace = true;
                xmlDoc.Load(textReader);

                XmlNamespaceManager nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
                nsMgr.AddNamespace("dsig", SignedXml.XmlDsigNamespaceUrl);

                // The search covers the whole document, so a Signature element at any depth
                // counts.
                XmlNodeList nodeList = xmlDoc.SelectNodes("//dsig:Signature", nsMgr);

                // Zero signatures, or more than one, raise an exception that ends in false via the
                // catch.
                if (nodeList.Count != 1)
                {
                    throw new CryptographicException("The XML document does not contain exactly one <Signature> element.");
                }

                SignedXml signedXml = new SignedXml(xmlDoc);
                signedXml.LoadXml((XmlElement)nodeList[0]);
                // CheckSignature uses the key supplied here, not any key info carried inside the
                // document.
                return signedXml.CheckSignature(mKey);
            }
            catch (Exception ex)
            {
                // Any exception ends here, including one from the argument check, and the full
                // input text is written into the log line.
                sLogger.Error("An error occurred when verifying the signature of XML '" + xml + "'.", ex);
                return false;
            }
            finally
            {
                // The reader is closed before the stream it reads from, and each reference is
                // nulled after closing.
                if (textReader != null)
                {
                    textReader.Close();
                    textReader = null;
                }
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream = null;
                }
            }
        }
    }
}
