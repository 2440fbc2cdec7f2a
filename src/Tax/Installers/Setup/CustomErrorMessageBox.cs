/*
 * Builds a fixed-size modal message box in code: addLabel and addButton create and place each
 * control, the MessageBoxType picks the banner colour and the buttons, and the OK button's Click
 * handler records whether a restart was chosen, which RebootNow reports after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The installer's message box, laid out like ClickForSolutionErrorMessageBox: a banner with
    /// the caption, an icon, the message and up to two detail lines. An error or a warning has an
    /// OK button; the restart question has Restart Now and Restart Later.
    /// </summary>
    public class CustomErrorMessageBox : Form
    {
        private Label m_captionLabel;
        private Label m_messageLabel;
        private Label m_detailLabel1;
        private Label m_detailLabel2;
        private BitmapButton m_okButton;
        private BitmapButton m_laterButton;
        /// <summary>
        /// Set only by the OK button's Click, and only for REBOOT; stays false otherwise.
        /// </summary>
        private bool m_rebootNow;

        /// <summary>
        /// Shorthand for an ERROR box with a single detail line.
        /// </summary>
        public CustomErrorMessageBox(Form owner, string caption, string message, string detail1)
            : this(owner, caption, message, detail1, null, MessageBoxType.ERROR)
        {
        }

        public CustomErrorMessageBox(Form owner, string caption, string message, string detail1, string detail2, MessageBoxType type)
        {
            Owner = owner;
            Text = caption;
            BackColor = Color.White;
            ClientSize = new Size(394, 271);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            m_captionLabel = addLabel(caption, new Point(0, 0), new Size(394, 50), 12F);
            // addLabel turned AutoSize on; switching it off keeps the banner at the full 394x50 so
            // its background colour spans the top.
            m_captionLabel.AutoSize = false;
            m_captionLabel.Size = new Size(394, 50);
            // Red for ERROR; any other type, including REBOOT, gets the blue banner.
            m_captionLabel.BackColor = type == MessageBoxType.ERROR ? Color.FromArgb(192, 32, 32) : Color.FromArgb(0, 57, 166);
            m_captionLabel.ForeColor = Color.White;
            m_captionLabel.Padding = new Padding(12, 0, 0, 0);
            m_captionLabel.TextAlign = ContentAlignment.MiddleLeft;

            PictureBox icon = new PictureBox();
            icon.BackgroundImage = Properties.Resources.ErrorIcon;
            icon.BackgroundImageLayout = ImageLayout.Stretch;
            icon.Location = new Point(12, 64);
            icon.Size = new Size(36, 36);
            Controls.Add(icon);

            // A zero maximum height leaves the height unbounded, so text wraps at 330 pixels and
            // grows downward; the detail lines still start at fixed heights.
            m_messageLabel = addLabel(message, new Point(54, 64), new Size(330, 0), 9.75F);
            m_detailLabel1 = addLabel(detail1, new Point(54, 137), new Size(330, 0), 9F);
            m_detailLabel2 = addLabel(detail2, new Point(54, 175), new Size(330, 0), 9F);

            Panel taskbar = new Panel();
            taskbar.BackColor = Color.FromArgb(232, 238, 247);
            taskbar.Location = new Point(0, 224);
            taskbar.Size = new Size(394, 47);
            Controls.Add(taskbar);

            if (type == MessageBoxType.REBOOT)
            {
                m_okButton = addButton(taskbar, "Restart Now", new Point(170, 10));
                m_laterButton = addButton(taskbar, "Restart Later", new Point(280, 10));
                // Restart Later answers Cancel and is the Escape key, so dismissing the box never
                // requests a restart.
                m_laterButton.DialogResult = DialogResult.Cancel;
                CancelButton = m_laterButton;
            }
            else
            {
                m_okButton = addButton(taskbar, "OK", new Point(306, 10));
                // With one button, Escape also closes with OK.
                CancelButton = m_okButton;
            }
            m_okButton.DialogResult = DialogResult.OK;
            // Enter goes through AcceptButton, which clicks this button too, so Enter on the
            // restart question counts as Restart Now.
            m_okButton.Click += delegate { m_rebootNow = type == MessageBoxType.REBOOT; };
            AcceptButton = m_okButton;
        }

        private Label addLabel(string text, Point location, Size maximumSize, float fontSize)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Font = FontManager.Instance.GetUIFont("Arial", fontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label.Location = location;
            label.MaximumSize = maximumSize;
            label.Text = text ?? "";
            // A null or empty text gives a hidden label, which is how detail2 is left out.
            label.Visible = !String.IsNullOrEmpty(text);
            Controls.Add(label);
            return label;
        }

        private static BitmapButton addButton(Control parent, string tag, Point location)
        {
            BitmapButton button = new BitmapButton();
            button.BackColor = Color.LightSkyBlue;
            button.DrawTextTitle = true;
            button.Font = FontManager.Instance.GetUIFont("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            button.Location = location;
            button.MinimumSize = new Size(78, 26);
            // AutoSize grows the button beyond 78x26 when its text needs more room.
            button.AutoSize = true;
            button.Tag = tag;
            button.Text = tag;
            button.UseVisualStyleBackColor = false;
            parent.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// True when the user chose Restart Now.
        /// </summary>
        public bool RebootNow()
        {
            // False until Restart Now is clicked, and after any box that is not REBOOT.
            return m_rebootNow;
        }
    }
}
