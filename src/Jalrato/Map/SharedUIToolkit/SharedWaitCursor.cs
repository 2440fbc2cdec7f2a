/*
 * Temporarily replaces the WinForms current cursor and restores the saved one on Dispose, so it
 * belongs in a using block around slow work; WaitCursor shows the wait cursor.
 */
using System;
using System.Windows.Forms;


namespace Intuit.Jalrato.Map.SharedUIToolkit
{
    public class SafeCursor : IDisposable
    {
        Cursor saved;

        public SafeCursor(Cursor newCursor)
        {
            saved = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = newCursor;
        }

        public void Dispose()
        {
            System.Windows.Forms.Cursor.Current = saved;
        }
    }

    public class WaitCursor : SafeCursor
    {
        public WaitCursor()
            : base(Cursors.WaitCursor)
        {
        }
    }
}
