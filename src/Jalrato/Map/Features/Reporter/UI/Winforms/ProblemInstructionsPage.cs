/*
 * Shows a page where the user chooses how a problem report is sent: anonymously, with an email
 * address and description, or not at all. It also collects those two text fields. InitializePages
 * copies colors, icon, app name and the email-check flags from the config, plus one of two sets of
 * texts and defaults chosen by whether a solution exists. Setting DefaultSelection checks the
 * matching radio button, and every radio change runs RadioGroupChanged, which enables the text
 * boxes only for the identified choice and then raises RadioChange. Both boxes show gray prompt
 * text until edited. Modified flags, set on edit and cleared when a box is emptied back to its
 * prompt, decide whether UserInfo returns the typed text or empty strings. Email checking runs in
 * the Validating and Validated handlers, shows errors through the ErrorProvider and, with
 * ForceValidEmail on, keeps focus in the box.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// Most properties read or write the live controls directly, so their values follow whatever
    /// the user has clicked or typed; only the flags, app name, default selection and support URI
    /// are kept in fields.
    /// </summary>
    internal class ProblemInstructionsPage : UserControl
    {
        /// <summary>
        /// Both references share the USER_INFO_NAME group and differ only by key; UserInfo names
        /// its two pairs from these references' Name.
        /// </summary>
        private readonly UIElementReference mEmailElmtRef = new UIElementReference(USER_INFO_NAME, EMAIL_ELMT_KEY);
        private readonly UIElementReference mProblemDescrElmtRef = new UIElementReference(USER_INFO_NAME, DESCRIPTION_ELMT_KEY);

        /// <summary>
        /// Stays null unless SetCustomerSupportUri supplies a value; it is read only by the Load
        /// handler, which falls back to DEFAULT_SUPPORT_URI, so it must be set before the page
        /// first loads to affect the link.
        /// </summary>
        private Uri mCustomerSupportURI = null;

        private Label lblDetail;
        private TextBox mProblemDescription;
        private TextBox mEmail;
        private Label mIntro;
        private Panel mCollectUserInfoPanel;
        private Label lblRequest;
        private RadioButton rbAnonymous;
        private RadioButton rbIdentified;
        public Panel IdPanel;
        private Panel mBanner;
        private PictureBox mIcon;
        private RadioButton rbNone;
        private Label label3;
        private ErrorProvider errorProvider1;
        internal LinkLabel mSupportLinkLabel;
        private System.ComponentModel.IContainer components;

        private string mAppShortName;

        /// <summary>
        /// These two flags become true when the user edits the matching box and false again when
        /// KeyUp restores the prompt; they make UserInfo send empty strings instead of prompt text
        /// and make a click select all of the prompt.
        /// </summary>
        private bool mbEmailModifiedIndicator;
        private bool mbProblemDescriptionModifiedIndicator;
        /// <summary>
        /// CheckValidEmail turns on regex checking while the identified choice is selected;
        /// ForceValidEmail also treats an untouched prompt as an error and cancels validation so
        /// focus stays in the box.
        /// </summary>
        private bool mbCheckValidEmail;
        private bool mbForceValidEmail;
        /// <summary>
        /// Backing fields whose setters also drive the visibility of rbIdentified and rbNone.
        /// </summary>
        private bool mbCanCollectUserInfoIndicator;
        private bool mbShowDoNotSendIndicator;

        private DefaultReportingBehavior mDefaultSelection;

        /// <summary>
        /// The prompts are compared by exact string in the Enter, KeyUp and validation handlers, so
        /// a change here must match the text the boxes actually show.
        /// </summary>
        private const String DEFAULT_SUPPORT_URI = "http://www.support.example/contact";
        private const String USER_INFO_NAME = "UserDetailsInfo";

        private const String EMAIL_ELMT_KEY = "Email";
        private const String DESCRIPTION_ELMT_KEY = "Description";

        private const String EMAIL_PROMPT = "(Optional) Your email address";
        private const String DESCRIPTION_PROMPT = "(Optional) Describe what you were doing at the time.";
        private const String INVALID_EMAIL_ADDRESS = "Invalid email address entered.";
        private const String EMAIL_ADDRESS_REQUIRED = "Email address is required to send the report.";

        internal ProblemInstructionsPage()
        {
            ReporterTraceSource.Instance.Enter();
            InitializeComponent();
            ReporterTraceSource.Instance.Exit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each value goes through its property setter, so the controls update at once.
        /// DefaultSelection is applied after CanCollectUserInfo, so its radio choice is the last
        /// one made. Example: solutionExists true takes the five WhenSolutionFound values.
        /// </summary>
        public void InitializePages(IWinFormReportViewConfig config, Boolean solutionExists)
        {
            ReporterTraceSource.Instance.Enter(config, solutionExists);
            BannerBackgroundColor = config.BannerBackgroundColor;
            BodyBackgroundColor = config.BodyBackgroundColor;
            Icon = config.ProductIcon;
            AppShortName = config.AppShortName;

            CheckValidEmail = config.CheckValidEmail;
            ForceValidEmail = config.ForceValidEmail;

            if (solutionExists)
            {
                Introduction = config.IntroductionWhenSolutionFound;
                Detail = config.DetailLineWhenSolutionFound;
                CanCollectUserInfo = config.CanCollectUserInfoWhenSolutionFound;

                DefaultSelection = config.DefaultSelectionWhenSolutionFound;
                ShowDoNotSend = config.ShowDoNotSendWhenSolutionFound;
            }
            else
            {
                Introduction = config.IntroductionWhenSolutionNotFound;
                Detail = config.DetailLineWhenSolutionNotFound;
                CanCollectUserInfo = config.CanCollectUserInfoWhenSolutionNotFound;

                DefaultSelection = config.DefaultSelectionWhenSolutionNotFound;
                ShowDoNotSend = config.ShowDoNotSendWhenSolutionNotFound;
            }

            ReporterTraceSource.Instance.Exit();
        }

        internal String Introduction
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mIntro.Text);
                return mIntro.Text;
            }
            
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mIntro.Text = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        internal String Detail
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(lblDetail.Text);
                return lblDetail.Text;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                lblDetail.Text = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        internal CustomInfo UserInfo
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                CustomInfo userInfo = new CustomInfo(USER_INFO_NAME);

                if (mbEmailModifiedIndicator)
                {
                    userInfo.AddCustomNameValuePair(EmailElementReference.Name, mEmail.Text);
                }
                else
                {
                    userInfo.AddCustomNameValuePair(EmailElementReference.Name, String.Empty);
                }

                if (mbProblemDescriptionModifiedIndicator)
                {
                    userInfo.AddCustomNameValuePair(ProblemDescriptionElementReference.Name, mProblemDescription.Text);
                }
                else
                {
                    userInfo.AddCustomNameValuePair(ProblemDescriptionElementReference.Name, String.Empty);
                }

                ReporterTraceSource.Instance.ExitReturn(userInfo);
                return userInfo;
            }
        }

        internal UIElementReference EmailElementReference
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mEmailElmtRef);
                return mEmailElmtRef;
            }
        }

        internal UIElementReference ProblemDescriptionElementReference
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mProblemDescrElmtRef);
                return mProblemDescrElmtRef;
            }
        }

        /// <summary>
        /// Reads the radio button on each call, so it reflects the user's latest click.
        /// </summary>
        internal Boolean IsAnonymous
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(rbAnonymous.Checked);
                return rbAnonymous.Checked;
            }
        }

        /// <summary>
        /// Each Checked assignment that changes a button fires CheckedChanged and so
        /// RadioGroupChanged, which means RadioChange may be raised more than once per call.
        /// Setting all three keeps the group consistent even when some buttons are hidden.
        /// </summary>
        internal void SetAnonymous()
        {
            ReporterTraceSource.Instance.Enter();

            rbAnonymous.Checked = true;
            rbIdentified.Checked = false;
            rbNone.Checked = false;

            ReporterTraceSource.Instance.Exit();
        }

        internal Boolean IsIdentified
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(rbIdentified.Checked);
                return rbIdentified.Checked;
            }
        }

        /// <summary>
        /// Focus is given last, after checking rbIdentified has run RadioGroupChanged and enabled
        /// the email box, since a disabled box cannot take focus.
        /// </summary>
        internal void SetIdentified()
        {
            ReporterTraceSource.Instance.Enter();

            rbAnonymous.Checked = false;
            rbIdentified.Checked = true;
            rbNone.Checked = false;

            mEmail.Focus();

            ReporterTraceSource.Instance.Exit();
        }

        internal Boolean IsNone
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(rbNone.Checked);
                return rbNone.Checked;
            }
        }

        internal void SetNone()
        {
            ReporterTraceSource.Instance.Enter();
            rbAnonymous.Checked = false;
            rbIdentified.Checked = false;
            rbNone.Checked = true;
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// True only when none of the three buttons is checked, the state produced by SetEmpty or a
        /// default of DefaultReportingBehavior.Empty; hidden buttons still count.
        /// </summary>
        internal Boolean IsEmpty
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn((!rbAnonymous.Checked) && (!rbIdentified.Checked) && (!rbNone.Checked));
                return (!rbAnonymous.Checked) && (!rbIdentified.Checked) && (!rbNone.Checked);
            }
        }

        /// <summary>
        /// Clearing every button leaves the text boxes disabled through RadioGroupChanged if any
        /// button actually changed.
        /// </summary>
        internal void SetEmpty()
        {
            ReporterTraceSource.Instance.Enter();
            rbAnonymous.Checked = false;
            rbIdentified.Checked = false;
            rbNone.Checked = false;
            ReporterTraceSource.Instance.Exit();
        }


        /// <summary>
        /// Colors only the banner panel; BodyBackgroundColor below colors the whole control.
        /// </summary>
        internal Color BannerBackgroundColor
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mBanner.BackColor);
                return mBanner.BackColor;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mBanner.BackColor = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        internal Color BodyBackgroundColor
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(BackColor);
                return BackColor;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                BackColor = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        internal Image Icon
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
                mIcon.Image = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// The setter stores the name and rebuilds lblRequest from the Resource.STR_REQUEST format,
        /// using the current culture and the name as its argument, so the label always shows the
        /// latest name.
        /// </summary>
        internal String AppShortName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mAppShortName);
                return mAppShortName;
            }
            
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mAppShortName = value;
                lblRequest.Text = String.Format(CultureInfo.CurrentCulture, Resource.STR_REQUEST, mAppShortName);
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// When collection is turned off, the identified button is hidden, and if it was checked
        /// the choice moves to anonymous so no hidden button stays selected. Example: false while
        /// identified is checked checks rbAnonymous, whose change disables both boxes.
        /// </summary>
        internal Boolean CanCollectUserInfo
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mbCanCollectUserInfoIndicator);
                return mbCanCollectUserInfoIndicator;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mbCanCollectUserInfoIndicator = value;
                rbIdentified.Visible = value;

                if (rbIdentified.Checked && !value)
                {
                    rbAnonymous.Checked = true;
                }

                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Only toggles visibility of the do-not-send button; a checked button stays checked when
        /// hidden.
        /// </summary>
        internal Boolean ShowDoNotSend
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mbShowDoNotSendIndicator);
                return mbShowDoNotSendIndicator;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mbShowDoNotSendIndicator = value;
                rbNone.Visible = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// The setter applies the choice immediately through SelectRadioDefault, so the radios
        /// reflect it without waiting for Load.
        /// </summary>
        internal DefaultReportingBehavior DefaultSelection
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mDefaultSelection);
                return mDefaultSelection;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mDefaultSelection = value;
                SelectRadioDefault();
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Maps each of the four named behaviors to its Set method; any other value leaves the
        /// radio buttons as they are.
        /// </summary>
        private void SelectRadioDefault()
        {
            ReporterTraceSource.Instance.Enter();
            switch (mDefaultSelection)
            {
                case DefaultReportingBehavior.DoNotSend:
                    SetNone();
                    break;

                case DefaultReportingBehavior.SendAnonymous:
                    SetAnonymous();
                    break;

                case DefaultReportingBehavior.SendWithUserInfo:
                    SetIdentified();
                    break;

                case DefaultReportingBehavior.Empty:
                    SetEmpty();
                    break;
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// A null argument clears the field, so the Load handler uses DEFAULT_SUPPORT_URI.
        /// </summary>
        internal void SetCustomerSupportUri(Uri inUri)
        {
            ReporterTraceSource.Instance.Enter(inUri);
            if (null == inUri)
            {
                mCustomerSupportURI = null;
            }
            else
            {
                mCustomerSupportURI = inUri;
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Sizes, positions and most texts come from the resource file via ApplyResources. The
        /// radio buttons and the link label have CausesValidation false, so clicking them does not
        /// run the email box's Validating handler and a forced-valid email cannot block changing
        /// the choice or opening the link. Layout is suspended while controls are added and resumed
        /// at the end.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProblemInstructionsPage));
            lblDetail = new Label();
            mCollectUserInfoPanel = new Panel();
            rbNone = new RadioButton();
            IdPanel = new Panel();
            mSupportLinkLabel = new LinkLabel();
            mEmail = new TextBox();
            mProblemDescription = new TextBox();
            rbIdentified = new RadioButton();
            rbAnonymous = new RadioButton();
            mIntro = new Label();
            lblRequest = new Label();
            mBanner = new Panel();
            mIcon = new PictureBox();
            label3 = new Label();
            errorProvider1 = new ErrorProvider(components);
            mCollectUserInfoPanel.SuspendLayout();
            IdPanel.SuspendLayout();
            mBanner.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)mIcon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)errorProvider1).BeginInit();
            SuspendLayout();
            // 
            // lblDetail
            // 
            resources.ApplyResources(lblDetail, "lblDetail");
            lblDetail.Name = "lblDetail";
            // 
            // mCollectUserInfoPanel
            // 
            mCollectUserInfoPanel.Controls.Add(rbNone);
            mCollectUserInfoPanel.Controls.Add(IdPanel);
            mCollectUserInfoPanel.Controls.Add(rbIdentified);
            mCollectUserInfoPanel.Controls.Add(rbAnonymous);
            resources.ApplyResources(mCollectUserInfoPanel, "mCollectUserInfoPanel");
            mCollectUserInfoPanel.Name = "mCollectUserInfoPanel";
            // 
            // rbNone
            // 
            resources.ApplyResources(rbNone, "rbNone");
            rbNone.CausesValidation = false;
            rbNone.Name = "rbNone";
            rbNone.UseVisualStyleBackColor = true;
            rbNone.CheckedChanged += new EventHandler(RadioGroupChanged);
            // 
            // IdPanel
            // 
            IdPanel.Controls.Add(mSupportLinkLabel);
            IdPanel.Controls.Add(mEmail);
            IdPanel.Controls.Add(mProblemDescription);
            resources.ApplyResources(IdPanel, "IdPanel");
            IdPanel.Name = "IdPanel";
            // 
            // mSupportLinkLabel
            // 
            resources.ApplyResources(mSupportLinkLabel, "mSupportLinkLabel");
            mSupportLinkLabel.CausesValidation = false;
            mSupportLinkLabel.Name = "mSupportLinkLabel";
            mSupportLinkLabel.TabStop = true;
            mSupportLinkLabel.UseCompatibleTextRendering = true;
            mSupportLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(StartDefaultBrowser);
            // 
            // mEmail
            // 
            resources.ApplyResources(mEmail, "mEmail");
            mEmail.ForeColor = SystemColors.GrayText;
            errorProvider1.SetIconAlignment(mEmail, (ErrorIconAlignment)resources.GetObject("mEmail.IconAlignment"));
            mEmail.Name = "mEmail";
            mEmail.PreviewKeyDown += new PreviewKeyDownEventHandler(mEmail_PreviewKeyDown);
            mEmail.Validated += new EventHandler(mEmail_Validated);
            mEmail.GotFocus += new EventHandler(mEmail_GotFocus);
            mEmail.KeyUp += new KeyEventHandler(mEmail_KeyUp);
            mEmail.MouseClick += new MouseEventHandler(mEmail_MouseClick);
            mEmail.Enter += new EventHandler(mEmail_Enter);
            mEmail.LostFocus += new EventHandler(mEmail_LostFocus);
            mEmail.Validating += new System.ComponentModel.CancelEventHandler(mEmail_Validating);
            mEmail.ModifiedChanged += new EventHandler(mEmail_ModifiedChanged);
            // 
            // mProblemDescription
            // 
            mProblemDescription.AcceptsReturn = true;
            resources.ApplyResources(mProblemDescription, "mProblemDescription");
            mProblemDescription.ForeColor = SystemColors.GrayText;
            mProblemDescription.Name = "mProblemDescription";
            mProblemDescription.KeyUp += new KeyEventHandler(mProblemDescription_KeyUp);
            mProblemDescription.MouseClick += new MouseEventHandler(mProblemDescription_MouseClick);
            mProblemDescription.Enter += new EventHandler(mProblemDescription_Enter);
            mProblemDescription.ModifiedChanged += new EventHandler(mProblemDescription_ModifiedChanged);
            // 
            // rbIdentified
            // 
            resources.ApplyResources(rbIdentified, "rbIdentified");
            rbIdentified.CausesValidation = false;
            rbIdentified.Name = "rbIdentified";
            rbIdentified.UseVisualStyleBackColor = true;
            rbIdentified.CheckedChanged += new EventHandler(RadioGroupChanged);
            // 
            // rbAnonymous
            // 
            resources.ApplyResources(rbAnonymous, "rbAnonymous");
            rbAnonymous.CausesValidation = false;
            rbAnonymous.Name = "rbAnonymous";
            rbAnonymous.UseVisualStyleBackColor = true;
            rbAnonymous.CheckedChanged += new EventHandler(RadioGroupChanged);
            // 
            // mIntro
            // 
            resources.ApplyResources(mIntro, "mIntro");
            mIntro.Name = "mIntro";
            // 
            // lblRequest
            // 
            resources.ApplyResources(lblRequest, "lblRequest");
            lblRequest.Name = "lblRequest";
            // 
            // mBanner
            // 
            mBanner.BackColor = SystemColors.ControlLightLight;
            mBanner.Controls.Add(mIcon);
            mBanner.Controls.Add(mIntro);
            resources.ApplyResources(mBanner, "mBanner");
            mBanner.Name = "mBanner";
            // 
            // mIcon
            // 
            resources.ApplyResources(mIcon, "mIcon");
            mIcon.Name = "mIcon";
            mIcon.TabStop = false;
            // 
            // label3
            // 
            label3.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            // 
            // ProblemInstructionsPage
            // 
            BackColor = SystemColors.ControlLight;
            Controls.Add(label3);
            Controls.Add(mBanner);
            Controls.Add(lblRequest);
            Controls.Add(lblDetail);
            Controls.Add(mCollectUserInfoPanel);
            Name = "ProblemInstructionsPage";
            resources.ApplyResources(this, "$this");
            Load += new EventHandler(ProblemInstructionsPage_Load);
            mCollectUserInfoPanel.ResumeLayout(false);
            mCollectUserInfoPanel.PerformLayout();
            IdPanel.ResumeLayout(false);
            IdPanel.PerformLayout();
            mBanner.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)mIcon).EndInit();
            ((System.ComponentModel.ISupportInitialize)errorProvider1).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// RadioChange is raised at the end of every RadioGroupChanged, after the boxes have been
        /// enabled or disabled, so subscribers see the new state.
        /// </summary>
        internal delegate void RadioChangeEventHandler(object sender, EventArgs e);
        internal event RadioChangeEventHandler RadioChange;

        /// <summary>
        /// Shared by all three radio buttons. Both boxes are enabled only when identified is
        /// checked; selecting the email box puts the cursor there. Leaving that choice clears any
        /// email error so no error icon remains beside a disabled box.
        /// </summary>
        internal void RadioGroupChanged(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

            mEmail.Enabled = IsIdentified;
            mProblemDescription.Enabled = IsIdentified;
            if (IsIdentified)
            {
                mEmail.Select();
            }
            else
            {
                errorProvider1.SetError(mEmail, "");
            }

            // callout
            if (RadioChange != null)
                RadioChange(this, EventArgs.Empty);

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Read only by the Validating and Validated handlers; changing it does not recheck the
        /// current text.
        /// </summary>
        internal Boolean CheckValidEmail
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mbCheckValidEmail);
                return mbCheckValidEmail;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mbCheckValidEmail = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        internal Boolean ForceValidEmail
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mbForceValidEmail);
                return mbForceValidEmail;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mbForceValidEmail = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Set by the ModifiedChanged handler and cleared by KeyUp; UserInfo and the click handler
        /// rely on it to tell typed text from the prompt.
        /// </summary>
        internal Boolean EmailModifiedIndicator
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mbEmailModifiedIndicator);
                return mbEmailModifiedIndicator;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mbEmailModifiedIndicator = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        internal Boolean ProblemDescriptionModifiedIndicator
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mbProblemDescriptionModifiedIndicator);
                return mbProblemDescriptionModifiedIndicator;
            }

            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mbProblemDescriptionModifiedIndicator = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Clearing the links first removes any existing link areas, so only the new range (start
        /// 76, length 10) of the label text is clickable; the URI rides as LinkData, which
        /// StartDefaultBrowser opens.
        /// </summary>
        private void ProblemInstructionsPage_Load(object sender, EventArgs e)
        {
            // set support link
            Uri customerSupportURL = mCustomerSupportURI ?? new Uri(DEFAULT_SUPPORT_URI);

            mSupportLinkLabel.Links.Clear();

            mSupportLinkLabel.Links.Add(76, 10, customerSupportURL);
        }

        /// <summary>
        /// While the box still holds its prompt, a click selects all of it so typing replaces it;
        /// once edited, a click places the cursor normally.
        /// </summary>
        private void mEmail_MouseClick(object sender, MouseEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if( !EmailModifiedIndicator )
            {
                mEmail.SelectAll();
            }
            ReporterTraceSource.Instance.Exit();
        }

        private void mProblemDescription_MouseClick(object sender, MouseEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();

            if( !ProblemDescriptionModifiedIndicator )
            {
                mProblemDescription.SelectAll();
            }

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// ModifiedChanged also fires when KeyUp sets Modified back to false, so this briefly sets
        /// the flag true. KeyUp then sets it false and recolors the text right after, leaving the
        /// prompt state in place.
        /// </summary>
        private void mEmail_ModifiedChanged(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            mEmail.ForeColor = Color.Black;
            EmailModifiedIndicator = true;
            ReporterTraceSource.Instance.Exit();
        }

        private void mEmail_GotFocus(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            ShowToolTips();
            ReporterTraceSource.Instance.Exit();
        }

        private void mEmail_LostFocus(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            HideToolTips();
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Selecting the prompt on entry lets the first keystroke overwrite it, whether the box is
        /// reached by Tab or by SetIdentified.
        /// </summary>
        private void mEmail_Enter(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if (mEmail.Text == EMAIL_PROMPT)
            {
                mEmail.SelectAll();
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Records whether the last key previewed in the email box was Escape or Alt+C; any other
        /// key resets it. Validating reads it to let focus leave even when ForceValidEmail is set.
        /// </summary>
        private Boolean mEscapePressed = false;

        private void mEmail_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape || (e.KeyCode == Keys.C && e.Modifiers == Keys.Alt))
            {
                mEscapePressed = true;
            }
            else
            {
                mEscapePressed = false;
            }
        }

        /// <summary>
        /// Runs after every key. Text that is neither empty nor the prompt turns black; otherwise
        /// the prompt is put back, selected, and both Modified and the flag are cleared. Example:
        /// typing "x" then Backspace leaves "", which restores the prompt, and UserInfo then sends
        /// an empty email.
        /// </summary>
        private void mEmail_KeyUp(object sender, KeyEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if (mEmail.Text.Length > 0 && mEmail.Text != EMAIL_PROMPT)
            {
                // show typed info always
                mEmail.ForeColor = Color.Black;
            }
            else
            {
                // restore prompt
                mEmail.Text = EMAIL_PROMPT;
                mEmail.SelectAll();
                mEmail.Modified = false;
                mEmail.ForeColor = Color.FromName("InactiveCaptionText");
                EmailModifiedIndicator = false;
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Clears the error when identified is not checked, checking is off, the text matches, or
        /// the prompt is still shown; otherwise it shows the invalid-address message. Example:
        /// identified, checking on, text "abc" sets INVALID_EMAIL_ADDRESS.
        /// </summary>
        private void mEmail_Validated(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if (!IsIdentified
                || !CheckValidEmail
                || IsEmailValid()
                || mEmail.Text == EMAIL_PROMPT)
            {
                errorProvider1.SetError(mEmail, "");
            }
            else
            {
                errorProvider1.SetError(mEmail, mEmail.Text == EMAIL_PROMPT ? EMAIL_ADDRESS_REQUIRED : INVALID_EMAIL_ADDRESS);
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Acts only when identified, checking is on and the regex fails. The prompt counts as an
        /// error only with ForceValidEmail, giving the required message. Setting Cancel keeps focus
        /// in the box unless Escape or Alt+C was the last key. Example: forced, prompt shown, Tab
        /// pressed keeps focus; not forced, "abc" shows the error but focus moves on.
        /// </summary>
        private void mEmail_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if (IsIdentified
                && CheckValidEmail
                && ! IsEmailValid())
            {
                if (mEmail.Text != EMAIL_PROMPT || ForceValidEmail)
                {
                    errorProvider1.SetError(mEmail, mEmail.Text == EMAIL_PROMPT ? EMAIL_ADDRESS_REQUIRED : INVALID_EMAIL_ADDRESS);

                    if (ForceValidEmail && !mEscapePressed)
                    {
                        e.Cancel = true;
                    }
                }
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Works like the email Enter handler; the description has no validation.
        /// </summary>
        private void mProblemDescription_Enter(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if (mProblemDescription.Text == DESCRIPTION_PROMPT)
            {
                mProblemDescription.SelectAll();
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Mirrors the email KeyUp handler: an emptied description returns to its prompt and clears
        /// its modified flag, so UserInfo sends an empty description.
        /// </summary>
        private void mProblemDescription_KeyUp(object sender, KeyEventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            if (mProblemDescription.Text.Length > 0 && mProblemDescription.Text != DESCRIPTION_PROMPT)
            {
                    // show typed info always
                    mProblemDescription.ForeColor = Color.Black;
            }
            else
            {
                // restore prompt
                mProblemDescription.Text = DESCRIPTION_PROMPT;
                mProblemDescription.SelectAll();
                mProblemDescription.Modified = false;
                mProblemDescription.ForeColor = Color.FromName("InactiveCaptionText");
                ProblemDescriptionModifiedIndicator = false;
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Like the email handler, the true set here is overwritten when KeyUp restores the prompt
        /// right after clearing Modified.
        /// </summary>
        private void mProblemDescription_ModifiedChanged(object sender, EventArgs e)
        {
            ReporterTraceSource.Instance.Enter();
            mProblemDescription.ForeColor = Color.Black;
            ProblemDescriptionModifiedIndicator = true;
            ReporterTraceSource.Instance.Exit();
        }

        private Boolean IsEmailValid()
        {
            ReporterTraceSource.Instance.Enter();
            Regex emailvalidationregex = new Regex(@"^[\w-]+(\.[\w-]+)*@([a-z0-9-]+(\.[a-z0-9-]+)*?\.[a-z]{2,}|(\d{1,3}\.){3}\d{1,3})(:\d{4})?$", RegexOptions.IgnoreCase);
            Boolean IsValid = emailvalidationregex.IsMatch(mEmail.Text);
            ReporterTraceSource.Instance.ExitReturn(IsValid);
            return IsValid;
        }

        /// <summary>
        /// Opens the link's data as a string. Any exception is logged and shown to the user in a
        /// message box with the address and error text, instead of escaping the click handler.
        /// </summary>
        private void StartDefaultBrowser(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                BrowserUtilities.OpenUrlInDefaultViewer( e.Link.LinkData.ToString() );
            }
            catch (Exception err)
            {
                ReporterTraceSource.Instance.Error(err);
                MessageBox.Show(this, "Unable to open '" + e.Link.LinkData.ToString() + "' in default program.\r\n\r\nError details: '" + err.Message + "'");
            }
        }

        private void ShowToolTips()
        {
            if (! string.IsNullOrEmpty(errorProvider1.GetError(mEmail)))
            {
                return;
            }
        }

        public void HideToolTips()
        {
            ReporterTraceSource.Instance.Enter();
            ReporterTraceSource.Instance.Exit();
        }
    }
}
