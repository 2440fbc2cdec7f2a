/*
 * Static, read-only lookup of public keys by integer ID, filled once by the static constructor and
 * read through GetKeyAsXml, which resolves the KeyId that SignatureData carries.
 */
using System.Collections.Generic;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;

namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{
    public sealed class PublicKeyStore
    {
        #region data members

        /// <summary>
        /// Maps key ID to the key's XML text; only the static constructor writes to it.
        /// </summary>
        private static readonly Dictionary<int, string> sPublicKeys;

        #endregion data members

        /// <summary>
        /// Loads all public keys.
        /// </summary>
        static PublicKeyStore()
        {
            sPublicKeys = new Dictionary<int, string>(0);

            // NOTE: Native DSA key pairs only.
            sPublicKeys.Add(1, "<DSAKeyValue><P>p5Fbkvoz/av589MsX1/pIoTbKJRfGtMXkkvX+lljNpt8APGjYDgfQhX5mzNzh0spVvRDgNwWKO71g76sjv7Zw43gTGdG7QPuLMzhV/+dCYi0WOtcXyPszcBLyqgys9MxnhyRKD/Ay9ZlbaiRVKM6tjMwUJ0hpCUH4fdBAtmh08c=</P><Q>9NvbOIDQV906ZdTXIoMj9sQXUT8=</Q><G>J5B2hpyq8D3QHBKf0zxNMzD5A+WkjwQ3tLIxJtFD3YQwzMDOO4UOPUdasiKa6pNx8W2sgaQL/4t5iwlWaK2i6o8JnLs+Ns7boHZYOOnRZpsnUxJ6z1Ij6RC0H6RbHOhSz+p0BKI4zjKCIo2cqAX57uJNGh2TnQ9c+08pt9wpkSo=</G><Y>j8xWPlTn69hoV5fS+HdwhRXRHqkeEa9m+sYIsPnxecPYHGbTcGzCXmsCg/1DqH9mnMgg65jfJfxNAV+DorHoANqXvkOFzQFYzG0hMf5E4S3nAVgou+FNDrXehs80xLtVE7Y1m6q2o0h9tWzFEonKxIjWjfv/+O0QZD+kjDAYC7A=</Y></DSAKeyValue>");
        }

        /// <summary>
        /// Gets a public key given its ID.
        /// </summary>
        public static string GetKeyAsXml(int keyId)
        {
            // The indexer throws KeyNotFoundException for an ID with no entry, e.g. any ID other
            // than 1 here.
            return sPublicKeys[keyId];
        }
    }
}
