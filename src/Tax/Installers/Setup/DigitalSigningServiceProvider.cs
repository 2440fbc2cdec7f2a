using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Management;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Singleton class linked to digital signing
    /// </summary>
    public sealed class DigitalSigningServiceProvider
    {
        /// <summary>
        /// Private constructor for Digital Signing Service Provider
        /// </summary>
        private DigitalSigningServiceProvider() { }

        /// <summary>
        /// Singleton instance accessor
        /// </summary>
        public static DigitalSigningServiceProvider Instance
        {
            get
            {
                if (s_instance == null)
                {
                    lock (m_syncRoot)
                    {
                        if (s_instance == null)
                        {
                            s_instance = new DigitalSigningServiceProvider();
                        }
                    }
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Returns true once the licensing library's CreateLockingMechanism returns anything but 2.
        /// The shared retry counter allows at most 4 attempts across returned failures and
        /// exceptions.
        /// </summary>
        public bool verifyInstalledFiles(String directory) {
            int lockingMechanismResult = -1;
            int retries = 0;
            int retryLimit = 4;

            while (true) {
                try {
                    DirectoryInfo dir = new DirectoryInfo(directory);
                    // A missing directory returns false at once and is not retried.
                    if (!dir.Exists) {
                        ApplicationUtils.WriteLiteLog(String.Format("verifyInstalledFiles() failed. {0} does not exist.", directory));
                        return false;
                    }

                    // Load the licensing DLL and look up its interop type
                    Assembly assembly = Assembly.LoadFrom(Path.Combine(directory, "TVM.dll"));
                    // GetType returns null if the type is absent. InvokeMember then throws, which
                    // lands in the catch and counts as a retry.
                    Type type = assembly.GetType("TVM.TVInterop");                  

                    // Invoke the software licensing dll with CreateLockingMechanism(szTVLocks);
                    String szTVLOCKsFilePath = Path.Combine(directory, "perwin.ini");
                    // Static public method, so there is no target instance. The cast to Int32
                    // throws if the method returns another type, which is also handled by the
                    // catch.
                    lockingMechanismResult = (Int32)type.InvokeMember(
                                        "CreateLockingMechanism",
                                        BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod,
                                        null,
                                        null,
                                        new object[]
                                            {
                                                szTVLOCKsFilePath,
                                                0x02
                                            }
                                        );

                    // Only a result of 2 counts as failure. Every other value, including
                    // negatives, is treated as success.
                    if (lockingMechanismResult == 0x0002) {
                        // This path retries immediately with no pause, unlike the exception path.
                        if (++retries >= retryLimit) {
                            ApplicationUtils.WriteLiteLog(String.Format("CreateLockingMechanism() failed.  Count={0}.", retries));
                            return false;
                        }
                        ApplicationUtils.WriteLiteLog(String.Format("CreateLockingMechanism() failed, count={0}, retrying...", retries));
                        continue; // try creating the locking mechanism again.
                    }
                    else {
                        ApplicationUtils.WriteLiteLog(String.Format("CreateLockingMechanism() succeeded. {0} with result {1}. Count = {2}", directory, lockingMechanismResult, retries));
                        return true;
                    }
                }
                catch (Exception) {

                    // Worst case is 4 attempts with 3 pauses of 2 s, so about 6 s before returning
                    // false.
                    if (++retries >= retryLimit) {
                        ApplicationUtils.WriteLiteLog(String.Format("CreateLockingMechanism():catch() failed.  Count={0}", retries));
                        return false;
                    }
                    // The result still shows -1 when the invoke never returned a value.
                    ApplicationUtils.WriteLiteLog(String.Format("CreateLockingMechanism():catch() failed in {0} with result {1}. Count={2}", directory, lockingMechanismResult, retries));
                    System.Threading.Thread.Sleep(2000);
                    continue;
                }
            }
        }


        /// <summary>
        /// SignXmlFile method
        /// </summary>
        /// <param name="path"></param>
        public void SignXmlFile(string path)
        {
            if (path == null)
            {
                throw new ArgumentException("File path is inavlid");
            }

            if (!File.Exists(path))
            {
                throw new ArgumentException(string.Format("File at path {0} does not exist", path));
            }

            CspParameters cspParams = new CspParameters();
            cspParams.KeyContainerName = "com.intuit.turbotax.windows.installer.rsa.key";
            cspParams.Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.NoPrompt | CspProviderFlags.UseExistingKey;
            // NoPrompt keeps any UI from appearing during setup. The key comes from the
            // machine-wide store, so the container name must match whatever holds the signing key
            // there.
            RSACryptoServiceProvider key = new RSACryptoServiceProvider(cspParams);

            // Get our XML document object and import the private key that
            // will be used to sign it.
            XmlDocument xmlDocument = new XmlDocument();
            // This must be set before Load. Whitespace normalised on load would make the saved
            // bytes differ from what was signed.
            xmlDocument.PreserveWhitespace = true;
            xmlDocument.Load(path);
            //Remove any existing signature nodes if any
            XmlNodeList signatureNodes;
            try
            {
                // This matches the qualified name "Signature" only, so a prefixed element such as
                // ds:Signature is not found.
                signatureNodes = xmlDocument.GetElementsByTagName("Signature");

                if (null != signatureNodes && signatureNodes.Count > 0)
                {
                    // Only the first match is removed. Any further Signature elements stay in the
                    // document and are covered by the new digest.
                    signatureNodes[0].ParentNode.RemoveChild(signatureNodes[0]);
                }
            }
            catch (InvalidOperationException ioe)
            {
                // A failure here is only traced, and signing continues.
                Trace.WriteLine(String.Format("Delete Signature Element {0}", ioe.Message));
            }

            SignedXml signedXml = new SignedXml(xmlDocument);
            signedXml.SigningKey = key;

            Reference reference = new Reference();
            // An empty URI references the whole document. The enveloped transform below then
            // excludes the Signature element that gets appended inside it.
            reference.Uri = "";

            // Transformation chain
            // Need to tell signature to detach Signature element i.e.
            // calculate hash of document without Signature element.
            XmlDsigEnvelopedSignatureTransform envelopedSignature =
                new XmlDsigEnvelopedSignatureTransform();

            reference.AddTransform(envelopedSignature);

            //Add reference
            signedXml.AddReference(reference);

            //Compute signature
            signedXml.ComputeSignature();

            //Get xml rep
            XmlElement xmlDigitalSignature = signedXml.GetXml();

            //insert created signature node
            xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(xmlDigitalSignature, true));

            //save the file to to path overwriting the original file
            xmlDocument.Save(path);
        }

        /// <summary>
        /// True when the file carries the enveloped signature that SignXmlFile writes, over the
        /// whole document, and it verifies against the installer's public key.
        /// </summary>
        public bool IsXmlFileSignatureValid(string path)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.PreserveWhitespace = true;
            xmlDocument.Load(path);

            XmlNodeList signatureNodes = xmlDocument.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatureNodes.Count != 1)
            {
                return false;
            }

            SignedXml signedXml = new SignedXml(xmlDocument);
            signedXml.LoadXml((XmlElement)signatureNodes[0]);
            if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "")
            {
                return false;
            }

            using (RSACryptoServiceProvider key = new RSACryptoServiceProvider(m_keySize))
            {
                key.PersistKeyInCsp = false;
                key.FromXmlString(m_publicKeyXMLStr);
                return signedXml.CheckSignature(key);
            }
        }

        #region Class members
        /// <summary>
        /// Object which will be used as a lock, when creating the singleton instance.
        /// </summary>
        private static object m_syncRoot = new Object();

        /// <summary>
        /// Static singleton instance.
        /// </summary>
        private static volatile DigitalSigningServiceProvider s_instance;

        /// <summary>
        /// Key size
        /// </summary>
        private readonly int m_keySize = 1024;

        /// <summary>
        /// Key Value
        /// </summary>
        private readonly string m_publicKeyXMLStr = "<RSAKeyValue>\r\n  <Modulus>5iJhP3dP1BtYIqTLfKe4b0tPRXFHXRwuIApabstZc8z+IHdblDsZCEYQfSfNE15sAmCCch+isJ1AWaBE2Cfo+7BmnTuzIOwkpSK6XzPXGcCkYjhGthcAh2HTaevigYMdDoct9jPKcRi/VyHL1Qg+n7IPP972GHKZgMilMZZE4UE=</Modulus>\r\n  <Exponent>AQAB</Exponent>\r\n</RSAKeyValue>";

        #endregion
    }
}
