/*
 * Shows fixed text from resources, a link that opens the privacy policy in the default viewer, and
 * a Close button. The owner sets the icon, colors and policy link through properties, which pass
 * straight through to the controls or a field, so they can be set before or after the form is
 * shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// Tells the user what a report holds and links to the privacy policy.
    /// </summary>
    internal class PrivacyForm : Form
    {
        private PictureBox mIcon = new PictureBox();
        private Label mBanner = new Label();
        private Label mText = new Label();
        private LinkLabel mPolicy = new LinkLabel();
        private Button mClose = new Button();
        private Uri mPrivacyPolicyUri;

        public PrivacyForm(string title)
        {
            ReporterTraceSource.Instance.Enter(title);
            Text = title;
            ClientSize = new Size(420, 260);
            StartPosition = FormStartPosition.CenterParent;
            mIcon.SetBounds(8, 8, 32, 32);
            mIcon.SizeMode = PictureBoxSizeMode.Zoom;
            // The banner spans the full width at the top, beneath the icon at 8,8; the icon is
            // added first to Controls, which puts it in front in z-order.
            mBanner.SetBounds(0, 0, 420, 48);
            mBanner.Text = Resource.Privacy;
            mBanner.TextAlign = ContentAlignment.MiddleCenter;
            mText.SetBounds(12, 60, 396, 120);
            mText.Text = Resource.AboutThisReportText;
            mPolicy.SetBounds(12, 190, 396, 20);
            mPolicy.Text = Resource.Privacy;
            mPolicy.LinkClicked += mPolicy_LinkClicked;
            mClose.SetBounds(328, 224, 80, 26);
            mClose.Text = Resource.Close;
            mClose.DialogResult = DialogResult.OK;
            // Close is both the accept and the cancel button, so Enter and Esc both close the form
            // with OK.
            AcceptButton = CancelButton = mClose;
            Controls.AddRange(new Control[] { mIcon, mBanner, mText, mPolicy, mClose });
            ReporterTraceSource.Instance.Exit();
        }

        public Image ProductIcon
        {
            get { return mIcon.Image; }
            set { mIcon.Image = value; }
        }

        public Uri PrivacyPolicyUri
        {
            get { return mPrivacyPolicyUri; }
            set { mPrivacyPolicyUri = value; }
        }

        public Color BannerBackgroundColor
        {
            get { return mBanner.BackColor; }
            set { mBanner.BackColor = value; }
        }

        public Color BodyBackgroundColor
        {
            // The body color is the form's own BackColor; labels that never set a color take it
            // on, while the banner keeps its own.
            get { return BackColor; }
            set { BackColor = value; }
        }

        private void mPolicy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            // With no policy link set, clicking the link does nothing.
            if (mPrivacyPolicyUri != null)
            {
                BrowserUtilities.OpenUrlInDefaultViewer(mPrivacyPolicyUri);
            }
            ReporterTraceSource.Instance.Exit();
        }
    }
}
