/*
 * Wraps the QuickBase XML API. Every public method builds its request fields as escaped XML
 * snippets with Element or FieldElement, passes them to Call, and reads its result out of the
 * returned reply document. Call wraps the snippets in a qdbapi document and adds the ticket and
 * optional app token when asked. It posts the request as UTF-8 to the environment's base address
 * plus db/ and the dbid, and throws unless the reply's errcode is 0. The ticket is fixed at
 * construction, either given directly or obtained by signing in; the app token can be set at any
 * time and applies to later calls.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml;
using Intuit.Jalrato.Map.Core.Net;
using Intuit.Jalrato.Map.Features.Reporter.Transport;

namespace Intuit.Jalrato.Map.Features.QuickBaseApi
{
    /// <summary>
    /// Client of the QuickBase HTTP/XML API: each call posts a &lt;qdbapi&gt; request to
    /// {base address}/db/{dbid} with the action in the QUICKBASE-ACTION header. The base address
    /// comes from the QUICKBASE_URL environment variable.
    /// </summary>
    public class QuickBaseClient
    {
        /// <summary>
        /// The environment variable holding the server's base address, e.g. http://127.0.0.1:8080/.
        /// </summary>
        public const string BaseAddressVariable = "QUICKBASE_URL";

        /// <summary>
        /// Sent in every call made with withTicket true; it is set once in a constructor and never
        /// changed afterwards.
        /// </summary>
        private readonly string mTicket;
        /// <summary>
        /// Optional: while null or empty, it is left out of requests.
        /// </summary>
        private string mAppToken;

        public QuickBaseClient(string ticket)
        {
            mTicket = ticket;
        }

        /// <summary>
        /// Signs in with API_Authenticate and keeps the ticket it returns.
        /// </summary>
        public QuickBaseClient(string userName, string password)
        {
            // Sign-in goes to the main dbid without a ticket, since none exists yet. Element
            // escapes the credentials, so characters such as & or < are sent as entities.
            XmlDocument reply = Call("main", "API_Authenticate",
                Element("username", userName) + Element("password", password), false);
            // The reply's ticket element becomes this client's ticket; Call has already thrown if
            // errcode was not 0.
            mTicket = reply.DocumentElement.SelectSingleNode("ticket").InnerText;
        }

        public string AppToken
        {
            get { return mAppToken; }
            set { mAppToken = value; }
        }

        /// <summary>
        /// The schema of an application (its tables) or of a table (its fields).
        /// </summary>
        public GetSchemaOutput GetSchema(string dbid)
        {
            // API_GetSchema takes no extra fields, so the body is empty and only the ticket and
            // app token are sent.
            XmlDocument reply = Call(dbid, "API_GetSchema", string.Empty, true);
            GetSchemaOutput output = new GetSchemaOutput();
            // Both loops read under the reply's table element. A list that is absent just yields
            // no entries, because SelectNodes then returns an empty node list.
            XmlNode table = reply.DocumentElement.SelectSingleNode("table");
            foreach (XmlElement chdbid in table.SelectNodes("chdbids/chdbid"))
            {
                output.tableStructured.childDatabaseIDCollection.childDatabaseIDs.Add(
                    new ChildDatabaseID { name = chdbid.GetAttribute("name"), value = chdbid.InnerText });
            }
            foreach (XmlElement fieldElement in table.SelectNodes("fields/field"))
            {
                Field field = new Field();
                // The array is sized for every child node, including text and comment nodes, then
                // filled with elements only and shrunk to the count found. For example, 5 child
                // nodes of which 3 are elements give a 3-element array.
                field.elements = new XmlElement[fieldElement.ChildNodes.Count];
                int count = 0;
                foreach (XmlNode child in fieldElement.ChildNodes)
                {
                    if (child is XmlElement)
                    {
                        field.elements[count++] = (XmlElement)child;
                    }
                }
                Array.Resize(ref field.elements, count);
                field.attributes = new XmlAttribute[fieldElement.Attributes.Count];
                // Attributes are copied in document order, so entries such as id and field_type
                // appear as the server wrote them.
                fieldElement.Attributes.CopyTo(field.attributes, 0);
                output.tableStructured.fieldCollection.fields.Add(field);
            }
            return output;
        }

        /// <summary>
        /// Adds a record; the keys are field names (labels with spaces as underscores).
        /// </summary>
        /// <returns>The new record's id.</returns>
        public int AddRecord(string tableId, SortedList fields)
        {
            StringBuilder body = new StringBuilder();
            foreach (DictionaryEntry entry in fields)
            {
                // Each key is lower-cased before it is sent as the name attribute, so "Error_Text"
                // goes out as "error_text". Fields follow the SortedList's key order.
                body.Append(FieldElement("name", entry.Key.ToString().ToLowerInvariant(), entry.Value));
            }
            XmlDocument reply = Call(tableId, "API_AddRecord", body.ToString(), true);
            return int.Parse(reply.DocumentElement.SelectSingleNode("rid").InnerText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Changes a record; the keys are field ids, a value may be a FileAttachment.
        /// </summary>
        public void EditRecord(string tableId, int rid, SortedList fields)
        {
            // rid comes first to identify the record. It is formatted with the invariant culture,
            // so 1234 is sent as "1234" with no group separator.
            StringBuilder body = new StringBuilder(Element("rid", rid.ToString(CultureInfo.InvariantCulture)));
            foreach (DictionaryEntry entry in fields)
            {
                // Keys are field ids, turned into text with the invariant culture; a
                // FileAttachment value becomes a file upload in FieldElement.
                body.Append(FieldElement("fid", Convert.ToString(entry.Key, CultureInfo.InvariantCulture), entry.Value));
            }
            Call(tableId, "API_EditRecord", body.ToString(), true);
        }

        /// <summary>
        /// Runs a query; each record comes back keyed by field label, checkbox values as bool and
        /// the others as text. metaInfo holds each label's field type.
        /// </summary>
        public void DoQuery(string tableId, string query, out SortedList[] records, out SortedList metaInfo)
        {
            // The structured format returns a fields section plus records whose f elements carry
            // field ids, which the code below resolves to labels.
            XmlDocument reply = Call(tableId, "API_DoQuery", Element("query", query) + Element("fmt", "structured"), true);
            XmlNode table = reply.DocumentElement.SelectSingleNode("table");
            Hashtable labels = new Hashtable();
            metaInfo = new SortedList();
            foreach (XmlElement field in table.SelectNodes("fields/field"))
            {
                // labels maps field id to label, and metaInfo maps label to field type. A later
                // field with the same label replaces the earlier one in both.
                string label = field.SelectSingleNode("label").InnerText;
                labels[field.GetAttribute("id")] = label;
                metaInfo[label] = field.GetAttribute("field_type");
            }
            XmlNodeList recordNodes = table.SelectNodes("records/record");
            // One SortedList per record, in reply order; an empty result gives a zero-length array
            // rather than null.
            records = new SortedList[recordNodes.Count];
            for (int i = 0; i < recordNodes.Count; i++)
            {
                records[i] = new SortedList();
                foreach (XmlElement f in recordNodes[i].SelectNodes("f"))
                {
                    string label = (string)labels[f.GetAttribute("id")];
                    // Only checkbox fields are converted: an f of "1" gives true, and any other
                    // text, including empty, gives false. A text field holding "1" stays the
                    // string "1".
                    if ((string)metaInfo[label] == "checkbox")
                    {
                        records[i][label] = f.InnerText == "1";
                    }
                    else
                    {
                        records[i][label] = f.InnerText;
                    }
                }
            }
        }

        private static string Element(string name, string value)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(name);
            // A null value becomes an empty element. Setting InnerText escapes markup, so "a<b" is
            // emitted as a&lt;b.
            element.InnerText = value ?? string.Empty;
            return element.OuterXml;
        }

        private static string FieldElement(string keyAttribute, string key, object value)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("field");
            element.SetAttribute(keyAttribute, key);
            // A FileAttachment is sent with its name in a filename attribute and its bytes
            // base64-encoded as the text; bytes 0x41 0x42 become "QUI=".
            FileAttachment file = value as FileAttachment;
            if (file != null)
            {
                element.SetAttribute("filename", file.FileName);
                element.InnerText = Convert.ToBase64String(file.Contents);
            }
            else
            {
                // Any other value is formatted with the invariant culture; a null value yields an
                // empty string.
                element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return element.OuterXml;
        }

        /// <summary>
        /// Posts one action and returns the reply, throwing when the server reports an error.
        /// </summary>
        private XmlDocument Call(string dbid, string action, string body, bool withTicket)
        {
            // The address is read on every call, so a change to the variable affects the next
            // request. An unset or empty variable fails before anything is sent.
            string baseAddress = Environment.GetEnvironmentVariable(BaseAddressVariable);
            if (string.IsNullOrEmpty(baseAddress))
            {
                throw new InvalidOperationException("The QuickBase address is not set (" + BaseAddressVariable + ").");
            }
            StringBuilder request = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><qdbapi>");
            // The app token is added only alongside the ticket, so the sign-in request carries
            // neither.
            if (withTicket)
            {
                request.Append(Element("ticket", mTicket));
                if (!string.IsNullOrEmpty(mAppToken))
                {
                    request.Append(Element("apptoken", mAppToken));
                }
            }
            // body is already escaped XML, so it is appended as is.
            request.Append(body).Append("</qdbapi>");

            // A new HTTP client is created for each call, and the action travels in a header
            // rather than in the body.
            HttpClientBase http = new HttpClientFactory().CreateHttpClient(HttpUserAgent.GetUserAgent());
            http.Headers.Add("QUICKBASE-ACTION", action);
            bool canceled;
            WebHeaderCollection responseHeaders;
            // The relative path resolves against the base address: a base ending in "/api/" yields
            // "/api/db/{dbid}". Without the trailing slash, "/api" yields "/db/{dbid}".
            byte[] response = http.PostData(new Uri(new Uri(baseAddress), "db/" + dbid), "application/xml",
                Encoding.UTF8.GetBytes(request.ToString()), out canceled, out responseHeaders);

            XmlDocument reply = new XmlDocument();
            // The reply is decoded as UTF-8 and parsed; a body that is not XML makes LoadXml throw
            // an XmlException.
            reply.LoadXml(Encoding.UTF8.GetString(response));
            XmlNode errcode = reply.DocumentElement.SelectSingleNode("errcode");
            // Success needs an errcode element whose text is exactly "0"; a missing errcode counts
            // as failure. The exception message uses errtext, or the whole reply when errtext is
            // absent.
            if (errcode == null || errcode.InnerText != "0")
            {
                XmlNode errtext = reply.DocumentElement.SelectSingleNode("errtext");
                throw new InvalidOperationException(action + " failed: " + (errtext != null ? errtext.InnerText : reply.OuterXml));
            }
            return reply;
        }
    }
}
