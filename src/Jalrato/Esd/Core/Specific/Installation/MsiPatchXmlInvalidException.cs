/*
 * Exception for XML rejected as an invalid MSI patch description; it reports the
 * InvalidMsiPatchXml core error and puts the offending XML text into its message.
 */
using System;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    #region EXCEPTION
    [Serializable()]
    public class MsiPatchXmlInvalidException : CoreModuleException
    {
        protected override Intuit.Jalrato.Esd.Core.Portable.Exceptions.CoreErrorEnum CoreError
        {
            get { return Intuit.Jalrato.Esd.Core.Portable.Exceptions.CoreErrorEnum.InvalidMsiPatchXml; }
        }
        private static string MESSAGE_FORMAT = "The xml is invalid: {0}";

        #region "Constructors"

        public MsiPatchXmlInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The whole xml string is formatted into the message, so for xml "&lt;a&gt;" the message
        /// reads "The xml is invalid: &lt;a&gt;".
        /// </summary>
        public MsiPatchXmlInvalidException(string xml )
            : base(String.Format(MESSAGE_FORMAT, xml))
        {
        }

        #endregion
    }
    #endregion
}
