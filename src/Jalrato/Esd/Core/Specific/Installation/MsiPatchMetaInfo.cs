using System;
using System.Xml;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    /// <summary>
    /// A patch package as its patch applicability XML (what MsiExtractPatchXMLData gives)
    /// describes it: the patch code and the product it targets.
    /// </summary>
    [Serializable]
    public class MsiPatchMetaInfo
    {
        /// <exception cref="MsiPatchXmlInvalidException">The XML cannot be read or lacks the
        /// PatchGUID or the TargetProductCode.</exception>
        public MsiPatchMetaInfo(string patchXml, string fileName, long fileSize)
        {
            Xml = patchXml;
            FileName = fileName;
            FileSize = fileSize;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(patchXml);
                PatchCode = doc.DocumentElement.GetAttribute("PatchGUID");
                XmlNodeList products = doc.GetElementsByTagName("TargetProductCode", doc.DocumentElement.NamespaceURI);
                ProductCode = products.Count > 0 ? products[0].InnerText.Trim() : "";
            }
            catch (XmlException)
            {
            }
            if (string.IsNullOrEmpty(PatchCode) || string.IsNullOrEmpty(ProductCode))
            {
                throw new MsiPatchXmlInvalidException(patchXml);
            }
        }

        /// <summary>
        /// The patch applicability XML, as given.
        /// </summary>
        public string Xml { get; private set; }

        public string FileName { get; set; }

        public long FileSize { get; set; }

        public string PatchCode { get; private set; }

        /// <summary>
        /// The product code of the (first) product the patch targets.
        /// </summary>
        public string ProductCode { get; private set; }

        public SignatureData Signature { get; set; }
    }
}
