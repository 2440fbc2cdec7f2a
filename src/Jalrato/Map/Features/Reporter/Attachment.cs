using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.Reporter
{



	/// <summary>
	/// Strongly typed enumerator over a collection of Attachment objects.
	/// </summary>
	public class AttachmentEnumerator
	{

		/// <summary>
		/// Creates an AttachmentEnumerator that iterates over a collection of Attachment objects.
		/// </summary>
		/// <param name="iterator"></param>
		public AttachmentEnumerator(IEnumerator iterator)
		{
			ReporterTraceSource.Instance.Enter();
			mAttachments = iterator;
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// Gets the current Attachment in the collection
		/// </summary>
		public Attachment Current
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mAttachments.Current);
				return (Attachment) mAttachments.Current;
			}
		}


		/// <summary>
		/// Advances to the next Current attachment in the collection 
		/// </summary>
		/// <returns>True if current is not beyond the collection end..</returns>
		public bool MoveNext()
		{
			ReporterTraceSource.Instance.Enter();
			bool b = mAttachments.MoveNext();
			ReporterTraceSource.Instance.ExitReturn(b);
			return b;
		}


		/// <summary>
		/// Resets the current Attachment to the beginning of the collection.
		/// </summary>
		public void Reset()
		{
			ReporterTraceSource.Instance.Enter();
			mAttachments.Reset();
			ReporterTraceSource.Instance.Exit();
		}


		private IEnumerator mAttachments;
	}


	/// <summary>
	/// A file that the user is optionally sending with this report
	/// </summary>
	[Serializable]
	public class Attachment
	{
		/// <summary>
		/// Empty defaults keep the fields non-null for an instance built by the serialization
		/// constructor.
		/// </summary>
		private string mFullName = "";
		private string mFileName = "";
		private string mZipFileName = "";

		/// <summary>
		/// Stores a a file path that was captured at runtime 
		/// </summary>
		/// <param name="fullName">Throws ArgumentNullException if the value is a null reference.</param>
		public Attachment(string fullName)
		{
			ReporterTraceSource.Instance.Enter(fullName);
			ErrorUtilities.ValidateArgumentsNotEmptyOrNull("fullName", fullName);
			mFullName = fullName;
			mFileName = Path.GetFileName(fullName);
			// With no override, the zip path is the full disk path with every colon turned into an
			// underscore, so "C:\a\b.txt" becomes "C_\a\b.txt".
			mZipFileName = ConvertToZipFilePath(mFullName, null);
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// Shows an attachment's relative name in the zip file 
		/// </summary>
		/// <param name="fullName"></param>
		/// <param name="zipFileNameOverride">Throws ArgumentNullException if the value is a null reference.</param>
		public Attachment(string fullName, string zipFileNameOverride)
		{
			ReporterTraceSource.Instance.Enter(fullName, zipFileNameOverride);
			ErrorUtilities.ValidateArgumentsNotEmptyOrNull("fullName", fullName);
			ErrorUtilities.ValidateArgumentsNotEmptyOrNull("zipFileNameOverride", zipFileNameOverride);
			mFullName = fullName;
			mFileName = Path.GetFileName(fullName);
			mZipFileName = ConvertToZipFilePath(mFullName, zipFileNameOverride);
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// For serialization
		/// </summary>
		protected Attachment()
		{
		}


		/// <summary>
		/// Converts a disk file path to a local file path that can be located within a zip file.
		/// </summary>
		/// <param name="filePath">A path to a file on disk.</param>
		/// <param name="zipFileNameOverride">The file name to use instead of the actual file name</param>
		/// <returns>Returns the zip file path.</returns>
		private static string ConvertToZipFilePath(string filePath, string zipFileNameOverride)
		{
			ReporterTraceSource.Instance.Enter();
			string zipFilePath = null;
			if (zipFileNameOverride != null)
			{
				// Starts empty so that a path whose directory cannot be read still yields just the
				// override name, prefixed by a separator.
				string strDirectoryName = string.Empty;
				try
				{
					strDirectoryName = Path.GetDirectoryName(filePath);
				}
				catch (Exception)
				{
				}
				// When the directory is a drive root such as "C:\", it already ends in a
				// separator, so none is added; "C:\dumps" gets one, giving "C:\dumps\MemDump.dmp"
				// before colons become underscores.
				if (strDirectoryName.LastIndexOf(":\\") != strDirectoryName.Length - 2)
					zipFilePath = strDirectoryName + "\\" + zipFileNameOverride;
				else
					zipFilePath = strDirectoryName + zipFileNameOverride;
				//because entab.exe doesn't like colons
				zipFilePath = zipFilePath.Replace(":", "_");
			}
			else
			{
				//because entab.exe doesn't like colons
				zipFilePath = filePath.Replace(":", "_");
			}
			ReporterTraceSource.Instance.ExitReturn(zipFilePath);
			return zipFilePath;
		}


		/// <summary>
		/// Gets the full path to the file on disk.
		/// </summary>
		[XmlIgnore]
		public string FullName
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mFullName);
				return mFullName;
			}

			internal set
			{
				ReporterTraceSource.Instance.Enter(value);
				mFullName = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// Gets the file name without the path.
		/// </summary>
		[XmlIgnore]
		public string FileName
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mFileName);
				return mFileName;
			}

			internal set
			{
				ReporterTraceSource.Instance.Enter(value);
				mFileName = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// Gets the full path to the file within a zip file.
		/// </summary>
		[XmlIgnore]
		public string ZipFileName
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mZipFileName);
				return mZipFileName;
			}

			internal set
			{
				ReporterTraceSource.Instance.Enter(value);
				mZipFileName = value;
				ReporterTraceSource.Instance.Exit();
			}
		}



		/// <summary>
		/// Gets binary contents from a file.
		/// </summary>
		/// <returns>An array containing a count of all bytes in the file.</returns>
		public virtual byte[] GetContents()
		{
			ReporterTraceSource.Instance.Enter();
			byte[] contents = new byte[0];


			//No file? 
			if (!File.Exists(FullName))
			{
				// A missing file gives an empty array, not null, so callers can always take the
				// length.
				return contents;
			}



			try
			{
				//Read the bytes from file
				using (FileStream fs = new FileStream(FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					using (BinaryReader br = new BinaryReader(fs))
					{
						//Prevent exceptions on empty and nonexistant files
						//and files larger than 2GB.
						if (fs.Length <= int.MaxValue)
						{
							contents = new byte[fs.Length];
							// A single Read call may return fewer bytes than asked for; any bytes
							// it does not fill stay zero.
							br.Read(contents, 0, contents.Length);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ReporterTraceSource.Instance.Error(ex);
				Console.Error.WriteLine(ex.Message);
			}

			ReporterTraceSource.Instance.ExitReturn(contents);
			return contents;
		}



		/// <summary>
		/// Overriden in order to provide easier to read objects.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return FullName;
		}
	}
}
