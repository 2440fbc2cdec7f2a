/*
 * Wraps an exception raised while checking for updates and reuses its message; the inner exception
 * must not be null.
 */
using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	[Serializable]
	public class CheckForUpdatesException : BaseException
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CheckForUpdatesException(Exception innerException)
			: base(innerException.Message, innerException)
		{
		}
	}
}
