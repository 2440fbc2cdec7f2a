/*
 * Validates an XML string against a schema set and keeps the outcome on the instance in IsValidXml
 * and ValidationError. The three public overloads build a schema set from an inline schema string
 * or from a namespace and location. They then share one routine that reads the whole document with
 * a validating reader whose errors go to ValidationCallBack.
 */
using System.Xml;
using System.IO;
using System.Xml.Schema;

namespace Intuit.Jalrato.Map.Core.Xml
{
    /// <summary>
    /// Collects results on the instance; each validation starts IsValidXml again as valid.
    /// </summary>
    public class XmlSchemaValidator
    {
        public XmlSchemaValidator()
        {

        }

        private string validationError = "";
        public string ValidationError
        {
            get
            {
                return this.validationError;
            }
            set
            {
                this.validationError = value;
            }
        }

        private bool isValidXml = true;
        public bool IsValidXml
        {
            get
            {
                return this.isValidXml;
            }
        }

        /// <summary>
        /// Because a handler is attached, schema violations arrive here instead of being thrown,
        /// and reading continues. Each violation overwrites ValidationError, so only the last
        /// message is kept.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            this.isValidXml = false;
            this.ValidationError = args.Message;
        }

        private XmlReaderSettings CreateReaderSettings(XmlSchemaSet xmlSchemaSet)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = xmlSchemaSet;
            settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
            return settings;
        }

        public bool ValidateXmlAgainstSchema(string xmlDocString, XmlSchemaSet xmlSchemaSet)
        {
            // Reset so that an earlier failure on this instance does not carry into this result.
            this.isValidXml = true;

            if(xmlDocString == null || xmlDocString.Length < 1)
            {
                this.ValidationError = "Xml document is empty! ";
                return false;
            }

            try
            {
                XmlReaderSettings settings = CreateReaderSettings(xmlSchemaSet);

                StringReader sReader = new StringReader(xmlDocString);

                using (XmlReader xmlReader = XmlReader.Create(sReader, settings))
                {
                    // Validation happens as nodes are read, so the empty loop drives the whole
                    // check.
                    while (xmlReader.Read())
                    {
                    }
                    xmlReader.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Malformed XML throws rather than calling the handler, which ends validation
                // early with the exception message.
                this.ValidationError = ex.Message;
                return false;
            }

            return this.isValidXml;

        }
        public bool ValidateXmlAgainstSchema(string xmlDocString, string schemaDocString)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            XmlReader reader = XmlReader.Create(new StringReader(schemaDocString)); // New for .net 3.5
            // A null namespace lets the schema's own targetNamespace decide where it applies.
            // Errors in loading the schema happen before the shared try block, so they propagate
            // to the caller.
            schemaSet.Add(null, reader);
            return ValidateXmlAgainstSchema(xmlDocString, schemaSet);
        }

        public bool ValidateXmlAgainstSchema(string xmlDocString, string schemaUrn, string schemaUri)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            schemaSet.Add(schemaUrn, schemaUri);
            return ValidateXmlAgainstSchema(xmlDocString, schemaSet);
        }
    }
}
