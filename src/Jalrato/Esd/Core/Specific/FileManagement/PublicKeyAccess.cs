using System.Collections.Generic;
using System.Security.Cryptography;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;

namespace Intuit.Jalrato.Esd.Core.Specific.FileManagement
{
    /// <summary>
    /// Gives the public keys of the PublicKeyStore as DSA keys, loaded once per key id.
    /// </summary>
    internal class PublicKeyAccess
    {
        private static readonly PublicKeyAccess sInstance = new PublicKeyAccess();

        private readonly Dictionary<int, AsymmetricAlgorithm> mKeys = new Dictionary<int, AsymmetricAlgorithm>();

        private PublicKeyAccess()
        {
        }

        public static PublicKeyAccess GetInstance()
        {
            return sInstance;
        }

        public AsymmetricAlgorithm this[int keyId]
        {
            get
            {
                lock (mKeys)
                {
                    AsymmetricAlgorithm key;
                    if (!mKeys.TryGetValue(keyId, out key))
                    {
                        DSACryptoServiceProvider dsa = new DSACryptoServiceProvider();
                        dsa.FromXmlString(PublicKeyStore.GetKeyAsXml(keyId));
                        key = dsa;
                        mKeys.Add(keyId, key);
                    }
                    return key;
                }
            }
        }
    }
}
