using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
    /// <summary>
    /// Enum class for ESD errors.
    /// </summary>
    public class CoreErrorEnum
    {

        /// <summary>
        /// Requested method is not implemented.
        /// </summary>
        public static CoreErrorEnum NotImplemented = new CoreErrorEnum(1);

        /// <summary>
        /// An internal error.
        /// </summary>
        public static CoreErrorEnum InternalError = new CoreErrorEnum(2);

        /// <summary>
        /// A Data Object already exists.
        /// </summary>
        public static CoreErrorEnum DataObjectAlreadyExists = new CoreErrorEnum(3);

        /// <summary>
        /// A Data Object cannot be found.
        /// </summary>
        public static CoreErrorEnum DataObjectNotFound = new CoreErrorEnum(4);

        /// <summary>
        /// An MSI error has occurred.
        /// </summary>
        public static CoreErrorEnum MsiError = new CoreErrorEnum(5);

        /// <summary>
        /// A file that is expected to exist is missing.
        /// </summary>
        public static CoreErrorEnum MissingFile = new CoreErrorEnum(6);

        /// <summary>
        /// An invalid MSI patch file.
        /// </summary>
        public static CoreErrorEnum InvalidMsiPatchXml = new CoreErrorEnum(7);

        /// <summary>
        /// File signature is not valid.
        /// </summary>
        public static CoreErrorEnum InvalidSignature = new CoreErrorEnum(8);

        /// <summary>
        /// An error that occurred during patch sequence planning.
        /// </summary>
        public static CoreErrorEnum DeterminePatchSequenceError = new CoreErrorEnum(9);


        private int mId;

        /// <summary>
        /// The private constructor limits the values to the static fields above, with Ids 1 through
        /// 9.
        /// </summary>
        private CoreErrorEnum(int id)
        {
            mId = id;
        }


        /// <summary>
        /// Gets the integer value representing the enum value.
        /// </summary>
        public int Id
        {
            get
            {
                return mId;
            }
            set
            {
                mId = value;
            }
        }

    }

}

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{

    /// <summary>
    /// Class for holding update information data.
    /// </summary>
    [Serializable()]
    public class UpdateInfoData
    {

        /// <summary>
        /// Defaults to "Default", so an instance that never sets this property reports that value
        /// rather than null.
        /// </summary>
        private string mOptionalUpdateSelectionType = "Default";


        /// <summary>
        /// Class constructor.
        /// </summary>
        public UpdateInfoData()
        {
        }


        /// <summary>
        /// Gets or sets the update type.
        /// </summary>
        public string Type { get; set; }


        /// <summary>
        /// Gets or sets the importance level of the update.
        /// </summary>
        public string Importance { get; set; }


        /// <summary>
        /// Gets or sets the optional update selection type.
        /// </summary>
        public string OptionalUpdateSelectionType
        {
            get
            {
                return mOptionalUpdateSelectionType;
            }
            set
            {
                // Any value, including null, is stored as given, replacing the default.
                mOptionalUpdateSelectionType = value;
            }
        }
    }


}

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{

    /// <summary>
    /// Class for QBW data download uploading for testing.
    /// </summary>
    [Serializable()]
    public class File
    {

        /// <summary>
        /// Gets or sets the url to the download location.
        /// </summary>
        public string Url { get; set; }


        /// <summary>
        /// Gets or sets the local name of the download file.
        /// </summary>
        public string LocalName { get; set; }


        /// <summary>
        /// Class constructor.
        /// </summary>
        public File()
        {
        }
    }
}
