using System;
using System.IO;

using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;


namespace Intuit.Jalrato.Map.Features.Reporter
{
	/// <summary>
	/// A report  consisting of a ApplicationInfo, SystemInfo, ErrorInfo and ProductInfo objects.
	/// </summary>
	[Serializable()]
	public class ProblemReport : Report
	{
		/// <summary>
		/// The ApplicationInfo object for this report
		/// </summary>
		private ApplicationInfo mApplicationInfo;
		/// <summary>
		/// The SystemInfo object for this report
		/// </summary>
		private SystemInfo mSystemInfo;
		/// <summary>
		/// The ErrorInfo object for this report
		/// </summary>
		private ErrorInfo mErrorInfo;
		/// <summary>
		/// The ProductInfo object for this report
		/// </summary>
		private ProductInfo mProductInfo;
		/// <summary>
		/// The error code for this report
		/// </summary>
		private long mErrorCode;

		private string mMiniDumpFullPath;

		/// <summary>
		/// Constructs a new ProblemReport
		/// </summary>
		/// <param name="applicationName">Throws ArgumentNullException if the value is a null reference.</param>
		/// <param name="exception"></param>
		[Obsolete("This constructor has been deprecated.  Please use one of the other overloads instead.")]
		public ProblemReport(string applicationName, Exception exception)
			: base("ProblemReport")
		{
			ErrorUtilities.ValidateArgumentsNotEmptyOrNull("applicationName", applicationName);
			ReporterTraceSource.Instance.Enter(applicationName, exception);
			// The obsolete overloads leave the error code at 0 unless an exception supplies the
			// ErrorInfo.
			Initialize(applicationName, 0, exception, new ProductInfo(), false);
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// Constructs a new ProblemReport
		/// </summary>
		/// <param name="applicationName">Throws ArgumentNullException if the value is a null reference.</param>
		[Obsolete("This constructor has been deprecated.  Please use one of the other overloads instead.")]
		public ProblemReport(string applicationName)
			: base("ProblemReport")
		{
			ErrorUtilities.ValidateArgumentsNotEmptyOrNull("applicationName", applicationName);
			ReporterTraceSource.Instance.Enter(applicationName);
			Initialize(applicationName, 0, null, new ProductInfo(), false);
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// Constructs a new ProblemReport
		/// </summary>
		/// <param name="userDefinedErrorCode">A user (hard coded) error code</param>
		/// <param name="exception"></param>
		/// <param name="productInfo">Throws ArgumentNullException if the value is a null reference.</param>
		public ProblemReport(int userDefinedErrorCode, Exception exception, ProductInfo productInfo)
			: base("ProblemReport")
		{
			ErrorUtilities.ValidateArgumentsNotNull("exception", exception);
			ErrorUtilities.ValidateArgumentsNotNull("productInfo", productInfo);
			ReporterTraceSource.Instance.Enter(userDefinedErrorCode, exception, productInfo);
			Initialize(null, userDefinedErrorCode, exception, productInfo, true);
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Constructs a new ProblemReport
		/// </summary>
		/// <param name="userDefinedErrorCode">A user (hard coded) error code</param>
		/// <param name="productInfo">Throws ArgumentNullException if the value is a null reference.</param>
		public ProblemReport(int userDefinedErrorCode, ProductInfo productInfo)
			: base("ProblemReport")
		{
			ErrorUtilities.ValidateArgumentsNotNull("productInfo", productInfo);
			ReporterTraceSource.Instance.Enter(userDefinedErrorCode, productInfo);
			Initialize(null, userDefinedErrorCode, null, productInfo, true);
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// Constructs a new ProblemReport
		/// </summary>
		/// <param name="exception">Throws ArgumentNullException if the value is a null reference.</param>
		/// <param name="productInfo"></param>
		public ProblemReport(Exception exception, ProductInfo productInfo)
			: base("ProblemReport")
		{
			ErrorUtilities.ValidateArgumentsNotNull("exception", exception);
			ErrorUtilities.ValidateArgumentsNotNull("productInfo", productInfo);
			ReporterTraceSource.Instance.Enter(exception, productInfo);
			// The code is computed before Initialize so overrides in the exception chain can fill
			// productInfo before it is added to the report.
			long lCode = ErrorCodeHash.GetErrorCode(exception, productInfo);
			Initialize(null, lCode, exception, productInfo, false);
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// Constructs a new ProblemReport
		/// </summary>
		/// <param name="productInfo">Throws ArgumentNullException if the value is a null reference.</param>
		public ProblemReport(ProductInfo productInfo)
			: base("ProblemReport")
		{
			ErrorUtilities.ValidateArgumentsNotNull("productInfo", productInfo);
			ReporterTraceSource.Instance.Enter(productInfo);
			Initialize(null, 0, null, productInfo, false);
			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// Gets read only reference to the ApplicationInfo for this report
		/// </summary>
		public ApplicationInfo ApplicationInfo
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mApplicationInfo);
				return mApplicationInfo;
			}
		}


		/// <summary>
		/// Gets read only reference to the SystemInfo for this report
		/// </summary>
		public SystemInfo SystemInfo
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mSystemInfo);
				return mSystemInfo;
			}
		}


