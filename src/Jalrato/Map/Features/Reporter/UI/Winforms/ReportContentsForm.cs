/*
 * Builds a dialog that lays out a banner with an icon over it, a tree and a Close button, and on
 * ShowDialog(Report) rebuilds the tree from the report before showing it modally. The tree has the
 * report's name as root, one node per block with its name/value pairs and then its nested blocks,
 * and a final Attachments node listing each attachment's full name.
 */
using System.Drawing;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// Shows what a report holds: its blocks and their name/value pairs as a tree, and its
    /// attachments.
    /// </summary>
    internal class ReportContentsForm : Form
    {
        /// <summary>
        /// Added first to Controls, so it sits at the front of the z-order and stays visible over
        /// the banner that covers the same top corner.
        /// </summary>
        private PictureBox mIcon = new PictureBox();
        private Label mBanner = new Label();
        private TreeView mTree = new TreeView();
        private Button mClose = new Button();

        public ReportContentsForm(string title)
        {
            ReporterTraceSource.Instance.Enter(title);
            Text = title;
            ClientSize = new Size(480, 400);
            StartPosition = FormStartPosition.CenterParent;
            mIcon.SetBounds(8, 8, 32, 32);
            mIcon.SizeMode = PictureBoxSizeMode.Zoom;
            mBanner.SetBounds(0, 0, 480, 48);
            mBanner.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            mBanner.Text = Resource.ReportContentsForm_Title;
            mBanner.TextAlign = ContentAlignment.MiddleCenter;
            mTree.SetBounds(8, 56, 464, 300);
            mTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            mClose.SetBounds(392, 366, 80, 26);
            mClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            mClose.Text = Resource.Close;
            mClose.DialogResult = DialogResult.OK;
            // Enter and Escape both press Close, so either way the dialog returns OK.
            AcceptButton = CancelButton = mClose;
            Controls.AddRange(new Control[] { mIcon, mBanner, mTree, mClose });
            ReporterTraceSource.Instance.Exit();
        }

        public Image ProductIcon
        {
            get { return mIcon.Image; }
            set { mIcon.Image = value; }
        }

        public Color BannerBackgroundColor
        {
            get { return mBanner.BackColor; }
            set { mBanner.BackColor = value; }
        }

        public Color BodyBackgroundColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        /// <summary>
        /// Fills the tree from the report and shows the form modally.
        /// </summary>
        public DialogResult ShowDialog(Report report)
        {
            ReporterTraceSource.Instance.Enter(report);
            // Clearing first lets the form be shown again for another report without keeping the
            // previous tree.
            mTree.Nodes.Clear();
            TreeNode root = mTree.Nodes.Add(report.Name);
            ReportInfoEnumerator infos = report.ReportInfos;
            while (infos.MoveNext())
            {
                AddInfo(root.Nodes, infos.Current);
            }
            // Added even when the report has no attachments; then it simply has no children.
            TreeNode attachments = root.Nodes.Add("Attachments");
            AttachmentEnumerator files = report.Attachments;
            while (files.MoveNext())
            {
                attachments.Nodes.Add(files.Current.FullName);
            }
            // Only the root opens; blocks and the Attachments node stay collapsed until the user
            // opens them.
            root.Expand();
            DialogResult result = ShowDialog();
            ReporterTraceSource.Instance.ExitReturn(result);
            return result;
        }

        /// <summary>
        /// Adds one node for a block and its pairs as "Name: Value" children, then recurses so that
        /// nested blocks follow the pairs at each level; e.g. a block with the pair Email=x gives a
        /// node with the child "Email: x".
        /// </summary>
        private static void AddInfo(TreeNodeCollection nodes, ReportInfo info)
        {
            TreeNode node = nodes.Add(info.InfoDisplayName);
            NameValuePairEnumerator pairs = info.GetNameValuePairs();
            while (pairs.MoveNext())
            {
                node.Nodes.Add(pairs.Current.Name + ": " + pairs.Current.Value);
            }
            ReportInfoEnumerator children = info.GetReportInfos();
            while (children.MoveNext())
            {
                AddInfo(node.Nodes, children.Current);
            }
        }
    }
}
