/*
 * Mutable pair of a process id and its start time, so a process can be told apart from a later one
 * that reuses the same id.
 */
namespace Intuit.Jalrato.Esd.Core.Specific.RestartManager
{
    using System;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Identifies a process by its id and its start time.
    /// </summary>
    [CLSCompliant(false)]
    public class UniqueProcess
    {
        private uint mProcessId;
        /// <summary>
        /// FILETIME is a struct, so the property hands out and stores copies rather than
        /// references.
        /// </summary>
        private FILETIME mProcessStartTime;

        public uint ProcessId
        {
            get
            {
                return mProcessId;
            }
            set
            {
                mProcessId = value;
            }
        }

        public FILETIME ProcessStartTime
        {
            get
            {
                return mProcessStartTime;
            }
            set
            {
                mProcessStartTime = value;
            }
        }
    }
}
