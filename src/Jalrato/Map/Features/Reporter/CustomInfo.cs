using System;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// A report block with a caller-given name and caller-given name/value pairs.
    /// </summary>
    [Serializable]
    public class CustomInfo : ReportInfo
    {
        /// <summary>
        /// Creates an empty block; the name is both its display name and its element name.
        /// </summary>
        public CustomInfo(string name)
        {
            ReporterTraceSource.Instance.Enter(name);
            InfoDisplayName = name;
            SpecificationHeaderName = name;
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Adds a name/value pair to this block.
        /// </summary>
        public void AddCustomNameValuePair(string name, string value)
        {
            ReporterTraceSource.Instance.Enter(name, value);
            AddNameValuePair(name, value);
            ReporterTraceSource.Instance.Exit();
        }
    }
}
