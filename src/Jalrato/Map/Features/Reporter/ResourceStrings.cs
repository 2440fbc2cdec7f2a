using System;
using System.Resources;
using System.Reflection;

namespace Intuit.Jalrato.Map.Features.Reporter
{
	/// <summary>
	/// A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	internal static class ResourceStrings
	{
		static System.Resources.ResourceManager mResourceManager;


		/// <summary>
		/// Returns the cached ResourceManager instance used by this class.
		/// </summary>
		public static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Created lazily without locking; concurrent first calls may build more than one
				// manager, and the last one written is kept.
				if ((mResourceManager == null))
				{
					// The base name must match the embedded resource name in this assembly, or
					// every lookup below returns null.
					mResourceManager = new System.Resources.ResourceManager("Intuit.Jalrato.Map.Features.Reporter.Resource", typeof(ResourceStrings).Assembly);
				}
				return mResourceManager;
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Updating Report at: {0}.
		/// </summary>
		public static string ReportSender_UpdatingReport
		{
			get
			{
				// GetString uses the current UI culture and returns null for a missing key.
				return ResourceManager.GetString("ReportSender_UpdatingReport");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Packaging Report at: {0}.
		/// </summary>
		public static string ReportSender_PackagingReport
		{
			get
			{
				return ResourceManager.GetString("ReportSender_PackagingReport");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Checking for solution.
		/// </summary>
		public static string ReportSender_CheckingForSolution
		{
			get
			{
				return ResourceManager.GetString("ReportSender_CheckingForSolution");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Configuring connection.
		/// </summary>
		public static string ReportSender_ConfiguringConnection
		{
			get
			{
				return ResourceManager.GetString("ReportSender_ConfiguringConnection");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Report Cancelled.
		/// </summary>
		public static string ReportSender_RequestCancelled
		{
			get
			{
				return ResourceManager.GetString("ReportSender_RequestCancelled");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Report sent successfully.
		/// </summary>
		public static string ReportSender_SendingReport
		{
			get
			{
				// The key name says sending, but the text it maps to reports success.
				return ResourceManager.GetString("ReportSender_SendingReport");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to ServerURL= {0}&amp;ResultCode=212&amp;ResultMessage=&amp;Solution=&amp;Bucket=0.
		/// </summary>
		public static string ReportSender_DefaultResponse
		{
			get
			{
				// The text carries a {0} placeholder for the server address, so callers must
				// format it before use.
				return ResourceManager.GetString("ReportSender_DefaultResponse");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Report saved successfully.
		/// </summary>
		public static string FileReportSender_Response
		{
			get
			{
				return ResourceManager.GetString("FileReportSender_Response");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Settings in the target url exception: {0}.
		/// </summary>
		public static string ServerSender_WebException
		{
			get
			{
				return ResourceManager.GetString("ServerSender_WebException");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Exception during the report sending process: {0}.
		/// </summary>
		public static string ServerSender_Exception
		{
			get
			{
				return ResourceManager.GetString("ServerSender_Exception");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Cannot complete request: {0}.
		/// </summary>
		public static string ServerSender_CantCompleteException
		{
			get
			{
				return ResourceManager.GetString("ServerSender_CantCompleteException");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to Saving Report at: {0}.
		/// </summary>
		public static string FileReportSender_SavingReport
		{
			get
			{
				return ResourceManager.GetString("FileReportSender_SavingReport");
			}
		}


		/// <summary>
		/// Looks up a localized string similar to The reporter component can not be properly configured using the tag &quot;CollectUserInfoSettings&quot; found in the .config file..
		/// </summary>
		public static string WinformsConfigurationException_BadCollectUserInfoSettings
		{
			get
			{
				return ResourceManager.GetString("WinformsConfigurationException_BadCollectUserInfoSettings");
			}
		}
	}
}
