using System;
using System.Globalization;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter {
	/// <summary>
	/// An object of this class collects error information about either an exception or an
	/// Int64 error code, depending on which is specified in the constructor.
	/// 
	/// Errors that result from find-problem processing are included as part of the problem report when
	/// general error information might be useful for helping to identify the cause of the problem. An
	/// object of this class should not be used to communicate user visible error information during
	/// problem report generation. A couple of special cases exist that qualify the previous statement,
	/// including the special hooking arrangement that is required to present the message associated
	/// with an unhandled exception in a Microsoft Windows Forms application and the arcane set of
	/// rules that define the way a secondary error displays.
	/// </summary>
	[Serializable]
	public sealed class ErrorInfo : ReportInfo {
        /// <summary>
        /// Element name of the group that holds ErrorCode and ErrorType for a primary error, for
        /// both exceptions and error codes.
        /// </summary>
        public static readonly string PRIMARYERRORELEMENTNAME = "PrimaryError";

		/// <summary>
		/// Construction of this object collects error information from exception.
		/// </summary>
		/// <exception cref="ArgumentNullException">exception may not be null.</exception>
		/// <param name="exception">
		/// An exception instance from which to collect error information; this argument must not be
		/// equal to null.
		/// </param>
		public ErrorInfo(Exception exception) {
			// Validation happens before tracing, so a null exception throws without an Enter
			// trace.
			Core.ExceptionHandling.ErrorUtilities.ValidateArgumentsNotNull("exception", exception);
			ReporterTraceSource.Instance.Enter(exception);

			InfoDisplayName = "Error Info";
			Initialize(exception);
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Construction of this object collects error information from exception, and adds a
		/// primaryErrorIndicator to the error information. The meaning of the primaryErrorIndicator
		/// is defined by caller of the constructor.
		/// </summary>
		/// <exception cref="ArgumentNullException">exception may not be null.</exception>
		/// <param name="exception">
		/// An exception instance from which to collect error information; this argument must not be
		/// equal to null.
		/// </param>
		/// <param name="primaryErrorIndicator">
		/// An outward error indicator; application specific.
		/// </param>
		internal ErrorInfo(Exception exception, bool primaryErrorIndicator) {
			Core.ExceptionHandling.ErrorUtilities.ValidateArgumentsNotNull("exception", exception);
			ReporterTraceSource.Instance.Enter(exception, primaryErrorIndicator);

			InfoDisplayName = "Error Info";
			// Must be set before Initialize, because CollectData reads it to decide where
			// ErrorCode and ErrorType are written.
			PrimaryErrorIndicator = primaryErrorIndicator;
			Initialize(exception);
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Construction of this object collects error information from errorCode.
		/// </summary>
		/// <param name="errorCode">
		/// An error code from which to collect error information.
		/// </param>
		public ErrorInfo(long errorCode) {
			ReporterTraceSource.Instance.Enter(errorCode);

			InfoDisplayName = "Error Info";
			Initialize(errorCode);
			ReporterTraceSource.Instance.Exit();
		}
	
		/// <summary>
		/// Construction of this object collects error information from errorCode, and adds a
		/// primaryErrorIndicator to the error information. The meaning of the primaryErrorIndicator
		/// is defined by caller of the constructor.
		/// </summary>
		/// <param name="errorCode">
		/// An error code from which to collect error information.
		/// </param>
		/// <param name="primaryErrorIndicator">
		/// An outward error indicator; application specific.
		/// </param>
		internal ErrorInfo(long errorCode, bool primaryErrorIndicator) {
			ReporterTraceSource.Instance.Enter(errorCode, primaryErrorIndicator);

			InfoDisplayName = "Error Info";
			// Must be set before Initialize, because CollectData reads it to decide whether
			// anything is written for the error code.
			PrimaryErrorIndicator = primaryErrorIndicator;
			Initialize(errorCode);
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// The error information collected by this object has a primaryErrorIndicator if the information
		/// collected is outwardly visible to the user (main form data includes this information).
		/// </summary>
		internal bool PrimaryErrorIndicator {
			get {
				ReporterTraceSource.Instance.Enter();

				ReporterTraceSource.Instance.ExitReturn(mbPrimaryErrorIndicator);
				return mbPrimaryErrorIndicator;
			}
			set {
				ReporterTraceSource.Instance.Enter(value);

				mbPrimaryErrorIndicator = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// The Exception, if any, that is associated with this error instance.
		/// </summary>
		internal Exception Exception {
			get {
				ReporterTraceSource.Instance.Enter();

				ReporterTraceSource.Instance.ExitReturn(mException);
				return mException;
			}
			set {
				ReporterTraceSource.Instance.Enter(value);

				mException = value;
				ReporterTraceSource.Instance.Exit();
			}
		}

		/// <summary>
		/// Collects error information; supporting handling cases where an Exception or an error code
		/// is the initialization argument.
		/// </summary>
		/// <param name="initializationArgs">
		/// Constructor function arguments are passed in an array. [0] is either an Exception or an error
		/// code. The rest of this class describes details for error information collection.
		/// </param>
		protected override void CollectData(params object[] initializationArgs) {
			ReporterTraceSource.Instance.Enter();

			// Dispatches on the runtime type of [0]; an argument that is neither an Exception nor
			// an Int64 adds no entries.
			if (initializationArgs[0] is Exception) {
				// An Exception has been passed.
				Exception exception = (Exception) initializationArgs[0];
				Exception = exception;
				if (exception == null) {
					// Can occur at end of handled exception.
					AddNameValuePair("ExceptionIsNull", "True");
				} else {
					// A primary error gets a separate PrimaryError group with both ErrorCode and
					// ErrorType; otherwise only ErrorType is written, as a plain pair.
					if (PrimaryErrorIndicator) {
						CustomInfo primaryErrorEntity = new CustomInfo(PRIMARYERRORELEMENTNAME);
						long errorCode = ErrorCodeHash.GetErrorCode(exception, null);
						primaryErrorEntity.AddCustomNameValuePair("ErrorCode",
							errorCode.ToString(CultureInfo.InvariantCulture));
						primaryErrorEntity.AddCustomNameValuePair("ErrorType",
							GetErrorType(exception).ToString());
						AddInfo(primaryErrorEntity);
					} else {
						AddNameValuePair("ErrorType", GetErrorType(exception).ToString());
					}
					AddNameValuePair("Type", exception.GetType());
					WriteProperties(exception);
					String unhandledExceptionCode;
					String unhandledExceptionDescription;
					String unhandledExceptionAddress;
					// The && short-circuit means GetUnhandledExceptionInfo is called only when the
					// handlers are installed, and the group is added only when it returns true.
					if (ProblemReportController.UnhandledExceptionHandlersInstalledIndicator &&
							ProblemReportController.GetUnhandledExceptionInfo(exception,
							out unhandledExceptionCode, out unhandledExceptionDescription,
							out unhandledExceptionAddress)) {
						CustomInfo unhandledExceptionGroup = new CustomInfo("UnhandledExceptionInfo");
						unhandledExceptionGroup.AddCustomNameValuePair("ExceptionCode", unhandledExceptionCode);
						unhandledExceptionGroup.AddCustomNameValuePair("ExceptionDescription",
							unhandledExceptionDescription);
						unhandledExceptionGroup.AddCustomNameValuePair("ExceptionAddress", unhandledExceptionAddress);
						AddInfo(unhandledExceptionGroup);
					}
					if (exception.InnerException != null) {
						// Collect data about any inner exceptions.
						ErrorInfo innerErrorInfo = new ErrorInfo(exception.InnerException);
						AddInfo(innerErrorInfo);
					}
				}
			} else if (initializationArgs[0] is Int64) {
				// An ErrorCode has been passed rather than an exception.
				Exception = null;
				// A non-primary error code writes no entries here; its ErrorType is always
				// ProgrammaticError.
				if (PrimaryErrorIndicator) {
					CustomInfo primaryErrorEntity = new CustomInfo(PRIMARYERRORELEMENTNAME);
					primaryErrorEntity.AddCustomNameValuePair("ErrorCode",
						((Int64) initializationArgs[0]).ToString(CultureInfo.InvariantCulture));
					primaryErrorEntity.AddCustomNameValuePair("ErrorType",
						ErrorType.ProgrammaticError.ToString());
					AddInfo(primaryErrorEntity);
				}
			}

			ReporterTraceSource.Instance.Exit();
		}

		// This function is not called unless the error handling hooks are installed, and it is never
		// called for exceptions that are not managed exceptions.
		internal static ErrorType GetErrorType(Exception exception) {
			ReporterTraceSource.Instance.Enter(exception);

			// Use the default error code.
			ErrorType returnValue = ErrorType.ManagedException;
			// Without installed handlers, every exception is reported as ManagedException.
			if (ProblemReportController.UnhandledExceptionHandlersInstalledIndicator) {
				returnValue = ProblemReportController.GetErrorType(exception);
			}
			ReporterTraceSource.Instance.ExitReturn(returnValue);
			return returnValue;
		}

		private bool mbPrimaryErrorIndicator;
		private Exception mException;
	}
}
