/*
 * Adapts a raw window handle to IWin32Window so it can be passed where WinForms expects a window,
 * such as a dialog owner; DesktopWindowWrapper wraps the handle returned by GetDesktopWindow.
 */
using System;

namespace Intuit.Jalrato.Map.SharedUIToolkit
{
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        private IntPtr mHwnd;
        public WindowWrapper(IntPtr handle)
        {
            this.mHwnd = handle;
        }
        #region IWin32Window Members

        public IntPtr Handle            // The Handle property of IWin32Window
        {
            get
            {
                return this.mHwnd;
            }
        }

        #endregion
    }

    public class DesktopWindowWrapper : WindowWrapper
    {
        public DesktopWindowWrapper():base(NativeMethods.GetDesktopWindow()){
        }

    }
}
