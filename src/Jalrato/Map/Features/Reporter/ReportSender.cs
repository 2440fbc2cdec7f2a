using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Defines a standard implementation for sending a problem report.  Runs on the originating thread.
    /// </summary>
    public abstract class ReportSender : IDisposable
    {
        /// <summary>
        /// Guards only mReport. The Report accessors, PreprocessReport and Dispose take it; the
        /// formatter fields and the events are not covered by it.
        /// </summary>
        private object lockObj = new object();
        private ProblemReport mReport;
        /// <summary>
        /// Cancel sets this from another thread, and every progress callback polls it. It is
        /// manual-reset, so it stays signalled until the next Send or CheckForSolution resets it.
        /// </summary>
        private ManualResetEvent mCancelCalledEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by a progress callback just before it throws UserCanceledException, marking that the
        /// working thread reached a checkpoint and acted on the cancel.
        /// </summary>
        private ManualResetEvent mCancelHandledEvent = new ManualResetEvent(false);
        private IReportFormatter mReportFormatterForSend;
        private IReportFormatter mReportFormatterForCheck;

        /// <summary>
        /// Event fired when the send status has changed.  Information about the new status is given.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "EventArgs is fine")]
        public event EventHandler<SendStatusEventArgs> SendCallback;

        /// <summary>
        /// Event fired when the check for solution status has changed.  Information about the new status is given.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "EventArgs is fine")]
        public event EventHandler<CheckStatusEventArgs> CheckCallback;

        /// <summary>
        /// Event fired during send or check for solution to collect additional diagnostics.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "EventArgs is fine")]
        public event EventHandler<CollectingDiagnosticsEventArgs> CollectDiagnostics;

        #region Protected abstract methods

        /// <summary>
        /// Performs the actual sending of a packaged report.  This method must be implemented by the derived class and
        /// the full implementation would send the packaged contents to the ESD server or a file.
        /// </summary>
        /// <param name="contents">The packaged contents.</param>
        protected abstract void DoSend( byte[] contents );

        /// <summary>
        /// Performs the actual request for a solution to a packaged report.  This method must be implemented by the 
        /// derived class and would send the request to the ESD server and return a parsed instance of the response.
        /// </summary>
        /// <param name="contents">The packaged contents.</param>
        /// <returns>The solution to the report.</returns>
        protected abstract ReportSolution DoCheckForSolution( byte[] contents );
        #endregion

        #region Protected properties
        /// <summary>
        /// The report associated with this sender instance.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly" )]
        protected ProblemReport Report
        {
            get
            {
                // Read under the same lock as the writers so a thread other than the sending one
                // sees the latest report assigned by PreprocessReport.
                lock( lockObj )
                {
                    ReporterTraceSource.Instance.Enter();
                    ReporterTraceSource.Instance.Exit();
                    return mReport;
                }
            }
            set
            {
                ReporterTraceSource.Instance.Enter( value );
                lock( lockObj )
                {
                    mReport = value;
                }
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Performs the packaging of the <c>Report</c>.
        /// </summary>
        /// <param name="report">The report to package.</param>
        /// <returns>A byte stream containing the packaged report contents.</returns>
        protected byte[] GetPackagedContentForSend( Report report )
        {
            ReporterTraceSource.Instance.Enter();
            ReporterTraceSource.Instance.Exit();
            // The property getter creates a StandardReportFormatter on first use, so packaging for
            // send always has a formatter.
            return (ReportFormatterForSend.GetPackagedContent(report));
        }

        /// <summary>
        /// Performs the packaging of the <c>Report</c>.
        /// </summary>
        /// <param name="report">The report to package.</param>
        /// <returns>A byte stream containing the packaged report contents.</returns>
        protected byte[] GetPackagedContentForCheck( Report report )
        {
            ReporterTraceSource.Instance.Enter();
            // With no check formatter set, null is returned and passed straight to
            // DoCheckForSolution, so overrides must accept null contents.
            if( mReportFormatterForCheck != null )
            {
                ReporterTraceSource.Instance.Exit();
                return (ReportFormatterForCheck.GetPackagedContent(report));                
            }
            else
            {
                ReporterTraceSource.Instance.ExitReturn(null);
                return (null);
            }
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Sends the <c>ProblemReport</c> synchronously to the ESD server.
        /// This method will block until the report has been sent to the ESD server.
        /// This <c>Cancel</c> method may be invoked during the execution of the <c>Send</c> method (from another thread), but
        /// the caller will have to deal with the UserCanceledException to resolve the cancel request.
        /// </summary>
        /// <param name="report">A report to send.</param>
        /// <param name="userCancelled">The response is valid when this method returns and the caller id responsible for performing 
        /// the appropriate client action based on the value of the output parameter.</param>
        public virtual void Send( Report report, out bool userCancelled )
        {
            try
            {
                ReporterTraceSource.Instance.Enter();

                // Both events are reset first. A cancel left signalled by an earlier run would
                // otherwise abort this one at its first progress update, and a Cancel that lands
                // before this reset is discarded.
                mCancelCalledEvent.Reset();
                mCancelHandledEvent.Reset();

                // Each OnStatusUpdated call is a cancel checkpoint as well as a progress report.
                // Progress climbs 10, 15, 25, 40, then 100, and a derived DoSend reports inside
                // the 40 to 100 gap (the file sender uses 60).
                OnStatusUpdated( ResourceStrings.ReportSender_UpdatingReport, SendStatus.Initializing, 10 );

                // First collect the diagnostics
                if( CollectDiagnostics != null )
                {
                    // Handlers run synchronously on this thread, before the report is preprocessed
                    // and packaged.
                    CollectDiagnostics( this, new CollectingDiagnosticsEventArgs( null ) );
                }

                OnStatusUpdated( ResourceStrings.ReportSender_UpdatingReport, SendStatus.Initializing, 15 );
                // Stores the report as this sender's current Report;
                // SubstituteAlternateUriParameters and the Report property depend on this having
                // run.
                PreprocessReport( report, ProblemReportOperation.Send );

                OnStatusUpdated( ResourceStrings.ReportSender_PackagingReport, SendStatus.Initializing, 25 );
                byte[] packagedContent = GetPackagedContentForSend( report );

                OnStatusUpdated( ResourceStrings.ReportSender_PackagingReport, SendStatus.Connecting, 40 );
                DoSend( packagedContent );

                // Response is virtual so a derived sender can supply the final message, such as
                // where the report was saved.
                OnStatusUpdated( Response, SendStatus.Finished, 100 );

                userCancelled = false;
                ReporterTraceSource.Instance.Exit();
            }
            catch( UserCanceledException ex )
            {
                ReporterTraceSource.Instance.ExitReturn( ex );
                // Uses CallOnStatusUpdated rather than OnStatusUpdated because the cancel event is
                // still set and the checkpoint would throw again.
                CallOnStatusUpdated( ResourceStrings.ReportSender_RequestCancelled, SendStatus.Canceled, 0 );
                userCancelled = true;
            }
            catch( Exception ex )
            {
                ReporterTraceSource.Instance.Error( ex );
                // The inner exception's message is appended after a blank line so the status text
                // shows both causes. Example: "Send failed" plus inner "Timeout" yields the two
                // messages separated by an empty line.
                string message = ex.Message;
                if( ex.InnerException != null )
                {
                    message += Environment.NewLine + Environment.NewLine + ex.InnerException.Message;
                }
                // Bypasses the cancel checkpoint so a pending cancel cannot replace the original
                // exception with UserCanceledException.
                CallOnStatusUpdated( message, SendStatus.Error, 0 );
                // The caller gets both the Error status callback and the original exception, with
                // its stack trace kept by the bare throw.
                throw;
            }
        }

        /// <summary>
        /// Performs a check to see if a known solution for the <c>ProblemReport</c> exists. This method
        /// will block until the server response has been received.
        /// This <c>Cancel</c> method may be invoked during the execution of the <c>Send</c> method (from another thread), but
        /// the caller will have to deal with the UserCanceledException to resolve the cancel request.
        /// </summary>
        /// <param name="report">A report to check for a solution.</param>
        /// <param name="userCancelled">The response is valid when this method returns and the caller id responsible for performing 
        /// the appropriate client action based on the value of the output parameter.</param>
        /// <returns>The <c>ReportSolution</c> that may contain the information about the known solution to the report.
        /// This will ONLY be returned if a valid solution was returned.  No report solution is also a valid return from this method.</returns>
        /// <exception cref="UserCanceledException">The operation was canceled using the Cancel method.</exception>
        /// <exception cref="IOException">There was a problem fetching the ReportSolution.</exception>
        public virtual ReportSolution CheckForSolution( Report report, out bool userCancelled )
        {
            try
            {
                ReporterTraceSource.Instance.Enter();

                mCancelCalledEvent.Reset();
                mCancelHandledEvent.Reset();

                OnCheckStatusUpdated( ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Initializing, 5 );
                // Passes CheckForSolutionAndSend rather than Send, so overrides of
                // PreprocessReport can tell the two operations apart.
                PreprocessReport( report, ProblemReportOperation.CheckForSolutionAndSend );

                OnCheckStatusUpdated( ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Checking, 25 );
                byte[] packagedContents = GetPackagedContentForCheck( report );

                OnCheckStatusUpdated( ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Checking, 50 );
                // The contents may be null when no check formatter is set.
                ReportSolution solution = DoCheckForSolution( packagedContents );

                OnCheckStatusUpdated( ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Finished, 100 );
                OnCheckStatusUpdated( ResourceStrings.ReportSender_CheckingForSolution, CheckStatus.Checking, 100 );

                userCancelled = false;
                ReporterTraceSource.Instance.ExitReturn( solution );
                return (solution);
            }
            catch( UserCanceledException ex )
            {
                ReporterTraceSource.Instance.ExitReturn( ex );
                // Cancel returns null with userCancelled true. A completed check may also return
                // no solution, so callers must test userCancelled rather than the null result.
                CallOnCheckStatusUpdated( ResourceStrings.ReportSender_RequestCancelled, CheckStatus.Canceled, 0 );
                userCancelled = true;
                return (null);
            }
            catch( Exception ex )
            {
                ReporterTraceSource.Instance.Error( ex );
                string message = ex.Message;
                if( ex.InnerException != null )
                {
                    message += Environment.NewLine + Environment.NewLine + ex.InnerException.Message;
                }
                CallOnCheckStatusUpdated( message, CheckStatus.Error, 0 );
                throw;
            }
        }

        /// <summary>
        /// Allows the child sender to do additional handling when the CheckForSolution call fails.  The child
        /// sender is responsible for the entirety of the handling here including prompting the user to send the 
        /// problem report/diagnostics because of the failed check, etc.
        /// </summary>
        internal virtual void OnHandleCheckForSolutionFailure()
        {
        }

        /// <summary>
        /// Calling Cancel will cause the ReportSender to try to halt whatever processing it is doing and 
        /// throw a UserCanceledException from the originating thread.  This API can be called from a different thread 
        /// (such as the UI) and it will cause the Send or CheckForSolution methods to throw a UserCanceledException (because
        /// they will wait for Cancel to finish before it returns).  Note the issue with locks mentioned above; 
        /// Cancel must be called from a thread not holding a lock since Cancel will to block waiting for the internal 
        /// progress handler to finish (handling the cancel request).  Because of this, the Cancel call might 
        /// hang or time-out on this call if the send thread is not reaching a cancel-checkpoint (a call to the progress handler).
        /// </summary>
        /// <returns>True on success.  False if the request timed-out.  If the request times out, the thread may hang waiting for user input.</returns>
        public bool Cancel()
        {
            // Signals the working thread. The cancel takes effect only when that thread next calls
            // OnStatusUpdated or OnCheckStatusUpdated.
            mCancelCalledEvent.Set();
            // Wait up to 10 seconds for the request to be cancelled, if it cannot, then we have a timeout
            if (!WaitHandle.WaitAll(new WaitHandle[] { mCancelHandledEvent }, (int)TimeSpan.FromMilliseconds(10000).TotalMilliseconds, true))
            {
                return false;
            }

            // The cancel completed. 
            return true;
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// The cancel event used to implement cancelling of the send/check.  The derived class should
        /// set the event when the operation is canceled.
        /// </summary>
        protected ManualResetEvent CancelCalledEvent
        {
            get
            {
                return mCancelCalledEvent;
            }
            set
            {
                mCancelCalledEvent = value;
            }
        }

        /// <summary>
        /// The cancel event used to implement cancelling of the send/check.  The derived class should
        /// set the event when the operation is canceled.
        /// </summary>
        protected ManualResetEvent CancelHandledEvent
        {
            get
            {
                return mCancelHandledEvent;
            }
            set
            {
                mCancelHandledEvent = value;
            }
        }

        /// <summary>
        /// Notifies the client about the status of the send request via the <c>SendCallback</c> event.
        /// THIS MUST BE INVOKED ON THE <c>ReportSender</c> THREAD OR ELSE THIS WILL NOT WORK.  THIS WILL WORK IF THE <c>ReportSender</c> INSTANCE 
        /// IS CONSTRUCTED ON A UI THREAD AND THE OVERRIDDEN <c>DoSend</c> IS ALSO IMPLEMENTED ON THE UI THREAD.  CALLING THIS
        /// FROM A THREAD OTHER THAN THE CREATING THREAD CAN CAUSE CROSS-THREAD EXCEPTIONS ON THE CLIENT SIDE.  
        /// </summary>
        /// <param name="status">The status indicator.</param>
        /// <param name="progress">The progress.  Must range from [0-100].</param>
        /// <param name="message">The status message.</param>
        protected void OnStatusUpdated( string message, SendStatus status, short progress )
        {
            ReporterTraceSource.Instance.Enter( message, status, progress );
            // A zero timeout polls without blocking. Throwing here unwinds DoSend or
            // DoCheckForSolution back to the catch blocks in Send or CheckForSolution.
            if( mCancelCalledEvent.WaitOne( 0, true ) )
            {
                // Set before the throw, since the throw ends the operation and nothing after this
                // point runs.
                mCancelHandledEvent.Set();
                throw (new UserCanceledException());
            }

            // Handlers run on the calling thread, so UI subscribers rely on the sending thread
            // being the UI thread or must marshal the call themselves.
            CallOnStatusUpdated( message, status, progress );
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Notifies the client about the status of the check for solution request via the <c>CheckCallback</c> event.
        /// THIS MUST BE INVOKED ON THE <c>ReportSender</c> THREAD OR ELSE THIS WILL NOT WORK.  THIS WILL WORK IF THE <c>ReportSender</c> INSTANCE 
        /// IS CONSTRUCTED ON A UI THREAD AND THE OVERRIDDEN <c>DoSend</c> IS ALSO IMPLEMENTED ON THE UI THREAD.  CALLING THIS
        /// FROM A THREAD OTHER THAN THE CREATING THREAD CAN CAUSE CROSS-THREAD EXCEPTIONS ON THE CLIENT SIDE.  
        /// </summary>
        /// <param name="status">The status indicator.</param>
        /// <param name="progress">The progress.  Must range from [0-100].</param>
        /// <param name="message">The status message.</param>
        protected void OnCheckStatusUpdated( string message, CheckStatus status, short progress )
        {
            ReporterTraceSource.Instance.Enter( message, status, progress );
            if( mCancelCalledEvent.WaitOne( 0, true ) )
            {
                mCancelHandledEvent.Set();
                throw (new UserCanceledException());
            }

            CallOnCheckStatusUpdated( message, status, progress );
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Notifies the client about the status of the send request via the <c>SendCallback</c> event.
        /// </summary>
        /// <param name="message">The message to communicate.</param>
        /// <param name="status">The status.</param>
        /// <param name="progress">The progress percentage.</param>
        protected void CallOnStatusUpdated( string message, SendStatus status, short progress )
        {
            // With no subscriber nothing is raised, but the cancel check in OnStatusUpdated has
            // already been applied.
            if( SendCallback == null )
            {
                // No-one is listening.
                return;
            }

            SendStatusEventArgs args = new SendStatusEventArgs( message, status, progress );
            SendCallback( this, args );
        }

        /// <summary>
        /// Notifies the client about the status of the check for solution request via the <c>CheckCallback</c> event.
        /// </summary>
        /// <param name="message">The message to communicate.</param>
        /// <param name="status">The status.</param>
        /// <param name="progress">The progress percentage.</param>
        protected void CallOnCheckStatusUpdated( string message, CheckStatus status, short progress )
        {
            // With no subscriber nothing is raised, but the cancel check in OnCheckStatusUpdated
            // has already been applied.
            if( CheckCallback == null )
            {
                // No-one is listening.
                return;
            }

            CheckStatusEventArgs args = new CheckStatusEventArgs( message, status, progress );
            CheckCallback( this, args );
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Updates the report that this sender will send because there are some common report fields that may be automatically
        /// set / updated.
        /// </summary>
        /// <param name="report">The report to update.</param>
        /// <param name="operation">The operation that the report is being preprocessed for.</param>
        protected virtual void PreprocessReport( Report report, ProblemReportOperation operation )
        {
            ReporterTraceSource.Instance.Enter();
            lock( lockObj )
            {
                // The "as" cast stores null for a Report that is not a ProblemReport.
                // SubstituteAlternateUriParameters needs a ProblemReport to have been
                // preprocessed, because it reads mReport's fields directly.
                mReport = report as ProblemReport;
            }
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Performs a check for special characters in the alternate URI and substitutes run-time information for them.
        /// </summary>
        /// <param name="alternateUri">The alternate URI to substitute special characters in.</param>
        /// <returns>The URI with substituted information.</returns>
        protected string SubstituteAlternateUriParameters( string alternateUri )
        {
            ReporterTraceSource.Instance.Enter();
            
            string substitutedUri = alternateUri;
            substitutedUri = substitutedUri.Replace( "{ReportSource}", mReport.ReportSource );
            substitutedUri = substitutedUri.Replace( "{ErrorCode}", mReport.ErrorCode.ToString() );
            substitutedUri = substitutedUri.Replace( "{ProductName}", mReport.ProductInfo.ProductName );
            substitutedUri = substitutedUri.Replace( "{SubproductName}", mReport.ProductInfo.SubproductName );
            substitutedUri = substitutedUri.Replace( "{ProductVersion}", mReport.ProductInfo.ProductVersion );
            substitutedUri = substitutedUri.Replace( "{ProductRelease}", mReport.ProductInfo.ProductRelease );
        
            ReporterTraceSource.Instance.Exit();
            return (substitutedUri);
        }

        /// <summary>
        /// A virtual property that returns a status description to display to the user when they 
        /// have sent the report and the progress is 100%.  By default it returns a string from
        /// the resource file, but derived classes can override to customize that response.
        /// </summary>
        protected virtual string Response
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.Exit( ResourceStrings.ReportSender_DefaultResponse );
                return (ResourceStrings.ReportSender_DefaultResponse);
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The report formatter to use for sending the report to ESD.
        /// If none is specified, then the standard format will be used.
        /// </summary>
        public IReportFormatter ReportFormatterForSend
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                // Lazily creates the default outside any lock; it is never null once read.
                if( mReportFormatterForSend == null )
                {
                    mReportFormatterForSend = new StandardReportFormatter();
                }
                ReporterTraceSource.Instance.ExitReturn( mReportFormatterForSend );
                return (mReportFormatterForSend);
            }
            set
            {
                ReporterTraceSource.Instance.Enter( value );
                ErrorUtilities.ValidateArgumentsNotNull( "value", value );
                mReportFormatterForSend = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// The report formatter to use for checking the report to ESD for a known solution.
        /// If none is specified, no content is packaged for the check.
        /// </summary>
        public IReportFormatter ReportFormatterForCheck
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn( mReportFormatterForCheck );
                return (mReportFormatterForCheck);
            }
            set
            {
                ReporterTraceSource.Instance.Enter( value );
                // Null is rejected, so "no check formatter" is only the initial state and cannot
                // be restored once a formatter has been set.
                ErrorUtilities.ValidateArgumentsNotNull( "value", value );
                mReportFormatterForCheck = value;
                ReporterTraceSource.Instance.Exit();
            }
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Finalizer, but user should call Dispose/Close because lots of other things depend upon
        /// this item being closed when the client is done with it.  This method is provided in case
        /// the client mis-uses the API.
        /// </summary>
        ~ReportSender()
        {
            // Passes false, so the wait handles are not closed from the finalizer thread and are
            // left to their own finalization.
            Dispose( false );
        }

        /// <summary>
        /// Disposes this instance of the ReportSender.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            // Both events are already closed, so finalization would add nothing.
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Closes this instance of the ReportSender by calling Dispose.
        /// </summary>
        public void Close()
        {
            ReporterTraceSource.Instance.Enter();
            Dispose();
            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="disposing">True means resources that we own should be closed/disposed.</param>
        private void Dispose( bool disposing )
        {
            lock( lockObj )
            {
                // After this, Cancel, Send and CheckForSolution touch closed events and throw
                // ObjectDisposedException.
                if( disposing )
                {
                    mCancelCalledEvent.Close();
                    mCancelHandledEvent.Close();
                }
            }
        }
        #endregion
    }
}
