// Stand-in for the update-service client API's exceptions: the API reports its own failures (a
// descriptor it can't read, no application id) as BaseExceptions.
using System;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    [Serializable]
    public abstract class BaseException : Exception
    {
        protected BaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    [Serializable]
    public class GeneralException : BaseException
    {
        public GeneralException(string message)
            : base(message, null)
        {
        }

        public GeneralException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
