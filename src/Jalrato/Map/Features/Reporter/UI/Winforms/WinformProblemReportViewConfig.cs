/*
 * Holds the settings a WinForms problem report view reads: texts, colours, product icon, links,
 * e-mail checks, owner window and default selection. The constructor derives most defaults from
 * the running application's product name and executable path, and callers then overwrite single
 * properties as needed. Every property is a plain backing field whose getter and setter wrap the
 * access in ReporterTraceSource Enter and Exit calls. Nothing is validated, and no change is
 * signalled, so assignments can happen in any order after construction.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

using Intuit.Jalrato.Map.Core.UX;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// Mutable settings object; Image, Uri and window values are reference types, so the instance
    /// handed to a setter is stored and returned as is.
    /// </summary>
    public class WinformProblemReportViewConfig : IWinformProblemReportViewConfig
    {
        /// <summary>
        /// One backing field per public property; mIcon backs ProductIcon and mPrivacyPolicy backs
        /// PrivacyPolicyUri, so these two names differ from their properties.
        /// </summary>
        private string mTitle;
        private string mAppShortName;
        private string mIntroduction;
        private string mDetailLine;
        private Color mBannerBackgroundColor;
        /// <summary>
        /// The constructor never assigns this field, so BodyBackgroundColor keeps the default Color
        /// value, Color.Empty, until a caller sets it.
        /// </summary>
        private Color mBodyBackgroundColor;
        private Image mIcon;
        private Uri mPrivacyPolicy;
        private bool mCanCollectUserInfo;
        private bool mShowDoNotSend;
        private bool mCheckValidEmail;
        private bool mForceValidEmail;
        private Uri mCustomerSupportUri;
        private IWin32Window mOwner;
        private DefaultReportingBehavior mDefaultSelection;
        
        /// <summary>
        /// Example: if the executable path ends in Tool.exe and exists, AppShortName becomes Tool
        /// and ProductIcon is a bitmap of that file's associated icon; if the file is missing,
        /// AppShortName falls back to the product name and ProductIcon stays null.
        /// </summary>
        public WinformProblemReportViewConfig()
        {
            ReporterTraceSource.Instance.Enter();

            Title = Application.ProductName;
            // The existence check guards both the short-name derivation and the icon extraction;
            // an exception from ExtractAssociatedIcon for an existing file is not caught here and
            // leaves the constructor.
            if (File.Exists(Application.ExecutablePath))
            {
                AppShortName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
                ProductIcon = Icon.ExtractAssociatedIcon(Application.ExecutablePath).ToBitmap();
            }
            else
            {
                AppShortName = Application.ProductName;
            }

            // Introduction must be built after AppShortName, because the chosen short name is
            // passed as the format argument of the resource string; DetailLine is formatted with
            // no arguments.
            Introduction = string.Format(CultureInfo.CurrentCulture, Resource.STR_DEFAULT_INTRODUCTION, AppShortName);
            DetailLine = string.Format(CultureInfo.CurrentCulture, Resource.STR_DEFAULT_DETAIL_LINE);
            BannerBackgroundColor = Color.White;
            // User info collection and both e-mail checks start disabled, the do-not-send choice
            // starts visible, and neither a support nor a privacy link is set.
            CanCollectUserInfo = false;
            CustomerSupportUri = null;
            // Owner starts as a DesktopWindowWrapper instance rather than null; a caller may still
            // replace it with any window or with null.
            Owner = new DesktopWindowWrapper();
            DefaultSelection = DefaultReportingBehavior.Empty;
            PrivacyPolicyUri = null;
            ShowDoNotSend = true;
            CheckValidEmail = false;
            ForceValidEmail = false;

            ReporterTraceSource.Instance.Exit();
        }

        /// <summary>
        /// Pattern shared by the properties: the getter traces Enter, then ExitReturn with the
        /// stored value; the setter traces Enter with the new value, stores it unchecked and traces
        /// Exit, so null or empty strings are kept as given.
        /// </summary>
        public string Title
        {
            get 
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mTitle);
                return mTitle; 
            }
            set
            {
                ReporterTraceSource.Instance.Enter(value);
                mTitle = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public string AppShortName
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

        public string Introduction
        {
            get 
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mIntroduction);
                return mIntroduction;
            }
            set 
            {
                ReporterTraceSource.Instance.Enter(value);
                mIntroduction = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public string DetailLine
        {
            get 
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mDetailLine);
                return mDetailLine;
            }
            set 
            {
                ReporterTraceSource.Instance.Enter(value);
                mDetailLine = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public Color BannerBackgroundColor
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

        public Color BodyBackgroundColor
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
                mBodyBackgroundColor = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Unlike the other properties, ProductIcon traces Enter and Exit without passing the
        /// image, so icon values never reach the trace output.
        /// </summary>
        public Image ProductIcon
        {
            get 
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.Exit();
                return mIcon;
            }
            set 
            {
                ReporterTraceSource.Instance.Enter();
                mIcon = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Left null by the constructor; any Uri, relative or absolute, is stored without checks.
        /// </summary>
        public Uri PrivacyPolicyUri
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

        public bool CanCollectUserInfo
        {
            get 
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mCanCollectUserInfo);
                return mCanCollectUserInfo;
            }
            set 
            {
                ReporterTraceSource.Instance.Enter(value);
                mCanCollectUserInfo = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        public bool ShowDoNotSend
        {
            get 
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mShowDoNotSend);
                return mShowDoNotSend;
            }
            set 
            {
                ReporterTraceSource.Instance.Enter(value);
                mShowDoNotSend = value;
                ReporterTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// CheckValidEmail and ForceValidEmail are independent flags; this class enforces no
        /// relation between them, and both start false.
        /// </summary>
        public bool CheckValidEmail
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

        public bool ForceValidEmail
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
        /// Left null by the constructor, so a view reading it must handle a missing support link.
        /// </summary>
        public Uri CustomerSupportUri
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

        public IWin32Window Owner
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

        /// <summary>
        /// Starts as DefaultReportingBehavior.Empty; any enum value, including ones outside the
        /// declared members, is stored unchanged.
        /// </summary>
        public DefaultReportingBehavior DefaultSelection
        {
            get 
            {
                ReporterTraceSource.Instance.Enter();
                ReporterTraceSource.Instance.ExitReturn(mDefaultSelection);
                return mDefaultSelection;
            }
            set 
            {
                ReporterTraceSource.Instance.Enter(value);
                mDefaultSelection = value;
                ReporterTraceSource.Instance.Exit();
            }
        }
    }
}
