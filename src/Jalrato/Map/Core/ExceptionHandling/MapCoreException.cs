using System;
using System.Runtime.Serialization;

using Intuit.Jalrato.Map.Core;

namespace Intuit.Jalrato.Map.Core.ExceptionHandling
{
	/// <summary>
	/// Thrown by routines in the MAP CORE module that detect a problem for which there is no more specific exception
	/// </summary>
	/// <remarks>
	/// Error Codes are of the form: CoreNNN, where N is a digit and the system reserves the first 1 - 1000 for general 
	/// error codes and 1001 - 4000 for showing ModuleClass specific error codes.
	/// </remarks>
	[Serializable]
	public class MapCoreException : MapArchitectureException 
	{
		/// <summary>
		/// Ties every exception of this type to the core module.
		/// </summary>
		public override int ModuleId { get { return (int)MapModuleId.MapCore; } }

		#region Constructors and Destructors

		/// <summary>
		/// Constructs an exception with no other description or inner exception.
		/// </summary>
		public MapCoreException() : base() {}

		/// <summary>
		/// Constructs an exception with the specified message
		/// </summary>
		/// <param name="message"></param>
		public MapCoreException(string message) : base(message) {}

		/// <summary>
		/// Constructs an exception with the specified message and inner exception
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public MapCoreException(string message, Exception innerException) : base (message, innerException)	{}

		/// <summary>
		/// Constructs an exception with the specified serialized exception contents
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public MapCoreException(SerializationInfo info, StreamingContext context) : base (info, context)
		{}

		#endregion

	}
}
