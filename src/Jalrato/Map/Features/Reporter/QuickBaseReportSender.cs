/*
 * Builds problem-report records in a QuickBase application and looks up matching solution records
 * there. Callers set credentials, ids and field names through properties and register custom
 * fields with AddReportField. UI-element fields are resolved into mReportFields during
 * PreprocessReport. DoCheckForSolution can create a record early and then ranks solution rows by
 * how closely they match the report. DoSend adds a record unless the check already made one, then
 * edits that record with the custom fields and the report attachment. Both paths go through
 * GetQuickBaseClient, which may overwrite the table ids with ones found in the application schema.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Xml;

using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.QuickBaseApi;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// This class will abstract away all the details regarding including the information 
    /// in a problem report and sending it to QuickBase.
    /// </summary>
    public class QuickBaseReportSender : ReportSender
    {
        #region private fields

        /// <summary>
        /// When non-null, GetQuickBaseClient reads this application's schema to fill both table
        /// ids. DoCheckForSolution refuses to run while it is null.
        /// </summary>
        private string mApplicationId;
        /// <summary>
        /// Table that records are added to and edited in. It is set by the obsolete constructor or
        /// DatabaseId, and overwritten whenever schema discovery finds a child table whose name
        /// contains "reports".
        /// </summary>
        private string mProblemReportsTableId;
        /// <summary>
        /// Set only by schema discovery in GetQuickBaseClient. While it is null, DoCheckForSolution
        /// returns its default result without querying.
        /// </summary>
        private string mSolutionsTableId;
        private string mUserName;
        private string mUserPassword;
        /// <summary>
        /// A non-empty ticket takes precedence over mUserName and mUserPassword when the client is
        /// built.
        /// </summary>
        private string mQuickBaseUserTicket;
        private string mAppToken;
        /// <summary>
        /// True once DoCheckForSolution has added a record for this report. DoSend then edits that
        /// record instead of adding a second one, and clears the flag again.
        /// </summary>
        private bool mRecordIdSetByCheck;
        private bool mCollectMetrics;
        private string mQuickBaseSystemAlternateUri;
        /// <summary>
        /// Id of the record created by the last check or send. DoCheckForSolution resets it to null
        /// first, and DoSend reads it with .Value for the edit.
        /// </summary>
        private int? mRecordId = null;
        /// <summary>
        /// Maps a report field name to the UI element whose value fills it. Values are looked up in
        /// PreprocessReport, not when the entry is registered.
        /// </summary>
        private IDictionary<string, UIElementReference> uiElementKeys = new Dictionary<string, UIElementReference>();
        /// <summary>
        /// Custom field values keyed by field name with spaces turned into underscores, which is
        /// the same form GetProblemReportFieldIds uses for table labels. DoSend sends only the keys
        /// that match a label.
        /// </summary>
        private SortedList mReportFields = new SortedList();
        /// <summary>
        /// Field names below are table labels with spaces. UpdateField converts them to underscore
        /// keys before they reach any field list.
        /// </summary>
        private string mReportFileFieldName = "Report_File";
        private string mReportSourceFieldName = "Report Source";
        private string mProductFieldName = "Product Name";
        private string mVersionFieldName = "Version";
        private string mErrorCodeFieldName = "Error Code";
        private string mSolutionURIFieldName = "Solution URI";
        private string mCollectMoreDiagnosticsFieldName = "Collect More Diagnostics";
        private string mSubProductNameFieldName = "Sub Product Name";
        private string mReleaseFieldName = "Release";
        private string mDefaultSolutionFieldName = "Default Solution";
        private string mErrorMessageFieldName = "Error Message";
        private string mReportFileName = "Report.zip";

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickBaseReportSender"/> class.
        /// </summary>
        public QuickBaseReportSender()
        {
            // Nothing is configured here; every setting comes from the properties.
            ReporterTraceSource.Instance.Enter();

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickBaseReportSender"/> class.
        /// Deprecated, Please use the default empty constructor of this class and 
        /// use properties to set and access the different fields.
        /// </summary>
        /// <param name="problemReportsTableId">The problem reports table Id.</param>
        /// <param name="quickBaseUserTicket">The QB user ticket.</param>
        /// <param name="quickbaseSystemAlternateUri">The quickbase system alternate URI.</param>
        [Obsolete("Please don't use this. Instead use the default constructor and then set properties.")]
        public QuickBaseReportSender(string problemReportsTableId, string quickBaseUserTicket, string quickbaseSystemAlternateUri)
        {
            // All three arguments are validated before anything is traced or stored, so a rejected
            // call leaves the fields untouched.
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("problemReportsTableId", problemReportsTableId);
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("qbTicket", quickBaseUserTicket);
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("quickbaseSystemAlternateUri", quickbaseSystemAlternateUri);
            // Only the table id is traced; the ticket is replaced by placeholder text.
            ReporterTraceSource.Instance.Enter(problemReportsTableId, "qbTicket information hidden for security reasons");

            this.mProblemReportsTableId = problemReportsTableId;
            this.mQuickBaseUserTicket = quickBaseUserTicket;
            this.mQuickBaseSystemAlternateUri = quickbaseSystemAlternateUri;

            ReporterTraceSource.Instance.Exit();
        }

        #region public properties

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        /// <value>The name of the application.</value>
		public string ApplicationId
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mApplicationId);
                return mApplicationId;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mApplicationId = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Deprecated. Please do not use this property. Please use ApplicationId instead.
        /// Gets or sets the database id.
        /// </summary>
        /// <value>The database id.</value>
        [Obsolete("Please don't use this anymore to provide the Problem Reports Table Id. Instead pass the Application Id in to ApplicationId. NOTE THESE ARE DIFFERENT VALUES!!")]
        public string DatabaseId
        {
            // Reads and writes the problem reports table id, not the application id. A reports
            // table found through schema discovery will replace the value set here.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mProblemReportsTableId);
                return mProblemReportsTableId;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                // Null or empty is rejected, so the table id cannot be cleared through this
                // setter.
                ErrorUtilities.ValidateArgumentsNotEmptyOrNull("DatabaseId", value);
                this.mProblemReportsTableId = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
		public string UserName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mUserName);
                return mUserName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mUserName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the user password.
        /// </summary>
        /// <value>The user password.</value>
		public string UserPassword
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                // The trace records placeholder text while the real password is returned.
                ReporterTraceSource.Instance.ExitReturn("password hidden for security reasons");
                return mUserPassword;
            }
            set
            {
                ReporterTraceSource.Instance.Enter("password hidden for security reasons");
                this.mUserPassword = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the QuickBase ticket.
        /// </summary>
        /// <value>The QuickBase ticket.</value>
		public string QuickBaseTicket
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn("ticket information hidden for security reasons");
                return mQuickBaseUserTicket;
            }
            set
            {
                ReporterTraceSource.Instance.Enter("ticket information hidden for security reasons");
                // Only null is rejected. An empty ticket is accepted, and GetQuickBaseClient then
                // falls back to the user name and password.
                ErrorUtilities.ValidateArgumentsNotNull("QuickBaseTicket", value);
                this.mQuickBaseUserTicket = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the app token.
        /// </summary>
        /// <value>The app token.</value>
        public string AppToken
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn("app token hidden for security reasons");
                return mAppToken;
            }
            set
            {
                ReporterTraceSource.Instance.Enter("app token hidden for security reasons");
                // Null and empty are rejected, so once a token is set it cannot be cleared back to
                // none through this setter.
                ErrorUtilities.ValidateArgumentsNotEmptyOrNull("AppToken", value);
                this.mAppToken = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets the record id.
        /// </summary>
        /// <value>The record id.</value>
		public int? RecordId
        {
            // Read-only. It is null until a check or send creates a record, and it is reset at the
            // start of each check.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mRecordId);
                return mRecordId;
            }
        }

        /// <summary>
        /// Gets or sets the name of the report file field.
        /// </summary>
        /// <value>The name of the report file field.</value>
		public string ReportFileFieldName
        {
            // DoSend stores the attachment in mReportFields under this name. If no table label
            // matches the underscored name, the attachment is left out of the edit.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mReportFileFieldName);
                return mReportFileFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mReportFileFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the report source field.
        /// </summary>
        /// <value>The name of the report source field.</value>
		public string ReportSourceFieldName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mReportSourceFieldName);
                return mReportSourceFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mReportSourceFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the error code field.
        /// </summary>
        /// <value>The name of the error code field.</value>
		public string ErrorCodeFieldName
        {
            // Used only when adding a record. The solution query looks up the fixed label key
            // "Error_Code" instead of this name.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mErrorCodeFieldName);
                return mErrorCodeFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mErrorCodeFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the product field.
        /// </summary>
        /// <value>The name of the product field.</value>
        public string ProductFieldName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.Exit(mProductFieldName);
                return mProductFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mProductFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the version field.
        /// </summary>
        /// <value>The name of the version field.</value>
        public string VersionFieldName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mVersionFieldName);
                return mVersionFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mVersionFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the collect more dia field.
        /// </summary>
        /// <value>The name of the collect more dia field.</value>
        public string CollectMoreDiagnosticsFieldName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mCollectMoreDiagnosticsFieldName);
                return mCollectMoreDiagnosticsFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mCollectMoreDiagnosticsFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the sub product name field.
        /// </summary>
        /// <value>The name of the sub product name field.</value>
        public string SubProductNameFieldName
        {
            // Used both to fill the added record and as the column key when reading solution rows
            // in DoCheckForSolution.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mSubProductNameFieldName);
                return mSubProductNameFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mSubProductNameFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the release field.
        /// </summary>
        /// <value>The name of the release field.</value>
        public string ReleaseFieldName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mReleaseFieldName);
                return mReleaseFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mReleaseFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the default solution field.
        /// </summary>
        /// <value>The name of the default solution field.</value>
        public string DefaultSolutionFieldName
        {
            // Used only as the column key for reading a solution row's default flag, where a
            // missing value counts as false.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mDefaultSolutionFieldName);
                return mDefaultSolutionFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mDefaultSolutionFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the solution URI field.
        /// </summary>
        /// <value>The name of the solution URI field.</value>
        public string SolutionURIFieldName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mSolutionURIFieldName);
                return mSolutionURIFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mSolutionURIFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the Error Message field.
        /// </summary>
        /// <value>The name of the Error Message field.</value>
        public string ErrorMessageFieldName
        {
            // The message written under this name is cut to at most 5000 characters.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mErrorMessageFieldName);
                return mErrorMessageFieldName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mErrorMessageFieldName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the name of the report file.
        /// </summary>
        /// <value>The name of the report file.</value>
        public string ReportFileName
        {
            // File name given to the attachment built in DoSend.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mReportFileName);
                return mReportFileName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mReportFileName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [collect metrics].
        /// </summary>
        /// <value><c>true</c> if [collect metrics]; otherwise, <c>false</c>.</value>
		public bool CollectMetrics
        {
            // When true, DoCheckForSolution adds the report record before looking for a solution,
            // and DoSend then reuses that record.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mCollectMetrics);
                return mCollectMetrics;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mCollectMetrics = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Gets or sets the quick base system alternate URI.
        /// </summary>
        /// <value>The quick base system alternate URI.</value>
		public string QuickBaseSystemAlternateUri
        {
            // Opened in the default viewer by OnHandleCheckForSolutionFailure after its parameters
            // are substituted.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mQuickBaseSystemAlternateUri);
                return mQuickBaseSystemAlternateUri;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                this.mQuickBaseSystemAlternateUri = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        #endregion

        #region Methods

        #region public methods

        /// <summary>
        /// Deprecated. Please use AddReportField to add custom fields to problem reports.
        /// Adds an additional field to include in the problem report.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="value">The value to associate with the new field.</param>
        [Obsolete("Please use AddReportField")]
        public void AddField(String name, string value)
        {
            ReporterTraceSource.Instance.Enter(name, value);
            // Forwards unchanged, so this overload has the same validation and
            // replace-on-duplicate behaviour.
            AddReportField(name, value);
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Adds a custom field to include in the problem report.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="value">The value to associate with the new field.</param>
        public void AddReportField(String name, string value)
        {
            // The name is validated before tracing. The value may be null, in which case it is
            // stored as the text "[null]".
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("name", name);
            ReporterTraceSource.Instance.Enter(name, value);
            // A name that was already added has its earlier value replaced.
            UpdateField(name, value, mReportFields);
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Deprecated. Use AddReportField to add custom fields to the problem report.
        /// Adds an additional field to include in the problem report.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="uiElmtRef">The value to associate with the new field.</param>
        [Obsolete("Please use AddReportField")]
        public void AddField(String name, UIElementReference uiElmtRef)
        {
            ReporterTraceSource.Instance.Enter(name, uiElmtRef);
            // Forwards to the UI-element overload, so a duplicate name throws here too.
            AddReportField(name, uiElmtRef);
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Adds a custom field to include in the problem report.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="uiElementRef">The value to associate with the new field.</param>
        public void AddReportField(String name, UIElementReference uiElementRef)
        {
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull("name", name);
            ErrorUtilities.ValidateArgumentsNotNull("uiElementRef", uiElementRef);
            ReporterTraceSource.Instance.Enter(name, uiElementRef);
            // Dictionary.Add throws on a name that is already registered; unlike the string
            // overload, nothing is replaced.
            uiElementKeys.Add(name, uiElementRef);
            ReporterTraceSource.Instance.Exit();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Updates the field.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="fields">The fields.</param>
        private static void UpdateField(string name, object value, SortedList fields)
        {
            ReporterTraceSource.Instance.Enter(name, value, fields);
            // Keys must match the underscored label keys built by GetProblemReportFieldIds; for
            // example, "Report Source" becomes "Report_Source".
            string key = name.Replace(" ", "_");

            // SortedList.Add throws on an existing key, so any old entry is removed first.
            // Removing a key that is absent does nothing.
            fields.Remove(key);

            if (value == null)
            {
                // A null value is stored as a literal marker string so that the key is still sent.
                fields.Add(key, "[null]");
            }
            else
            {
                fields.Add(key, value);
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// When overridden in a derived class, sends a problem report.
        /// </summary>
        /// <param name="contents">The contents to send.</param>
        protected override void DoSend(byte[] contents)
        {
            ReporterTraceSource.Instance.Enter();
            // Progress is reported as 30 while the connection is set up, and as 50 before sending.
            OnStatusUpdated(ResourceStrings.ReportSender_ConfiguringConnection, SendStatus.Connecting, 30);

            FileAttachment attachment = null;
            // Null contents still produce an attachment, with empty content, so the file field is
            // always present in mReportFields.
            if (contents != null)
            {
                attachment = new FileAttachment(this.ReportFileName, contents);
            }
            else
            {
                attachment = new FileAttachment(this.ReportFileName, string.Empty);
            }

            // The attachment goes through mReportFields so it is sent in the edit step below,
            // together with the custom fields.
            UpdateField(ReportFileFieldName, attachment, mReportFields);

            // The client is built before the id check, because schema discovery inside
            // GetQuickBaseClient can fill mProblemReportsTableId.
            QuickBaseClient qbClient = GetQuickBaseClient();

            OnStatusUpdated(ResourceStrings.ReportSender_SendingReport, SendStatus.Sending, 50);
            try
            {
                if (this.mProblemReportsTableId == null)
                {
                    throw new InvalidOperationException("An internal error occured. The Application ID has not been specified.");
                }

                // Every record field below is read from Report, so sending without a preprocessed
                // report stops here.
                if (this.Report == null)
                {
                    throw new InvalidOperationException("An internal error occured. PreprocessReport was not called prior to CheckForSolutionAndSend.");
                }

                // A record is added only when the check has not already added one; otherwise
                // mRecordId from the check is reused.
                if (!mRecordIdSetByCheck)
                {
                    // This list is keyed by underscored names and goes to AddRecord, while the
                    // later edit list is keyed by numeric field ids.
                    SortedList fields = new SortedList();
                    UpdateField(ReportSourceFieldName, this.Report.ReportSource, fields);
                    UpdateField(ErrorCodeFieldName, this.Report.ErrorCode, fields);
                    UpdateField(ProductFieldName, this.Report.ProductInfo.ProductName, fields);
                    UpdateField(VersionFieldName, this.Report.ProductInfo.ProductVersion, fields);
                    UpdateField(SubProductNameFieldName, this.Report.ProductInfo.SubproductName, fields);
                    UpdateField(ReleaseFieldName, this.Report.ProductInfo.ProductRelease, fields);
                    if (this.Report.ErrorInfo != null &&
                        this.Report.ErrorInfo.Exception != null &&
                        this.Report.ErrorInfo.Exception.Message != null)
                    {
                        string value = string.Empty;
                        // Messages longer than 5000 characters are cut. A 7000-character message
                        // keeps indexes 0 to 4999, so exactly 5000 characters are sent.
                        if (this.Report.ErrorInfo.Exception.Message.Length > 5000)
                        {
                            value = this.Report.ErrorInfo.Exception.Message.Remove(5000);
                        }
                        else
                        {
                            value = this.Report.ErrorInfo.Exception.Message;
                        }
                        UpdateField(ErrorMessageFieldName, value, fields);
                    }

                    // The returned id is kept for the edit below and is exposed through RecordId.
                    mRecordId = qbClient.AddRecord(this.mProblemReportsTableId, fields);
                }
                //Reset the check, so if an attempt to send the same report is made again by the error, then a new record is
                //created instead of updating the record which was created during check
                mRecordIdSetByCheck = false;

                // Maps numeric field id to value. Keys of mReportFields with no matching table
                // label are skipped.
                SortedList fields2 = new SortedList();
                // The reports table schema is read again on every send to map labels to ids.
                SortedList<string, int> fields2Ids = GetProblemReportFieldIds(qbClient, this.mProblemReportsTableId);

                foreach (string key in mReportFields.Keys)
                {
                    if (fields2Ids.ContainsKey(key))
                    {
                        // If key "Report_File" matches label "Report File" with id 12, entry 12
                        // receives the attachment.
                        fields2.Add(fields2Ids[key], mReportFields[key]);
                    }
                }

                // mRecordId was set either by AddRecord above or by DoCheckForSolution, when
                // mRecordIdSetByCheck was true.
                qbClient.EditRecord(this.mProblemReportsTableId, this.mRecordId.Value, fields2);
            }
            catch (Exception e)
            {
                ReporterTraceSource.Instance.Error(e);
                // Every failure in the block, including the two InvalidOperationExceptions above,
                // reaches the caller as a ReporterException wrapping the original.
                throw new ReporterException(ResourceStrings.ServerSender_CantCompleteException, e);
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Checks to see if there is a solution for the problem.
        /// </summary>
        /// <param name="contents">The contents to send.</param>
        /// <returns>
        /// Returns the solution found for the problem.
        /// </returns>
        protected override ReportSolution DoCheckForSolution(byte[] contents)
        {
            ReporterTraceSource.Instance.Enter();
            // The solutions table can only be found through schema discovery, which needs the
            // application id.
            if (this.mApplicationId == null)
            {
                throw new InvalidOperationException("An internal error occured. The database application ID has not been specified.");
            }

            if (this.Report == null)
            {
                throw new InvalidOperationException("An internal error occured. PreprocessReport was not called prior to CheckForSolutionAndSend.");
            }

            // Cleared so that RecordId reflects only the record this check creates, if it creates
            // one.
            this.mRecordId = null;

            OnCheckStatusUpdated(ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Connecting, 30);

            // Built outside the try, so client and schema failures carry GetQuickBaseClient's own
            // ReporterException messages.
            QuickBaseClient qbClient = GetQuickBaseClient();

            try
            {
                if (CollectMetrics)
                {
                    OnCheckStatusUpdated(ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Checking, 40);

                    SortedList fields = new SortedList();
                    UpdateField(ReportSourceFieldName, this.Report.ReportSource, fields);
                    UpdateField(ErrorCodeFieldName, this.Report.ErrorCode, fields);
                    UpdateField(ProductFieldName, this.Report.ProductInfo.ProductName, fields);
                    UpdateField(VersionFieldName, this.Report.ProductInfo.ProductVersion, fields);
                    UpdateField(SubProductNameFieldName, this.Report.ProductInfo.SubproductName, fields);
                    UpdateField(ReleaseFieldName, this.Report.ProductInfo.ProductRelease, fields);
                    if (this.Report.ErrorInfo != null &&
                        this.Report.ErrorInfo.Exception != null &&
                        this.Report.ErrorInfo.Exception.Message != null)
                    {
                        string value = string.Empty;
                        if (this.Report.ErrorInfo.Exception.Message.Length > 5000)
                        {
                            value = this.Report.ErrorInfo.Exception.Message.Remove(5000);
                        }
                        else
                        {
                            value = this.Report.ErrorInfo.Exception.Message;
                        }
                        UpdateField(ErrorMessageFieldName, value, fields);
                    }

                    // The record goes into the reports table found through schema discovery; its
                    // id is kept for DoSend.
                    mRecordId = qbClient.AddRecord(this.mProblemReportsTableId, fields);
                    // Tells DoSend to edit this record rather than add a new one.
                    mRecordIdSetByCheck = true;
                }

                OnCheckStatusUpdated(ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Checking, 50);

                ReportSolution result = new ReportSolution();

                // Hardcode collect more dia because server does not supply it
                result.MoreDiagnostics = true;
                // With no solutions table, the result keeps MoreDiagnostics true and leaves the
                // other properties at their initial values.
                if (mSolutionsTableId == null)
                {
                    return result;
                }

                // The label-to-id map comes from the solutions table's schema here. A missing
                // "Error_Code", "Default_Solution", "Product_Name" or "Version" label throws
                // KeyNotFoundException, which is wrapped below.
                SortedList<string, int> fieldIds = GetProblemReportFieldIds(qbClient, this.mSolutionsTableId);
                // With field ids 6, 7, 8 and 9, error code 42, product X and version 1.0, the
                // query reads {'6'.EX.42}OR{'7'.EX.1}AND{'8'.EX.'X'}AND{'9'.EX.'1.0'}. Values are
                // inserted as they stand.
                string query = "{'" + fieldIds["Error_Code"] + "'.EX." + this.Report.ErrorCode + "}OR{'" +
                                fieldIds["Default_Solution"] + "'.EX.1}AND{'" +
                                fieldIds["Product_Name"] + "'.EX.'" + this.Report.ProductInfo.ProductName + "'}AND{'" +
                                fieldIds["Version"] + "'.EX.'" + this.Report.ProductInfo.ProductVersion + "'}";

                SortedList[] recordsArr;
                SortedList metaInfo;
                // Each returned row is a SortedList that is read below by the configured field
                // names, with spaces.
                qbClient.DoQuery(mSolutionsTableId, query, out recordsArr, out metaInfo);

                // A null row array leaves the default result, with no solution.
                if (recordsArr != null)
                {
                    // Holds the rank of the best match so far. An exact non-default match on
                    // sub-product and release ends the loop at once. Otherwise a row replaces the
                    // current result only when its rank is higher: 7 down to 1, non-default ranks
                    // above default, and an exact sub-product or release ranks above a blank one.
                    // Rows at ranks 1 to 6 must beat strictly, so the first row at a rank wins;
                    // any rank-7 row replaces the result, so the last one wins.
                    int solutionQueryResultMatchLvl = 0;
                    for (int i = 0; i < recordsArr.Length; ++i)
                    {
                        // A missing sub-product or release becomes empty and then matches only the
                        // blank tiers, where it acts as a wildcard.
                        string subProductName = (string)recordsArr[i][SubProductNameFieldName];
                        if (subProductName == null)
                        {
                            subProductName = string.Empty;
                        }
                        string release = (string)recordsArr[i][ReleaseFieldName];
                        if (release == null)
                        {
                            release = string.Empty;
                        }
                        // A missing default flag is treated as non-default.
                        Boolean? isDefault = (Boolean?)recordsArr[i][DefaultSolutionFieldName];
                        if (!isDefault.HasValue)
                        {
                            isDefault = false;
                        }

                        // Best case: a non-default row whose sub-product and release both equal
                        // the report's.
                        if (subProductName == this.Report.ProductInfo.SubproductName &&
                            release == this.Report.ProductInfo.ProductRelease &&
                            !isDefault.Value)
                        {
                            // All four result properties are written together, so the result
                            // always describes a single row.
                            result.MoreDiagnostics = (bool)recordsArr[i][CollectMoreDiagnosticsFieldName];
                            result.SolutionURI = new System.Uri((string)recordsArr[i][SolutionURIFieldName]);
                            result.SolutionExists = true;
                            result.IsDefaultSolution = false;
                            break;
                        }
                        else if (subProductName == this.Report.ProductInfo.SubproductName &&
                                    release == string.Empty &&
                                    !isDefault.Value)
                        {
                            result.MoreDiagnostics = (bool)recordsArr[i][CollectMoreDiagnosticsFieldName];
                            result.SolutionURI = new System.Uri((string)recordsArr[i][SolutionURIFieldName]);
                            result.SolutionExists = true;
                            result.IsDefaultSolution = false;
                            solutionQueryResultMatchLvl = 7;
                        }
                        else if (subProductName == string.Empty &&
                            release == this.Report.ProductInfo.ProductRelease &&
                            !isDefault.Value)
                        {
                            if (solutionQueryResultMatchLvl < 6)
                            {
                                result.MoreDiagnostics = (bool)recordsArr[i][CollectMoreDiagnosticsFieldName];
                                result.SolutionURI = new System.Uri((string)recordsArr[i][SolutionURIFieldName]);
                                result.SolutionExists = true;
                                result.IsDefaultSolution = false;
                                solutionQueryResultMatchLvl = 6;
                            }
                        }
                        else if (subProductName == string.Empty
                                 && release == string.Empty && !isDefault.Value)
                        {
                            if (solutionQueryResultMatchLvl < 5)
                            {
                                result.MoreDiagnostics = (bool)recordsArr[i][CollectMoreDiagnosticsFieldName];
                                result.SolutionURI = new System.Uri((string)recordsArr[i][SolutionURIFieldName]);
                                result.SolutionExists = true;
                                result.IsDefaultSolution = false;
                                solutionQueryResultMatchLvl = 5;
                            }
                        }
                        else if (subProductName == this.Report.ProductInfo.SubproductName
                                 && release == this.Report.ProductInfo.ProductRelease && isDefault.Value)
                        {
                            if (solutionQueryResultMatchLvl < 4)
                            {
                                result.MoreDiagnostics = (bool)recordsArr[i][CollectMoreDiagnosticsFieldName];
                                result.SolutionURI = new System.Uri((string)recordsArr[i][SolutionURIFieldName]);
                                result.SolutionExists = true;
                                result.IsDefaultSolution = true;
                                solutionQueryResultMatchLvl = 4;
                            }
                        }
                        else if (subProductName == this.Report.ProductInfo.SubproductName
                                 && release == string.Empty && isDefault.Value)
                        {
                            if (solutionQueryResultMatchLvl < 3)
                            {
                                result.MoreDiagnostics = (bool)recordsArr[i][CollectMoreDiagnosticsFieldName];
                                result.SolutionURI = new System.Uri((string)recordsArr[i][SolutionURIFieldName]);
                                result.SolutionExists = true;
                                result.IsDefaultSolution = true;
                                solutionQueryResultMatchLvl = 3;
                            }
                        }
                        else if (subProductName == string.Empty
                                 && release == this.Report.ProductInfo.ProductRelease && isDefault.Value)
                        {
                            if (solutionQueryResultMatchLvl < 2)
                            {
                                result.MoreDiagnostics = (bool)recordsArr[i][CollectMoreDiagnosticsFieldName];
                                result.SolutionURI = new System.Uri((string)recordsArr[i][SolutionURIFieldName]);
                                result.SolutionExists = true;
                                result.IsDefaultSolution = true;
                                solutionQueryResultMatchLvl = 2;
                            }
                        }
                        else if (subProductName == string.Empty && release == string.Empty && isDefault.Value)
                        {
                            if (solutionQueryResultMatchLvl < 1)
                            {
                                result.MoreDiagnostics = (bool)recordsArr[i][CollectMoreDiagnosticsFieldName];
                                result.SolutionURI = new System.Uri((string)recordsArr[i][SolutionURIFieldName]);
                                result.SolutionExists = true;
                                result.IsDefaultSolution = true;
                                solutionQueryResultMatchLvl = 1;
                            }
                        }
                    }
                }
                ReporterTraceSource.Instance.Exit();
                return result;
            }
            catch (Exception e)
            {
                ReporterTraceSource.Instance.Error(e);
                // Failures in the query or in reading rows reach the caller as ReporterException.
                // These include a missing column, a value that cannot be cast, and a solution URI
                // that Uri rejects.
                throw new ReporterException(ResourceStrings.ServerSender_CantCompleteException, e);
            }
        }

        /// <summary>
        /// When overridden in a derived class, and a check for
        /// solution failure occurs, do custom stuff.
        /// </summary>
        internal override void OnHandleCheckForSolutionFailure()
        {
            // Runs when the solution check fails and opens the alternate address in the default
            // viewer.
            ReporterTraceSource.Instance.Enter();
            try
            {
                // The stored address first has its parameters replaced by
                // SubstituteAlternateUriParameters.
                string parsedAlternateUri = SubstituteAlternateUriParameters(mQuickBaseSystemAlternateUri);
                Intuit.Jalrato.Map.Features.Reporter.BrowserUtilities.OpenUrlInDefaultViewer(new Uri(parsedAlternateUri));
            }
            catch (Exception e)
            {
                // Any failure, including a null or unparsable address, is traced and not rethrown,
                // so this handler always returns normally.
                ReporterTraceSource.Instance.Error(e);
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Preprocesses the report so that the server sender can work with the report.
        /// More robust substitution should be implemented at a more generic level.
        /// </summary>
        /// <param name="report">The report to be preprocessed before sending to the server.</param>
        /// <param name="operation">The operation to process.</param>
        protected override void PreprocessReport(Report report, ProblemReportOperation operation)
        {
            ReporterTraceSource.Instance.Enter();
            // The base class processes the report first, then registered UI-element fields are
            // resolved against it.
            base.PreprocessReport(report, operation);

            // For each registration, the first report info whose display name equals InfoName is
            // searched. Within it, the last pair whose Name matches supplies the value, because
            // the inner loop does not stop early.
            foreach (KeyValuePair<string, UIElementReference> kvp in this.uiElementKeys)
            {
                ReportInfoEnumerator enumerator = report.ReportInfos;
                while (enumerator.MoveNext())
                {
                    ReportInfo reportInfo = enumerator.Current;
                    if (reportInfo.InfoDisplayName.Equals(kvp.Value.InfoName))
                    {
                        string value = null;
                        NameValuePairEnumerator nameValueEnumerator = reportInfo.GetNameValuePairs();
                        while (nameValueEnumerator.MoveNext())
                        {
                            NameValuePair nvp = nameValueEnumerator.Current;
                            if (nvp.Name.Equals(kvp.Value.Name))
                            {
                                value = nvp.Value;
                            }
                        }
                        // When no pair matches, the search ends at this info and any value already
                        // in mReportFields is left as it was.
                        if (value == null)
                        {
                            break;
                        }
                        // UpdateField converts the name to an underscore key and replaces any
                        // earlier value stored under it.
                        UpdateField(kvp.Key, value, mReportFields);
                        break;
                    }
                }
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// A utility function that returns a QuickBaseClient pertaining to this SolutionSender.
        /// </summary>
        /// <returns>A QuickBase client.</returns>
        private QuickBaseClient GetQuickBaseClient()
        {
            ReporterTraceSource.Instance.Enter();
            QuickBaseClient qbClient = null;
            try
            {
                 // Using the ticket system rather than the username/password.
                if(!string.IsNullOrEmpty(mQuickBaseUserTicket))
                {
                    // A non-empty ticket is used instead of the user name and password.
                    qbClient = new QuickBaseClient(this.mQuickBaseUserTicket);
                }
                else
                {
                    qbClient = new QuickBaseClient(this.mUserName, this.mUserPassword);
                }

                // The app token is optional and is attached only when it is set.
                if (!string.IsNullOrEmpty(mAppToken))
                {
                    qbClient.AppToken = mAppToken;
                }

                // Table ids are discovered by case-sensitive substring match on child table names.
                // "solutions" is tested first, so a name containing both words counts as the
                // solutions table; later matches overwrite earlier ones.
                if (mApplicationId != null)
                {
                    GetSchemaOutput schema = qbClient.GetSchema(this.mApplicationId);
                    foreach (ChildDatabaseID cId in schema.tableStructured.childDatabaseIDCollection.childDatabaseIDs)
                    {
                        string tableName = cId.name;
                        if (tableName.Contains("solutions"))
                        {
                            this.mSolutionsTableId = cId.value;
                        }
                        else if (tableName.Contains("reports"))
                        {
                            this.mProblemReportsTableId = cId.value;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                ReporterTraceSource.Instance.Error(e);
                // Network failures get a different message from other failures, and the original
                // exception is kept as the inner exception.
                throw new ReporterException(ResourceStrings.ServerSender_WebException, e);
            }
            catch (Exception e)
            {
                ReporterTraceSource.Instance.Error(e);
                throw new ReporterException(ResourceStrings.ServerSender_Exception, e);
            }
            ReporterTraceSource.Instance.Exit();
            return qbClient;
        }

        /// <summary>
        /// Grabs the problem reports fieldIds from the qbClient
        /// </summary>
        /// <param name="qbClient">Quick Base client</param>
        /// <param name="databaseId">The id of the table to read.</param>
        /// <returns>Problem report fieldIds</returns>
        private static SortedList<string, int> GetProblemReportFieldIds(QuickBaseClient qbClient, string databaseId)
        {
            ReporterTraceSource.Instance.Enter();
            // Reads the given table's schema, and builds a map from each field's label to its
            // numeric id.
            GetSchemaOutput schema = qbClient.GetSchema(databaseId);
            SortedList<string, int> fieldNameIdMaps = new SortedList<string, int>();

            foreach (Field field in schema.tableStructured.fieldCollection.fields)
            {
                string name = null;
                int id = -1;
                // Takes the first child element named "label" as the field's name.
                foreach (XmlElement element in field.elements)
                {
                    if (element.Name == "label")
                    {
                        name = element.InnerText;
                        break;
                    }
                }
                foreach (XmlAttribute attribute in field.attributes)
                {
                    if (attribute.Name == "id")
                    {
                        // The id attribute is parsed with the invariant culture, so the parse does
                        // not depend on the machine's number format.
                        id = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
                        break;
                    }
                }
                // A field without a label or an id aborts the whole map instead of being skipped.
                if ((name == null) || (id == -1))
                {
                    throw new InvalidOperationException("An internal error occured. The QuickBase schema format may be changed or corrupt.");
                }

                // Labels get the same space-to-underscore form as UpdateField keys, so "Error
                // Code" becomes "Error_Code". Two labels that convert to the same key make
                // SortedList.Add throw.
                fieldNameIdMaps.Add(name.Replace(" ", "_"), id);
            }
            ReporterTraceSource.Instance.ExitReturn(fieldNameIdMaps);
            return fieldNameIdMaps;
        }

        #endregion

        #endregion
    }
}
