/*
 * ShowModal raises CollectingDiagnosticsEvent before opening the dialog, so any handler runs, and
 * must return, before the window appears. Updates from the collector arrive through UpdateStatus
 * and are posted to the UI thread; Finished or Error sets the DialogResult that closes the dialog.
 * Cancel reports to the owner through CancelClicked and then closes with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// Shown while more diagnostics are collected for the report contents. It asks its owner to
    /// collect, with UpdateStatus as the status callback, and closes when the collection ends
    /// (OK), fails (Abort) or the user cancels (Cancel).
    /// </summary>
    internal class CollectingDataView : Form
    {
        private PictureBox mIcon = new PictureBox();
        private Label mMessage = new Label();
        private Button mCancel = new Button();

        public CollectingDataView(IWinFormReportViewConfig config)
        {
            ReporterTraceSource.Instance.Enter(config);
            Text = config.Title;
            BackColor = config.BodyBackgroundColor;
            if (config.FormIcon != null)
            {
                Icon = config.FormIcon;
            }
            ClientSize = new Size(360, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            mIcon.SetBounds(12, 12, 32, 32);
            mIcon.SizeMode = PictureBoxSizeMode.Zoom;
            mIcon.Image = config.ProductIcon;
            mMessage.SetBounds(56, 12, 292, 50);
            mMessage.Text = Resource.ReportSender_UpdatingReport;
            mCancel.SetBounds(268, 74, 80, 26);
            mCancel.Text = Resource.Cancel;
            // The button's DialogResult closes the dialog on click, and mCancel_Click still raises
            // CancelClicked before ShowDialog returns Cancel.
            mCancel.DialogResult = DialogResult.Cancel;
            mCancel.Click += mCancel_Click;
            // CancelButton makes Esc perform a click on mCancel, so Esc also raises CancelClicked.
            CancelButton = mCancel;
            Controls.AddRange(new Control[] { mIcon, mMessage, mCancel });
            ReporterTraceSource.Instance.Exit();
        }

        public event EventHandler CancelClicked;

        public event EventHandler<CollectingDiagnosticsEventArgs> CollectingDiagnosticsEvent;

        public DialogResult ShowModal(IWin32Window owner)
        {
            ReporterTraceSource.Instance.Enter(owner);
            // With no subscriber nothing reports, so the dialog stays open until the user cancels
            // or closes it.
            if (CollectingDiagnosticsEvent != null)
            {
                CollectingDiagnosticsEvent(this, new CollectingDiagnosticsEventArgs(UpdateStatus));
            }
            DialogResult result = ShowDialog(owner);
            ReporterTraceSource.Instance.ExitReturn(result);
            return result;
        }

        /// <summary>
        /// Runs on the collecting thread; the change is marshalled to the dialog's thread.
        /// </summary>
        internal void UpdateStatus(object sender, CollectingDiagnosticsStatusEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            MethodInvoker show = delegate
            {
                mMessage.Text = e.Message;
                // Collecting and Canceled change only the message; a user cancel has already
                // closed the dialog through the button.
                if (e.Status == CollectingDiagnosticsStatus.Finished)
                {
                    DialogResult = DialogResult.OK;
                }
                else if (e.Status == CollectingDiagnosticsStatus.Error)
                {
                    DialogResult = DialogResult.Abort;
                }
            };
            // BeginInvoke needs a window handle, so an update that arrives before the handle
            // exists is applied directly on the calling thread.
            if (IsHandleCreated)
            {
                // BeginInvoke queues the change and returns at once, so the collecting thread does
                // not wait on the UI thread.
                BeginInvoke(show);
            }
            else
            {
                show();
            }
            ReporterTraceSource.Instance.Exit();
        }

        private void mCancel_Click(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if (CancelClicked != null)
            {
                CancelClicked(this, e);
            }
            ReporterTraceSource.Instance.Exit();
        }
    }
}
