/*
 * Paints label text as a bold run followed by a regular run when the text holds exactly one '|',
 * and otherwise paints the text unchanged.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup.Controllers
{
    class LabelBold : Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            Point location = new Point(0, 0);
            string[] parts = this.Text.Split('|');
            // For "Total:|42" the split gives two parts, so "Total:" is measured and drawn bold
            // and "42" starts at the bold rectangle's right edge; "a|b|c" gives three parts and is
            // drawn whole, pipes included.
            if (parts.Length == 2)
            {
                Font baseFont = this.Font;
                Font boldFont = new Font(baseFont, FontStyle.Bold);
                Size boldSize = TextRenderer.MeasureText(parts[0], boldFont);
                Size normalSize = TextRenderer.MeasureText(parts[1], baseFont);
                Rectangle boldRect = new Rectangle(location, boldSize);
                Rectangle normalRect = new Rectangle(boldRect.Right, boldRect.Top, normalSize.Width, normalSize.Height);
                TextRenderer.DrawText(e.Graphics, parts[0], boldFont, boldRect, this.ForeColor);
                TextRenderer.DrawText(e.Graphics, parts[1], baseFont, normalRect, this.ForeColor);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, this.Text, this.Font, location, this.ForeColor);
            }
        }
    }
}
