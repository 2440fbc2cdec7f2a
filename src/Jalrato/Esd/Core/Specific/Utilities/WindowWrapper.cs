using System;
using System.Windows;
using System.Windows.Interop;

namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
	/// <summary>
	/// Exposes a native window handle as a Windows Forms owner window.
	/// </summary>
	public class WindowWrapper : System.Windows.Forms.IWin32Window
	{
		/// <summary>
		/// Creates a wrapper around a native window handle.
		/// </summary>
		/// <param name="handle">
		/// The native window handle.
		/// </param>
		public WindowWrapper(IntPtr handle)
		{
			Handle = handle;
		}

		/// <summary>
		/// Creates a wrapper around a WPF window.
		/// </summary>
		/// <param name="window">
		/// The WPF window.
		/// </param>
		public WindowWrapper(Window window)
		{
			// The handle is read once here. WindowInteropHelper.Handle is IntPtr.Zero until the
			// window's native handle exists.
			Handle = new WindowInteropHelper(window).Handle;
		}

		/// <summary>
		/// The native window handle.
		/// </summary>
		public IntPtr Handle { get; private set; }
	}
}
