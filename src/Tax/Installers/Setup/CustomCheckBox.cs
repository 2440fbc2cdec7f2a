/*
 * Draws a clickable rounded panel that holds a checked flag, an optional image on the left and a
 * text caption, and reports clicks through CheckStateChanged. A mouse-down inside the control
 * flips the flag and a mouse-up raises the event. Every state change calls Invalidate so that
 * OnPaint redraws from the fields. OnPaint clips to a rounded path built by RoundRect, then draws
 * a frame when checked, a vertical divider line, the image and the text. The text colour depends
 * on the hover flag that OnMouseEnter and OnMouseLeave set. OnResize rebuilds the window Region
 * from the same RoundRect path, so the corners stay cut at any size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Implements IButtonControl so a form can treat it like a button: PerformClick raises Click,
    /// and DialogResult is only stored and returned.
    /// </summary>
    public class CustomCheckBox : Control, IButtonControl
    {
        /// <summary>
        /// Image drawn at the left; while null nothing is drawn and the layout uses zero-size image
        /// bounds.
        /// </summary>
        internal Image m_radioButtonImage = null;
        /// <summary>
        /// Written directly by Toggle and OnMouseDown, as well as through the Checked property.
        /// </summary>
        internal bool m_checked;
        /// <summary>
        /// True only while the pointer is over a control that was unchecked when entered; it
        /// selects HoverTextColor for the caption.
        /// </summary>
        private bool m_mouseHover;        
        private Color m_hoverTextColor;
        private Color m_checkedFrameColor;
        /// <summary>
        /// Backing delegate for CheckStateChanged, invoked by OnCheckStateChanged.
        /// </summary>
        private EventHandler m_checkStateChanged;
        private DialogResult dialogResult;
        private BorderStyle m_borderStyle;
        private bool paintFocusCue = true;
        /// <summary>
        /// Radius in pixels used for all four corners of the clip, the checked frame and the window
        /// region.
        /// </summary>
        private int m_CornerRadius=4;

        #region Events

        /// <summary>
        /// Raised from OnMouseUp; setting Checked or calling Toggle does not raise it.
        /// </summary>
        public event EventHandler CheckStateChanged
        {
            add
            {
                m_checkStateChanged += value;
            }
            remove
            {
                m_checkStateChanged -= value;
            }
        }

        #endregion

        #region Properties

        [System.ComponentModel.Description("The corner radius for the outer rectangle")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Appearance")]
        public int CornerRadius
        {
            get { return m_CornerRadius; }
            set
            {
                // Repaints only when the value changes; the window Region keeps the old radius
                // until the next resize calls RefreshRegion.
                if (value != m_CornerRadius)
                {
                    m_CornerRadius = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Passes a null image; until RadioImage is set, OnPaint draws no image.
        /// </summary>
        public CustomCheckBox()
            : this(null, null,true)
        {
        }

        /// <summary>
        /// m_hoverTextColor copies ForeColor as it is at construction, so hovering shows no colour
        /// change until HoverTextColor is set.
        /// </summary>
        public CustomCheckBox(Image image, string text, bool check )
        {
            m_radioButtonImage = image;
            Text = text;
            m_checked = check;      
            m_hoverTextColor = ForeColor;
            m_borderStyle = BorderStyle.None;
         }

        public Image RadioImage
        {
            get
            {
                return m_radioButtonImage;
            }
            set
            {
                // Does not invalidate; the new image appears on the next repaint.
                m_radioButtonImage = value;
            }
        }

        public BorderStyle BorderStyle
        {
            get
            { 
                return m_borderStyle;
            }
            set
            {
                m_borderStyle = value;
            }
        }

        public bool Checked
        {
            get
            {
                return m_checked;
            }
            set
            {
                m_checked = value;
                Invalidate();
            }
        }

        public Color HoverTextColor
        {
            get
            {
                return m_hoverTextColor;
            }
            set
            {
                m_hoverTextColor = value;
                Invalidate();
            }
        }

        public Color CheckedFrameColor
        {
            get
            {
                return m_checkedFrameColor;
            }
            set
            {
                // Does not invalidate; the colour shows on the next repaint, and only while the
                // control is checked.
                m_checkedFrameColor = value;
            }
        }

        public bool PaintFocusCue
        {
            get { return paintFocusCue; }
            set
            {
                if (value != paintFocusCue)
                {
                    paintFocusCue = value;
                    Invalidate();
                }
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Sets the state and repaints like the Checked setter, without raising CheckStateChanged.
        /// </summary>
        public void Toggle(bool check)
        {
            m_checked = check;
            this.Invalidate();
        }

        /// <summary>
        /// The null check makes raising the event with no subscribers a no-op.
        /// </summary>
        protected virtual void OnCheckStateChanged(EventArgs e)
        {
            if (m_checkStateChanged != null)
            {
                m_checkStateChanged(this, e);
            }
        }

        #endregion

        #region Events Overrides

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            System.Drawing.Rectangle rect = ClientRectangle;
            // Inset by one pixel so the frame drawn on rect lies inside the clip built from the
            // full ClientRectangle.
            rect.Inflate(-1, -1);

            // Clear then fills only the rounded clipped area and leaves the cut corners untouched.
            g.Clip = new Region(RoundRect(ClientRectangle, m_CornerRadius, m_CornerRadius, m_CornerRadius, m_CornerRadius));
            g.Clear(BackColor);

            if (this.Checked)
            {
                using (GraphicsPath path = this.RoundRect(rect, m_CornerRadius, m_CornerRadius, m_CornerRadius, m_CornerRadius))
                {
                    g.DrawPath(new Pen(this.CheckedFrameColor), path);
                }
            }
            // Divider x sits 4 pixels left of the middle, and y runs between 8 pixels from the top
            // and 8 from the bottom; both are measured from 0, not from rect.X or rect.Y. With an
            // inner size of 198 by 48, the line runs from (95, 40) to (95, 8).
            Point pt = new Point(rect.Width / 2 - 4, rect.Height - 8);
            Point ptRight = new Point(rect.Width / 2 - 4, 8);

            Pen checkLinePen = new Pen(Color.LightGray);
            checkLinePen.Width = 2.0F;
            g.DrawLine(new Pen(Color.LightGray), pt, ptRight);
            checkLinePen.Dispose();

            Rectangle imageBounds = ClientRectangle;
            imageBounds.Height = this.m_radioButtonImage != null ? this.m_radioButtonImage.Height : 0;
            imageBounds.Width = this.m_radioButtonImage != null ? this.m_radioButtonImage.Width : 0;
            // Image x is one eighth of the inner width minus 1.25 times the image width. With an
            // inner width of 200 and a 16-pixel image, x = 0 + (25 - (16 + 4)) = 5, so the image
            // spans 5 to 21, left of where the text starts at 26. A wide image gives a negative x
            // and is cut by the clip.
            imageBounds.X = imageBounds.X + (rect.Width/8 - (imageBounds.Width + imageBounds.Width/4));
            // Centres the image vertically: half the inner height minus half the image height.
            imageBounds.Y = imageBounds.Y + ((rect.Height/2) - (imageBounds.Height/2));
            //Draw radio button image, 
            if (m_radioButtonImage != null)
            {
                g.DrawImage(m_radioButtonImage, imageBounds, 0, 0, m_radioButtonImage.Width, m_radioButtonImage.Height, GraphicsUnit.Pixel);
            }


            // Text starts one eighth of the inner width in from the inset left edge, the column
            // the image layout leaves free.
            rect.X = (rect.Width/8) + rect.X; //add 1/8 the width over
            SizeF size = MeasureStringExtend(g, this.Text, this.Font, rect.Width/2);
            // Uses the image height, so the text top lines up one pixel below the image top; with
            // no image the text starts at the vertical middle.
            rect.Y = rect.Y + ((rect.Height/2) - (imageBounds.Height/2));
            SolidBrush textBrush = null;
            // The finally block disposes the brush even if DrawString throws.
            try
            {
                if (m_mouseHover)
                {
                    textBrush = new SolidBrush(HoverTextColor);
                }
                else
                {
                    textBrush = new SolidBrush(ForeColor);
                }
                g.DrawString(this.Text, Font, textBrush, rect.X, rect.Y);
            }
            finally
            {
              if (textBrush != null)
              {
                  textBrush.Dispose();
              }
            }
            // Painting focus rectangle
            if (Focused && Enabled)
            {
                Rectangle focusRect = ClientRectangle;
                // Insets the focus rectangle 6 pixels inside the client area so it stays within
                // the rounded corners.
                focusRect.Inflate(-6, -6);
                ControlPaint.DrawFocusRectangle(g, focusRect);
            }
            // Resets the clip before base.OnPaint, so Paint handlers draw on an unclipped surface.
            g.ResetClip();
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {            
            // Flips the state only when the press lands in the client area; a repaint is requested
            // either way.
            if (ClientRectangle.Contains(e.X, e.Y))
            {
                m_checked = !m_checked;                            
            }
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {            
            // Runs on every mouse-up with null event arguments, whether or not the mouse-down
            // flipped the state, so handlers should read Checked rather than e.
            OnCheckStateChanged(null);
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Hover highlighting is turned on only for an unchecked control; entering a checked
            // one leaves the flag as it was.
            if (!m_checked)
            {
                m_mouseHover = true;
            }
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_mouseHover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the outline clockwise from the top-left corner. Each corner is a cubic Bezier
        /// whose control points meet at the sharp corner, and straight edges join them. r1 to r4
        /// are the top-left, top-right, bottom-right and bottom-left radii. For a 100 by 40
        /// rectangle at 0,0 with radius 4, the top edge runs from (4,0) to (96,0). Radii over half
        /// a side make the edges cross. The caller owns the returned path.
        /// </summary>
        private GraphicsPath RoundRect(RectangleF r, float r1, float r2, float r3, float r4)
        {
            float x = r.X;
            float y = r.Y;
            float width = r.Width;
            float height = r.Height;
            
            GraphicsPath graph = new GraphicsPath();
            graph.AddBezier(x, y + r1, x, y, x + r1, y, x + r1, y);
            graph.AddLine(x + r1, y, x + width - r2, y);
            graph.AddBezier(x + width - r2, y, x + width, y, x + width, y + r2, x + width, y + r2);
            graph.AddLine(x + width, y + r2, x + width, y + height - r3);
            graph.AddBezier(x + width, y + height - r3, x + width, y + height, x + width - r3, y + height, x + width - r3, y + height);
            graph.AddLine(x + width - r3, y + height, x + r4, y + height);
            graph.AddBezier(x + r4, y + height, x, y + height, x, y + height - r4, x, y + height - r4);
            graph.AddLine(x, y + height - r4, x, y + r1);

            return graph;            
        }

        // Takes in a graphics object and measures the bounding string that it creates
        public SizeF MeasureStringExtend(Graphics g, string text, Font font, int desWidth)
        {
            // determine the width and height of the character width
            SizeF charSize = g.MeasureString("X", font);
            float charWidth = charSize.Width;
            float charHeight = charSize.Height;

            // calculate the number of chars that fit on a width
            int charsInLine = Math.Max(1, (int)(desWidth/charWidth));

            // Assumes every character is as wide as "X". With desWidth 99 and charWidth 9, 11
            // characters fit per line. At least one character is counted per line, even when
            // desWidth is narrower than one character.
            int currentChar = charsInLine;
            int numberOfLines = 1;

            // Ends once the running position reaches the second-to-last character, so text no
            // longer than charsInLine + 1 counts as one line; null text throws on Length.
            while (currentChar < (text.Length - 1))
            {
                // scan the string for the last space associated with the current line
                int spacePos = text.LastIndexOf(" ", currentChar, charsInLine);
                // When a space lies within the last line width, the next line is counted from that
                // space; otherwise lines break mid-word every charsInLine characters.
                if (spacePos > -1)
                {
                    currentChar = spacePos;
                }

                currentChar += charsInLine;
                numberOfLines++;
            }

            // the width will be the desired width
            SizeF res = new SizeF(desWidth, numberOfLines * charSize.Height);

            return res;
        }

        /// <summary>
        /// Repaints on a focus change only when focus cues are enabled; base.OnGotFocus is not
        /// called, so the GotFocus event is not raised here.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (this.paintFocusCue == true)
            {
                Invalidate();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (this.paintFocusCue == true)
            {
                Invalidate();
            }
        }
        #endregion

        #region IButtonControlMembers

        public DialogResult DialogResult
        {
            get
            {                
                return this.dialogResult;
            }
            set
            {   
                this.dialogResult = value;                
            }
        }

        /// <summary>
        /// Forwards to the overridable OnNotifyDefault, which does nothing in this class.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            OnNotifyDefault(value);
        }

        public virtual void OnNotifyDefault(bool value)
        {
           
        }
        #endregion

        #region IButtonControlMethods
       
        /// <summary>
        /// Raises Click only; the checked state and CheckStateChanged are not touched.
        /// </summary>
        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Sets the window Region so the corners are cut on screen, not only while painting; called
        /// from OnResize.
        /// </summary>
        private void RefreshRegion()
        {
            Region = new Region(RoundRect(ClientRectangle,
                CornerRadius,
                CornerRadius,
                CornerRadius,
                CornerRadius)// Round Rect Bounds
                );
        }
        /// <summary>
        ///  Raises the <see cref="E:System.Windows.Forms.Control.SizeChanged"></see> event.
        /// </summary>
        /// <param name="e">
        ///  An that contains the event data.
        /// </param>
        protected override void OnResize(EventArgs e)
        {
            // Call the parent Control's OnResize()
            base.OnResize(e);

            // Perform Button-Specific logic
            RefreshRegion();
            // Force the image to be redrawn
            Invalidate();
        }


    }
}
