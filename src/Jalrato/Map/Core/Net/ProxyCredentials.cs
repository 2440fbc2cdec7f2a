/*
 * Keeps one proxy user name and password per user and assembly, encrypted with the Windows data
 * protection API for the current user. Save packs both fields into a small binary layout, encrypts
 * it and overwrites a single isolated-storage file. The NetworkCredential getter reads, decrypts
 * and unpacks that file through Load on every access, and Delete removes the file so the getter
 * returns null. WriteString and ReadString define the layout and must stay in step.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;
using System.IO;
using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Net
{
    /// <summary>
    /// This class is used to manipulate proxy credentials used for network requests.
    /// </summary>
    public static class ProxyCredentials
    {
        /// <summary>
        /// In-memory holder for the two fields while they are packed or unpacked; either field may
        /// be null.
        /// </summary>
        [Serializable]
        public sealed class Credentials
        {
            public string UserName { get; set; }
            public string Password { get; set; }
        };

        private const string PROXY_CREDENTIALS_FILE_NAME = "ProxyCredentials";

        /// <summary>
        /// Saves the provided user name and password.
        /// </summary>
        /// <param name="userName">User name to be saved</param>
        /// <param name="password">Password to be saved</param>
        /// <remarks>The data is saved in isolated storage in the user profile for the current user.  It is encrypted
        /// using the DataProtectionScope.CurrentUser algorithm.</remarks>
        public static void Save(string userName, string password)
        {
            Credentials c = new Credentials
            {
                UserName = userName,
                Password = password
            };

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Each field is written as a presence flag followed, when present, by a
                // length-prefixed string. For example, UserName "ab" with a null Password gives
                // the bytes 1, 2, 'a', 'b', 0 before encryption.
                BinaryWriter serializer = new BinaryWriter(memoryStream);
                WriteString(serializer, c.UserName);
                WriteString(serializer, c.Password);
                serializer.Flush();
                // No extra entropy is passed, so only the same Windows user account can decrypt
                // the result.
                byte[] encryptedData = ProtectedData.Protect(memoryStream.ToArray(), null, DataProtectionScope.CurrentUser);

                using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    // FileMode.Create replaces any earlier file, so the store holds at most one
                    // credential pair.
                    using (IsolatedStorageFileStream data = new IsolatedStorageFileStream(PROXY_CREDENTIALS_FILE_NAME, FileMode.Create, file))
                    {
                        data.Write(encryptedData, 0, encryptedData.Length);
                    }
                }
            }
        }

        private static Credentials Load()
        {
            try
            {
                using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    string[] fileNames = file.GetFileNames(PROXY_CREDENTIALS_FILE_NAME);
                    // A missing file means nothing was saved, and that is reported as null rather
                    // than as an error.
                    if (fileNames.Length <= 0)
                    {
                        return null;
                    }

                    using (IsolatedStorageFileStream data = new IsolatedStorageFileStream(PROXY_CREDENTIALS_FILE_NAME, FileMode.Open, file))
                    {
                        byte[] encryptedData = new byte[data.Length];
                        data.Read(encryptedData, 0, encryptedData.Length);
                        // Decryption fails when another user account wrote the file. The catch
                        // below turns that, like any other read failure, into a traced error and a
                        // null result.
                        byte[] decryptedData = ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.CurrentUser);
                        MemoryStream memoryStream = new MemoryStream(decryptedData);
                        BinaryReader deserializer = new BinaryReader(memoryStream);
                        Credentials c = new Credentials
                        {
                            UserName = ReadString(deserializer),
                            Password = ReadString(deserializer)
                        };
                        return c;
                    }
                }
            }
            catch (Exception ex)
            {
                CoreTraceSource.Instance.Error(ex);
                return null;
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            // The flag lets null round-trip, because BinaryWriter.Write(string) does not accept
            // null.
            writer.Write(value != null);
            if (value != null)
            {
                writer.Write(value);
            }
        }

        private static string ReadString(BinaryReader reader)
        {
            // Reads in the same order that WriteString writes: the flag first, then the string
            // only when the flag is true.
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }

        /// <summary>
        /// Removes saved user name and password data
        /// </summary>
        public static void Delete()
        {
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // Deleting only when the file exists keeps Delete quiet when nothing was saved.
                string[] fileNames = file.GetFileNames(PROXY_CREDENTIALS_FILE_NAME);
                if (fileNames.Length > 0)
                {
                    file.DeleteFile(PROXY_CREDENTIALS_FILE_NAME);
                }
            }
        }

        /// <summary>
        /// Saved user name and password data represented as a NetworkCredential object.  This will be null
        /// if there is no saved data.
        /// </summary>
        public static NetworkCredential NetworkCredential
        {
            get
            {
                // Load runs on each read, so every access decrypts the file again. It returns a
                // new NetworkCredential, or null when nothing is saved or the file cannot be read.
                Credentials c = Load();
                if (c == null)
                {
                    return null;
                }
                else
                {
                    return new NetworkCredential
                    {
                        UserName = c.UserName,
                        Password = c.Password
                    };
                }
            }
        }
    }
}
