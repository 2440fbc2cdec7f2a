namespace Intuit.Tax.Installers.Setup
{
    using System;

    /// <summary>
    /// Screen Flow Runtime custom variable 
    /// </summary>
    internal class RuntimeVariable : InstallVariable, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeVariable"/> class.
        /// </summary>
        /// <param name="name">
        /// Name of the member.
        /// </param>
        /// <param name="value">
        /// Value for the member.
        /// </param>
        public RuntimeVariable(string name, object value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="right">Right hand side</param>
        private RuntimeVariable(RuntimeVariable right)
            : base(right)
        {
        }

        /// <summary>
        /// Implementing the ICloneable Interface
        /// </summary>
        /// <returns> This is used to clone the elements and return the object <see cref="object"/></returns>
        public override object Clone()
        {
            // RuntimeVariable adds no fields, so the clone holds exactly what the base copy
            // constructor copies. It returns the derived type so callers can cast it back.
            return new RuntimeVariable(this);
        }
    }
}
