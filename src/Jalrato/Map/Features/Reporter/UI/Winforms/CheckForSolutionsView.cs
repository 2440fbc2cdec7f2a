using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// The check solution window
    /// </summary>
    /// <remarks>
    /// The Check for Solution problem report window.  
    /// The Check for Solution function that is running in a background thread and is sending status
    /// back to the window to display the status.  The user can also cancel the background thread
    /// by pressing the cancel button on the window.
    /// </remarks>
    internal partial class CheckForSolutionsView : Form
    {
        // Minimum time, in milliseconds, the window stays displayed. Once the background check
        // has finished, the window waits for this time to pass before it closes and returns.
        private const int MINIMUM_TIME_TO_DISPLAY = 3000;

        /// <summary>
        /// The constructor - create a new CheckForSolution window
        /// </summary>
        /// <param name="config">the configuration parameters to use when creating the new window </param>
        public CheckForSolutionsView(IWinFormReportViewConfig config)
        {
            ReporterTraceSource.Instance.Enter(config);
            
            // Must run first: mIcon, used by ProductIcon below, is created here.
            InitializeComponent();

            this.ProductIcon = config.ProductIcon;
            this.Text = config.Title;
            this.BackColor = config.BodyBackgroundColor;
            if (config.FormIcon != null)
            {
                Icon = config.FormIcon;
            }
            else if (System.IO.File.Exists(Application.ExecutablePath))
            {
                Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            }

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Set the product icon to show on the small form
        /// </summary><value>
        /// The new product icon
        /// </value>
        internal Image ProductIcon
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                ReporterTraceSource.Instance.Exit();
                return mIcon.Image;
            }
            set
            {
                ReporterTraceSource.Instance.Enter();

                ReporterTraceSource.Instance.Exit();
                mIcon.Image = value;
            }
        }

        #region Event Handlers

        // let the main window know we want him to do the checking for us
        public event EventHandler<CheckEventArgs> CheckForSolutionEvent;

        // let the main window know we want to cancel the current check for solution
        public event EventHandler Cancel;

        private void CheckForSolutionsView_Load(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

            // the main window will provide us with updates of the status as the 
            //   checking for solution occurs
            timer1.Interval = MINIMUM_TIME_TO_DISPLAY;  // 3 second delay to display the window
            // One-shot timer started on load; until it ticks, a Finished status keeps the window
            // open.
            timer1.Enabled = true;
            
            ReporterTraceSource.Instance.Exit();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

            // signal a cancel and close win down
            DialogResult = DialogResult.Cancel;
            // The designer also gives btnCancel DialogResult.Cancel, so this click closes the
            // dialog; the flag releases a Finished update that is still waiting.
            mbOkToClose = true;

            ReporterTraceSource.Instance.Exit();
        }

        private void CheckForSolutionsView_FormClosing(object sender, FormClosingEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

            // Raised only for a Cancel result, which covers the Cancel button, the Escape key
            // (CancelButton) and the close box, but not OK or Abort.
            if ((DialogResult == DialogResult.Cancel) && (Cancel != null))
            {
                Cancel(sender, e);
            }

            ReporterTraceSource.Instance.Exit();
        }

        // on the tick of the timer - no more
        private void timer1_Tick(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

            // Disabled on the first tick so the minimum display time is counted only once.
            timer1.Enabled = false;
            mbOkToClose = true;

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Shows the Check for Solutions window modally, notifying the Check For Solutions AddIn
        /// of its existence and showing a waiting status to the user
        /// </summary>
        /// <param name="win32Owner">the owner of the modal window</param>
        /// <returns>the value of the dialog result</returns>
        public DialogResult ShowModal(IWin32Window win32Owner)
        {
            ReporterTraceSource.Instance.Enter(win32Owner);

            // notify the CheckForSolution AddIn of our existence
            if (CheckForSolutionEvent != null)
            {
                // Subscribers receive UpdateStatus as their status callback before ShowDialog
                // blocks, so status can arrive while the dialog is up.
                CheckForSolutionEvent(this, new CheckEventArgs(new EventHandler<CheckStatusEventArgs>(UpdateStatus)));
            }

            DialogResult returnValue = ShowDialog(win32Owner);
            ReporterTraceSource.Instance.ExitReturn(returnValue);
            return returnValue;
        }
        #endregion // Event Handlers

        #region Internal Methods

        private object lockObj = new object();
        /// <summary>
        /// Updates the status of the checking for solution thread
        /// </summary>
        /// <param name="sender">the event sender - not used in this method</param>
        /// <param name="e">the event arguments</param>
        // this method is run in the thread context of the checking solution thread.
        internal void UpdateStatus(Object sender, CheckStatusEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

            // Serializes status updates so that only one of them changes the dialog result at a
            // time.
            lock (lockObj) 
            {
                switch (e.Status)
                {
                    case (CheckStatus.Finished):
                    {
                        // wait until the window has been displayed long enough or was cancelled
                        while (!mbOkToClose)
                        {
                            Application.DoEvents();
                        }
                        MethodInvoker finish = delegate
                        {
                            timer1.Enabled = false;
                            // A Cancel already set by the user is kept rather than replaced by OK.
                            if (DialogResult == DialogResult.None)
                            {
                                DialogResult = DialogResult.OK;
                            }
                        };
                        if (InvokeRequired)
                        {
                            Invoke(finish);
                        }
                        else
                        {
                            finish();
                        }
                        break;
                    }

                    case (CheckStatus.Error):
                    {
                        // An error closes the dialog with Abort at once, without waiting for the
                        // minimum display time.
                        mbOkToClose = true;
                        DialogResult = DialogResult.Abort;
                        break;
                    }
                }
            }
            ReporterTraceSource.Instance.Exit();
        }

        #endregion // Internal Methods

        #region Private
        /// <summary>
        /// Stays false until the timer ticks, Cancel is clicked, or an Error status arrives.
        /// </summary>
        private bool mbOkToClose;
        #endregion // Private
    }

}
