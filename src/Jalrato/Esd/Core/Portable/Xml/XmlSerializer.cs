namespace Intuit.Jalrato.Esd.Core.Portable.Xml
{
    using Intuit.Jalrato.Esd.Core.Specific.Xml;
    using Intuit.Jalrato.Esd.Core.Util;

    /// <summary>
    /// Serialize/deserialize object to/from XML.
    /// </summary>
    public abstract class XmlSerializer
    {
        /// <summary>
        /// Initializes a new instance of the XmlSerializer class.
        /// </summary>
        protected XmlSerializer()
        {
        }

        /// <summary>
        /// Serialize the object to XML.
        /// </summary>
        /// <param name="obj">The object to be serialized.</param>
        public static string ToXml(object obj)
        {
            // Validation happens here because DoToXml in XmlSerializerImpl calls obj.GetType()
            // without checking for null.
            ParamValidator.CheckIsNotNull(obj, "obj");
            return CreateInstance().DoToXml(obj);
        }

        /// <summary>
        /// Deserialize the object from XML.
        /// </summary>
        /// <param name="obj">The object to be deserialized.</param>
        /// <param name="xml">XML needed to be deserialized.</param>
        /// <returns>The object with data specified by XML.</returns>
        public static object FromXml(object obj, string xml)
        {
            // Here obj only supplies the target type. The returned object is a new instance, and
            // obj is not filled in.
            ParamValidator.CheckIsNotNull(obj, "obj");
            // Empty or null XML is rejected before any parsing.
            ParamValidator.CheckIsNotNullOrEmptyString(xml, "xml");
            return CreateInstance().DoFromXml(obj, xml);
        }

        /// <summary>
        /// Serialize the specified object to XML.
        /// </summary>
        /// <param name="obj">The object to be serialized.</param>
        /// <returns>The XML string representing the specified object.</returns>
        public abstract string DoToXml(object obj);

        /// <summary>
        /// Deserialize the object from XML.
        /// </summary>
        /// <param name="obj">The object to be deserialized.</param>
        /// <param name="xml">The XML string from which the object is deserialized.</param>
        /// <returns>The counterpart object of the specified XML string.</returns>
        public abstract object DoFromXml(object obj, string xml);

        /// <summary>
        /// Create a new instance of XmlSerializer.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected static XmlSerializer CreateInstance()
        {
            // A new XmlSerializerImpl is built on every call and nothing is cached, so the static
            // methods keep no shared state.
            return new XmlSerializerImpl();
        }
    }
}
