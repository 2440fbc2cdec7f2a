using System;

namespace Intuit.Tax.Installers.Setup.Common
{
    /// <summary>
    /// An MSI patch package (.msp) by name and path.
    /// </summary>
    public class MsiPatchPackageVariable : InstallVariable, ICloneable
    {
        public MsiPatchPackageVariable(string name, string path)
            : base(name, path)
        {
        }

        private MsiPatchPackageVariable(MsiPatchPackageVariable right)
            : base(right)
        {
        }

        public override object Clone()
        {
            return new MsiPatchPackageVariable(this);
        }
    }
}
