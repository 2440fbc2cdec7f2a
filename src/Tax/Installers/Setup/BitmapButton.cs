/*
 * Draws a button from per-state images: the mouse handlers move the BtnState field, each change
 * repaints, and OnPaint draws the image that StateImage picks, falling back to stock Button
 * painting when even ImageNormal is unset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A push button drawn from an image per state (normal, mouse over, pressed, focused,
    /// inactive), with its text on top when DrawTextTitle is set.
    /// </summary>
    public class BitmapButton : Button
    {
        private BtnState m_btnState = BtnState.Normal;

        public Color BorderColor { get; set; }
        public object ButtonValue { get; set; }
        public bool DrawTextTitle { get; set; }
        public bool FocusRectangleEnabled { get; set; }
        public Color ImageBorderColor { get; set; }
        public bool ImageBorderEnabled { get; set; }
        public bool ImageDropShadow { get; set; }
        public Image ImageFocused { get; set; }
        public Image ImageInactive { get; set; }
        public Image ImageMouseOver { get; set; }
        public Image ImageNormal { get; set; }
        public Image ImagePressed { get; set; }
        public Color InnerBorderColor { get; set; }
        public Color InnerBorderColor_Focus { get; set; }
        public Color InnerBorderColor_MouseOver { get; set; }
        public bool OffsetPressedContent { get; set; }
        public bool StretchImage { get; set; }
        public bool TextDropShadow { get; set; }

        public BtnState BtnState
        {
            get { return m_btnState; }
            // Setting the state invalidates the control, so each mouse transition repaints.
            set { m_btnState = value; Invalidate(); }
        }

        /// <summary>
        /// The image for the current state, falling back to the normal one.
        /// </summary>
        private Image StateImage
        {
            get
            {
                Image image = null;
                // Checks run in priority order: disabled, pressed, hovered, focused; the Inactive
                // and Focused enum values are not consulted, only Enabled and Focused. A hovered
                // button with no ImageMouseOver falls through to ImageNormal.
                if (!Enabled) image = ImageInactive;
                else if (m_btnState == BtnState.Pushed) image = ImagePressed;
                else if (m_btnState == BtnState.MouseOver) image = ImageMouseOver;
                else if (Focused) image = ImageFocused;
                return image ?? ImageNormal;
            }
        }

        protected override void OnMouseEnter(EventArgs e) { BtnState = BtnState.MouseOver; base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { BtnState = BtnState.Normal; base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { BtnState = BtnState.Pushed; base.OnMouseDown(e); }
        /// <summary>
        /// Releasing leaves the pointer over the button, so the state returns to MouseOver rather
        /// than Normal.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) { BtnState = BtnState.MouseOver; base.OnMouseUp(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image image = StateImage;
            if (image == null)
            {
                base.OnPaint(e);
                return;
            }
            // A transparent BackColor is replaced by the parent's colour, so the area around the
            // image matches what is behind it.
            e.Graphics.Clear(BackColor == Color.Transparent && Parent != null ? Parent.BackColor : BackColor);
            if (StretchImage)
                e.Graphics.DrawImage(image, ClientRectangle);
            else
                e.Graphics.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
            // The caption is drawn over the image only when DrawTextTitle is set, centred in the
            // whole client area.
            if (DrawTextTitle)
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
