namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
	using Intuit.Jalrato.Esd.Core.Specific;
    using Intuit.Jalrato.Esd.Core.Specific.Utilities;
    using System;
    using System.IO;
	using System.IO.Compression;

    /// <summary>
    /// Both methods copy in 4096-byte chunks, so file size does not bound memory use.
    /// </summary>
    public static class CompressionUtilities
    {
        /// <summary>
        /// Compress uncompressedFileName and store it in compressedFileName file.
        /// If compressedFileName already exists, this function throws,
        /// If uncompressedFileName does not exist, this function throws.
        /// After successful completion, uncompressedFileName and compressedFileName exist on the file-system.
        /// </summary>
        public static void CompressGZipFile(String uncompressedFileName, String compressedFileName)
        {
            // CreateNew makes the call fail if the target already exists, so an earlier output is
            // never overwritten.
            using (var compressedFileStream = new FileStream(compressedFileName, FileMode.CreateNew))
            using (var gzipStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
            using (var uncompressedFileStream = new FileStream(uncompressedFileName, FileMode.Open, FileAccess.Read))
            {
                // Read returning zero marks the end of the source; a shorter nonzero read is
                // written as is and the loop continues.
                while (true)
                {
                    var buffer = new Byte[4096];
					var bytesRead = uncompressedFileStream.Read(buffer, 0, buffer.Length);
                    if (bytesRead == 0)
                    {
                        break;
                    }

                    gzipStream.Write(buffer, 0, bytesRead);
                }
			}
		}
        
        /// <summary>
        /// Decompress compressedFileName and store it in decompressedFileName file.
        /// If compressedFileName does not exist, this function throws,
        /// If decompressedFileName already exists, this function throws..
        /// After successful completion, compressedFileName and decompressedFileName exist on the file-system.
        /// </summary>
		public static void DecompressGZipFile(String compressedFileName, String decompressedFileName)
		{
            // The source opens before the target, so a missing source throws before any output
            // file is created.
            using (var compressedFileStream = new FileStream(compressedFileName, FileMode.Open, FileAccess.Read))
            using (var gzipStream = new GZipStream(compressedFileStream, CompressionMode.Decompress))
            using (var decompressedFileStream = new FileStream(decompressedFileName, FileMode.CreateNew))
            {
                // GZipStream.Read may return fewer bytes than asked; only the count read is
                // written.
                while (true)
                {
                    var buffer = new Byte[4096];
					var bytesRead = gzipStream.Read(buffer, 0, buffer.Length);
                    if (bytesRead == 0)
                    {
                        break;
                    }
					
                    decompressedFileStream.Write(buffer, 0, bytesRead);
                }
            }
		}
	}
}
