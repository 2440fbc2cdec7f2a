/*
 * Holds the report dialog settings with one value per choice. Each of Introduction, DetailLine,
 * CanCollectUserInfo, ShowDoNotSend and DefaultSelection stands where IWinFormReportViewConfig has
 * a pair split by whether a solution was found, and there is no form icon here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// The older single set of problem-report dialog settings.
    /// </summary>
    public interface IWinformProblemReportViewConfig
    {
        string Title { get; set; }
        string AppShortName { get; set; }
        string Introduction { get; set; }
        string DetailLine { get; set; }
        Color BannerBackgroundColor { get; set; }
        Color BodyBackgroundColor { get; set; }
        Image ProductIcon { get; set; }
        Uri PrivacyPolicyUri { get; set; }
        bool CanCollectUserInfo { get; set; }
        bool ShowDoNotSend { get; set; }
        bool CheckValidEmail { get; set; }
        bool ForceValidEmail { get; set; }
        Uri CustomerSupportUri { get; set; }
        IWin32Window Owner { get; set; }
        DefaultReportingBehavior DefaultSelection { get; set; }
    }
}
