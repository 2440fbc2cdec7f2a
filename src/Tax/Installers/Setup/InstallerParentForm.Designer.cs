using System;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup {
    public class InstallerParentForm : CustomTitleBarWindow {
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.m_headerTextLabel = new System.Windows.Forms.Label();
            this.m_maximizeButton = new FormControlBoxButton();
            this.m_minimizeButton = new FormControlBoxButton();
            this.m_contentTableLayout = new Intuit.Tax.Installers.Setup.DoubleBufferedTableLayoutPanel();
            this.m_homeIconPicture = new System.Windows.Forms.PictureBox();
            this.m_progressBar = new Intuit.Tax.Installers.Setup.HBProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.m_homeIconPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // m_exitButton
            // 
            this.m_exitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_exitButton.FlatAppearance.BorderSize = 0;
            this.m_exitButton.ImageMouseOver = global::Intuit.Tax.Installers.Setup.Properties.Resources.ExitButtonDown;
            this.m_exitButton.ImageNormal = global::Intuit.Tax.Installers.Setup.Properties.Resources.ExitButtonUp;
            this.m_exitButton.ImagePressed = global::Intuit.Tax.Installers.Setup.Properties.Resources.ExitButtonUp;
            this.m_exitButton.Location = new System.Drawing.Point(665, 9);
            this.m_exitButton.Size = new System.Drawing.Size(24, 16);
            this.m_exitButton.TabIndex = 111;
            this.m_exitButton.TabStop = false;
            this.m_exitButton.Text = "XOXO";
            this.m_exitButton.UseMnemonic = false;
            this.m_exitButton.Click += new System.EventHandler(this.formClose);
            // 
            // m_headerTextLabel
            // 
            this.m_headerTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_headerTextLabel.AutoEllipsis = true;
            this.m_headerTextLabel.AutoSize = true;
            this.m_headerTextLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_headerTextLabel.Font = FontManager.Instance.GetUIFont("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_headerTextLabel.ForeColor = System.Drawing.Color.White;
            this.m_headerTextLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_headerTextLabel.Location = new System.Drawing.Point(179, 31);
            this.m_headerTextLabel.MaximumSize = new System.Drawing.Size(440, 29);
            this.m_headerTextLabel.MinimumSize = new System.Drawing.Size(0, 29);
            this.m_headerTextLabel.Name = "m_headerTextLabel";
            this.m_headerTextLabel.Size = new System.Drawing.Size(343, 29);
            this.m_headerTextLabel.TabIndex = 6;
            this.m_headerTextLabel.Tag = "Tick Count Text Label";
            if (ApplicationUtils.CustomerType() == ApplicationUtils.CUSTOMER_TYPE.ReturningCustomer) {
                this.m_headerTextLabel.Location = new System.Drawing.Point(150, 31);
                this.m_headerTextLabel.Text = "Welcome Back to TurboTax 2012";
            } else {
                this.m_headerTextLabel.Location = new System.Drawing.Point(179, 31);
                this.m_headerTextLabel.Text = "Welcome to TurboTax 2012";
            }
            this.m_headerTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_headerTextLabel.Visible = false;
            // 
            // m_maximizeButton
            // 
            this.m_maximizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_maximizeButton.AutoSize = true;
            this.m_maximizeButton.BackColor = System.Drawing.Color.Silver;
            this.m_maximizeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.m_maximizeButton.BorderColor = System.Drawing.Color.Transparent;
            this.m_maximizeButton.BtnState = BtnState.Normal;
            this.m_maximizeButton.ButtonValue = 0;
            this.m_maximizeButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_maximizeButton.DrawTextTitle = false;
            this.m_maximizeButton.Enabled = false;
            this.m_maximizeButton.FlatAppearance.BorderSize = 0;
            this.m_maximizeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_maximizeButton.FocusRectangleEnabled = false;
            this.m_maximizeButton.Image = null;
            this.m_maximizeButton.ImageBorderColor = System.Drawing.Color.Transparent;
            this.m_maximizeButton.ImageBorderEnabled = false;
            this.m_maximizeButton.ImageDropShadow = false;
            this.m_maximizeButton.ImageFocused = null;
            this.m_maximizeButton.ImageInactive = null;
            this.m_maximizeButton.ImageMouseOver = global::Intuit.Tax.Installers.Setup.Properties.Resources.MaximizeButtonDown;
            this.m_maximizeButton.ImageNormal = global::Intuit.Tax.Installers.Setup.Properties.Resources.MaximizeButtonUp;
            this.m_maximizeButton.ImagePressed = global::Intuit.Tax.Installers.Setup.Properties.Resources.MaximizeButtonUp;
            this.m_maximizeButton.InnerBorderColor = System.Drawing.Color.Transparent;
            this.m_maximizeButton.InnerBorderColor_Focus = System.Drawing.Color.Transparent;
            this.m_maximizeButton.InnerBorderColor_MouseOver = System.Drawing.Color.Transparent;
            this.m_maximizeButton.Location = new System.Drawing.Point(639, 9);
            this.m_maximizeButton.Margin = new System.Windows.Forms.Padding(0);
            this.m_maximizeButton.MaximumSize = new System.Drawing.Size(24, 16);
            this.m_maximizeButton.Name = "m_maximizeButton";
            this.m_maximizeButton.OffsetPressedContent = false;
            this.m_maximizeButton.Size = new System.Drawing.Size(24, 16);
            this.m_maximizeButton.StretchImage = true;
            this.m_maximizeButton.TabIndex = 112;
            this.m_maximizeButton.TabStop = false;
            this.m_maximizeButton.Text = "XOXO";
            this.m_maximizeButton.TextDropShadow = false;
            this.m_maximizeButton.UseMnemonic = false;
            this.m_maximizeButton.UseVisualStyleBackColor = false;
            // 
            // m_minimizeButton
            // 
            this.m_minimizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_minimizeButton.AutoSize = true;
            this.m_minimizeButton.BackColor = System.Drawing.Color.Silver;
            this.m_minimizeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.m_minimizeButton.BorderColor = System.Drawing.Color.Transparent;
            this.m_minimizeButton.BtnState = BtnState.Normal;
            this.m_minimizeButton.ButtonValue = 0;
            this.m_minimizeButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_minimizeButton.DrawTextTitle = false;
            this.m_minimizeButton.FlatAppearance.BorderSize = 0;
            this.m_minimizeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_minimizeButton.FocusRectangleEnabled = false;
            this.m_minimizeButton.Image = null;
            this.m_minimizeButton.ImageBorderColor = System.Drawing.Color.Transparent;
            this.m_minimizeButton.ImageBorderEnabled = false;
            this.m_minimizeButton.ImageDropShadow = false;
            this.m_minimizeButton.ImageFocused = null;
            this.m_minimizeButton.ImageInactive = null;
            this.m_minimizeButton.ImageMouseOver = global::Intuit.Tax.Installers.Setup.Properties.Resources.MinimizeButtonDown;
            this.m_minimizeButton.ImageNormal = global::Intuit.Tax.Installers.Setup.Properties.Resources.MinimizeButtonUp;
            this.m_minimizeButton.ImagePressed = global::Intuit.Tax.Installers.Setup.Properties.Resources.MinimizeButtonUp;
            this.m_minimizeButton.InnerBorderColor = System.Drawing.Color.Transparent;
            this.m_minimizeButton.InnerBorderColor_Focus = System.Drawing.Color.Transparent;
            this.m_minimizeButton.InnerBorderColor_MouseOver = System.Drawing.Color.Transparent;
            this.m_minimizeButton.Location = new System.Drawing.Point(613, 9);
            this.m_minimizeButton.Margin = new System.Windows.Forms.Padding(0);
            this.m_minimizeButton.MaximumSize = new System.Drawing.Size(24, 16);
            this.m_minimizeButton.Name = "m_minimizeButton";
            this.m_minimizeButton.OffsetPressedContent = false;
            this.m_minimizeButton.Size = new System.Drawing.Size(24, 16);
            this.m_minimizeButton.StretchImage = true;
            this.m_minimizeButton.TabIndex = 113;
            this.m_minimizeButton.TabStop = false;
            this.m_minimizeButton.Text = "XOXO";
            this.m_minimizeButton.TextDropShadow = false;
            this.m_minimizeButton.UseMnemonic = false;
            this.m_minimizeButton.UseVisualStyleBackColor = false;
            // 
            // m_contentTableLayout
            // 
            this.m_contentTableLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_contentTableLayout.AutoSize = true;
            this.m_contentTableLayout.BackColor = System.Drawing.Color.Transparent;
            this.m_contentTableLayout.ColumnCount = 1;
            this.m_contentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0.05096841F));
            this.m_contentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 99.89806F));
            this.m_contentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0.05096841F));
            this.m_contentTableLayout.Location = new System.Drawing.Point(12, 82);
            this.m_contentTableLayout.Margin = new System.Windows.Forms.Padding(0);
            this.m_contentTableLayout.Name = "m_contentTableLayout";
            this.m_contentTableLayout.RowCount = 1;
            this.m_contentTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 0.05048466F));
            this.m_contentTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 99.94952F));
            this.m_contentTableLayout.Size = new System.Drawing.Size(677, 400);
            this.m_contentTableLayout.TabIndex = 10;
            // 
            // m_homeIconPicture
            // 
            this.m_homeIconPicture.BackColor = System.Drawing.Color.Transparent;
            this.m_homeIconPicture.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.CheckBallIcon;
            this.m_homeIconPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_homeIconPicture.ErrorImage = null;
            this.m_homeIconPicture.Location = new System.Drawing.Point(8, 9);
            this.m_homeIconPicture.Name = "m_homeIconPicture";
            this.m_homeIconPicture.Size = new System.Drawing.Size(127, 42);
            this.m_homeIconPicture.TabIndex = 36;
            this.m_homeIconPicture.TabStop = false;
            this.m_homeIconPicture.Tag = "TurboTax Logo Icon";
            this.m_homeIconPicture.Visible = false;
            // 
            // m_progressBar
            // 
            this.m_progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_progressBar.BackColor = System.Drawing.Color.Transparent;
            this.m_progressBar.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.m_progressBar.Location = new System.Drawing.Point(527, 36);
            this.m_progressBar.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.m_progressBar.MaxValue = ((int)(120));
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(163, 18);
            this.m_progressBar.StartColor = System.Drawing.Color.FromArgb(0, 211, 40);
            this.m_progressBar.TabIndex = 15;
            this.m_progressBar.Tag = "Progress Bar";
            this.m_progressBar.Visible = false;
            // 
            // InstallerParentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::Intuit.Tax.Installers.Setup.Properties.Resources.formbackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(700, 500);
            this.ControlBox = true;
            this.Controls.Add(this.m_homeIconPicture);
            this.Controls.Add(this.m_contentTableLayout);
            this.Controls.Add(this.m_progressBar);
            this.Controls.Add(this.m_maximizeButton);
            this.Controls.Add(this.m_minimizeButton);
            this.Controls.Add(this.m_headerTextLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::Intuit.Tax.Installers.Setup.Properties.Resources.ApplicationIcon;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(700, 500);
            this.Name = "InstallerParentForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TurboTax 2012 Installer";
            this.TransparencyKey = System.Drawing.Color.HotPink;
            this.Controls.SetChildIndex(this.m_headerTextLabel, 0);
            this.Controls.SetChildIndex(this.m_minimizeButton, 0);
            this.Controls.SetChildIndex(this.m_maximizeButton, 0);
            this.Controls.SetChildIndex(this.m_progressBar, 0);
            this.Controls.SetChildIndex(this.m_contentTableLayout, 0);
            this.Controls.SetChildIndex(this.m_exitButton, 0);
            this.Controls.SetChildIndex(this.m_homeIconPicture, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_homeIconPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private const int WS_CLIPCHILDREN = 0x02000000;
        private const int WS_MINIMIZEBOX = 0x00020000;
        private const int WS_MAXIMIZEBOX = 0x00010000;
        private const int WS_SYSMENU = 0x00080000;
        private const int CS_DBLCLKS = 0x8;
        private const int CS_DROPSHADOW = 0x00020000;

        private System.ComponentModel.IContainer components;
        DoubleBufferedTableLayoutPanel m_contentTableLayout;
        private IInstallerScreenOwner m_owner;

        private FormControlBoxButton m_minimizeButton;
        private FormControlBoxButton m_maximizeButton;
        private System.Windows.Forms.Label m_headerTextLabel;
        private System.Windows.Forms.PictureBox m_homeIconPicture;
        private HBProgressBar m_progressBar;

        #region Constructors

        public InstallerParentForm(IInstallerScreenOwner owner) {
            InitializeComponent();
            m_exitButton.AutoSize = false;
            m_minimizeButton.AutoSize = false;
            m_maximizeButton.AutoSize = false;

            int screenPrimaryWidth = Screen.PrimaryScreen.Bounds.Width;
            int screenPrimaryHeight = Screen.PrimaryScreen.Bounds.Height;

            // adjust Height and Width to fit within current screen resolution
            if (this.Height > screenPrimaryHeight) {
                this.Height = screenPrimaryHeight;
                this.Width = Convert.ToInt32(1.4 * this.Height);
            }
            if (this.Width > screenPrimaryWidth)
            {
                this.Width = screenPrimaryWidth;
                this.Height = Convert.ToInt32(this.Width / 1.4);
            }

            this.Region = new System.Drawing.Region(RoundRect(new System.Drawing.Rectangle(0, 0, Size.Width, Size.Height), 6));
            m_owner = owner;
            m_minimizeButton.Click += new System.EventHandler(this.formMinimize);

            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.formDragAreaMouseUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.formDragAreaMouseDown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formClosingButton_Clicked);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.formDragAreaMouseMove);
        }

        protected override CreateParams CreateParams {
            get {
                CreateParams result = base.CreateParams;
                result.Style |= WS_CLIPCHILDREN | WS_SYSMENU | WS_MINIMIZEBOX;
                WinOSVersionsUtility.OSVersionInfo osVersion = ApplicationUtils.getCurrentOSVersionInfo();
                if (osVersion < WinOSVersionsUtility.OSVersionInfo.WinXP) {
                    result.ClassStyle |= CS_DBLCLKS;
                } else {
                    result.ClassStyle |= CS_DROPSHADOW | CS_DBLCLKS;
                }
                result.Style &= ~WS_MAXIMIZEBOX;
                return result;
            }
        }

        #endregion

        private System.Drawing.Drawing2D.GraphicsPath RoundRect(System.Drawing.Rectangle rectangle, int roundRadius) {
            if (rectangle.Width <= 0 || rectangle.Height <= 0) {
                System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true));
                throw new InstallerException(string.Format("Invalid bounds for main installer form specified in file, line number: {0}, {1}", stackTrace.GetFrame(0).GetFileName(), stackTrace.GetFrame(0).GetFileLineNumber().ToString()));
            }

            System.Drawing.Rectangle innerRounded = System.Drawing.Rectangle.Inflate(rectangle, -roundRadius, -roundRadius);

            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.StartFigure();
            path.AddArc(RoundBounds(innerRounded.Right - 1, innerRounded.Bottom - 1, roundRadius), 0, 90);
            path.AddArc(RoundBounds(innerRounded.Left, innerRounded.Bottom - 1, roundRadius), 90, 90);
            path.AddArc(RoundBounds(innerRounded.Left, innerRounded.Top, roundRadius), 180, 90);
            path.AddArc(RoundBounds(innerRounded.Right - 1, innerRounded.Top, roundRadius), 270, 90);
            path.CloseFigure();

            return path;
        }
        private System.Drawing.Rectangle RoundBounds(int x, int y, int rounding) {
            return new System.Drawing.Rectangle(x - rounding, y - rounding, 2 * rounding, 2 * rounding);
        }

        private void formClosingButton_Clicked(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (!(sender is BitmapButton) && m_owner != null) { m_owner.formClosingButton_Clicked(sender, e); }
        }
        private void formCloseButton_Clicked(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (m_owner != null) { m_owner.formCloseButton_Clicked(sender, e); }
        }

        public void prepareFormForClosing() {
            this.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(this.formClosingButton_Clicked);
        }

        public void restoreFormForClosing() {
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formClosingButton_Clicked);
        }

        protected override void formClose(object sender, EventArgs e)
        {
            m_exitButton.ButtonValue++;
            if (m_exitButton.ButtonValue % 2 == 0)
            {
                base.formClose(sender, e);
            }
            else
            {
                formCloseButton_Clicked(sender, new System.Windows.Forms.FormClosingEventArgs(System.Windows.Forms.CloseReason.UserClosing, false));
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            if (!m_exitButton.Enabled) {
                e.Cancel = true;
            }
        }

        public void toggleFormCloseButton(bool on) {
            m_exitButton.Enabled = on;
            this.Refresh();
        }

        public void toggleFormMaximizeButton(bool on) {
            m_maximizeButton.Enabled = on;
        }

        public void toggleFormMinimizeButton(bool on) {
            m_minimizeButton.Enabled = on;
        }

        public void setFrameCenterContents(InstallerScreen control) {
            if (InvokeRequired) {
                MethodInvoker method = delegate {
                    m_contentTableLayout.Visible = false;
                    m_contentTableLayout.SuspendLayout();
                    m_contentTableLayout.Controls.Clear();
                    m_contentTableLayout.Controls.Add(control, 0, 0);
                    control.Anchor = System.Windows.Forms.AnchorStyles.None;
                    control.Size = m_contentTableLayout.Size;
                    m_contentTableLayout.ResumeLayout(true);
                    RefreshFormContent(control, EventArgs.Empty);
                    m_contentTableLayout.Visible = true;

                    //The setFrameCenterContents method of the frame is invoked for every screen change.
                    //This is the one reliable, centralized point where we can communicate to the screen
                    //that its been added to the form.
                    control.screenAddedToForm(this);
                };
                base.Invoke(method);
            } else {
                m_contentTableLayout.Visible = false;
                m_contentTableLayout.SuspendLayout();
                m_contentTableLayout.Controls.Clear();
                m_contentTableLayout.Controls.Add(control, 0, 0);
                control.Anchor = System.Windows.Forms.AnchorStyles.None;
                control.Size = m_contentTableLayout.Size;
                m_contentTableLayout.ResumeLayout(true);
                RefreshFormContent(control, EventArgs.Empty);
                m_contentTableLayout.Visible = true;

                //The setFrameCenterContents method of the frame is invoked for every screen change.
                //This is the one reliable, centralized point where we can communicate to the screen
                //that its been added to the form.
                control.screenAddedToForm(this);
            }
        }

        private void RefreshFormContent(object sender, EventArgs e) {
            if (Visible) {
                IntPtr ignoredWindowHandle = Handle;
                this.BeginInvoke((MethodInvoker)(m_contentTableLayout.Invalidate));
                System.Windows.Forms.Control currentControl = sender as System.Windows.Forms.Control;
                if (currentControl != null) {
                    currentControl.Refresh();
                    currentControl.Focus();
                }
            }

            m_headerTextLabel.Refresh();
            m_minimizeButton.Refresh();
            m_exitButton.Refresh();
            m_homeIconPicture.Refresh();
            m_maximizeButton.Refresh();
            if (m_progressBar.Visible) {
                m_progressBar.Refresh();
            }
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e) {
            if (e.Modifiers == System.Windows.Forms.Keys.Alt) {
                if (e.KeyCode == System.Windows.Forms.Keys.A) {
                    Exception exception = new Exception("User initiated problem report.");
                    ProblemReporter reporter = new ProblemReporter(0, exception, m_owner);
                    reporter.SetMessage("User initiated problem report.");
                    reporter.UserInitiatedReport();
                    System.Diagnostics.Trace.WriteLine(String.Format("Alt + A is pressed {0}", e.KeyCode));
                } else if (e.KeyCode == System.Windows.Forms.Keys.L) {
                    ApplicationUtils.toggleVerboseLogging();
                }
            }
            base.OnKeyDown(e);
        }

        protected override void OnLoad(EventArgs e) {
            User32NativeMethods.SetForegroundWindow(this.Handle);
            base.OnLoad(e);
        }

        protected override void WndProc(ref System.Windows.Forms.Message m) {
            if (m.Msg == NativeMethods.WM_QUERYENDSESSION)
            {
                int intBitFlags = unchecked((int)m.LParam.ToInt64());
                if ((intBitFlags & NativeMethods.ENDSESSION_CLOSEAPP) == NativeMethods.ENDSESSION_CLOSEAPP)
                {

                    prepareFormForClosing();
                    //we explicitly prepare the form for closing here because windows seems to kill us only doing the message pump.
                    //We only prepare the form for closing if the app needs to be closed.
                    m_owner.displayImpendingComputerShutdownMessage();
                }
            }
            base.WndProc(ref m);
        }
    }
}
