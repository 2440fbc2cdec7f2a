using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    /// <summary>
    /// The definition of a delivery package, as the server sends it in XML.
    /// </summary>
    [Serializable]
    public class DeliveryPackageData
    {
        public string Domain { get; set; }

        public string InternalName { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public DeliveryTargetData DeliveryTarget { get; set; }

        public LocalizedText[] DisplayTitle { get; set; }

        public ExtensionProperty[] ExtensionProperties { get; set; }

        public InstallerInfoData InstallerInfo { get; set; }

        public UpdateInfoData UpdateInfo { get; set; }

        public CustomFileSetData CustomFileSet { get; set; }

        public FileContentData FileContent { get; set; }

        /// <summary>
        /// Format: "Domain~ParentName~Name~Version~Platform~InternalName~MajorVersion.MinorVersion".
        /// </summary>
        public string GetUniqueId()
        {
            return Domain + "~" + DeliveryTarget.ParentName + "~" + DeliveryTarget.Name + "~" + DeliveryTarget.Version
                + "~" + DeliveryTarget.Platform + "~" + InternalName + "~" + MajorVersion + "." + MinorVersion;
        }
    }
}
