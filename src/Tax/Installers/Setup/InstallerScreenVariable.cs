namespace Intuit.Tax.Installers.Setup
{
    using System;

    /// <summary>
    /// Screen Flow Dispacther custom variable for installer screen.
    /// </summary>
    public class InstallerScreenVariable : InstallVariable, ICloneable
    {
        private string m_prevScreen;
        private string m_nextScreen;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallerScreenVariable"/> class.
        /// </summary>
        /// <param name="name">
        /// Name of the member.
        /// </param>
        /// <param name="prev">
        /// Previous screen.
        /// </param>
        /// <param name="next">
        /// Next screen.
        /// </param>
        public InstallerScreenVariable(string name, string prev, string next)
            : base(name, name)
        {
            // The base receives the name as both name and value, so the variable's value is the
            // screen name itself. Prev and next are stored as given, including null.
            this.m_prevScreen = prev;
            this.m_nextScreen = next;
        }

        /// <summary>
        /// Gets PrevScreenName.
        /// </summary>
        public string PrevScreenName
        {
            get
            {
                return this.m_prevScreen;
            }
        }

        /// <summary>
        /// Gets NextScreenName.
        /// </summary>
        public string NextScreenName
        {
            get
            {
                return this.m_nextScreen;
            }
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        private InstallerScreenVariable(InstallerScreenVariable right)
            : base(right)
        {
            // Strings are immutable, so sharing these references still leaves the clone
            // independent for both screen names.
            this.m_prevScreen = right.PrevScreenName;
            this.m_nextScreen = right.NextScreenName;
        }

        /// <summary>
        /// Implementing the ICloneable Interface
        /// </summary>
        /// <returns> This is used to clone the elements and return the object <see cref="object"/></returns>
        public override object Clone()
        {
            // Returns the derived type, so callers can cast the clone back to
            // InstallerScreenVariable.
            return new InstallerScreenVariable(this);
        }
    }
}
