using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// An error of the install process.
    /// </summary>
    public class InstallerException : Exception
    {
        public InstallerException(string message)
            : base(message)
        {
        }

        public InstallerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
