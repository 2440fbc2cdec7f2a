using System;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Core.Native;

namespace Intuit.Jalrato.Map.Core.UX
{
    /// <summary>
    /// Represents window Win32 window wrapper.
    /// </summary>
    public class WindowWrapper
        : IWin32Window
    {
        /// <summary>
        /// This lets a raw HWND, such as one from native code, serve as the owner argument of
        /// Windows Forms calls that take IWin32Window.
        /// </summary>
        private IntPtr mHwnd;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowWrapper"/> class.
        /// </summary>
        /// <param name="handle">Window Win32 HWND.</param>
        public WindowWrapper(IntPtr handle)
        {
            // The handle is stored as given. It is not checked for zero and not owned, so nothing
            // is released with this wrapper.
            mHwnd = handle;
        }

        /// <summary>
        /// Gets the Win32 HWND for the window.
        /// </summary>
        public IntPtr Handle
        {
            get { return mHwnd; }
        }
    }

    /// <summary>
    /// Represents desktop Win32 window wrapper.
    /// </summary>
    public class DesktopWindowWrapper
        : WindowWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopWindowWrapper"/> class.
        /// </summary>
        public DesktopWindowWrapper()
            : base(User32NativeMethods.GetDesktopWindow())
        {
        }
    }
}
