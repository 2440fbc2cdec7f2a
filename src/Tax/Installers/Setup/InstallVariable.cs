using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A named value of the install configuration (config.xml) or of the running install.
    /// </summary>
    public abstract class InstallVariable : ICloneable
    {
        protected string m_name;
        protected object m_value;

        protected InstallVariable(string name, object value)
        {
            m_name = name;
            m_value = value;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        protected InstallVariable(InstallVariable right)
        {
            m_name = right.m_name;
            m_value = right.m_value;
        }

        public string Name
        {
            get { return m_name; }
        }

        public object Value
        {
            get { return m_value; }
        }

        public abstract object Clone();

        // for the data source, when it resolves [NAME] references in the value
        internal void setValue(object value)
        {
            m_value = value;
        }

        public override string ToString()
        {
            return m_value == null ? null : m_value.ToString();
        }
    }
}
