/*
 * Holds three lists of file descriptions side by side: basic files, patches and installers. Each
 * array starts as a zero-length array, so reading a property before it is set yields an empty list
 * rather than null. The setters store whatever is assigned, including null.
 */
namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    public class CustomFileSetData
    {
        private BasicFileData[] mBasicFiles = new BasicFileData[0];
        private MicrosoftPatchData[] mMicrosoftPatches = new MicrosoftPatchData[0];
        private MicrosoftInstallerData[] mMicrosoftInstallers = new MicrosoftInstallerData[0];

        public BasicFileData[] BasicFiles
        {
            get { return mBasicFiles; }
            set { mBasicFiles = value; }
        }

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
    }
}
