/*
 * Table layout panel that turns on double buffering when constructed, so its painting is buffered.
 */
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    public class DoubleBufferedTableLayoutPanel : TableLayoutPanel
    {
        public DoubleBufferedTableLayoutPanel() : base()
        {
            this.DoubleBuffered = true;
        }
    }
}
