using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A label painted over the controls behind it. Its background is TransparentBackColor, or
    /// white when that is Transparent, so that the text stays readable where the platform paints
    /// a transparent label with its parent's background.
    /// </summary>
    public class TransparentLabel : Label
    {
        public Color TransparentBackColor { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Color back = TransparentBackColor;
            if (back.A == 0)
                back = Color.White;
            using (SolidBrush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }
}
