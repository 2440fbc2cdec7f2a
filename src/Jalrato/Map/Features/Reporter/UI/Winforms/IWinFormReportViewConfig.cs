/*
 * Holds the dialog's wording and choices as pairs, one read when a solution was found and one when
 * not, matching the solutionExists flag the view's ShowModal receives. Colors, icons, links and
 * the owner are shared by both cases.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// Settings of the problem-report dialog, with one set of texts and choices for when a
    /// solution was found and one for when none was.
    /// </summary>
    public interface IWinFormReportViewConfig
    {
        string Title { get; set; }
        string AppShortName { get; set; }
        string IntroductionWhenSolutionFound { get; set; }
        string IntroductionWhenSolutionNotFound { get; set; }
        string DetailLineWhenSolutionFound { get; set; }
        string DetailLineWhenSolutionNotFound { get; set; }
        bool CanCollectUserInfoWhenSolutionFound { get; set; }
        bool CanCollectUserInfoWhenSolutionNotFound { get; set; }
        bool ShowDoNotSendWhenSolutionFound { get; set; }
        bool ShowDoNotSendWhenSolutionNotFound { get; set; }
        DefaultReportingBehavior DefaultSelectionWhenSolutionFound { get; set; }
        DefaultReportingBehavior DefaultSelectionWhenSolutionNotFound { get; set; }
        Color BannerBackgroundColor { get; set; }
        /// <summary>
        /// BodyBackgroundColor is the back color CollectingDataView takes.
        /// </summary>
        Color BodyBackgroundColor { get; set; }
        /// <summary>
        /// ProductIcon is the image in CollectingDataView's picture box.
        /// </summary>
        Image ProductIcon { get; set; }
        /// <summary>
        /// FormIcon may be null; CollectingDataView then keeps the default form icon.
        /// </summary>
        Icon FormIcon { get; set; }
        Uri PrivacyPolicyUri { get; set; }
        bool CheckValidEmail { get; set; }
        bool ForceValidEmail { get; set; }
        Uri CustomerSupportUri { get; set; }
        IWin32Window Owner { get; set; }
    }
}
