using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A value written after install as name=value into a section of an ini file.
    /// </summary>
    public class IniVariable : InstallVariable, ICloneable
    {
        private string m_iniFile;
        private string m_section;

        public IniVariable(string name, object value, string iniFile, string section)
            : base(name, value)
        {
            m_iniFile = iniFile;
            m_section = section;
        }

        private IniVariable(IniVariable right)
            : base(right)
        {
            m_iniFile = right.IniFile;
            m_section = right.Section;
        }

        public string IniFile
        {
            get { return m_iniFile; }
        }

        public string Section
        {
            get { return m_section; }
        }

        public override object Clone()
        {
            return new IniVariable(this);
        }
    }
}
