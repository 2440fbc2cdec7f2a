/*
 * Static XML helpers for attribute lookup with an empty-string default, for wrapping a fragment in
 * a root element, and for schema validation that hands every validation event to a caller's
 * delegate. The three validation overloads build a schema set and converge on one routine, which
 * wraps unexpected exceptions in MapArchitectureException.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using Intuit.Jalrato.Map.Core.ExceptionHandling;
using System.Xml.Schema;

namespace Intuit.Jalrato.Map.Core.Xml
{
    public static class XmlUtil
    {
        public static string GetAttribute(XmlNode inNode, string inAttrName)
        {
            string strAttrVal = null;
            // A missing attribute yields an empty string, so callers cannot tell it apart from an
            // attribute that is present but empty.
            XmlAttribute attribute = inNode.Attributes[inAttrName];
            if (attribute == null)
                strAttrVal = "";
            else
                strAttrVal = attribute.Value;
            return strAttrVal;
        }

        /// <summary>
        /// Adds the root node to the given xml document
        /// </summary>
        /// <param name="oldXml">outer xml document </param>
        /// <param name="root">root node name</param>
        /// <returns>xml with root</returns>
        public static string AddRoot(string oldXml, string root)
        {
            // No escaping is done. AddRoot("<a/><b/>", "r") returns "<r>\n<a/><b/>\n</r>", which
            // gives several sibling elements one root.
            string xml = string.Format("<{0}>\n{1}\n</{0}>", root, oldXml);
            return xml;
        }


        // Keeping this to validate against one known URN/URI
        public delegate void XmlSchemaValidation(object sender, ValidationEventArgs e);

        public static void ValidateXmlAgainstSchema(string xmlDocString, string schemaUri, string schemaUrn, XmlSchemaValidation validateDelegate)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            // This overload takes the location before the namespace, and here swaps them back into
            // XmlSchemaSet.Add's namespace-then-location order.
            schemaSet.Add(schemaUrn, schemaUri);
            ValidateXmlAgainstSchema(xmlDocString, schemaSet, validateDelegate);
        }

        // Method to validate against resource-loaded xsd, and using delegate validation
        public static void ValidateXmlAgainstSchema(string xmlDocString, string schemaDocString, XmlSchemaValidation validateDelegate)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            XmlReader reader = XmlReader.Create(new StringReader(schemaDocString)); // New for .net 3.5
            schemaSet.Add(null, reader);
            ValidateXmlAgainstSchema(xmlDocString, schemaSet, validateDelegate);
        }

        public static void ValidateXmlAgainstSchema(string xmlDocString, XmlSchemaSet xmlSchemaSet, XmlSchemaValidation validateDelegate)
        {
            try
            {
                XmlReaderSettings settings = CreateReaderSettings(xmlSchemaSet, validateDelegate);

                StringReader sReader = new StringReader(xmlDocString);

                using (XmlReader xmlReader = XmlReader.Create(sReader, settings))
                {
                    // Reading every node performs the validation. Schema violations go to the
                    // delegate, and the loop keeps going unless the delegate throws.
                    while (xmlReader.Read())
                    {
                    }
                    xmlReader.Close();
                }
            }
            catch (Exception ex)
            {
                MapArchitectureException.WrapNonMapException("Error in validating xml content against xsd!", ex);
                // A non-map exception is wrapped and thrown from the call above. When the
                // exception already is a MapArchitectureException, that call returns and this line
                // rethrows it unchanged.
                throw;
            }
        }

        private static XmlReaderSettings CreateReaderSettings(XmlSchemaSet xmlSchemaSet, XmlSchemaValidation validateDelegate)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = xmlSchemaSet;
            settings.ValidationEventHandler += new ValidationEventHandler(validateDelegate);
            return settings;
        }
    }
}
