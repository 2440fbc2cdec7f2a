using System;
using System.Reflection;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.Transport
{
    /// <summary>
    /// Mimics an http user agent.
    /// </summary>
    internal static class HttpUserAgent
    {
        public static string GetUserAgent()
        {
            const string name = "Intuit.Jalrato.Map.Reporter";
            var assembly = Assembly.GetExecutingAssembly();
            string version = assembly.GetName().Version.ToString();
            return name + " " + version;
        }
    }
}
