/*
 * Holds a file name with its contents as bytes; the string constructor stores the text's UTF-8
 * bytes.
 */
using System.Text;

namespace Intuit.Jalrato.Map.Features.QuickBaseApi
{
    /// <summary>
    /// A file to upload into a file-attachment field.
    /// </summary>
    public class FileAttachment
    {
        public FileAttachment(string fileName, byte[] contents)
        {
            FileName = fileName;
            Contents = contents;
        }

        /// <summary>
        /// UTF-8 turns "é" into two bytes, so Contents.Length can exceed the text's length.
        /// </summary>
        public FileAttachment(string fileName, string contents)
            : this(fileName, Encoding.UTF8.GetBytes(contents))
        {
        }

        public string FileName { get; private set; }
        public byte[] Contents { get; private set; }
    }
}
