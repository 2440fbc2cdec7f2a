using System;
using System.Globalization;
using Intuit.Jalrato.Map.Core.ExceptionHandling;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
	/// <summary>
	/// Provides methods to help generate error codes for your exceptions produce by your application.
	/// </summary>
	public sealed class ErrorCodeHash
	{
		/// <summary>
		/// Private, non-instantiable class.
		/// </summary>
		private ErrorCodeHash()
		{
			ReporterTraceSource.Instance.Enter();
			ReporterTraceSource.Instance.Exit();
		}



		/// <summary>
		/// Generates a standard hash code for a file and line number.
		/// </summary>
		/// <param name="filename">The file name where the error occurred</param>
		/// <param name="lineNumber">The line number the error occurred at</param>
		/// <param name="errorId">A unique number created by the developer.  This number is required to help distinguish errors on the same line of code.  A good strategy would be to track unique errors in a flat file the first time they are created.</param>
		/// <returns>a long containing the error code.</returns>
		public static long GenerateHashCode(string filename, int lineNumber, int errorId)
		{
			uint uiError = 0;
			string strinput = "";

			ReporterTraceSource.Instance.Enter(filename, lineNumber, errorId);

			// combines the filename, errorid and linenumber
			strinput = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", filename, errorId, lineNumber);


			for (int iIndex = 1; iIndex < strinput.Length; iIndex++)
			{
				// Index starts at 1, so the first character never counts; each later character's
				// code is weighted by its position, and the uint sum wraps on overflow.
				uiError += (Convert.ToUInt32(strinput[iIndex]) * (uint)iIndex);
			}

			// Zero is kept free so callers can treat it as meaning "no code"; an input of length 0
			// or 1 sums to zero and becomes 1.
			if (uiError == 0)
			{
				//Make sure we don't have 0 as our error code
				uiError = 1;
			}

			ReporterTraceSource.Instance.ExitReturn(uiError);

			return uiError;
		}


		/// <summary>
		/// Creates a hash-based error code by combining the base address, the exception stacktrace and the exception type and merging the
		/// lower 32 bits of the hashcode with the mask.
		/// </summary>
		/// <param name="exception">The exception to use to generate an error code</param>
		/// <param name="baseAddress">The exception baseaddress</param>
		/// <param name="mask">The mask to use in generating the hash</param>
		/// <returns>a long containing the error code.</returns>
		public static long GenerateHashCode(Exception exception, int baseAddress, ErrorCodeMask mask)
		{
			ErrorUtilities.ValidateArgumentsNotNull("exception", exception);
			ReporterTraceSource.Instance.Enter(exception, baseAddress, mask);

			string strinput = string.Format(
				CultureInfo.InvariantCulture,
				"{0}{1}{2}",
				baseAddress.ToString(CultureInfo.InvariantCulture),
				exception.StackTrace,
				exception.GetType().ToString());
			// String.GetHashCode is not guaranteed to match across framework versions or
			// processes, so these codes are only as stable as the runtime that computed them.
			long nHash = strinput.GetHashCode();
			// Casting through uint drops the sign, so a negative hash such as -1 becomes
			// 4294967295 and fills only the low 32 bits, leaving room for the mask bits.
			nHash = ((long)(uint)nHash);
			nHash |= (long)mask;

			ReporterTraceSource.Instance.ExitReturn(nHash);
			return nHash;
		}


		/// <summary>
		/// Creates a hash-based error code by combining the exception type, message and stack trace together
		/// and by appending the mask into the error code.
		/// </summary>
		/// <param name="exception">The exception to use to generate an error code</param>
		/// <param name="mask">The error code mask to use to generate the error code</param>
		/// <returns>a long containing the error code.</returns>
		public static long GenerateHashCode(Exception exception, ErrorCodeMask mask)
		{
			ErrorUtilities.ValidateArgumentsNotNull("exception", exception);
			ReporterTraceSource.Instance.Enter(exception, mask);

			string strinput = string.Format(
				CultureInfo.InvariantCulture,
				"{0}{1}{2}",
				exception.GetType().ToString(),
				exception.Message,
				exception.StackTrace);
			long nHash = strinput.GetHashCode();
			nHash = ((long)(uint)nHash);
			nHash |= (long)mask;

			ReporterTraceSource.Instance.ExitReturn(nHash);
			return nHash;
		}


		/// <summary>
		/// Creates a hash-based error code by combining the error code with the file name/path the line number the error occoured at and
		/// merging the lower 32 bits of the hashcode with the error code mask.
		/// This method is not affected by stack depth and considers the file name and line number as part of the error code.
		/// </summary>
		/// <param name="filename">The file name where the error occurred</param>
		/// <param name="lineNumber">The line number the error occurred at</param>
		/// <param name="errorId">A unique number created by the developer.  This number is required to help distinguish errors on the same line of code.  A good strategy would be to track unique errors in a flat file the first time they are created.</param>
		/// <param name="mask">The error code mask to use when calculating the hash code</param>
		/// <returns>a long containing the error code.</returns>
		public static long GenerateHashCode(string filename, int lineNumber, int errorId, ErrorCodeMask mask)
		{
			ReporterTraceSource.Instance.Enter(filename, lineNumber, errorId, mask);
			ErrorUtilities.ValidateArgumentsNotEmpty("filename", filename);

			string strinput = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", filename, errorId, lineNumber);
			long nHash = strinput.GetHashCode();
			nHash = ((long)(uint)nHash);
			nHash |= (long)mask;

			ReporterTraceSource.Instance.ExitReturn(nHash);
			return nHash;
		}


		/// <summary>
		/// Extract an error code from the top chained IReportErrorOverride interface 
		/// or generate one from the inner-most exception type, message and stack trace
		/// </summary>
		/// <param name="ex">Exception with possible IReportErrorOverride interface on it or it's chained exceptions</param>
		/// <param name="productInfo">ProductInfo to be enrich with information from IReportErrorOverride interface</param>
		/// <returns>The error code previsously computed with IReportErrorOverride or a calculated error code from the exception</returns>
		internal static long GetErrorCode(Exception ex, ProductInfo productInfo)
		{
			long lErrorCode = 0;
			ReporterTraceSource.Instance.Enter(ex, productInfo);
			Exception cex = ex;
			// Walks from the outer exception inward; a later override in the chain replaces the
			// code and product fields set by an earlier one.
			while (cex != null)
			{
				IReportErrorOverride o = cex as IReportErrorOverride;
				if (o != null)
				{
					lErrorCode = o.ErrorCode;
					if (productInfo != null)
					{
						if (o.ProductName != null)
						{
							productInfo.ProductName = o.ProductName;
						}
						if (o.SubProductName != null)
						{
							productInfo.SubproductName = o.SubProductName;
						}
						if (o.Version != null)
						{
							productInfo.ProductVersion = o.Version;
						}
						if (o.Release != null)
						{
							productInfo.ProductRelease = o.Release;
						}
						// Stopping is only possible when productInfo is given; with a null
						// productInfo the walk always reaches the innermost override.
						if (o.Handled == true)
						{
							break;
						}
					}
				}

				cex = cex.InnerException;
			}

			// An override that returns 0 counts as no override, so the code falls back to a hash.
			if (lErrorCode == 0)
			{
				Exception ex2;
				// Finds the innermost exception; ex must not be null here or this throws.
				for (ex2 = ex; ex2.InnerException != null; ex2 = ex2.InnerException)
				{
				}
				ErrorType eType = ErrorType.ManagedException;
				// Without installed handlers every error is treated as managed.
				if (ProblemReportController.UnhandledExceptionHandlersInstalledIndicator)
				{
					eType = ProblemReportController.GetErrorType(ex2);
				}

				ErrorCodeMask eCodeMask = ErrorCodeMask.MANAGEDMASK;
				if (eType == ErrorType.UnhandledUnmanagedException)
				{
					eCodeMask = ErrorCodeMask.UNMANAGEDMASK;
				}
				else
				{
					eCodeMask = ErrorCodeMask.MANAGEDMASK;
				}

				lErrorCode = ErrorCodeHash.GenerateHashCode(ex2, eCodeMask);
			}

			ReporterTraceSource.Instance.ExitReturn(lErrorCode);
			return lErrorCode;
		}
	}
}
