namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
    using Intuit.Jalrato.Esd.Core.Specific;
    using Intuit.Jalrato.Esd.Core.Specific.Utilities;
    using System;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Some platforms such as QbdtEnterprise query MSI-based database directly and identify install-path and perform various operations on files therein.
	/// In contrast, ESD does not require direct read/write access to MSI-database.
	/// We use this strategy to install files at appropriate locations.
	/// For certain assemblies such as QbdtEnterprise, FileMap.dll, we need to finetrack the "identity" (version as well as DLL-name stored in PE-header) of the installed DLLs.
	/// To satisfy this requirement, ESD installer uses fusion API.
	/// </summary>
	[CLSCompliant(false)]
	public class FusionComApiInterop
	{
		[DllImport("Fusion.dll", CharSet = CharSet.Auto)]
		public static extern Int32 CreateAssemblyNameObject(out IAssemblyName ppAssemblyNameObj,
															String szAssemblyName,
															UInt32 dwFlags,
															IntPtr pvReserved);
	
		[DllImport("Fusion.dll", CharSet = CharSet.Auto)]
		public static extern Int32 CreateAssemblyEnum(out IAssemblyEnum ppEnum,
													  IntPtr pUnkReserved,
													  IntPtr pName,
													  UInt32 dwFlags,
													  IntPtr pvReserved);
	
		/// <summary>
		/// Returns the full display name of a fusion assembly name, including version, culture,
		/// public key token, public key, custom data, processor architecture and language id.
		/// </summary>
		public static String GetAssemblyFullName(IAssemblyName nativeAssemblyName)
		{
			const UInt32 ASM_DISPLAYF_VERSION             = 0x1;   
			const UInt32 ASM_DISPLAYF_CULTURE             = 0x2;   
			const UInt32 ASM_DISPLAYF_PUBLIC_KEY_TOKEN    = 0x4;   
			const UInt32 ASM_DISPLAYF_PUBLIC_KEY          = 0x8;   
			const UInt32 ASM_DISPLAYF_CUSTOM              = 0x10;  
			const UInt32 ASM_DISPLAYF_PROCESSORARCHITECTURE = 0x20;
			const UInt32 ASM_DISPLAYF_LANGUAGEID            = 0x40;
			
    		var displayName = ASM_DISPLAYF_VERSION |
							  ASM_DISPLAYF_CULTURE |
							  ASM_DISPLAYF_PUBLIC_KEY_TOKEN |
							  ASM_DISPLAYF_PUBLIC_KEY |
							  ASM_DISPLAYF_CUSTOM |
							  ASM_DISPLAYF_PROCESSORARCHITECTURE |
							  ASM_DISPLAYF_LANGUAGEID;
			
			// First call passes a null buffer and zero length to learn the needed size in
			// characters.
			Int32 nameLength = 0;
    		var hr = nativeAssemblyName.GetDisplayName(IntPtr.Zero, ref nameLength, displayName);
			// 0x8007007A is the HRESULT form of ERROR_INSUFFICIENT_BUFFER, the expected reply to
			// the sizing call; any other result, success included, is thrown as a COMException.
			if (hr == unchecked((Int32)0x8007007A))
			{
				// The length is in characters, so it is scaled by sizeof(char); for example, 60
				// characters need 120 bytes.
				var stringPtr = Marshal.AllocCoTaskMem(nameLength * sizeof(char));
				try
				{
					hr = nativeAssemblyName.GetDisplayName(stringPtr, ref nameLength, displayName);
					// Throws for a failed second call before the buffer is read.
					Marshal.ThrowExceptionForHR(hr);
					
					var assemblyFullName = Marshal.PtrToStringUni(stringPtr);
					return assemblyFullName;
				}
				finally
				{
					// The buffer is freed whether or not reading it succeeded.
					Marshal.FreeCoTaskMem(stringPtr);
				}
			}
			else
			{
				throw new System.Runtime.InteropServices.COMException("Unexpected HRESULT", hr);
			}
		}
	}
}