		/// <summary>
		/// Gets reference to the ErrorInfo for this report
		/// </summary>
		public ErrorInfo ErrorInfo
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mErrorInfo);
				return mErrorInfo;
			}
		}


		/// <summary>
		/// Gets read only reference to the ProductInfo for this report
		/// </summary>
		public ProductInfo ProductInfo
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mProductInfo);
				return mProductInfo;
			}
		}


		/// <summary>
		/// Gets error code for the report
		/// </summary>
		public long ErrorCode
		{
			get
			{
				ReporterTraceSource.Instance.Enter();
				ReporterTraceSource.Instance.ExitReturn(mErrorCode);
				return mErrorCode;
			}
		}


		/// <summary>
		/// Initializes the parts of this ProblemReport
		/// </summary>
		/// <param name="applicationName"></param>
		/// <param name="errorCode"></param>
		/// <param name="exception"></param>
		/// <param name="productInfo"></param>
		/// <param name="bProgrammaticErrorIndicator"></param>
		private void Initialize(string applicationName, Int64 errorCode, Exception exception,
			ProductInfo productInfo, bool bProgrammaticErrorIndicator)
		{
			ReporterTraceSource.Instance.Enter(applicationName, errorCode, exception, productInfo);

			mErrorCode = errorCode;

			// Create the ErrorInfo object
			if (bProgrammaticErrorIndicator)
			{
				mErrorInfo = new ErrorInfo(errorCode, true);

				ErrorInfo genericErrInfo = null;
				if (exception != null)
				{
					genericErrInfo = new ErrorInfo(exception, false);
					mErrorInfo.AddInfo(genericErrInfo);
				}
			}
			else
			{
				if ((exception != null))
				{
					mErrorInfo = new ErrorInfo(exception, true);
				}
				else
				{ //some one is probably trying to set an error code
					mErrorInfo = new ErrorInfo(errorCode, true);
				}
			}

			AddInfo(mErrorInfo);

			mProductInfo = productInfo;

			AddInfo(productInfo);

			if (applicationName != null)
			{
				mApplicationInfo = new ApplicationInfo(applicationName);
			}
			else
			{
				mApplicationInfo = new ApplicationInfo();
			}

			AddInfo(mApplicationInfo);

			mSystemInfo = new SystemInfo();
			AddInfo(mSystemInfo);
			if (exception != null)
			{
				// Each exception in the chain that implements IReportAppender may add its own
				// content once the standard parts are in place.
				for (Exception e = exception; e != null; e = e.InnerException)
				{
					IReportAppender a= e as IReportAppender;
					if (a != null)
					{
						a.AppendToReport(this);
					}
				}
				if (ProblemReportController.UnhandledExceptionHandlersInstalledIndicator)
				{
					// The dump path is only looked up when the unhandled exception handlers are
					// installed; otherwise no dump is attached.
					mMiniDumpFullPath = ProblemReportController.GetMiniDumpFullName(exception);
				}
				if (mMiniDumpFullPath != null)
				{
					// The dump always goes into the zip as MemDump.dmp beside its original
					// directory, whatever its file name on disk.
					Attachment at = new Attachment(mMiniDumpFullPath, "MemDump.dmp");
					AddAttachment(at);
				}
			}

			ReporterTraceSource.Instance.Exit();
		}


		/// <summary>
		/// Computes the error code for the specified exception.
		/// </summary>
		/// <param name="exception">An exception object.</param>
		/// <returns></returns>
		public static long GetErrorCode(Exception exception)
		{
			ReporterTraceSource.Instance.Enter(exception);
			// With a null productInfo no product fields are changed, and the override walk never
			// stops early.
			long lCode = ErrorCodeHash.GetErrorCode(exception, null);
			ReporterTraceSource.Instance.ExitReturn(lCode);
			return lCode;
		}

		/// <summary>
		/// Releases all resources
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// A failed delete is ignored so that disposal never throws.
			try
			{
				if (disposing && mMiniDumpFullPath != null)
				{
					// This report owns the dump file and deletes it on dispose, so the attachment
					// cannot be read after disposal.
					File.Delete(mMiniDumpFullPath);
				}
			}
			catch (Exception)
			{
				//no file no worry
			}
		}

	}
}
