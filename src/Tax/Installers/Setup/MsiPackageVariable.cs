/*
 * Describes one MSI package for setup to install, and lets it be copied. The package path lives in
 * the base class's value, reached through MsiPackagePath. Product code, order, visibility,
 * version, description and arguments are fixed by the constructor and exposed read-only. The
 * preinstall patch and publishing package start unset and are assigned later through their
 * setters. Clone builds a new instance through a private copy constructor that copies every field.
 */
using System;

namespace Intuit.Tax.Installers.Setup
{
    // Defines an MSI package to install
    public class MsiPackageVariable : InstallVariable, ICloneable
    {
        private string m_productCode;
        private int m_installOrder;
        private bool m_showInAddRemove;
        private string m_version;
        private string m_description;
        private string m_commandLineArgs;
        private string m_preinstallPatch;
        private string m_publishingPackage;

        /// <summary>
        /// The path goes to the base constructor rather than a field here, which is why
        /// MsiPackagePath reads the inherited value.
        /// </summary>
        public MsiPackageVariable(string name, string path, string productcode, int installOrder, bool showInAddRem, string version, string description, string cmdLineArgs)
            : base(name, path)
        {
            m_productCode = productcode;
            m_installOrder = installOrder;
            m_showInAddRemove = showInAddRem;
            m_version = version;
            m_description = description;
            m_commandLineArgs = cmdLineArgs;
        }

        #region Public Properties

        public string MsiPreinstallPatch
        {
            get { return m_preinstallPatch; }
            set { m_preinstallPatch = value; }
        }

        public string PublishingPackage
        {
            get { return m_publishingPackage; }
            set { m_publishingPackage = value; }
        }


        public string MsiPackagePath
        {
            // The "as" cast returns null instead of throwing if the base value holds something
            // other than a string.
            get { return m_value as string; }
            set { m_value = value; }
        }

        public string MsiProductCode
        {
            get { return m_productCode; }
        }

        public int InstallOrder
        {
            get { return m_installOrder; }
        }

        public bool ShowInAddRemove
        {
            get { return m_showInAddRemove; }
        }

        public string MsiVersion
        {
            get { return m_version; }
        }

        public string Description
        {
            get { return m_description; }
        }

        public string CommandLineArgs
        {
            get { return m_commandLineArgs; }
        }

        #endregion


        #region ICloneable Members

        /// <summary>
        /// Inherited state is left to the base copy constructor; this body copies each of the eight
        /// fields declared here.
        /// </summary>
        private MsiPackageVariable(MsiPackageVariable right)
            : base(right)
        {
            m_productCode = right.MsiProductCode;
            m_installOrder = right.InstallOrder;
            m_showInAddRemove = right.ShowInAddRemove;
            m_version = right.MsiVersion;
            m_description = right.Description;
            m_commandLineArgs = right.CommandLineArgs;
            m_preinstallPatch = right.MsiPreinstallPatch;
            m_publishingPackage = right.PublishingPackage;
        }

        /// <summary>
        /// Because the clone has its own fields, later setter calls on either copy do not change
        /// the other.
        /// </summary>
        public override object Clone()
        {
            return new MsiPackageVariable(this);
        }

        #endregion
    }
}
