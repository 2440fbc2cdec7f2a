/*
 * Base form that replaces the system control box with its own exit button and offers virtual
 * handlers for closing, minimizing and dragging the window from any control they are attached to,
 * plus lookups among its direct child controls by Tag or TabIndex.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    public partial class CustomTitleBarWindow : Form
    {
        bool m_mouse_is_down;
        Point m_mouse_pos;

        public CustomTitleBarWindow()
            :base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Searches only direct children, not nested containers, and returns the first control
        /// whose Tag is this exact string, or null.
        /// </summary>
        public Control getControlWithTag(string tagname)
        {
            Control.ControlCollection controls = this.Controls;

            foreach (Control control in controls)
            {
                string tabString = control.Tag as string;
                if (tabString != null && tabString == tagname)
                {
                    return control;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search by TabIndex; when several children share an index, the first in Controls
        /// order wins.
        /// </summary>
        public Control getControlWithTabIndex(int idx)
        {
            Control.ControlCollection controls = this.Controls;

            foreach (Control control in controls)
            {
                if (control.TabIndex == idx)
                {
                    return control;
                }
            }

            return null;
        }

        public void enableFormCloseButton(Boolean enable)
        {
            this.m_exitButton.Enabled = enable;
        }

        protected virtual void formClose(object sender, EventArgs e)
        {
            this.Close();
        }

        protected virtual void formDragAreaMouseDown(object sender, MouseEventArgs e) {
            // Stores the cursor offset inside the pressed control so the window keeps that offset
            // under the cursor while moving.
            this.m_mouse_pos.X = e.X;
            this.m_mouse_pos.Y = e.Y;
            this.m_mouse_is_down = true;
        }

        protected virtual void formDragAreaMouseMove(object sender, MouseEventArgs e) {
            if(this.m_mouse_is_down) {
                // Screen cursor minus the stored offset: cursor at (500, 300) with offset (20, 10)
                // puts the window at (480, 290).
                Point p = Control.MousePosition;
                p.X -= this.m_mouse_pos.X;
                p.Y -= this.m_mouse_pos.Y;

                this.Location = p;
            }
        }

        protected virtual void formDragAreaMouseUp(object sender, MouseEventArgs e) {
            this.m_mouse_is_down = false;
        }

        protected virtual void formMinimize(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }
    }
}
