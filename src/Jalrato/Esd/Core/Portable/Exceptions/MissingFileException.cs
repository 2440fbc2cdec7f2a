using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
	/// <summary>
	/// A required file was not found.
	/// </summary>
	[Serializable]
	public class MissingFileException : CoreModuleException
	{
		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info">
		/// The data to deserialize the object from.
		/// </param>
		/// <param name="context">
		/// The source for this deserialization.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// The info parameter is null.
		/// </exception>
		/// <exception cref="SerializationException">
		/// An exception occurred while deserializing the object. 
		/// </exception>
		public MissingFileException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Creates a new instance of MissingFileException.
		/// </summary>
		/// <param name="fileName"></param>
		public MissingFileException(string fileName)
			: base(string.Format(mMessageFormat, fileName))
		{
		}
		
		/// <summary>
		/// This maps every instance to the MissingFile core error.
		/// </summary>
		protected override CoreErrorEnum CoreError
		{
			get { return CoreErrorEnum.MissingFile; }
		}

		/// <summary>
		/// Static initializers run before the first instance constructor, so the format is set when
		/// the base call uses it. Example: "setup.msi was not found."
		/// </summary>
		private static string mMessageFormat = "{0} was not found.";
	}
}
