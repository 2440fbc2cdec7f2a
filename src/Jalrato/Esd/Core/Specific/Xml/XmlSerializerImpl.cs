namespace Intuit.Jalrato.Esd.Core.Specific.Xml
{
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    using Intuit.Jalrato.Esd.Core.Portable.Xml;

    /// <summary>
    /// Implementation of XmlSerializer.
    /// </summary>
    public class XmlSerializerImpl : Intuit.Jalrato.Esd.Core.Portable.Xml.XmlSerializer
    {
        /// <summary>
        /// Initializes a new instance of the XmlSerializerImpl class.
        /// </summary>
        public XmlSerializerImpl()
        {
        }

        /// <summary>
        /// Serialize the specified object to XML.
        /// </summary>
        /// <param name="obj">The object to be serialized.</param>
        /// <returns>The XML string representing the specified object.</returns>
        public override string DoToXml(object obj)
        {
            XmlTextWriter writer = null;
            try
            {
                MemoryStream stream = new MemoryStream();
                writer = new XmlTextWriter(stream, new UTF8Encoding(false));

                // avoid to export default namespaces
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps the serializer from adding
                // xsi and xsd declarations to the root element.
                ns.Add(string.Empty, string.Empty);

                global::System.Xml.Serialization.XmlSerializer serializer =
                    new global::System.Xml.Serialization.XmlSerializer(obj.GetType());
                serializer.Serialize(writer, obj, ns);
                // The bytes are decoded with the same UTF-8 encoding the writer was given.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
            finally
            {
                if (writer != null)
                {
                    // Closing the writer also closes the memory stream. The string has already
                    // been taken by the time the finally runs.
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Deserialize the object from XML.
        /// </summary>
        /// <param name="obj">The object to be deserialized.</param>
        /// <param name="xml">The XML string from which the object is deserialized.</param>
        /// <returns>The counterpart object of the specified XML string.</returns>
        public override object DoFromXml(object obj, string xml)
        {
            XmlTextReader reader = null;
            try
            {
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
                reader = new XmlTextReader(stream);
                // DTDs are prohibited, so a document containing a DOCTYPE throws instead of being
                // parsed.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                // With no resolver, external entities and schemas are never fetched.
                reader.XmlResolver = null;

                global::System.Xml.Serialization.XmlSerializer serializer =
                    new global::System.Xml.Serialization.XmlSerializer(obj.GetType());
                // Returns a new object of obj's runtime type. XML that does not match that type
                // throws from Deserialize.
                return serializer.Deserialize(reader);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
    }
}
