/*
 * Supplies UI fonts through one lazily created shared instance, falling back to the system default
 * family when the requested family cannot be built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    class FontManager
    {
        private static object m_syncRoot = new Object();

        private static volatile FontManager s_instance;

        public static FontManager Instance
        {
            get
            {

                // Double-checked locking: the volatile field lets later calls skip the lock, and
                // the second check inside the lock stops two threads that both saw null from
                // creating two instances.
                if (s_instance == null)
                {
                    lock (m_syncRoot)
                    {
                        if (s_instance == null)
                        {
                            s_instance = new FontManager();
                        }
                    }
                }

                return s_instance;
            }
        }

        public Font GetUIFont(string familyName, float emSize)
        {
            // The short overload always asks for bold, point units and character set 0.
            return GetUIFont(familyName, emSize, FontStyle.Bold, GraphicsUnit.Point, 0);
        }


        public Font GetUIFont(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet)
        {
            Font font = null;

            try
            {
                font = new Font(familyName, emSize, style, unit, gdiCharSet);
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog("Exception: " + e.Message);
                try
                {
                    // Keeps the same size, style, unit and character set and swaps only the
                    // family. If this also throws, the user sees a message box and the exception
                    // goes on to the caller.
                    font = new Font(SystemFonts.DefaultFont.FontFamily, emSize, style, unit, gdiCharSet);
                }
                catch (Exception e2)
                {
                    ApplicationUtils.WriteLiteLog("Exception: " + e2.Message);
                    MessageBox.Show(String.Format("Error accessing System Default font\n {0}", e.Message), "System Fonts Error", MessageBoxButtons.OK);
                    throw;
                }
            }

            return font;
        }
    }
}
