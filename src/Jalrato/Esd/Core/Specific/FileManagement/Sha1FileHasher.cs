using System;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;

namespace Intuit.Jalrato.Esd.Core.Specific.FileManagement
{
    /// <summary>
    /// Class responsible for performing SHA-1 hashing operations on a file.
    /// </summary>
    internal class Sha1FileHasher : IFileHasher
    {
        internal Sha1FileHasher()
        {
        }

        string IFileHasher.HashFile(string path)
        {
            IFileHasher _this = this;
            return Convert.ToBase64String(_this.HashFileAsBytes(path));
        }

        byte[] IFileHasher.HashFileAsBytes(string path)
        {
            using (System.IO.FileStream reader = System.IO.File.OpenRead(path))
            {
                using (System.Security.Cryptography.SHA1 sha1 = new System.Security.Cryptography.SHA1Managed())
                {
                    return sha1.ComputeHash(reader);
                }
            }
        }
    }
}
