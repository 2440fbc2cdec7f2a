/*
 * Signals a configuration error and carries only a message, with no inner exception.
 */
using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
	[Serializable]
	public class InvalidConfigurationException : BaseException
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public InvalidConfigurationException(string message)
			: base(message)
		{
		}
	}
}
