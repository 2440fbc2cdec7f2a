using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Base of every wizard screen: a content panel above a button area that holds the Back,
    /// Next and Cancel buttons (found by their tags). Next and Back move to the screens named
    /// in the config's screen list; Cancel asks the owner for the exit screen.
    /// </summary>
    public class InstallerScreen : UserControl, IInstallerScreen
    {
        private IInstallerScreenOwner m_owner;
        private string m_screenName;
        private string m_prevScreenName;
        private string m_nextScreenName;

        protected Panel m_screenContentPanel;
        protected Panel m_buttonAreaBackground;
        protected BitmapButton m_backButton;
        protected BitmapButton m_nextButton;
        protected BitmapButton m_cancelButton;

        /// <summary>
        /// The control that takes Enter and the focus when the screen is shown; the Next button
        /// until a screen picks another.
        /// </summary>
        protected Control m_defaultControl;

        public InstallerScreen(IInstallerScreenOwner owner, string name, string prev, string next)
        {
            m_owner = owner;
            m_screenName = name;
            m_prevScreenName = prev;
            m_nextScreenName = next;

            SuspendLayout();
            m_screenContentPanel = new Panel();
            m_screenContentPanel.BackColor = Color.White;
            m_screenContentPanel.Location = new Point(0, 0);
            m_screenContentPanel.Size = new Size(677, 335);
            m_screenContentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_screenContentPanel.Name = "m_screenContentPanel";
            m_screenContentPanel.Tag = "ScreenContentPanel";

            m_buttonAreaBackground = new Panel();
            m_buttonAreaBackground.BackColor = Color.FromArgb(232, 238, 247);
            m_buttonAreaBackground.Location = new Point(0, 335);
            m_buttonAreaBackground.Size = new Size(677, 65);
            m_buttonAreaBackground.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_buttonAreaBackground.Name = "m_buttonAreaBackground";

            // Next stands where the screens put the button that takes its place (587), Back where
            // they put a launch button (463).
            m_backButton = createButton("Back", 463, 1);
            m_backButton.Click += backButton_Click;
            m_nextButton = createButton("Next", 587, 0);
            m_nextButton.Click += nextButton_Click;
            m_cancelButton = createButton("Cancel", 379, 2);
            m_cancelButton.Click += cancelButton_Click;
            m_buttonAreaBackground.Controls.Add(m_nextButton);
            m_buttonAreaBackground.Controls.Add(m_backButton);
            m_buttonAreaBackground.Controls.Add(m_cancelButton);
            m_defaultControl = m_nextButton;

            BackColor = Color.White;
            Size = new Size(677, 400);
            Name = name;
            Controls.Add(m_screenContentPanel);
            Controls.Add(m_buttonAreaBackground);
            ResumeLayout(false);
        }

        private static BitmapButton createButton(string tag, int x, int tabIndex)
        {
            BitmapButton button = new BitmapButton();
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button.BackColor = Color.LightSkyBlue;
            button.BorderColor = Color.SteelBlue;
            button.Cursor = Cursors.Hand;
            button.DrawTextTitle = true;
            button.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            button.Location = new Point(x, 18);
            button.MinimumSize = new Size(74, 29);
            button.Size = new Size(74, 29);
            button.Name = "m_" + tag.ToLower() + "Button";
            button.TabIndex = tabIndex;
            button.Tag = tag;
            button.Text = "&" + tag;
            button.UseVisualStyleBackColor = false;
            return button;
        }

        /// <summary>
        /// Adds a label to the content panel: the heading style at 16 points, text below that.
        /// </summary>
        protected Label addContentLabel(string text, int x, int y, float size)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.BackColor = Color.White;
            label.Font = FontManager.Instance.GetUIFont("Arial", size, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            if (size >= 16F)
                label.ForeColor = Color.FromArgb(0, 57, 166);
            label.Location = new Point(x, y);
            label.MaximumSize = new Size(550, 0);
            label.Text = text;
            m_screenContentPanel.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Adds a button tagged tag to the button area.
        /// </summary>
        protected BitmapButton addAreaButton(string tag, int x, EventHandler click)
        {
            BitmapButton button = createButton(tag, x, 0);
            button.Click += click;
            m_buttonAreaBackground.Controls.Add(button);
            return button;
        }

        protected IInstallerScreenOwner Owner
        {
            get { return m_owner; }
        }

        public string ScreenName
        {
            get { return m_screenName; }
        }

        public string PrevScreenName
        {
            get { return m_prevScreenName; }
            set { m_prevScreenName = value; }
        }

        public string NextScreenName
        {
            get { return m_nextScreenName; }
        }

        /// <summary>
        /// Shows or hides the direct child of parent (this screen when null) tagged tag.
        /// </summary>
        protected void showControlWithTag(Control parent, string tag, bool show)
        {
            Control control = getControlWithTag(parent, tag);
            if (control != null)
                control.Visible = show;
        }

        /// <summary>
        /// The first direct child of parent (this screen when null) whose Tag is tag, or null.
        /// </summary>
        public Control getControlWithTag(Control parent, string tag)
        {
            foreach (Control control in (parent ?? this).Controls)
            {
                if (control.Tag as string == tag)
                    return control;
            }
            return null;
        }

        /// <summary>
        /// Called by the parent form each time the screen is put in its frame.
        /// </summary>
        public virtual void screenAddedToForm(Form owner)
        {
            IButtonControl button = m_defaultControl as IButtonControl;
            if (button != null && m_defaultControl.Visible)
                owner.AcceptButton = button;
            if (m_defaultControl != null)
                m_defaultControl.Focus();
        }

        /// <summary>
        /// Moves to the next screen, or to the one the owner puts in its place.
        /// </summary>
        protected virtual void nextButton_Click(object sender, EventArgs e)
        {
            Owner.displayInstallerScreen(this, Owner.getAlternateScreenFromOwner(NextScreenName), false);
        }

        protected virtual void backButton_Click(object sender, EventArgs e)
        {
            Owner.displayInstallerScreen(this, PrevScreenName, false);
        }

        protected virtual void cancelButton_Click(object sender, EventArgs e)
        {
            Owner.displayExitScreen(this);
        }
    }
}
