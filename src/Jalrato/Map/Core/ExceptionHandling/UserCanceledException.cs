/*
 * Defines the map architecture exception for a user cancellation, which adds only a distinct error
 * number to the base type's identifiers.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Core.ExceptionHandling
{
    /// <summary>
    /// Description: The class for the User Cancel Exception
    /// </summary>
    [Serializable]
    public class UserCanceledException : MapArchitectureException
    {
        /// <summary>
        /// Returns 2 in place of the base class's 0, while ArchitectureId, ModuleId and
        /// OperationalId keep their inherited values.
        /// </summary>
        public override int ErrorId
        {
            get
            {
                return 2;
            }
        }

        public UserCanceledException()
            : base()
        {
        }

        public UserCanceledException(string message)
            : base(message)
        {
        }

        public UserCanceledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public UserCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
