using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;

namespace Intuit.Jalrato.Map.Core.ExceptionHandling
{
    /// <summary>
    /// Description   : The default Exception for the Map Architecture.
    /// </summary>
    [Serializable]
    public class MapArchitectureException : ApplicationException
    {
        public int ArchitectureId
        {
            get
            {
                // Identical for every exception in this hierarchy; subclasses refine the code
                // through ModuleId and ErrorId.
                return 200;
            }
        }


        public virtual int ModuleId
        {
            get
            {
                return 0;
            }
        }


        public virtual int ErrorId
        {
            get
            {
                return 0;
            }
        }


        public int OperationalId
        {
            get
            {
                return 0;
            }
        }


        public MapArchitectureException() : base()
		{
		}

		public MapArchitectureException(string message) : base(message)
		{
		}

        public MapArchitectureException(string message, Exception innerException)
            : base(message, innerException)
		{
		}

        /// <summary>
        /// Needed so [Serializable] instances can be deserialized; subclasses must provide the same
        /// constructor.
        /// </summary>
        public MapArchitectureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// If innerException is not already a MapArchitectureException, wrap it within a new MapArchitectureException and throws that newly created exception. 
        /// </summary>
        /// <param name="message">Text describing the context of the exception</param>
        /// <param name="innerException">Exception to be wrapped</param>
        public static void WrapNonMapException(string message, Exception innerException)
        {
            WrapNonMapException(message, innerException, typeof(MapArchitectureException));
        }

        /// <summary>
        /// If innerException is not already a MapArchitectureException, wrap it within a desiredType exceptionand throws that newly created exception.
        /// </summary>
        /// <param name="message">Text describing the context of the exception</param>
        /// <param name="innerException">Exception to be wrapped</param>
        /// <param name="desiredType">Type of the exception to be wrapped around the innerException. It has to be an exception type inherited from MapArchitectureException </param>
        public static void WrapNonMapException(string message, Exception innerException, Type desiredType)
        {
            // A Map exception returns without throwing, so callers must rethrow the original
            // themselves, as XmlUtil does with "throw;".
            if (innerException is MapArchitectureException)
            {
                return;
            }

            Type[] ctorParamTypes = new Type[] { typeof(string), typeof(Exception) };
            // desiredType must have a (string, Exception) constructor, which may be non-public; if
            // it has none, ci is null and this throws NullReferenceException.
            ConstructorInfo ci = desiredType.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, ctorParamTypes, null);
            // A desiredType that is not a MapArchitectureException yields null, and throwing null
            // raises NullReferenceException.
            MapArchitectureException newEx = ci.Invoke(new object[] { message, innerException }) as MapArchitectureException;
            throw newEx;
        }

    }
}
