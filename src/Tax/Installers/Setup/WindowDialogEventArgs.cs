using System;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Carries a dialog to whoever answers ApplicationUtilsMediator.GetErrorWindowDialog.
    /// </summary>
    public class WindowDialogEventArgs : EventArgs
    {
        private Form m_messageWindow;

        public WindowDialogEventArgs(Form messageWindow)
        {
            m_messageWindow = messageWindow;
        }

        public Form MessageWindow
        {
            get { return m_messageWindow; }
        }
    }
}
