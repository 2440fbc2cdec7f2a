using System;

namespace Intuit.Jalrato.Map.Core.Platform
{
	/// <summary>
	/// This class provides a method to identify the specific windows platform / version  
	/// that is being executed on.
	/// </summary>
	public class WindowsVersion
	{
		public WindowsVersion()
		{		}

		#region Constructors and Destructors

		/// <summary>
		/// Runs once per process, so every Is method returns a value cached from the first use.
		/// </summary>
		static WindowsVersion() 
		{
			sCurrentOS = Environment.OSVersion;
			sWinVersion = WinVersion.UNKNOWN;
			switch (sCurrentOS.Platform)
			{
				case PlatformID.Win32Windows:
				{
					// 4.10 is Windows 98 and 4.90 is Windows ME; any other 9x version, such as
					// Windows 95, stays UNKNOWN.
					if (sCurrentOS.Version.Major == 4 && sCurrentOS.Version.Minor == 10)
						sWinVersion = WinVersion.WIN_98;
					else if (sCurrentOS.Version.Major == 4 && sCurrentOS.Version.Minor == 90)
						sWinVersion = WinVersion.WIN_ME;
					break;
				}

				case PlatformID.Win32NT:
				{
					if (sCurrentOS.Version.Major <= 4)
						sWinVersion = WinVersion.WIN_NT;
					else if (sCurrentOS.Version.Major == 5 && sCurrentOS.Version.Minor == 0)
						sWinVersion = WinVersion.WIN_2000;
					else if (sCurrentOS.Version.Major >= 5)
						sWinVersion = WinVersion.WIN_XP_OR_LATER;
					break;
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Identifies that the current platform is a windows 98
		/// </summary>
		/// <returns></returns>
		public static bool IsWindows98() { return (sWinVersion == WinVersion.WIN_98); }

		/// <summary>
		/// Identifies that the current platform is a windows me
		/// </summary>
		/// <returns></returns>
		public static bool IsWindowsME() { return (sWinVersion == WinVersion.WIN_ME); }

		/// <summary>
		/// Identifies that the current platform is a windows nt
		/// </summary>
		/// <returns></returns>
		public static bool IsWindowsNT() { return (sWinVersion == WinVersion.WIN_NT); }

		/// <summary>
		/// Identifies that the current platform is a windows 2000
		/// </summary>
		/// <returns></returns>
		public static bool IsWindows2000() { return (sWinVersion == WinVersion.WIN_2000); }
		
		/// <summary>
		/// Identifies that the current platform is a windows XP or later
		/// </summary>
		/// <returns></returns>
		public static bool IsWindowsXPOrLater() { return (sWinVersion == WinVersion.WIN_XP_OR_LATER); }


		#endregion

		#region Properties

		/// <summary>
		/// Returns the latest service pack string for the windows OS
		/// </summary>
		public static string ServicePackString
		{
			get { return sCurrentOS.ServicePack; }
		}
		#endregion

		#region Fields

		protected static System.OperatingSystem sCurrentOS;
		/// <summary>
		/// Platforms other than Win32Windows and Win32NT stay UNKNOWN, so every Is method returns
		/// false there.
		/// </summary>
		protected enum WinVersion {UNKNOWN, WIN_98, WIN_ME, WIN_NT, WIN_2000, WIN_XP_OR_LATER}
		protected static WinVersion sWinVersion;

		#endregion
	}

}
