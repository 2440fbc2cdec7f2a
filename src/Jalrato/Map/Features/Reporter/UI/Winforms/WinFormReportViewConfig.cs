/*
 * Holds the display and behavior settings for a WinForms report view. The constructor fills
 * defaults from the running application's product name, its executable path and string resources.
 * Each setting is then a read/write property over its own private field. Every getter and setter
 * brackets its work with ReporterTraceSource Enter and Exit calls, and most of them pass the value
 * in or out to the trace. Setters store values as given, with one exception: BodyBackgroundColor
 * forces full opacity. The "solution found" and "solution not found" variants start with identical
 * defaults, and callers override them separately.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Core.UX;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// Instances are mutable; every default set in the constructor holds until a caller assigns the
    /// matching property.
    /// </summary>
    public class WinFormReportViewConfig: IWinFormReportViewConfig
    {
        #region Construction
        /// <summary>
        /// Step order matters here: AppShortName must be assigned before the two introduction
        /// strings are built, because it is the format argument passed to them.
        /// </summary>
        public
        WinFormReportViewConfig()
        {
            // Opens the constructor's trace scope, which is closed by the Exit call after the last
            // default is assigned.
            ReporterTraceSource.Instance.Enter();

             // Title defaults to the host application's product name as WinForms reports it, not
             // to this library's name.
             Title = Application.ProductName;
            // Icon.ExtractAssociatedIcon throws when the path is not an existing file, so the icon
            // is read only when the executable exists on disk; otherwise ProductIcon stays null.
            if (File.Exists(Application.ExecutablePath))
            {
                // Strips the folder and the extension, so an executable at C:\Apps\Ledger.exe
                // gives the short name "Ledger".
                AppShortName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
                // The associated icon is converted to a Bitmap because ProductIcon is typed as
                // Image; FormIcon is not derived from it and keeps its default null.
                ProductIcon = Icon.ExtractAssociatedIcon(Application.ExecutablePath).ToBitmap();
            }
            else
            {
                // Without a readable executable, the short name falls back to the same product
                // name used for Title.
                AppShortName = Application.ProductName;
            }
            // Both introduction strings start from the same resource text, with AppShortName
            // inserted as argument {0}, so the found and not-found introductions are identical
            // until one is overridden.
            IntroductionWhenSolutionFound = string.Format(CultureInfo.CurrentCulture, Resource.STR_DEFAULT_INTRODUCTION, AppShortName);
            IntroductionWhenSolutionNotFound = string.Format(CultureInfo.CurrentCulture, Resource.STR_DEFAULT_INTRODUCTION, AppShortName);
            // The detail lines are formatted with no arguments, yet string.Format still parses
            // braces, so the resource text must not contain unescaped { or } placeholders or a
            // FormatException is thrown.
            DetailLineWhenSolutionFound = string.Format(CultureInfo.CurrentCulture, Resource.STR_DEFAULT_DETAIL_LINE);
            DetailLineWhenSolutionNotFound = string.Format(CultureInfo.CurrentCulture, Resource.STR_DEFAULT_DETAIL_LINE);
            // A named system color resolves against the current Windows color settings; the banner
            // color is stored unchanged and keeps its system-color identity.
            BannerBackgroundColor = Color.FromName("ControlLightLight");
            // This assignment goes through the BodyBackgroundColor setter, which rebuilds the
            // color from its ARGB components, so the stored value is a plain color and no longer a
            // named system color.
            BodyBackgroundColor = Color.FromName("ControlLight");
            // Collecting user information is off by default, whether or not a solution was found.
            CanCollectUserInfoWhenSolutionFound = false;
            CanCollectUserInfoWhenSolutionNotFound = false;
            // Both URIs start as null and stay null until a caller assigns them.
            CustomerSupportUri = null;
            // Owner starts as a DesktopWindowWrapper instead of null, so the getter returns a
            // non-null window unless a caller explicitly assigns null.
            Owner = new DesktopWindowWrapper();
            // Both default selections start as the Empty member of DefaultReportingBehavior.
            DefaultSelectionWhenSolutionFound = DefaultReportingBehavior.Empty;
            DefaultSelectionWhenSolutionNotFound = DefaultReportingBehavior.Empty;
            PrivacyPolicyUri = null;
            // The do-not-send option is shown by default in both cases.
            ShowDoNotSendWhenSolutionFound = true;
            ShowDoNotSendWhenSolutionNotFound = true;
            // Both email flags start false, and nothing in this class links them or enforces any
            // combination.
            CheckValidEmail = false;
            ForceValidEmail = false;

            // Closes the trace scope opened at the start; an exception thrown between the two
            // calls skips this Exit.
            ReporterTraceSource.Instance.Exit();
        }
        #endregion

        #region IWinFormReportViewConfig members

        public
        string                   Title
        {
            get
            {
                // Each getter records entry, then passes the field's current value to ExitReturn
                // before returning that same value, so the trace shows exactly what the caller
                // received.
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mTitle);
                return mTitle;
            }
            set
            {
                // Setters pass the incoming value to Enter before storing it, so the trace records
                // what was assigned, including null.
                ReporterTraceSource.Instance.Enter(value);
                mTitle = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Reassigning AppShortName later does not change the introduction strings, which were
        /// formatted once in the constructor with the value current at that time.
        /// </summary>
        public
        string                   AppShortName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mAppShortName);
                return mAppShortName;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mAppShortName = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// The string is stored verbatim, with no formatting and no null check; the constructor's
        /// formatted default is simply replaced.
        /// </summary>
        public
        string                   IntroductionWhenSolutionFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mIntroductionWhenSolutionFound);
                return mIntroductionWhenSolutionFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mIntroductionWhenSolutionFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public
        string                   IntroductionWhenSolutionNotFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mIntroductionWhenSolutionNotFound);
                return mIntroductionWhenSolutionNotFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mIntroductionWhenSolutionNotFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Replacing a detail line bypasses the resource text completely, and the value is not
        /// passed through string.Format here.
        /// </summary>
        public
        string                   DetailLineWhenSolutionFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mDetailLineWhenSolutionFound);
                return mDetailLineWhenSolutionFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mDetailLineWhenSolutionFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public
        string                   DetailLineWhenSolutionNotFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mDetailLineWhenSolutionNotFound);
                return mDetailLineWhenSolutionNotFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mDetailLineWhenSolutionNotFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// The found and not-found flags are separate fields, so setting one has no effect on the
        /// other.
        /// </summary>
        public
        bool                     CanCollectUserInfoWhenSolutionFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mCanCollectUserInfoWhenSolutionFound);
                return mCanCollectUserInfoWhenSolutionFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mCanCollectUserInfoWhenSolutionFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public
        bool                     CanCollectUserInfoWhenSolutionNotFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mCanCollectUserInfoWhenSolutionNotFound);
                return mCanCollectUserInfoWhenSolutionNotFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mCanCollectUserInfoWhenSolutionNotFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// As with the other paired settings, this flag and its not-found counterpart are
        /// independent.
        /// </summary>
        public
        bool                     ShowDoNotSendWhenSolutionFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mShowDoNotSendWhenSolutionFound);
                return mShowDoNotSendWhenSolutionFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mShowDoNotSendWhenSolutionFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public
        bool                     ShowDoNotSendWhenSolutionNotFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mShowDoNotSendWhenSolutionNotFound);
                return mShowDoNotSendWhenSolutionNotFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mShowDoNotSendWhenSolutionNotFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// The enum value is stored without a range check, so an integer cast to
        /// DefaultReportingBehavior is kept as given.
        /// </summary>
        public
        DefaultReportingBehavior DefaultSelectionWhenSolutionFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mDefaultSelectionWhenSolutionFound);
                return mDefaultSelectionWhenSolutionFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mDefaultSelectionWhenSolutionFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public
        DefaultReportingBehavior DefaultSelectionWhenSolutionNotFound
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mDefaultSelectionWhenSolutionNotFound);
                return mDefaultSelectionWhenSolutionNotFound;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mDefaultSelectionWhenSolutionNotFound = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Unlike BodyBackgroundColor, the banner color is stored as given, alpha channel included.
        /// </summary>
        public
        Color BannerBackgroundColor
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mBannerBackgroundColor);
                return mBannerBackgroundColor;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mBannerBackgroundColor = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public
        Color BodyBackgroundColor
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mBodyBackgroundColor);
                return mBodyBackgroundColor;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                // Rebuilds the color with alpha fixed at 255 and the red, green and blue values
                // kept. For example, ARGB (128, 10, 20, 30) is stored as (255, 10, 20, 30), and
                // Color.Transparent, whose ARGB is (0, 255, 255, 255), becomes opaque white.
                Color color = Color.FromArgb(255, value.R, value.G, value.B);
                mBodyBackgroundColor = color;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public
        Image ProductIcon
        {
            // The image getter calls Exit instead of ExitReturn, so the image object is never
            // handed to the trace source.
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.Exit();
                return mProductIcon;
            }
            set
            {
                // Enter is called without the value here, so image assignments leave no record of
                // the assigned object in the trace.
                ReporterTraceSource.Instance.Enter();
                mProductIcon = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// The constructor never sets this property, so it returns null until a caller assigns an
        /// icon.
        /// </summary>
        public
        Icon FormIcon
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.Exit();
                return mFormIcon;
            }
            set
            {
                ReporterTraceSource.Instance.Enter();
                mFormIcon = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Backed by mPrivacyPolicy, whose name differs from the property's name.
        /// </summary>
        public
        Uri                    PrivacyPolicyUri
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mPrivacyPolicy);
                return mPrivacyPolicy;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mPrivacyPolicy = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public
        bool                     CheckValidEmail
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mCheckValidEmail);
                return mCheckValidEmail;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mCheckValidEmail = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Stored independently of CheckValidEmail; this class does not require one flag whenever
        /// the other is set.
        /// </summary>
        public
        bool                     ForceValidEmail
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mForceValidEmail);
                return mForceValidEmail;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mForceValidEmail = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Starts null from the constructor and accepts any Uri, including null, without checks.
        /// </summary>
        public
        Uri CustomerSupportUri
        {

            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mCustomerSupportUri);
                return mCustomerSupportUri;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mCustomerSupportUri = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Any IWin32Window is accepted, including null, which replaces the desktop wrapper set by
        /// the constructor.
        /// </summary>
        public
        IWin32Window Owner
        {
            get
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mOwner);
                return mOwner;
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mOwner = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        #endregion

        #region Member data

        /// <summary>
        /// Each field backs exactly one property above; only mBodyBackgroundColor is altered on its
        /// way in.
        /// </summary>
        private string                      mTitle;
        private string                      mAppShortName;
        private string                      mIntroductionWhenSolutionFound;
        private string                      mIntroductionWhenSolutionNotFound;
        private string                      mDetailLineWhenSolutionFound;
        private string                      mDetailLineWhenSolutionNotFound;
        private bool                        mCanCollectUserInfoWhenSolutionFound;
        private bool                        mCanCollectUserInfoWhenSolutionNotFound;
        private bool                        mShowDoNotSendWhenSolutionFound;
        private bool                        mShowDoNotSendWhenSolutionNotFound;
        private DefaultReportingBehavior    mDefaultSelectionWhenSolutionFound;
        private DefaultReportingBehavior    mDefaultSelectionWhenSolutionNotFound;
        private Color                       mBannerBackgroundColor;
        private Color                       mBodyBackgroundColor;
        /// <summary>
        /// Assigned in the constructor only when the executable file exists, and null otherwise.
        /// </summary>
        private Image                       mProductIcon;
        /// <summary>
        /// The only field the constructor never assigns, so it keeps the default null.
        /// </summary>
        private Icon                        mFormIcon;
        private Uri                         mPrivacyPolicy;
        private bool                        mCheckValidEmail;
        private bool                        mForceValidEmail;
        private Uri                         mCustomerSupportUri;
        /// <summary>
        /// Holds whatever window the Owner setter last received, starting with the constructor's
        /// desktop wrapper.
        /// </summary>
        private IWin32Window                mOwner;

        #endregion
    }
}
