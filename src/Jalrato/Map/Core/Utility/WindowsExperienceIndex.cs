/*
 * Reads the Windows System Assessment Tool scores through WMI once, at construction, and exposes
 * them as nullable properties. InfoAvailable reports whether a valid assessment was read. Any
 * exception during the read is traced and yields false rather than escaping the constructor.
 */
using System;
using System.Linq;
using System.Management;
using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Utility
{
    public class WindowsExperienceIndex
    {
        public WindowsExperienceIndex()
        {
            InfoAvailable = RetrieveInfo();
        }

        private bool RetrieveInfo()
        {
            try
            {
                if (Environment.OSVersion.Version.Major < 6)
                {
                    return false;
                }

                if (!WmiUtilities.DoesWmiClassExist("Win32_WinSAT"))
                {
                    return false;
                }

                ObjectQuery query = new WqlObjectQuery("Select * From Win32_WinSAT"); // Please be careful to capital letter W, S, T 
                ManagementObjectSearcher mos = new ManagementObjectSearcher(query);
                ManagementObjectCollection mor = mos.Get();
                if (null == mor)
                {
                    return false;
                }

                float lowestScore = 0;
                foreach (ManagementObject mo in mor)
                {
                    var state = mo["WinSATAssessmentState"];
                    // The property is unboxed as UInt32, so null or any other type throws, and the
                    // catch turns that into false. Numbers outside the enum still convert and
                    // simply fail the Valid test.
                    AssessmentStatus = (AssessmentState)Enum.ToObject(typeof(AssessmentState), (UInt32)state);
                    if (AssessmentStatus == AssessmentState.Valid)
                    {
                        CpuScore = (float)mo["CPUScore"];
                        // The base score is the minimum of the five subscores: CPU 5.9, memory
                        // 5.5, graphics 4.2, D3D 6.0 and disk 5.9 give 4.2.
                        lowestScore = CpuScore.Value;

                        MemoryScore = (float)mo["MemoryScore"];
                        lowestScore = Math.Min(MemoryScore.Value, lowestScore);

                        GraphicsScore = (float)mo["GraphicsScore"];
                        lowestScore = Math.Min(GraphicsScore.Value, lowestScore);

                        D3DScore = (float)mo["D3DScore"];
                        lowestScore = Math.Min(D3DScore.Value, lowestScore);

                        DiskScore = (float)mo["DiskScore"];
                        lowestScore = Math.Min(DiskScore.Value, lowestScore);
                    }
                    else
                    {
                        // Any instance that is not Valid makes the whole result unavailable,
                        // although scores set from earlier instances remain.
                        return false;
                    }
                }

                // With several instances the minimum restarts at each CPU score, so BaseScore
                // follows the last one. With no instances it is 0 and the method still returns
                // true.
                BaseScore = lowestScore;

                return true;
            }
            catch (Exception ex)
            {
                CoreTraceSource.Instance.Error("Failed to retrieve WindowsExperienceIndex", ex);
                return false;
            }
        }

        public bool InfoAvailable { get; private set; }
        public AssessmentState AssessmentStatus { get; private set; }
        public float? CpuScore { get; private set; }
        public float? MemoryScore { get; private set; }
        public float? GraphicsScore { get; private set; }
        public float? D3DScore { get; private set; }
        public float? DiskScore { get; private set; }
        public float? BaseScore { get; private set; }


        /// <summary>
        /// The members are numbered 0 to 4 in declaration order, and the WMI value is mapped onto
        /// them by number alone.
        /// </summary>
        public enum AssessmentState : int
        {
            Unknown = 0,
            Valid,
            IncoherentWithHardware,
            NoAssessmentAvailable,
            Invalid
        }
    }
}
