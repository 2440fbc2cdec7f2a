using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
	/// <summary>
	/// Represents an instance of the form used to report a problem.  Use <see cref="ProblemReportView.ShowModal(Report)"/> to display it
	/// </summary>
	public class ProblemReportView : Form, IReportView, IWinformProblemReportViewConfig
	{
		/// <summary>
		/// The default privacy policy uri if none is supplied
		/// </summary>
		public const string DEFAULTPRIVACYPOLICYURI = "http://www.vendor.example/privacy/";

		#region Private Members

		/// <summary>
		/// The page where the user must identify the type of problem
		/// </summary>
		private ProblemInstructionsPage mInstructionsPage;

        /// <summary>
        /// The page displayed when the error is being sent
        /// </summary>
		private ProgressDialog mProgressDialog;

        /// <summary>
        /// Dialog displayed when checking for solutions
        /// </summary>
        private CheckForSolutionsView mCheckForSolutions;

        /// <summary>
        /// The WinForm Report Config
        /// </summary>
        private IWinFormReportViewConfig mConfig;

		/// <summary>
		/// The link label to view contents
		/// </summary>
		private LinkLabel mViewContents;

		/// <summary>
		/// The privacy policy uri
		/// </summary>
		private Uri mPrivacyPolicy;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		/// <summary>
		/// The in-mem report to send
		/// </summary>
		private Report mReport;

		/// <summary>
		/// The privacy link
		/// </summary>
		private LinkLabel mPrivacy;

		/// <summary>
		/// The separator line above the buttons
		/// </summary>
		private Label label3;

		/// <summary>
		/// The button to send the report
		/// </summary>
		private Button mSendButton;

		/// <summary>
		/// The button to cancel the dialog
		/// </summary>
		private Button mCancelButton;

		/// <summary>
		/// The owner of the page
		/// </summary>
		private IWin32Window mOwner;

		/// <summary>
		/// The thread that is handling collecting diagnostics
		/// </summary>
		private Thread collectThread;

		#endregion

		#region IReportView Members

		/// <summary>
		/// UIElementReference to the email address
		/// </summary>
		public UIElementReference EmailElementReference
		{
			get
			{
				return mInstructionsPage.EmailElementReference;
			}
		}

		/// <summary>
		/// UIElementReference to the problem description
		/// </summary>
		public UIElementReference ProblemDescriptionElementReference
		{
			get
			{
				return mInstructionsPage.ProblemDescriptionElementReference;
			}
		}

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		[Obsolete("This constructor has been deprecated.  Please use ProblemReportView(IWinFormReportViewConfig) instead.")]
		public ProblemReportView()
			: this((IWinformProblemReportViewConfig)null)
		{
			ReporterTraceSource.Instance.Enter();
			ReporterTraceSource.Instance.Exit();
		}

        /// <summary>
        /// This variable is used to lock the object when a form is raised manually
        /// Manually raising a form changes the running thread and WinForms therefore throws an exception 
        /// This can be solved by locking on this object, as the form may be raised from a background thread
        /// </summary>
        private object lockObject = new object();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inConfig">Config object</param>
		[Obsolete("This constructor has been deprecated.  Please use ProblemReportView(IWinFormReportViewConfig) instead.")]
		public ProblemReportView(IWinformProblemReportViewConfig inConfig)
		{
			ReporterTraceSource.Instance.Enter(inConfig);

			// A null config falls back to default values for every setting.
			IWinformProblemReportViewConfig config = inConfig ?? new WinformProblemReportViewConfig();
            // mConfig holds default values here, not values taken from inConfig. The link handlers
            // and ValidateConfigurations read from it.
            mConfig = new WinFormReportViewConfig();

			// Must run before InitializePages and the PrivacyPolicyUri assignment. Both write to
			// controls that only exist after this call.
			InitializeComponent();

			InitializePages(config);

			Owner = config.Owner;
			PrivacyPolicyUri = config.PrivacyPolicyUri ?? new Uri(DEFAULTPRIVACYPOLICYURI);

			Control.CheckForIllegalCrossThreadCalls = false;

			ReporterTraceSource.Instance.Exit();
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inConfig"></param>
        public ProblemReportView(IWinFormReportViewConfig inConfig)
        {
            ReporterTraceSource.Instance.Enter(inConfig);

            InitializeComponent();

            // A null config falls back to defaults. Everything below reads mConfig, so it is set
            // before use.
            mConfig = inConfig ?? new WinFormReportViewConfig();

            mInstructionsPage = new ProblemInstructionsPage();
            mInstructionsPage.SetCustomerSupportUri(mConfig.CustomerSupportUri);
            mInstructionsPage.RadioChange += new ProblemInstructionsPage.RadioChangeEventHandler(mInstructionsPage_RadioChange);
            // Only the support link is set here. Texts, colors and options are applied in
            // ShowModal through InitializePages(bool).
            Add(mInstructionsPage);            

            // Created here so that the Title setter, which also writes mProgressDialog.Text, has a
            // target when ShowModal later sets Title.
            mProgressDialog = new ProgressDialog();
            mProgressDialog.BackgroundColor = mConfig.BodyBackgroundColor;
            mProgressDialog.SetCustomerSupportUri(mConfig.CustomerSupportUri);

            Owner = mConfig.Owner;
            // Falls back to DEFAULTPRIVACYPOLICYURI when the config gives no URI.
            PrivacyPolicyUri = mConfig.PrivacyPolicyUri ?? new Uri(DEFAULTPRIVACYPOLICYURI);

            Control.CheckForIllegalCrossThreadCalls = false;

            ReporterTraceSource.Instance.Exit();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initialize the pages
		/// </summary>
		/// <param name="inConfig">The Config</param>
		[Obsolete("This method has been deprecated.  Please use InitializePages(IWinFormReportViewConfig instead.")]
		private void InitializePages(IWinformProblemReportViewConfig inConfig)
		{
			ReporterTraceSource.Instance.Enter(inConfig);

			mInstructionsPage = new ProblemInstructionsPage();
			mInstructionsPage.RadioChange += new ProblemInstructionsPage.RadioChangeEventHandler(mInstructionsPage_RadioChange);
			Add(mInstructionsPage);
			
			Introduction = inConfig.Introduction;
			DetailLine = inConfig.DetailLine;
			BannerBackgroundColor = inConfig.BannerBackgroundColor;
            ProductIcon = inConfig.ProductIcon;
			CanCollectUserInfo = inConfig.CanCollectUserInfo;
			AppShortName = inConfig.AppShortName;
			DefaultSelection = inConfig.DefaultSelection;
			ShowDoNotSend = inConfig.ShowDoNotSend;

			// Must exist before Title is assigned below, because the Title setter also writes
			// mProgressDialog.Text.
			mProgressDialog = new ProgressDialog();

			// ExtractAssociatedIcon needs an existing file. When the path is missing, the designer
			// icon is kept.
			if (File.Exists(Application.ExecutablePath))
			{
				Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
			}

			Title = inConfig.Title;
			// Copied after the icon is extracted so the progress dialog shows the same icon as
			// this form.
			mProgressDialog.Icon = Icon;
			mProgressDialog.BackgroundColor = inConfig.BodyBackgroundColor;
			mProgressDialog.SetCustomerSupportUri(inConfig.CustomerSupportUri);

			mInstructionsPage.Visible = true;
			mInstructionsPage.Select();

			ReporterTraceSource.Instance.Exit();
		}


        /// <summary>
        /// Initialize the pages
        /// </summary>
        private void InitializePages(bool solutionExists)
        {
            ReporterTraceSource.Instance.Enter(solutionExists);

            ProductIcon = mConfig.ProductIcon;
            AppShortName = mConfig.AppShortName;

            BodyBackgroundColor = mConfig.BodyBackgroundColor;
            BannerBackgroundColor = mConfig.BannerBackgroundColor;

            // Without a configured form icon, the executable's associated icon is used, if the
            // file exists.
            if (mConfig.FormIcon == null)
            {
                if (File.Exists(Application.ExecutablePath))
                {
                    Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                }
            }
            else
            {
                Icon = mConfig.FormIcon;
            }                

            Title = mConfig.Title;


            // The text, contact collection, default choice and do-not-send option all come from
            // the found or not-found set of config values.
            if (solutionExists)
            {
                Introduction = mConfig.IntroductionWhenSolutionFound;
                DetailLine = mConfig.DetailLineWhenSolutionFound;
                CanCollectUserInfo = mConfig.CanCollectUserInfoWhenSolutionFound;
                DefaultSelection = mConfig.DefaultSelectionWhenSolutionFound;
                ShowDoNotSend = mConfig.ShowDoNotSendWhenSolutionFound;
            }
            else
            {
                Introduction = mConfig.IntroductionWhenSolutionNotFound;
                DetailLine = mConfig.DetailLineWhenSolutionNotFound;
                CanCollectUserInfo = mConfig.CanCollectUserInfoWhenSolutionNotFound;
                DefaultSelection = mConfig.DefaultSelectionWhenSolutionNotFound;
                ShowDoNotSend = mConfig.ShowDoNotSendWhenSolutionNotFound;
            }

            mInstructionsPage.Visible = true;
            mInstructionsPage.Select();
            mInstructionsPage.InitializePages(mConfig, solutionExists);

            // Lets the progress dialog adapt to whether a solution was found.
            mProgressDialog.SolutionExists = solutionExists;

            ReporterTraceSource.Instance.Exit();
        }

		/// <summary>
		/// Add the user control to the form
		/// </summary>
		/// <param name="page">The user control to add</param>
		private void Add(UserControl page)
		{
			ReporterTraceSource.Instance.Enter();
			Controls.Add(page);
			// Pages start hidden. InitializePages makes the instructions page visible.
			page.Visible = false;
			page.Location = new Point(0, 0);
			// Anchored on all sides so the page follows the form when ShowModal removes the
			// contact panel height.
			page.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// The send button has been clicked
		/// </summary>
		public event EventHandler<SendEventArgs> SendClicked;

		/// <summary>
		/// The cancel button has been clicked
		/// </summary>
		public event EventHandler CancelClicked;

        /// <summary>
        /// The cancel button has been clicked, while Collecting diagnostics occured
        /// </summary>
        public event EventHandler CollectingDiagnosticsCanceled;

        /// <summary>
        /// Raised to check for solutions
        /// </summary>
        public event EventHandler<CheckEventArgs> CheckForSolution;

        /// <summary>
        /// Raised to collect diagnostics
        /// </summary>
        public event EventHandler<CollectingDiagnosticsEventArgs> CollectDiagnostics;

        /// <summary>
		/// Show the modal dialog
		/// </summary>
		/// <param name="report">The report with context to send</param>
		/// <returns>The dialog result</returns>
		[Obsolete("This method has been deprecated.  Please use ShowModal(Report report, bool solutionExists) instead.")]
		public DialogResult ShowModal(Report report)
		{
			ReporterTraceSource.Instance.Enter();
			mReport = report;
			ValidateConfigurations();

			// Hides the contact fields and shrinks the form by their height. For example, a 400
			// pixel form with a 120 pixel panel becomes 280 pixels tall. The anchored page resizes
			// with it.
			if (!mInstructionsPage.CanCollectUserInfo)
			{
				mInstructionsPage.IdPanel.Visible = false;
				this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - mInstructionsPage.IdPanel.Size.Height);
			}

			// Blocks until the dialog closes. The result comes from the Send, Cancel or progress
			// path.
			DialogResult retVal = ShowDialog(Owner);
			ReporterTraceSource.Instance.ExitReturn(retVal);
			return retVal;
		}


        /// <summary>
        /// Show the modal dialog
        /// </summary>
        /// <param name="report">The report with context to send</param>
        /// <param name="solutionExists">Was a solution found</param>
        /// <returns>The dialog result</returns>
        public DialogResult ShowModal(Report report, bool solutionExists)
        {
            ReporterTraceSource.Instance.Enter();
            mReport = report;
            // Must run before ValidateConfigurations. That method reads CanCollectUserInfo,
            // DefaultSelection and ShowDoNotSend, which this call sets for the found or not-found
            // state.
            InitializePages(solutionExists);
            ValidateConfigurations();

            // Hides the contact fields and shrinks the form by their height. This runs after
            // InitializePages, so it uses the flag for the chosen state.
            if (!mInstructionsPage.CanCollectUserInfo)
            {
                mInstructionsPage.IdPanel.Visible = false;
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - mInstructionsPage.IdPanel.Size.Height);
            }

            DialogResult retVal = ShowDialog(Owner);
            ReporterTraceSource.Instance.ExitReturn(retVal);
            return retVal;
        }

        /// <summary>
        /// Tries to find solutions
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        public DialogResult DoCheckForSolution(Report report)
        {
            ReporterTraceSource.Instance.Enter();

            // Throws when report is null, before any state is changed.
            ErrorUtilities.ValidateArgumentsNotNull("Report", report);

            mReport = report;

            mCheckForSolutions = new CheckForSolutionsView(mConfig);

            // Adding an event field copies its current invocation list. Handlers subscribed to
            // this view after this point are not seen by the check dialog, and a null event adds
            // nothing.
            mCheckForSolutions.Cancel += this.CancelClicked;
            mCheckForSolutions.CheckForSolutionEvent += this.CheckForSolution;

            DialogResult retVal = mCheckForSolutions.ShowModal(Owner);
            ReporterTraceSource.Instance.ExitReturn(retVal);

            return retVal;
        }

        /// <summary>
        /// Resets the Report
        /// </summary>
        /// <param name="report">The report to reset to</param>
        public void ResetReport(Report report)
        {
            // reset so we can create a new Report object instead of aggregating
            mReport = report;
        }

        /// <summary>
        /// Does nothing when no collection has been started on this view.
        /// </summary>
        public void AbortCollectDiagnosticsThread()
        {
            if (collectThread != null)
            {
                collectThread.Abort();
            }
        }

		/// <summary>
		/// Some cleanup and synchronization issues
		/// </summary>
		private void ValidateConfigurations()
		{
			ReporterTraceSource.Instance.Enter();

			// SendWithUserInfo cannot be the default when user info cannot be collected. It falls
			// back to DoNotSend if that option is shown, otherwise to SendAnonymous.
			if (!CanCollectUserInfo && DefaultSelection == DefaultReportingBehavior.SendWithUserInfo)
			{
				if (ShowDoNotSend)
				{
					DefaultSelection = DefaultReportingBehavior.DoNotSend;
				}
				else
				{
					DefaultSelection = DefaultReportingBehavior.SendAnonymous;
				}
			}
            if (mConfig != null)
            {
            // The same fallback for the per-state defaults. If either state would default to
            // SendWithUserInfo without collection, both defaults are rewritten, each by its own
            // ShowDoNotSend flag.
            if ((!mConfig.CanCollectUserInfoWhenSolutionFound && mConfig.DefaultSelectionWhenSolutionFound == DefaultReportingBehavior.SendWithUserInfo) ||
                ((!mConfig.CanCollectUserInfoWhenSolutionNotFound && mConfig.DefaultSelectionWhenSolutionNotFound == DefaultReportingBehavior.SendWithUserInfo)))
            {
                    if (mConfig.ShowDoNotSendWhenSolutionFound)
                    {
                        mConfig.DefaultSelectionWhenSolutionFound = DefaultReportingBehavior.DoNotSend;
                    }
                    else
                    {
                        mConfig.DefaultSelectionWhenSolutionFound = DefaultReportingBehavior.SendAnonymous;
                    }


                    if (mConfig.ShowDoNotSendWhenSolutionNotFound)
                    {
                        mConfig.DefaultSelectionWhenSolutionNotFound = DefaultReportingBehavior.DoNotSend;
                    }
                    else
                    {
                        mConfig.DefaultSelectionWhenSolutionNotFound = DefaultReportingBehavior.SendAnonymous;
                    }
                }
            }

            //ignore the object disposed exception and set to null
			try
			{

				// The owner window may have been destroyed since it was set. A null owner makes
				// ShowDialog run without that parent instead of failing.
				if (mOwner != null)
				{
					// Reading Handle on a disposed control throws ObjectDisposedException, which
					// is caught below.
					if (!SafeNativeMethods.IsWindow(mOwner.Handle))
						mOwner = null;
				}

			}
			catch (ObjectDisposedException doe)
			{
				ReporterTraceSource.Instance.Error(doe);

				mOwner = null;
			}

			ReporterTraceSource.Instance.Exit();
		}

		#region Overloaded Properties

		/// <summary>
		/// The title of the form
		/// </summary>
		public string Title
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(Text);
				return Text;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				Text = value;
				// The progress dialog shares this form's caption.
				mProgressDialog.Text = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The intro string
		/// </summary>
		public string Introduction
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.Introduction);
				return mInstructionsPage.Introduction;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.Introduction = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The customer support uri
		/// </summary>
		public Uri CustomerSupportUri
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mProgressDialog.GetCustomerSupportUri());
				return mProgressDialog.GetCustomerSupportUri();
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mProgressDialog.SetCustomerSupportUri(value);
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The owner of the form
		/// </summary>
		public IWin32Window Owner
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mOwner);
				return mOwner;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mOwner = value;
				ReporterTraceSource.Instance.Exit();
			}
		}
		#endregion


		#region IProblemReportViewConfig Members

		/// <summary>
		/// The detail line string
		/// </summary>
		public string DetailLine
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.Detail);
				return mInstructionsPage.Detail;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.Detail = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The banner background color
		/// </summary>
		public Color BannerBackgroundColor
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.BannerBackgroundColor);
				return mInstructionsPage.BannerBackgroundColor;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.BannerBackgroundColor = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The body background color
		/// </summary>
		public Color BodyBackgroundColor
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.BodyBackgroundColor);
				return mInstructionsPage.BodyBackgroundColor;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				// Sets the form's own background as well as the page's, so areas outside the page
				// match.
				BackColor = value;
				mInstructionsPage.BodyBackgroundColor = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The icon
		/// </summary>
		public Image ProductIcon
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.Icon);
                return mInstructionsPage.Icon;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.Icon = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

        /// <summary>
        /// URI to the privacy policy for parameterized reports.
        /// </summary>
        public Uri PrivacyPolicyUri
        {
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mPrivacyPolicy);
				return mPrivacyPolicy;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mPrivacyPolicy = value;
				// Requires InitializeComponent to have run, because mPrivacy is created there. The
				// first link carries the URI that the privacy form opens.
				mPrivacy.Links[0].LinkData = mPrivacyPolicy;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// Can we collect personal information
		/// </summary>
		public bool CanCollectUserInfo
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.CanCollectUserInfo);
				return mInstructionsPage.CanCollectUserInfo;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.CanCollectUserInfo = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

        /// <summary>
        /// Is the user identified
        /// </summary>
        private bool IsIdentified
        {
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.IsIdentified);
				return mInstructionsPage.IsIdentified;
			}
		}

		/// <summary>
		/// Show the do not send option
		/// </summary>
		public bool ShowDoNotSend
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.ShowDoNotSend);
				return mInstructionsPage.ShowDoNotSend;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.ShowDoNotSend = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// Check that the email is valid
		/// </summary>
		public bool CheckValidEmail
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.CheckValidEmail);
				return mInstructionsPage.CheckValidEmail;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.CheckValidEmail = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// Force the contact email to be a valid email
		/// </summary>
		public bool ForceValidEmail
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.ForceValidEmail);
				return mInstructionsPage.ForceValidEmail;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.ForceValidEmail = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The Product name to be displayed
		/// </summary>
		public string AppShortName
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.AppShortName);
				return mInstructionsPage.AppShortName;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.AppShortName = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The default selection when the users opens the report form
		/// </summary>
		public DefaultReportingBehavior DefaultSelection
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mInstructionsPage.DefaultSelection);
				return mInstructionsPage.DefaultSelection;
			}
			set
			{
				ReporterTraceSource.Instance.Enter(value);
				mInstructionsPage.DefaultSelection = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		#endregion

		#region Event Handling

		/// <summary>
		/// The radio selection was changed
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The Event args</param>
		private void mInstructionsPage_RadioChange(object sender, EventArgs e)
		{
			ReporterTraceSource.Instance.Enter();
			// Any radio choice enables Send. With IsNone, Enter maps to Cancel; otherwise it maps
			// to Send.
			if (!mSendButton.Enabled)
			{
				mSendButton.Enabled = true;
			}
			if (mInstructionsPage.IsNone)
			{
				AcceptButton = mCancelButton;
			}
			else
			{
				mSendButton.Enabled = true;
				AcceptButton = mSendButton;
			}
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Send button is clicked
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The Event args</param>
		private void mSendButton_Click(object sender, EventArgs e)
		{
			ReporterTraceSource.Instance.Enter();

			// When IsNone is set, Send behaves exactly like Cancel, so no report is sent and no
			// progress dialog appears.
			if (mInstructionsPage.IsNone)
			{
				mCancelButton_Click(sender, e);
				return;
			}

			// Hidden before the progress dialog is shown, so only the progress dialog is on screen
			// during the send.
			Visible = false;
			mProgressDialog.Icon = Icon;
            // Copies the current CancelClicked subscribers onto the progress dialog. Later
            // subscriptions to this view do not reach it, and a null event adds nothing.
            mProgressDialog.CancelClicked += this.CancelClicked;

			// Contact details are added only when collection is allowed and the user has
			// identified themselves. Otherwise the report goes without them.
			if (CanCollectUserInfo && IsIdentified)
			{				
				mReport.AddInfo(mInstructionsPage.UserInfo);
			}

			if (SendClicked != null)
			{
				// Raised synchronously before the progress dialog is shown. A subscriber that does
				// all its work here delays the dialog until it returns. It should report progress
				// through the UpdateStatus callback passed in the args.
				SendClicked(this, new SendEventArgs(UpdateStatus));
			}

			// The progress dialog's result becomes this form's DialogResult, which closes this
			// modal form with the same result.
			DialogResult = mProgressDialog.ShowDialog(this);
			ReporterTraceSource.Instance.Exit();
		}

        /// <summary>
        /// Handle the cancellation
        /// </summary>
        /// <param name="sender">Who sent the event</param>
        /// <param name="e">The event args</param>
        private void mCancelButton_Click(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

            // Subscribers are told before DialogResult is set, which closes the modal form.
            if (CancelClicked != null)
            {
                CancelClicked(this, e);
            }
            
            DialogResult = DialogResult.Cancel;

			ReporterTraceSource.Instance.Exit();
        }	
		
        /// <summary>
        /// Updates the Status window
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Event args</param>
        internal void UpdateStatus(object sender, SendStatusEventArgs e)
        {
			ReporterTraceSource.Instance.Enter();

            mProgressDialog.Update(e);
			ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Handles opening the view contents form
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Event args</param>
        private void mViewContents_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
			ReporterTraceSource.Instance.Enter();

			ReportContentsForm form = null;
			// Disables this form while the collecting and contents dialogs are open. It is
			// re-enabled after they close.
			Enabled = false;
			// lock so that any background thread calling this method blocks here
			lock (lockObject)
			{
				form = new ReportContentsForm(mConfig.Title);
				form.Icon = Icon;
				form.ProductIcon = mConfig.ProductIcon;
				form.BannerBackgroundColor = mConfig.BannerBackgroundColor;
				form.BodyBackgroundColor = mConfig.BodyBackgroundColor;				
			}

            DialogResult dr = DialogResult.OK;

            // With no CollectDiagnostics subscriber, the collecting view is skipped and dr stays
            // OK, so the contents show at once.
            if (CollectDiagnostics != null)
            {
				CollectingDataView cd = new CollectingDataView(mConfig);
                cd.CancelClicked += this.CollectingDiagnosticsCanceled;
                cd.CollectingDiagnosticsEvent += AsyncCollectingDiagnostics;
                dr = cd.ShowModal(this);                                
            }

            // The contents form is only shown when the collecting view ends with OK, not when it
            // is cancelled.
            if (dr == DialogResult.OK)
            {
                form.ShowDialog(mReport);
            }


			Enabled = true;
			ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Handles the data collection through the event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Event args</param>
        private void AsyncCollectingDiagnostics(object sender, CollectingDiagnosticsEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

			// Each call starts a new thread and replaces collectThread.
			// AbortCollectDiagnosticsThread only reaches the most recent one. Collection runs off
			// the UI thread while the collecting view is modal.
			collectThread = new Thread(new ParameterizedThreadStart(DoCollectDiagnostics));
			collectThread.Start(e);

			ReporterTraceSource.Instance.Exit();
        }

		private void DoCollectDiagnostics(object e)
		{
			ReporterTraceSource.Instance.Enter();

			if (CollectDiagnostics != null)
			{
				CollectDiagnostics(this, (CollectingDiagnosticsEventArgs)e);
			}

			// with no collector attached, report collection as finished right away
			if (CollectDiagnostics == null)
			{
				CollectingDiagnosticsStatusEventArgs csArgs = new CollectingDiagnosticsStatusEventArgs("test", CollectingDiagnosticsStatus.Finished,100);				
                ((CollectingDiagnosticsEventArgs)e).CollectingDataEventHandler(null, csArgs);				
			}
			ReporterTraceSource.Instance.Exit();
           
		}

        /// <summary>
        /// Handles opening the privacy policy
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Event args</param>
        private void mPrivacy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
			ReporterTraceSource.Instance.Enter();
			// lock so that any background thread calling this method blocks here
            lock (lockObject)
            {
                Enabled = false;
                // The lock is held until the privacy form closes, so another caller waits for the
                // whole dialog.
                new PrivacyForm(this.Title) { Icon = this.Icon, ProductIcon = mConfig.ProductIcon, PrivacyPolicyUri = this.PrivacyPolicyUri, BannerBackgroundColor = mConfig.BannerBackgroundColor, BodyBackgroundColor = mConfig.BodyBackgroundColor }.ShowDialog();
                Enabled = true;
            }
            
            ReporterTraceSource.Instance.Exit();
        }
		
		/// <summary>
		/// Hide the tooltips when the form moves
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The Event args</param>
		private void ProblemReportView_LocationChanged(object sender, EventArgs e)
		{
			ReporterTraceSource.Instance.Enter();
			if (mInstructionsPage != null)
			{
				// Tooltips stay at their screen position, so they are hidden when the form moves.
				mInstructionsPage.HideToolTips();
			}
			ReporterTraceSource.Instance.Exit();
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProblemReportView));
            this.mViewContents = new System.Windows.Forms.LinkLabel();
            this.mPrivacy = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.mSendButton = new System.Windows.Forms.Button();
            this.mCancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mViewContents
            // 
            resources.ApplyResources(this.mViewContents, "mViewContents");
            this.mViewContents.CausesValidation = false;
            this.mViewContents.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mViewContents.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mViewContents.Name = "mViewContents";
            this.mViewContents.TabStop = true;
            this.mViewContents.UseMnemonic = false;
            this.mViewContents.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mViewContents_LinkClicked);
            // 
            // mPrivacy
            // 
            resources.ApplyResources(this.mPrivacy, "mPrivacy");
            this.mPrivacy.CausesValidation = false;
            this.mPrivacy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mPrivacy.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mPrivacy.Name = "mPrivacy";
            this.mPrivacy.TabStop = true;
            this.mPrivacy.UseMnemonic = false;
            this.mPrivacy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mPrivacy_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Name = "label3";
            // 
            // mSendButton
            // 
            resources.ApplyResources(this.mSendButton, "mSendButton");
            this.mSendButton.Name = "mSendButton";
            this.mSendButton.UseVisualStyleBackColor = true;
            this.mSendButton.Click += new System.EventHandler(this.mSendButton_Click);
            // 
            // mCancelButton
            // 
            resources.ApplyResources(this.mCancelButton, "mCancelButton");
            this.mCancelButton.CausesValidation = false;
            this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.UseVisualStyleBackColor = true;
            this.mCancelButton.Click += new System.EventHandler(this.mCancelButton_Click);
            // 
            // ProblemReportView
            // 
            this.AcceptButton = this.mSendButton;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.mCancelButton;
            this.Controls.Add(this.mCancelButton);
            this.Controls.Add(this.mSendButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mViewContents);
            this.Controls.Add(this.mPrivacy);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProblemReportView";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.LocationChanged += new System.EventHandler(this.ProblemReportView_LocationChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

	}
}
