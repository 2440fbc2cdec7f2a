using System;
using System.IO;

using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Defines an attachment that holds its data in a memory stream.
    /// </summary>
    [Serializable]
    internal class MemoryStreamAttachment : Attachment
    {
        private MemoryStream mMemoryStream;

        /// <summary>
        /// Creates an instance
        /// </summary>
        /// <param name="fileName">The file name of the attachment.</param>
        /// <param name="memoryStream">The memory stream containing the attachment data.</param>
        public MemoryStreamAttachment(string fileName, MemoryStream memoryStream)
        {
            ReporterTraceSource.Instance.Enter();

            // Only the file name is checked. A null stream is accepted here and shows up later in
            // GetContents as an empty result.
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("fileName", fileName);
            // All three names get the same string, so the attachment is stored under the given
            // name unchanged.
            FullName = fileName;
            FileName = fileName;
            ZipFileName = fileName;
            MemoryStream = memoryStream;

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Gets or sets the memory stream.
        /// </summary>
        public MemoryStream MemoryStream
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.Exit();

                return mMemoryStream;
            }
            set
            {
                ReporterTraceSource.Instance.Enter();
                mMemoryStream = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets an array of bytes containing the entire contents of the stream.
        /// </summary>
        public override byte[] GetContents()
        {
            ReporterTraceSource.Instance.Enter();

            // Setting up a default return array of zero length
            var returnArray = new byte[0];

            try
            {
                // We cannot read any stream of MAX_INT bytes or more, so
                // we need to test the size first.
                if (MemoryStream.Length < Int32.MaxValue)
                {
                    // ToArray copies the whole buffer regardless of the stream's current Position.
                    returnArray = MemoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null stream, leaves the empty array as the result
                // instead of throwing.
                ReporterTraceSource.Instance.Error(ex);

                // if not able to get the contents, write the message to the error output
                Console.Error.WriteLine(ex.Message);
            }
            ReporterTraceSource.Instance.ExitReturn(returnArray);
            return returnArray;
        }
    }
}
