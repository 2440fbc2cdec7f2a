using System;
using System.IO;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The attributes of a file or folder, one pair per attribute flag.
    /// </summary>
    [Serializable]
    public class FileAttributesInfo : ReportInfo
    {
        public FileAttributesInfo(FileAttributes attributes)
        {
            ReporterTraceSource.Instance.Enter(attributes);
            InfoDisplayName = "File Attributes";
            foreach (FileAttributes flag in Enum.GetValues(typeof(FileAttributes)))
            {
                AddNameValuePair(flag.ToString(), (attributes & flag) == flag);
            }
            ReporterTraceSource.Instance.Exit();
        }
    }
}
