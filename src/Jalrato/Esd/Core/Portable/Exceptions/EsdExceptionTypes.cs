using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
    /// <summary>
    /// Marks the Esd exceptions (EsdApplicationException and its subclasses).
    /// </summary>
    public interface IEsdException
    {
    }

    /// <summary>
    /// Enum class for the priority of an Esd exception; ToString and Parse round-trip its name.
    /// </summary>
    [Serializable]
    public class EsdPriority
    {
        /// <summary>
        /// An error.
        /// </summary>
        public static readonly EsdPriority Error = new EsdPriority("Error");

        private readonly string mName;

        private EsdPriority(string name)
        {
            mName = name;
        }

        public static EsdPriority Parse(string name)
        {
            if (Error.mName == name)
            {
                return Error;
            }
            throw new ArgumentException("Unknown priority: " + name, "name");
        }

        public override string ToString()
        {
            return mName;
        }
    }

    /// <summary>
    /// Enum class for the modules of the Esd architecture.
    /// </summary>
    public class EsdArchitectureModuleEnum
    {
        /// <summary>
        /// The Core module.
        /// </summary>
        public static readonly EsdArchitectureModuleEnum Core = new EsdArchitectureModuleEnum(1);

        private readonly int mId;

        private EsdArchitectureModuleEnum(int id)
        {
            mId = id;
        }

        /// <summary>
        /// Gets the integer value representing the enum value.
        /// </summary>
        public int Id
        {
            get { return mId; }
        }
    }
}
