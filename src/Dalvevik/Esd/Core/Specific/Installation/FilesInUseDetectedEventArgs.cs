using System;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
    /// <summary>
    /// The processes that hold files the installer must replace.
    /// </summary>
    public class FilesInUseDetectedEventArgs : EventArgs
    {
        public FilesInUseDetectedEventArgs(Collection<Process> processes)
        {
            Processes = processes;
        }

        public Collection<Process> Processes { get; private set; }
    }
}
