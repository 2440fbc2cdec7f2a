using System;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    /// <summary>
    /// How much the installer logs: nothing, verbose, or verbose with extra debugging output.
    /// </summary>
    public enum InstallLoggingMode
    {
        None,
        Verbose,
        Extended
    }

    /// <summary>
    /// Marks a class that installs packages (MsiInstallProvider).
    /// </summary>
    public interface IInstallProvider
    {
    }

    /// <summary>
    /// The kinds of patch data in an MsiPatchSequenceInfo (MSIPATCHDATATYPE).
    /// </summary>
    public enum MSIPATCHDATATYPE
    {
        PatchFile = 0,
        XmlPath = 1,
        XmlBlob = 2
    }

    /// <summary>
    /// MSIPATCHSEQUENCEINFO: one patch given to MsiDeterminePatchSequence and
    /// MsiDetermineApplicablePatches, which set its order and status.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct MsiPatchSequenceInfo
    {
        public string szPatchData;
        public MSIPATCHDATATYPE ePatchDataType;
        public int dwOrder;
        public uint uStatus;
    }

    /// <summary>
    /// The installer could not sequence the patches.
    /// </summary>
    [Serializable]
    public class DeterminePatchSequenceException : MsiException
    {
        public DeterminePatchSequenceException(uint errorCode, string message)
            : base(errorCode, message)
        {
        }

        protected override CoreErrorEnum CoreError
        {
            get { return CoreErrorEnum.DeterminePatchSequenceError; }
        }
    }
}

namespace Intuit.Jalrato.Esd.Core.Specific.Installation.Windows
{
    /// <summary>
    /// The type of a Fix1612 ProgressMessage.
    /// </summary>
    public enum ProgressMessageType
    {
    }
}
