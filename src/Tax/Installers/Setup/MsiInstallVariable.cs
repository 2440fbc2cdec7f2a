using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// An MSI public property, passed to every package as NAME="value".
    /// </summary>
    public class MsiInstallVariable : InstallVariable, ICloneable
    {
        public MsiInstallVariable(string name, object value)
            : base(name, value)
        {
        }

        private MsiInstallVariable(MsiInstallVariable right)
            : base(right)
        {
        }

        public override object Clone()
        {
            return new MsiInstallVariable(this);
        }
    }
}
