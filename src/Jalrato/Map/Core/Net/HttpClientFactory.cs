/*
 * Gives IHttpClientFactory callers a new HttpClient on each call, built with the given user agent.
 */
namespace Intuit.Jalrato.Map.Core.Net
{
    public class HttpClientFactory : IHttpClientFactory
    {
        #region IHttpClientFactory Members

        public HttpClientBase CreateHttpClient(string userAgent)
        {
            return new HttpClient(userAgent);
        }

        #endregion
    }
}
