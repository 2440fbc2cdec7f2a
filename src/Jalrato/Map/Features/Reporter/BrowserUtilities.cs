/*
 * Opens a URL through Process.Start and records entry and exit in the reporter trace source.
 */
using System;
using System.Diagnostics;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Opens a web address in the user's default viewer.
    /// </summary>
    public static class BrowserUtilities
    {
        public static void OpenUrlInDefaultViewer(Uri uri)
        {
            // A Uri is passed on as its AbsoluteUri, the escaped absolute form.
            OpenUrlInDefaultViewer(uri.AbsoluteUri);
        }

        public static void OpenUrlInDefaultViewer(string url)
        {
            ReporterTraceSource.Instance.Enter(url);
            Process.Start(url);
            ReporterTraceSource.Instance.Exit();
        }
    }
}
