/*
 * Declares the Fusion COM interfaces for enumerating assemblies and reading their names.
 * GetNextAssembly hands out one IAssemblyName at a time, and that name's display name is then read
 * into a buffer the caller supplies.
 */
namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Fusion's IAssemblyName COM interface, up to GetDisplayName (the methods before it keep the
    /// vtable order).
    /// </summary>
    [ComImport]
    [Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [CLSCompliant(false)]
    public interface IAssemblyName
    {
        /// <summary>
        /// PreserveSig makes each method return its HRESULT instead of throwing, so callers must
        /// check the value.
        /// </summary>
        [PreserveSig]
        int SetProperty(uint PropertyId, IntPtr pvProperty, uint cbProperty);
        [PreserveSig]
        int GetProperty(uint PropertyId, IntPtr pvProperty, ref uint pcbProperty);
        [PreserveSig]
        int Finalize();
        /// <summary>
        /// pccDisplayName carries the buffer size in characters on the way in and the length needed
        /// on the way out.
        /// </summary>
        [PreserveSig]
        int GetDisplayName(IntPtr szDisplayName, ref int pccDisplayName, uint dwDisplayFlags);
    }

    /// <summary>
    /// Fusion's IAssemblyEnum COM interface.
    /// </summary>
    [ComImport]
    [Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAssemblyEnum
    {
        [PreserveSig]
        int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, uint dwFlags);
        [PreserveSig]
        int Reset();
        [PreserveSig]
        int Clone(out IAssemblyEnum ppEnum);
    }
}
