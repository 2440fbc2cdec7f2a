/*
 * Base exception for this toolkit. It fixes ModuleId to the ShareableUIs module, so every
 * exception derived from it is classified under that module, and it passes each constructor
 * straight to MapArchitectureException.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.SharedUIToolkit
{
    [Serializable()]
    public class SharedUIToolkitException : MapArchitectureException
    {
        #region Properties

        public override int ModuleId
        {
            get { return (int)MapModuleId.ShareableUIs; }
        }

        #endregion


        ////////////////////////////////////
        // Overriden Constructors

        public SharedUIToolkitException()
            : base()
        {
        }
        public SharedUIToolkitException(string message)
            : base(message)
        {
        }
        public SharedUIToolkitException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Needed for deserialization because the class is marked Serializable; it adds no fields
        /// of its own.
        /// </summary>
        public SharedUIToolkitException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
