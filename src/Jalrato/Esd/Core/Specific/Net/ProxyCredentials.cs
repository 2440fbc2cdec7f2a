using System;
using System.Net;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;
using System.IO;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;

using System.Reflection;
using Intuit.Jalrato.Esd.Core.Specific.Logging;

namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
	/// <summary>
	/// Manages save and retrieval of proxy credentials.
	/// </summary>
    public static class ProxyCredentials
    {
		#region methods

		/// <summary>
		/// Saves the user name and password specified to isolated storage.
		/// </summary>
		/// <param name="userName">
		/// The user name to save.
		/// </param>
		/// <param name="password">
		/// The password to save.
		/// </param>
		public static void Save(string userName, string password)
		{
			Credentials c = new Credentials();
			c.UserName = userName;
			c.Password = password;
			
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(stream);
				// Null is written as an empty string, so Load returns "" rather than null for that
				// field.
				writer.Write(c.UserName ?? string.Empty);
				writer.Write(c.Password ?? string.Empty);
				// Flushing before ToArray makes sure no bytes are left in the writer's buffer.
				writer.Flush();
				// CurrentUser scope means only the same Windows user account can decrypt the data.
				// No extra entropy is used.
				byte[] data = ProtectedData.Protect(stream.ToArray(), null, DataProtectionScope.CurrentUser);

				// Get user isolated store
				using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
				{
					// Use the store once retrieved
					using (IsolatedStorageFileStream isoStream = 
						new IsolatedStorageFileStream(PROXY_CREDENTIALS_FILE_NAME, 
							FileMode.Create, storage))
					{
						// FileMode.Create replaces any earlier file, so only one set of
						// credentials is ever kept.
						isoStream.Write(data, 0, data.Length);
					}
				}
			}
		}

		/// <summary>
		/// Loads the user name and password previously saved in isolated storage.
		/// </summary>
		private static Credentials Load()
		{
			try
			{
				// Get user isolated store
				using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
				{
					// The file name is used as the search pattern; an empty result means nothing
					// has been saved.
					string[] fileNames = storage.GetFileNames(PROXY_CREDENTIALS_FILE_NAME);
					if (fileNames.Length <= 0)
					{
						return null;
					}

					// Use the store once retrieved
					using (IsolatedStorageFileStream stream = 
						new IsolatedStorageFileStream(PROXY_CREDENTIALS_FILE_NAME, 
							FileMode.Open, storage))
					{
						byte[] protectedData = new byte[stream.Length];
						stream.Read(protectedData, 0, protectedData.Length);
						// Unprotect throws for another user's data or a damaged file. The catch
						// below logs this and returns null.
						byte[] serializedData = ProtectedData.
							Unprotect(protectedData, null, DataProtectionScope.CurrentUser);
						MemoryStream deserializationStream = new MemoryStream(serializedData);
						BinaryReader reader = new BinaryReader(deserializationStream);
						Credentials c = new Credentials();
						// The fields must be read in the same order Save writes them: user name
						// first, then password.
						c.UserName = reader.ReadString();
						c.Password = reader.ReadString();
						return c;
					}
				}
			} catch (Exception e)
			{
				// Any failure yields null, the same result as no saved file.
				sLogger.Error(e);
				return null;
			}
		}

		/// <summary>
		/// Deletes the proxy credentials from isolated storage.
		/// </summary>
		public static void Delete()
		{
			// Get user isolated store
			using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
			{
				// A missing file is not treated as an error.
				string[] fileNames = storage.GetFileNames(PROXY_CREDENTIALS_FILE_NAME);
				if (fileNames.Length <= 0)
				{
					return;
				}

				// Use the store once retrieved
				storage.DeleteFile(PROXY_CREDENTIALS_FILE_NAME);
			}
		}

		#endregion

		#region properties and serializable class

		/// <summary>
		/// Gets the network credential object containing the user name and
		/// password information.  If Save was not called before then the invocation
		/// returns null.
		/// </summary>
		public static NetworkCredential NetworkCredential
		{
			get 
			{ 
				// Each read of this property decrypts the file again and returns a new
				// NetworkCredential.
				Credentials c = Load();
				if (c == null)
					return null;

				return new NetworkCredential
				{
					UserName = c.UserName, 
					Password = c.Password
				};
			}
		}

		/// <summary>
		/// Logger for this module.
		/// </summary>
		static DotNetLogger sLogger = DotNetLogger.GetInstance(
			System.Reflection.MethodBase.GetCurrentMethod().DeclaringType
			);

		/// <summary>
		/// The stored bytes come from BinaryWriter in Save, not from serializing this class.
		/// </summary>
		[Serializable]
		public sealed class Credentials
		{
			public string UserName { get; set; }
			public string Password { get; set; }
		}
		#endregion
		#region fields

		/// <summary>
		/// The store is scoped to the user and this assembly. Changing this name leaves files saved
		/// under the old name unread.
		/// </summary>
		private const string PROXY_CREDENTIALS_FILE_NAME = "ProxyCredentials";
		#endregion
	}
}
