using System.Xml;
using System.IO;
using System.Xml.Schema;

namespace Intuit.Jalrato.Map.Core.Xml
{
    /// <summary>
    /// Collects results on the instance; IsValidXml is never reset, so reusing one instance after a
    /// failure keeps reporting invalid.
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
        /// Only the last validation message is kept; earlier ones are overwritten.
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
            bool retVal = true;

            // Null or empty input is rejected before any reader is created.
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
                    while (xmlReader.Read())
                    {
                    }
                    xmlReader.Close();
                }
            }
            catch (System.Exception ex)
            {
                this.ValidationError = ex.Message;
                return false;
            }

            // Returns true even when the callback recorded schema errors; check IsValidXml for
            // those.
            return retVal;

        }
        public bool ValidateXmlAgainstSchema(string xmlDocString, string schemaDocString)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            XmlReader reader = XmlReader.Create(new StringReader(schemaDocString)); // New for .net 3.5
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
