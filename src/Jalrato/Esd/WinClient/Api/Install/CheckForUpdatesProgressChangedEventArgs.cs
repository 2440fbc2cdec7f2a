/*
 * Reports progress of an update check, passing the percentage through while hiding the user state
 * from callers.
 */
using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	public class CheckForUpdatesProgressChangedEventArgs : ProgressChangedEventArgs
	{
		internal CheckForUpdatesProgressChangedEventArgs(int progressPercentage, Object userState)
			: base(progressPercentage, userState)
		{ }

		/// <summary>
		/// Reading UserState through this type gives null, but a cast to ProgressChangedEventArgs
		/// still reaches the stored value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new object UserState
		{
			get { return null; }
		}
	}
}
