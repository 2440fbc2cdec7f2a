#region Namespace Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

#endregion

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
	/// <summary>
	///		Provides the UI functionality that shows the users the progress of their
	///		transmittal to the server.
	/// </summary>
	/// <remarks>
	///		This form does not do any actual logic regarding the sending of data to the
	///		server. It just shows the states that are passed to the Update() function.
	/// </remarks>
	internal class ProgressDialog : Form
	{
		#region Constants
		/// <summary>
		/// The content used when the customer support has no solution.
		/// </summary>
		private const string CUSTOMER_SUPPORT_LINK_NO_SOLUTION = "If you need individual help, please contact customer support.";
		#endregion

		#region Form Designer Variables
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button mCancel;
		private System.Windows.Forms.Button mDone;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel mErrorEncounteredPanel;
		private System.Windows.Forms.LinkLabel mErrorEncounteredDetailLabel;
		private System.Windows.Forms.Label mErrorEncounteredLabel;
		private System.Windows.Forms.Panel mThanksPanel;
		private System.Windows.Forms.Label mThanksLabel;
		private System.Windows.Forms.LinkLabel mThanksDetails;
		private System.Windows.Forms.PictureBox pbUpload;
		private System.Windows.Forms.PictureBox mpbSending;
		private System.Windows.Forms.PictureBox mPbPreparing;
		private System.Windows.Forms.PictureBox mPbConnecting;
		private System.Windows.Forms.Label mSendingLabel;
		private System.Windows.Forms.Label mConnectingLabel;
		private System.Windows.Forms.Label mPrepLabel;
		private LinkLabel mNoReplyDetails2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel mCustomerSupportPanel;
		private System.Windows.Forms.Label label1;
		private LinkLabel mNoReplyDetails;
		#endregion

		#region Member Variables

		/// <summary>
		/// Status of the server communication
		/// </summary>
		private SendStatus mStatus;

		/// <summary>
		/// Current status of the actual server communication
		/// </summary>
		private SendStatus mCurrentStatus;

		///	<summary>
		///	 the message returned from underlying communication
		///	</summary>
		private string mStatusMessage;

		/// <summary>
		/// Whether a solution exists to the problem being reported
		/// </summary>
		private bool mSolutionExists;

		private readonly int LINK_START;
		private readonly int LINK_LENGTH;


		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
			this.mCancel = new System.Windows.Forms.Button();
			this.mDone = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pbUpload = new System.Windows.Forms.PictureBox();
			this.mpbSending = new System.Windows.Forms.PictureBox();
			this.mPbPreparing = new System.Windows.Forms.PictureBox();
			this.mPbConnecting = new System.Windows.Forms.PictureBox();
			this.mSendingLabel = new System.Windows.Forms.Label();
			this.mConnectingLabel = new System.Windows.Forms.Label();
			this.mPrepLabel = new System.Windows.Forms.Label();
			this.mThanksPanel = new System.Windows.Forms.Panel();
			this.mCustomerSupportPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.mNoReplyDetails = new System.Windows.Forms.LinkLabel();
			this.mThanksLabel = new System.Windows.Forms.Label();
			this.mThanksDetails = new System.Windows.Forms.LinkLabel();
			this.mErrorEncounteredPanel = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.mNoReplyDetails2 = new System.Windows.Forms.LinkLabel();
			this.mErrorEncounteredDetailLabel = new System.Windows.Forms.LinkLabel();
			this.mErrorEncounteredLabel = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbUpload)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mpbSending)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mPbPreparing)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mPbConnecting)).BeginInit();
			this.mThanksPanel.SuspendLayout();
			this.mCustomerSupportPanel.SuspendLayout();
			this.mErrorEncounteredPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mCancel
			// 
			this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mCancel.Location = new System.Drawing.Point(408, 337);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(75, 23);
			this.mCancel.TabIndex = 1;
			this.mCancel.Text = "&Cancel";
			this.mCancel.UseVisualStyleBackColor = true;
			this.mCancel.Click += new System.EventHandler(this.mCancel_Click);
			// 
			// mDone
			// 
			this.mDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mDone.Enabled = false;
			this.mDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mDone.Location = new System.Drawing.Point(327, 337);
			this.mDone.Name = "mDone";
			this.mDone.Size = new System.Drawing.Size(75, 23);
			this.mDone.TabIndex = 2;
			this.mDone.Text = "Done";
			this.mDone.UseVisualStyleBackColor = true;
			this.mDone.Visible = false;
			this.mDone.Click += new System.EventHandler(this.mDone_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panel1.Controls.Add(this.pbUpload);
			this.panel1.Controls.Add(this.mpbSending);
			this.panel1.Controls.Add(this.mPbPreparing);
			this.panel1.Controls.Add(this.mPbConnecting);
			this.panel1.Controls.Add(this.mSendingLabel);
			this.panel1.Controls.Add(this.mConnectingLabel);
			this.panel1.Controls.Add(this.mPrepLabel);
			this.panel1.Controls.Add(this.mThanksPanel);
			this.panel1.Controls.Add(this.mErrorEncounteredPanel);
			this.panel1.Location = new System.Drawing.Point(12, 12);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(471, 309);
			this.panel1.TabIndex = 30;
			// 
			// pbUpload
			// 
			this.pbUpload.Image = ((System.Drawing.Image)(resources.GetObject("pbUpload.Image")));
			this.pbUpload.Location = new System.Drawing.Point(60, 28);
			this.pbUpload.Name = "pbUpload";
			this.pbUpload.Size = new System.Drawing.Size(85, 85);
			this.pbUpload.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbUpload.TabIndex = 36;
			this.pbUpload.TabStop = false;
			// 
			// mpbSending
			// 
			this.mpbSending.Location = new System.Drawing.Point(231, 83);
			this.mpbSending.Name = "mpbSending";
			this.mpbSending.Size = new System.Drawing.Size(24, 24);
			this.mpbSending.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.mpbSending.TabIndex = 35;
			this.mpbSending.TabStop = false;
			// 
			// mPbPreparing
			// 
			this.mPbPreparing.Location = new System.Drawing.Point(231, 30);
			this.mPbPreparing.Name = "mPbPreparing";
			this.mPbPreparing.Size = new System.Drawing.Size(24, 24);
			this.mPbPreparing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.mPbPreparing.TabIndex = 34;
			this.mPbPreparing.TabStop = false;
			// 
			// mPbConnecting
			// 
			this.mPbConnecting.Location = new System.Drawing.Point(231, 56);
			this.mPbConnecting.Name = "mPbConnecting";
			this.mPbConnecting.Size = new System.Drawing.Size(24, 24);
			this.mPbConnecting.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.mPbConnecting.TabIndex = 33;
			this.mPbConnecting.TabStop = false;
			// 
			// mSendingLabel
			// 
			this.mSendingLabel.AutoSize = true;
			this.mSendingLabel.Font = new System.Drawing.Font("Tahoma", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mSendingLabel.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.mSendingLabel.Location = new System.Drawing.Point(267, 88);
			this.mSendingLabel.Name = "mSendingLabel";
			this.mSendingLabel.Size = new System.Drawing.Size(100, 14);
			this.mSendingLabel.TabIndex = 32;
			this.mSendingLabel.Text = "Sending report";
			// 
			// mConnectingLabel
			// 
			this.mConnectingLabel.AutoSize = true;
			this.mConnectingLabel.Font = new System.Drawing.Font("Tahoma", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mConnectingLabel.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.mConnectingLabel.Location = new System.Drawing.Point(267, 61);
			this.mConnectingLabel.Name = "mConnectingLabel";
			this.mConnectingLabel.Size = new System.Drawing.Size(136, 14);
			this.mConnectingLabel.TabIndex = 31;
			this.mConnectingLabel.Text = "Connecting to server";
			// 
			// mPrepLabel
			// 
			this.mPrepLabel.AutoSize = true;
			this.mPrepLabel.Font = new System.Drawing.Font("Tahoma", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mPrepLabel.Location = new System.Drawing.Point(267, 34);
			this.mPrepLabel.Name = "mPrepLabel";
			this.mPrepLabel.Size = new System.Drawing.Size(147, 14);
			this.mPrepLabel.TabIndex = 30;
			this.mPrepLabel.Text = "Preparing error report ";
			// 
			// mThanksPanel
			// 
			this.mThanksPanel.BackColor = System.Drawing.Color.Transparent;
			this.mThanksPanel.Controls.Add(this.mCustomerSupportPanel);
			this.mThanksPanel.Controls.Add(this.mThanksLabel);
			this.mThanksPanel.Controls.Add(this.mThanksDetails);
			this.mThanksPanel.Location = new System.Drawing.Point(16, 129);
			this.mThanksPanel.Name = "mThanksPanel";
			this.mThanksPanel.Size = new System.Drawing.Size(439, 165);
			this.mThanksPanel.TabIndex = 37;
			this.mThanksPanel.Visible = false;
			// 
			// mCustomerSupportPanel
			// 
			this.mCustomerSupportPanel.Controls.Add(this.label1);
			this.mCustomerSupportPanel.Controls.Add(this.mNoReplyDetails);
			this.mCustomerSupportPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mCustomerSupportPanel.Location = new System.Drawing.Point(0, 88);
			this.mCustomerSupportPanel.Name = "mCustomerSupportPanel";
			this.mCustomerSupportPanel.Size = new System.Drawing.Size(439, 77);
			this.mCustomerSupportPanel.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(21, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(217, 14);
			this.label1.TabIndex = 10;
			this.label1.Text = "Additional questions or feedback?";
			// 
			// mNoReplyDetails
			// 
			this.mNoReplyDetails.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mNoReplyDetails.LinkArea = new System.Windows.Forms.LinkArea(25, 10);
			this.mNoReplyDetails.Location = new System.Drawing.Point(38, 33);
			this.mNoReplyDetails.Name = "mNoReplyDetails";
			this.mNoReplyDetails.Size = new System.Drawing.Size(379, 30);
			this.mNoReplyDetails.TabIndex = 9;
			this.mNoReplyDetails.TabStop = true;
			this.mNoReplyDetails.Text = "Please don\'t hesitate to contact us.";
			this.mNoReplyDetails.UseCompatibleTextRendering = true;
			this.mNoReplyDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mNoReplyDetails_LinkClicked);
			// 
			// mThanksLabel
			// 
			this.mThanksLabel.AutoSize = true;
			this.mThanksLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mThanksLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.mThanksLabel.Location = new System.Drawing.Point(18, 36);
			this.mThanksLabel.Name = "mThanksLabel";
			this.mThanksLabel.Size = new System.Drawing.Size(183, 14);
			this.mThanksLabel.TabIndex = 6;
			this.mThanksLabel.Text = "Done!  Thanks for your help.";
			// 
			// mThanksDetails
			// 
			this.mThanksDetails.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mThanksDetails.LinkArea = new System.Windows.Forms.LinkArea(116, 25);
			this.mThanksDetails.Location = new System.Drawing.Point(35, 54);
			this.mThanksDetails.Name = "mThanksDetails";
			this.mThanksDetails.Size = new System.Drawing.Size(379, 26);
			this.mThanksDetails.TabIndex = 0;
			this.mThanksDetails.Text = "Your feedback will help us track down and fix this problem.";
			this.mThanksDetails.UseCompatibleTextRendering = true;
			// 
			// mErrorEncounteredPanel
			// 
			this.mErrorEncounteredPanel.Controls.Add(this.label2);
			this.mErrorEncounteredPanel.Controls.Add(this.mNoReplyDetails2);
			this.mErrorEncounteredPanel.Controls.Add(this.mErrorEncounteredDetailLabel);
			this.mErrorEncounteredPanel.Controls.Add(this.mErrorEncounteredLabel);
			this.mErrorEncounteredPanel.Location = new System.Drawing.Point(16, 129);
			this.mErrorEncounteredPanel.Name = "mErrorEncounteredPanel";
			this.mErrorEncounteredPanel.Size = new System.Drawing.Size(439, 165);
			this.mErrorEncounteredPanel.TabIndex = 38;
			this.mErrorEncounteredPanel.Visible = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(18, 95);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(222, 14);
			this.label2.TabIndex = 9;
			this.label2.Text = "How to contact Customer Support";
			// 
			// mNoReplyDetails2
			// 
			this.mNoReplyDetails2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mNoReplyDetails2.LinkArea = new System.Windows.Forms.LinkArea(36, 10);
			this.mNoReplyDetails2.Location = new System.Drawing.Point(35, 115);
			this.mNoReplyDetails2.Name = "mNoReplyDetails2";
			this.mNoReplyDetails2.Size = new System.Drawing.Size(379, 30);
			this.mNoReplyDetails2.TabIndex = 8;
			this.mNoReplyDetails2.TabStop = true;
			this.mNoReplyDetails2.Text = "If you need individual help, please contact us.";
			this.mNoReplyDetails2.UseCompatibleTextRendering = true;
			this.mNoReplyDetails2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mNoReplyDetails2_LinkClicked);
			// 
			// mErrorEncounteredDetailLabel
			// 
			this.mErrorEncounteredDetailLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mErrorEncounteredDetailLabel.LinkArea = new System.Windows.Forms.LinkArea(40, 12);
			this.mErrorEncounteredDetailLabel.Location = new System.Drawing.Point(35, 54);
			this.mErrorEncounteredDetailLabel.Name = "mErrorEncounteredDetailLabel";
			this.mErrorEncounteredDetailLabel.Size = new System.Drawing.Size(388, 31);
			this.mErrorEncounteredDetailLabel.TabIndex = 1;
			this.mErrorEncounteredDetailLabel.TabStop = true;
			this.mErrorEncounteredDetailLabel.Text = "We were unable to transmit the report.  More details";
			this.mErrorEncounteredDetailLabel.UseCompatibleTextRendering = true;
			this.mErrorEncounteredDetailLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mErrorEncounteredDetailLabel_LinkClicked);
			// 
			// mErrorEncounteredLabel
			// 
			this.mErrorEncounteredLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mErrorEncounteredLabel.Location = new System.Drawing.Point(18, 36);
			this.mErrorEncounteredLabel.Name = "mErrorEncounteredLabel";
			this.mErrorEncounteredLabel.Size = new System.Drawing.Size(405, 32);
			this.mErrorEncounteredLabel.TabIndex = 0;
			this.mErrorEncounteredLabel.Text = "An unexpected error occurred";
			// 
			// ProgressDialog
			// 
			this.AcceptButton = this.mDone;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(495, 376);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.mDone);
			this.Controls.Add(this.mCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ProgressDialog";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbUpload)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mpbSending)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mPbPreparing)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mPbConnecting)).EndInit();
			this.mThanksPanel.ResumeLayout(false);
			this.mThanksPanel.PerformLayout();
			this.mCustomerSupportPanel.ResumeLayout(false);
			this.mCustomerSupportPanel.PerformLayout();
			this.mErrorEncounteredPanel.ResumeLayout(false);
			this.mErrorEncounteredPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		///<summary>
		///Fired to indicate that the user has clicked on the cancel button
		///</summary>
		public event EventHandler CancelClicked;
		#endregion

		public ProgressDialog()
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();


			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Starting in Initializing means a cancel before the first Update still raises
			// CancelClicked. An Error arriving first is reported as happening while preparing.
			mStatus = SendStatus.Initializing;
			mCurrentStatus = mStatus;

			// In CUSTOMER_SUPPORT_LINK_NO_SOLUTION, characters 36 to 59 (start 36, length 24) are
			// "contact customer support".
			LINK_START = 36;
			LINK_LENGTH = 24;

			// Get exiting tracing.
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// lock obj for thread safe
		/// </summary>
		private object lockObj = new object();

		internal void SetCustomerSupportUri(Uri inUri)
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter(new object[] { inUri });

			// If the URI is null, we want to remove the link.
			if (inUri == null)
			{
				// Remove the existing link, if any.
				RemoveCustomerSupportLink();
			}
			else
			{
				//lock onto thread
				lock (lockObj)
				{
					// Only one link is kept per label. Later calls replace its LinkData instead of
					// adding another, because GetCustomerSupportUri reads Links[0].
					if (mNoReplyDetails.Links.Count == 0)
					{
						// LinkData is stored as the AbsoluteUri string, so the click handlers can
						// cast it to string and GetCustomerSupportUri can parse it back.
						mNoReplyDetails.Links.Add(LINK_START, LINK_LENGTH, inUri.AbsoluteUri);
					}
					else
					{
						mNoReplyDetails.Links[0].LinkData = inUri.AbsoluteUri;
					}

					// Both labels get the same URI so the thanks panel and the error panel point
					// to the same place.
					if (mNoReplyDetails2.Links.Count == 0)
					{
						mNoReplyDetails2.Links.Add(LINK_START, LINK_LENGTH, inUri.AbsoluteUri);
					}
					else
					{
						mNoReplyDetails2.Links[0].LinkData = inUri.AbsoluteUri;
					}
				}
			}

			// Get existing tracing.
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Removes the underlying link control if it currently exists.
		/// </summary>
		/// <remarks>
		/// In the design of the dialog, only one link is allowed in each dialog. This process will remove 
		/// that link if one exists.
		/// </remarks>
		private void RemoveCustomerSupportLink()
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();
			
			// lock on this object
			lock (this)
			{
				// Ensure that links actually exist.
				if (mNoReplyDetails.Links.Count > 0)
				{
					// Both labels are cleared under the first label's check, because
					// SetCustomerSupportUri always adds or updates links on both together. Only
					// the first label's text is replaced.
					mNoReplyDetails.Links.Clear();
					mNoReplyDetails.Text = CUSTOMER_SUPPORT_LINK_NO_SOLUTION;

					mNoReplyDetails2.Links.Clear();
				}
			}

			// Get existing tracing.
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// all access for this control happens on main thread
		/// </summary>
		public Uri GetCustomerSupportUri()
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();

			// lock on this object
			lock (this)
			{
				// The underlying URI.
				Uri uri = null;
				// Ensure that links actually exist.
				if (mNoReplyDetails.Links.Count > 0 && mNoReplyDetails.Links[0].LinkData != null)
				{
					// This returns null when no link has been set.
					uri = new Uri(mNoReplyDetails.Links[0].LinkData.ToString());
				}

				// Get existing tracing.
				ReporterTraceSource.Instance.ExitReturn(uri);
				
				return uri;
			}
		}

		#region Properties
		/// <summary>
		/// Web color of the progress dialog Back color
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				// Get entering tracing.
				ReporterTraceSource.Instance.Enter();

				// Get exiting tracing.
				ReporterTraceSource.Instance.ExitReturn(BackColor);
				
				return BackColor;
			}

			set
			{
				// Get entering tracing.
				ReporterTraceSource.Instance.Enter(new object[] { value });

				BackColor = value;

				// Get exiting tracing.
				ReporterTraceSource.Instance.Exit();
			}
		}

		///<summary>
		/// Property defines whether a solution exists to the problem being reported
		///</summary>
		public bool SolutionExists
		{
			get
			{
				return mSolutionExists;
			}
			set
			{
				mSolutionExists = value;
			}
		}
		#endregion

		#region Event Handlers
		///<summary>
		/// Callback to enable the "contact customer support" hyperlink
		///</summary>
		private void mNoReplyDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();


			//lock on this object
			lock (lockObj)
			{
				// Make sure it no longer highlights as a link on hover.
				mNoReplyDetails.Links[mNoReplyDetails.Links.IndexOf(e.Link)].Visited = true;

				// Temporary string to determine if the link data exists and is a URL.
				string linkData = e.Link.LinkData as string;

				// Ensure the link data is defined.
				if (linkData != null)
				{
					// Ensure the link data is a URL.
					if (linkData.StartsWith("http", StringComparison.OrdinalIgnoreCase))
					{
						// A failure to start the browser is traced and reported to the user
						// instead of being thrown out of the click handler.
						try
						{
							// Send the user to the URL specified in the linkData.
							BrowserUtilities.OpenUrlInDefaultViewer(linkData);
						}
						catch (Exception exception)
						{
							// Get throw tracing trace source.
							ReporterTraceSource.Instance.Error(exception);

							MessageBox.Show(this, "Unable to open '" + linkData + "' in browser." + Environment.NewLine + Environment.NewLine + "Error details: '" + exception.Message + "'");
						}
					}
				}
			}

			// Get exiting tracing.
			ReporterTraceSource.Instance.Exit();
		}

		///<summary>
		/// Callback to enable the "contact customer support" hyperlink
		///</summary>
		private void mNoReplyDetails2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();


			//lock on this object
			lock (lockObj)
			{
				// Make sure it no longer highlights as a link on hover.
				mNoReplyDetails2.Links[mNoReplyDetails2.Links.IndexOf(e.Link)].Visited = true;

				// Temporary string to determine if the link data exists and is a URL.
				string linkData = e.Link.LinkData as string;

				// Ensure the link data is defined.
				if (linkData != null)
				{
					// Ensure the link data is a URL.
					if (linkData.StartsWith("http", StringComparison.OrdinalIgnoreCase))
					{
						try
						{
							// Send the user to the URL specified in the linkData.
							BrowserUtilities.OpenUrlInDefaultViewer(linkData);
						}
						catch (Exception exception)
						{
							// Get throw tracing trace source.
							ReporterTraceSource.Instance.Error(exception);

							MessageBox.Show(this, "Unable to open '" + linkData + "' in browser." + Environment.NewLine + Environment.NewLine + "Error details: '" + exception.Message + "'");
						}
					}
				}
			}
			// Get exiting tracing.
			ReporterTraceSource.Instance.Exit();
		}

		///<summary>
		/// Callback when the cancel button is clicked
		///</summary>
		private void mCancel_Click(object sender, EventArgs e)
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();

			//lock on this object
			lock (lockObj)
			{
				//Check if cancelling is allowed now
				switch (mStatus)
				{
					// CancelClicked is raised only while the send is still in progress. After
					// Finished, Error or Canceled the button reads "Close" and only dismisses the
					// dialog.
					case SendStatus.Initializing:
					case SendStatus.Connecting:
					case SendStatus.Sending:
						// This is the event's own null check, so a dialog with no subscribers can
						// still be cancelled.
						if (CancelClicked != null)
						{
							CancelClicked(this, e);
						}
						break;
				}


				//Return control to the calling class
				DialogResult = DialogResult.Cancel;
			}

			// Get exiting tracing.
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Callback when the done button is clicked
		/// </summary>
		private void mDone_Click(object sender, EventArgs e)
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();

			//lock on this object
			lock (lockObj)
			{
				// Setting DialogResult on a modally shown form closes it and returns this value to
				// ShowDialog.
				DialogResult = DialogResult.OK;
			}

			// Get exiting tracing.
			ReporterTraceSource.Instance.Exit();
		}
		#endregion

		///<summary>
		///Updates the dialog to show that current send status
		///</summary>
		///<param name="sendStatusEventArgs">Current status and message from the underlying communication component</param>
		internal void Update(SendStatusEventArgs sendStatusEventArgs)
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();

			//lock on this object
			lock (lockObj)
			{
				// The lock is released before Invoke. ShowSendState takes lockObj on the UI
				// thread, so holding it here while waiting on Invoke would block both threads.
				mStatus = sendStatusEventArgs.Status;
				mStatusMessage = sendStatusEventArgs.Message;
			}

			// Invoke blocks until ShowSendState has run on the UI thread, so the assignment of
			// mCurrentStatus below always happens after the display has been redrawn.
			if (this.InvokeRequired)
			{
				// Invoke the ShowSendState method on the main thread.
				this.Invoke((MethodInvoker)ShowSendState);
			}
			else
			{
				// We are on the main thread, so just make the method call.
				ShowSendState();
			}

			// This must stay after ShowSendState. While it runs, mCurrentStatus still holds the
			// previous step, which is how an Error update knows which step failed. Moving this
			// earlier would make every error fall to the default branch.
			mCurrentStatus = mStatus;

			// Get exiting tracing.
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// This touches controls, so it must run on the UI thread. Update marshals the call there.
		/// </summary>
		private void ShowSendState()
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();

			//lock on this object
			lock (lockObj)
			{
				switch (mStatus)
				{
					case SendStatus.Initializing:
						mPbPreparing.Image = Resource.progress_icon;
						// The active step is drawn in ControlText and the others in ButtonShadow,
						// the greyed color the designer gives the later labels.
						mPrepLabel.ForeColor = System.Drawing.Color.FromName("ControlText");
						mConnectingLabel.ForeColor = System.Drawing.Color.FromName("ButtonShadow");
						mSendingLabel.ForeColor = System.Drawing.Color.FromName("ButtonShadow");

						mPbConnecting.Image = null;
						mpbSending.Image = null;
						break;

					case SendStatus.Connecting:
						mPbPreparing.Image = Resource._16x16transparent_checkmark;
						mPbConnecting.Image = Resource.progress_icon;
						mPrepLabel.ForeColor = System.Drawing.Color.FromName("ButtonShadow");
						mConnectingLabel.ForeColor = System.Drawing.Color.FromName("ControlText");
						mSendingLabel.ForeColor = System.Drawing.Color.FromName("ButtonShadow");

						mpbSending.Image = null;
						break;

					case SendStatus.Sending:
						mPbPreparing.Image = Resource._16x16transparent_checkmark;
						mPbConnecting.Image = Resource._16x16transparent_checkmark;
						mpbSending.Image = Resource.progress_icon;
						mPrepLabel.ForeColor = System.Drawing.Color.FromName("ButtonShadow");
						mConnectingLabel.ForeColor = System.Drawing.Color.FromName("ButtonShadow");
						mSendingLabel.ForeColor = System.Drawing.Color.FromName("ControlText");
						break;

					case SendStatus.Finished:
						mPbPreparing.Image = Resource._16x16transparent_checkmark;
						mPbConnecting.Image = Resource._16x16transparent_checkmark;
						mpbSending.Image = Resource._16x16transparent_checkmark;
						mPrepLabel.ForeColor = System.Drawing.Color.FromName("ControlText");
						mConnectingLabel.ForeColor = System.Drawing.Color.FromName("ControlText");
						mSendingLabel.ForeColor = System.Drawing.Color.FromName("ControlText");
						// The customer support section is shown only when no solution exists for
						// the reported problem.
						mCustomerSupportPanel.Visible = !SolutionExists;
						mThanksPanel.Show();
						// Once a final state is reached, the cancel button only closes the dialog
						// (see mCancel_Click).
						mCancel.Text = "&Close";
						break;

					case SendStatus.Error:
						// mCurrentStatus is the step in progress before this Error arrived, and it
						// picks both the wording and which icon turns into the error mark.
						switch (mCurrentStatus)
						{
							case SendStatus.Initializing:
								// Appends to the designer text. For example, "An unexpected error
								// occurred" becomes "An unexpected error occurred while preparing
								// the error report."
								mErrorEncounteredLabel.Text += " while preparing the error report.";
								mPbPreparing.Image = Resource.Error;
								break;

							case SendStatus.Connecting:
								mErrorEncounteredLabel.Text += " while connecting to the server.";
								mPbConnecting.Image = Resource.Error;
								break;

							case SendStatus.Sending:
								mErrorEncounteredLabel.Text += " while sending the error report.";
								mpbSending.Image = Resource.Error;
								break;

							// An error after Finished is shown against the sending step.
							case SendStatus.Finished:
								mErrorEncounteredLabel.Text += ".";
								mpbSending.Image = Resource.Error;
								break;

							default:
								mErrorEncounteredLabel.Text += ".";
								break;
						}

						mThanksPanel.Hide();
						mErrorEncounteredPanel.Show();
						mCancel.Text = "&Close";
						break;

					// A canceled send leaves the display as it was.
					case SendStatus.Canceled:
						break;
				}
			}

			// Get exiting tracing.
			ReporterTraceSource.Instance.Exit();
		}

		private void mErrorEncounteredDetailLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Get entering tracing.
			ReporterTraceSource.Instance.Enter();

			// This shows the message from the most recent Update.
			MessageBox.Show(mStatusMessage, "Detailed error message", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			
			// Get exiting tracing.
			ReporterTraceSource.Instance.Exit();
		}
	}
}
