using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install.Internal
{
    /// <summary>
    /// A delivery package definition together with the XML it was read from.
    /// </summary>
    internal class DeliveryPackageDataReference
    {
        public DeliveryPackageData DeliveryPackageData { get; set; }

        public string DeliveryPackageXml { get; set; }
    }
}
