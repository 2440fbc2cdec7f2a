using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
    /// <summary>
    /// The processes that hold files the installer must replace: the Esd FilesInUseDetectedEventArgs
    /// for the Setup's MSI layer.
    /// </summary>
    public class FilesInUseDetectedEventArgs : Intuit.Jalrato.Esd.Core.Specific.Installation.FilesInUseDetectedEventArgs
    {
        public FilesInUseDetectedEventArgs(Collection<Process> processes) : base(processes)
        {
        }
    }
}
