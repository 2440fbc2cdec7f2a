using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    [Serializable]
    public class MicrosoftInstallerSetData
    {
        /// <summary>
        /// Both arrays start empty, so a new set has no null members. The setters still accept
        /// null.
        /// </summary>
        private MicrosoftPatchData[] mMicrosoftPatches = new MicrosoftPatchData[0];
        private MicrosoftInstallerData[] mMicrosoftInstallers = new MicrosoftInstallerData[0];

        #region public properties

        public MicrosoftPatchData[] MicrosoftPatches
        {
            get { return mMicrosoftPatches; }
            set { mMicrosoftPatches = value; }
        }

        public MicrosoftInstallerData[] MicrosoftInstallers
        {
            get { return mMicrosoftInstallers; }
            set { mMicrosoftInstallers = value; }
        }

        #endregion public properties
    }

    /// <summary>
    /// Describes one installer file with its product identity and extra command-line arguments.
    /// </summary>
    [Serializable]
    public class MicrosoftInstallerData
    {
        #region public properties

        /// <summary>
        /// The GUID code identifying the product.
        /// </summary>
        /// <remarks>	Formerly known as the XID.</remarks>
        public string ProductCode { get; set; }

        /// <summary>
        /// Product version.
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// Name of installation file, including extension.
        /// </summary>
        public string InstallerFileName { get; set; }

        /// <summary>
        /// Additional command line arguments for install.
        /// </summary>
        public string InstallCommandLineArgs { get; set; }

        /// <summary>
        /// Additional command line arguments for reinstall/repair.
        /// </summary>
        public string ReinstallCommandLineArgs { get; set; }


        #endregion public properties
    }
}
