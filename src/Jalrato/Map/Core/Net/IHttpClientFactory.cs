/*
 * Creates an HTTP client for a given user-agent string.
 */
namespace Intuit.Jalrato.Map.Core.Net
{
    public interface IHttpClientFactory
    {
        HttpClientBase CreateHttpClient(string userAgent);
    }
}
