using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter {
	/// <summary>
	/// This class is used to collect file information for any and all files of interest during
	/// generation of a problem report. This class is automatically Serializable because its base class
	/// is Serializable.
	/// </summary>
	[Serializable]
	public sealed class FileDetailInfo : ReportInfo {
		/// <summary>
		/// Construction of this object collects information about the file identified by fullName. This
		/// constructor does not collect file permission information.
		/// </summary>
		/// <exception cref="ArgumentException">fullName is Empty or null.</exception>
		/// <param name="fullName">The full path-name of the file.</param>
		public FileDetailInfo(String fullName) {
			// Tracing starts before validation, so an empty or null name is still traced on entry
			// before the ArgumentException.
			ReporterTraceSource.Instance.Enter(fullName);

			Core.ExceptionHandling.ErrorUtilities.ValidateArgumentsNotEmptyOrNull("fullName", fullName);
			InfoDisplayName = "File Detail Info";
			// Collection runs here; CollectData reads its arguments in this order: [0] the name,
			// [1] whether to collect permissions.
			Initialize(fullName, false);
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Construction of this object collects information about the file identified by fullName. When
		/// collectPermissions is true, this constructor also collects file permission information;
		/// otherwise, this constructor does not collect file permission information.
		/// </summary>
		/// <exception cref="ArgumentException">fullName is Empty or null.</exception>
		/// <param name="fullName">The full path-name of the file.</param>
		/// <param name="collectPermissions">
		/// true to collect file permission information; otherwise, false.
		/// </param>
		public FileDetailInfo(String fullName, bool collectPermissions) {
			ReporterTraceSource.Instance.Enter(fullName, collectPermissions);

			Core.ExceptionHandling.ErrorUtilities.ValidateArgumentsNotEmptyOrNull("fullName", fullName);
			InfoDisplayName = "File Detail Info";
			Initialize(fullName, collectPermissions);
			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Collects file information, including permission information if appropriate, as part of
		/// constructing this object.
		/// </summary>
		/// <param name="initializationArgs">
		/// Constructor function arguments are passed in an array. [0] is a String that
		/// contains the full path-name of the file. [1] is a Boolean where true indicates that file
		/// permission information should be collected; otherwise, the value is false. If [1] is
		/// true, this function collects information for any of the file's permission entries to which
		/// the current user is granted access (including entries a user is not allowed to read
		/// directly, but inherits). If [1] is false, no permission information is collected.
		/// </param>
		protected override void CollectData(params object[] initializationArgs) {
			ReporterTraceSource.Instance.Enter();

			String fullName = (String) initializationArgs[0];
			bool collectPermissions = (bool) initializationArgs[1];
			// Recorded before anything touches the file and outside the try, so FullName is
			// present even when the file is missing or collection fails.
			SetFullName = fullName;
			FileInfo fileInfo = new FileInfo(fullName);
			try {
				// "Exists" is always written; the other entries appear only when it is true.
				AddNameValuePair("Exists", fileInfo.Exists.ToString());
				if (fileInfo.Exists) {
					// UTC with the invariant culture keeps report values the same whatever the
					// user's time zone or locale.
					AddNameValuePair("CreationTimeUtc",
						fileInfo.CreationTimeUtc.ToString(CultureInfo.InvariantCulture));
					AddNameValuePair("LastAccessTimeUtc",
						fileInfo.LastAccessTimeUtc.ToString(CultureInfo.InvariantCulture));
					AddNameValuePair("LastWriteTimeUtc",
						fileInfo.LastWriteTimeUtc.ToString(CultureInfo.InvariantCulture));
					AddNameValuePair("Length", fileInfo.Length.ToString(CultureInfo.InvariantCulture));
					FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fullName);
					WriteProperties(fileVersionInfo);
					FileAttributesInfo fileAttributesInfo = new FileAttributesInfo(fileInfo.Attributes);
					AddInfo(fileAttributesInfo);
					// Permissions are collected last, so a failure reading them leaves the entries
					// already added above in the report.
					if (collectPermissions) {
						PermissionsInfo permissionsInfo = new PermissionsInfo(fullName);
						AddInfo(permissionsInfo);
					}
				}
			} catch (Exception exception) {
				// The user might not have rights to all the file's permissions.
				ReporterTraceSource.Instance.Error(exception);
			}

			ReporterTraceSource.Instance.Exit();
		}

		/// <summary>
		/// The full path name of the file for which detail information has been collected.
		/// </summary>
		public String FullName {
			get {
				ReporterTraceSource.Instance.Enter();

				// Read back from the collected name/value pairs rather than a field, so it
				// reflects what goes into the report.
				String returnValue = SelectSingleNameValuePairValue("FullName");
				ReporterTraceSource.Instance.ExitReturn(returnValue);
				return returnValue;
			}
		}

		// Do not localize because the target of this item is developers.
		private String SetFullName { set {
			ReporterTraceSource.Instance.Enter(value);

			AddNameValuePair("FullName", value);

			ReporterTraceSource.Instance.Exit();
		}}
	}
}
