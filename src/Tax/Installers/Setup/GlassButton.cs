using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A small glass-style button that shows its image, or a symbol such as a down arrow when
    /// it has none.
    /// </summary>
    public class GlassButton : Button
    {
        public enum SpecialSymbols
        {
            None,
            ArrowDown,
            ArrowUp,
            ArrowLeft,
            ArrowRight
        }

        public Color AlternativeFocusBorderColor { get; set; }
        public int CornerRadius { get; set; }
        public Color GlowColor { get; set; }
        public Color InnerBorderColor { get; set; }
        public bool isRoundedButton { get; set; }
        public bool ShowFocusBorder { get; set; }
        public bool ShowSpecialSymbol { get; set; }
        public SpecialSymbols SpecialSymbol { get; set; }
        public Color SpecialSymbolColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, Color.White, GlowColor, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            using (Pen pen = new Pen(InnerBorderColor))
                e.Graphics.DrawRectangle(pen, bounds);
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, (Width - Image.Width) / 2, (Height - Image.Height) / 2, Image.Width, Image.Height);
            }
            else if (ShowSpecialSymbol && SpecialSymbol != SpecialSymbols.None)
            {
                int cx = Width / 2, cy = Height / 2, r = System.Math.Max(2, System.Math.Min(Width, Height) / 4);
                Point[] arrow;
                switch (SpecialSymbol)
                {
                    case SpecialSymbols.ArrowUp: arrow = new Point[] { new Point(cx - r, cy + r / 2), new Point(cx + r, cy + r / 2), new Point(cx, cy - r / 2) }; break;
                    case SpecialSymbols.ArrowLeft: arrow = new Point[] { new Point(cx + r / 2, cy - r), new Point(cx + r / 2, cy + r), new Point(cx - r / 2, cy) }; break;
                    case SpecialSymbols.ArrowRight: arrow = new Point[] { new Point(cx - r / 2, cy - r), new Point(cx - r / 2, cy + r), new Point(cx + r / 2, cy) }; break;
                    default: arrow = new Point[] { new Point(cx - r, cy - r / 2), new Point(cx + r, cy - r / 2), new Point(cx, cy + r / 2) }; break;
                }
                using (SolidBrush symbol = new SolidBrush(SpecialSymbolColor))
                    e.Graphics.FillPolygon(symbol, arrow);
            }
            if (ShowFocusBorder && Focused)
                ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(ClientRectangle, -2, -2));
        }
    }
}
