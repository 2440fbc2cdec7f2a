/*
 * Keeps the four product fields as name/value pairs of the base report block, so they are packed
 * like any other pair. Each property reads the pair of its name and writes by replacing that pair,
 * which keeps one pair per name.
 */
using System;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The product a report is about: name, subproduct, release and version.
    /// </summary>
    [Serializable]
    public class ProductInfo : ReportInfo
    {
        /// <summary>
        /// Starts every field as an empty string, so all four pairs exist from construction on.
        /// </summary>
        public ProductInfo()
            : this(string.Empty, string.Empty, string.Empty, string.Empty)
        {
        }

        public ProductInfo(string productName, string subproductName, string productRelease, string productVersion)
        {
            ReporterTraceSource.Instance.Enter();
            InfoDisplayName = "Product Info";
            ProductName = productName;
            SubproductName = subproductName;
            ProductRelease = productRelease;
            ProductVersion = productVersion;
            ReporterTraceSource.Instance.Exit();
        }

        public string ProductName
        {
            get { return SelectSingleNameValuePairValue("ProductName"); }
            set { SetPair("ProductName", value); }
        }

        public string SubproductName
        {
            get { return SelectSingleNameValuePairValue("SubproductName"); }
            set { SetPair("SubproductName", value); }
        }

        public string ProductRelease
        {
            get { return SelectSingleNameValuePairValue("ProductRelease"); }
            set { SetPair("ProductRelease", value); }
        }

        public string ProductVersion
        {
            get { return SelectSingleNameValuePairValue("ProductVersion"); }
            set { SetPair("ProductVersion", value); }
        }

        /// <summary>
        /// Replaces the pair of that name, so an error override can change a field.
        /// </summary>
        private void SetPair(string name, string value)
        {
            NameValuePair old = SelectSingleNameValuePair(name);
            // On the first set, which comes from the constructor, there is no pair yet and only
            // the add runs; later sets remove the old pair first, so a name never appears twice.
            if (old != null)
            {
                RemoveNameValuePair(old);
            }
            // A null value is stored as an empty string, so the pair never carries null.
            AddNameValuePair(name, value ?? string.Empty);
        }
    }
}
