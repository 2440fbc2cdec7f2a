using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    /// <summary>
    /// The publishing phases a package can be in.
    /// </summary>
    public enum PublishingPhase
    {
        Author,
        Test,
        Verified,
        Live
    }

    /// <summary>
    /// The type of an update package.
    /// </summary>
    public enum UpdateType
    {
        Update
    }

    /// <summary>
    /// The importance of an update package; 0 is required.
    /// </summary>
    public enum UpdateImportance
    {
        Required = 0,
        Optional
    }

    /// <summary>
    /// A component of an application, named under the application's domain and version.
    /// </summary>
    public class ComponentDescriptor : DeliveryTarget
    {
    }

    /// <summary>
    /// A plain file of a delivery package.
    /// </summary>
    public class BasicFileInfo : DeliveryPackageFileInfo
    {
        internal BasicFileInfo(BasicFileData basicFileData, DeliveryPackageData deliveryPackageData)
            : base(basicFileData.FileName, deliveryPackageData)
        {
        }
    }

    /// <summary>
    /// A patch package file of a delivery package, with its patch applicability XML.
    /// </summary>
    public class MicrosoftPatchFileInfo : DeliveryPackageFileInfo
    {
        internal MicrosoftPatchFileInfo(MicrosoftPatchData microsoftPatchData, DeliveryPackageData deliveryPackageData)
            : base(microsoftPatchData.PatchFileName, deliveryPackageData)
        {
            PatchXml = microsoftPatchData.PatchXml;
        }

        public string PatchXml
        {
            get;
            private set;
        }
    }
}
