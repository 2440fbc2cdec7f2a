using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Core.UX
{
    /// <summary>
    /// Safe <see cref="System.Windows.Forms.Cursor"/> wrapper.
    /// </summary>
    public class SafeCursor
        : IDisposable
    {
        private Cursor saved = null;

        /// <summary>
        /// Sets a new cursor.
        /// </summary>
        /// <param name="newCursor"></param>
        public SafeCursor(Cursor newCursor)
        {
            // The cursor showing before construction is kept so that Dispose can put it back. Pair
            // each instance with a using block so the restore also runs when the wrapped work
            // throws.
            saved = Cursor.Current;
            Cursor.Current = newCursor;
        }
        
        /// <summary>
        /// Restores previous cursor.
        /// </summary>
        public void Dispose()
        {
            // Nested instances unwind to the right cursor only when they are disposed in reverse
            // order of creation.
            Cursor.Current = saved;
        }
    }

    /// <summary>
    /// Displays wait cursor. Must be used along with C# using clause so that
    /// wait cursor is reset to original.
    /// <example>
    /// <code>
    /// using (new WaitCursor())
    /// {
    ///     Thread.Sleep(5000);
    /// }
    /// </code>
    /// </example>
    /// </summary>
    public class WaitCursor
        : SafeCursor
    {
        /// <summary>
        /// Remembers the original cursor and displays wait 
        /// cursor until <see cref="IDisposable.Dispose()"/> is called.
        /// </summary>
        public WaitCursor()
            : base(Cursors.WaitCursor)
        {
        }
    }
}
