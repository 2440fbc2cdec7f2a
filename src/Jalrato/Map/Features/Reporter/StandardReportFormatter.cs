/*
 * Builds the report XML by hand in a StringBuilder: an element named after the report holds
 * ReportSource and one element per report block, and each block holds its pairs and then its child
 * blocks. That text goes into the zip as a UTF-8 entry, each attachment's bytes follow as their
 * own entry, and the finished archive comes back as one byte array.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using Intuit.Jalrato.Map.Core.Xml;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Packs a report into a zip: the report tree as Report.xml, and every attachment under its
    /// zip file name.
    /// </summary>
    public class StandardReportFormatter : IReportFormatter
    {
        /// <summary>
        /// The name of the report tree inside the zip.
        /// </summary>
        public const string ReportEntryName = "Report.xml";

        public byte[] GetPackagedContent(Report report)
        {
            ReporterTraceSource.Instance.Enter(report);
            using (MemoryStream stream = new MemoryStream())
            {
                // leaveOpen is true, so disposing the archive (which writes its central directory)
                // leaves the memory stream readable; ToArray runs only after this using ends,
                // because before that the zip would be incomplete.
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    xml.Append(XmlFormatter.CreateStartTag(report.Name));
                    xml.Append(XmlFormatter.Create("ReportSource", report.ReportSource));
                    ReportInfoEnumerator infos = report.ReportInfos;
                    while (infos.MoveNext())
                    {
                        AppendInfo(xml, infos.Current);
                    }
                    xml.Append(XmlFormatter.CreateEndTag(report.Name));
                    WriteEntry(zip, ReportEntryName, Encoding.UTF8.GetBytes(xml.ToString()));

                    AttachmentEnumerator attachments = report.Attachments;
                    while (attachments.MoveNext())
                    {
                        Attachment attachment = attachments.Current;
                        // Zip entry names use forward slashes and are relative, so a name such as
                        // \Logs\app.log becomes Logs/app.log.
                        WriteEntry(zip, attachment.ZipFileName.Replace('\\', '/').TrimStart('/'), attachment.GetContents());
                    }
                }
                byte[] contents = stream.ToArray();
                ReporterTraceSource.Instance.ExitReturn(contents.Length);
                return contents;
            }
        }

        private static void AppendInfo(StringBuilder xml, ReportInfo info)
        {
            xml.Append(XmlFormatter.CreateStartTag(info.SpecificationHeaderName));
            NameValuePairEnumerator pairs = info.GetNameValuePairs();
            while (pairs.MoveNext())
            {
                xml.Append(XmlFormatter.Create(pairs.Current.Name, pairs.Current.Value ?? string.Empty));
            }
            ReportInfoEnumerator children = info.GetReportInfos();
            while (children.MoveNext())
            {
                AppendInfo(xml, children.Current);
            }
            xml.Append(XmlFormatter.CreateEndTag(info.SpecificationHeaderName));
        }

        private static void WriteEntry(ZipArchive zip, string name, byte[] contents)
        {
            // The entry stream is closed before the next CreateEntry, since in Create mode
            // ZipArchive allows only one entry open for writing at a time.
            using (Stream entry = zip.CreateEntry(name).Open())
            {
                entry.Write(contents, 0, contents.Length);
            }
        }
    }
}
