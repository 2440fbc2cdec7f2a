/*
 * Records the current Windows user's name and, for each built-in Windows role, whether that user
 * belongs to it. The work runs on a pool thread through the asynchronous base class. CollectData
 * writes every pair, and the public properties read them back by key, so they block until
 * collection finishes or the base class's wait times out.
 */
using System;
using System.Security.Principal;

using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    [Serializable()]
    public sealed class UserInfo : AsynchReportInfo
    {
        public UserInfo()
        {
            ReporterTraceSource.Instance.Enter();


            InfoDisplayName = "User Info";
            // Initialize is asynchronous here, so the constructor returns before the identity is
            // read.
            Initialize();

            ReporterTraceSource.Instance.Exit();
        }

        public string CurrentPrincipalName
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                string returnString = SelectSingleNameValuePairValue("CurrentPrincipalName");

                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
        }
        /// <summary>
        /// A write-only private property that CollectData uses to store the name under the key the
        /// public getter reads.
        /// </summary>
        private string SetCurrentPrincipalName
        {
            set
            {

                ReporterTraceSource.Instance.Enter(value);

                AddNameValuePair("CurrentPrincipalName", value);

                ReporterTraceSource.Instance.Exit();
            }
        }


        public string Administrator
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                // "Administrator" matches the name of WindowsBuiltInRole.Administrator, which
                // CollectData writes as a key, so this returns "True", "False", or "?" if the role
                // check threw; User, Guest and PowerUser rely on the same name match.
                string returnString = SelectSingleNameValuePairValue("Administrator");

                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
        }

        public string User
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                string returnString = SelectSingleNameValuePairValue("User");

                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
        }

        public string Guest
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                string returnString = SelectSingleNameValuePairValue("Guest");

                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
        }

        public string PowerUser
        {
            get
            {
                ReporterTraceSource.Instance.Enter();

                string returnString = SelectSingleNameValuePairValue("PowerUser");

                ReporterTraceSource.Instance.ExitReturn(returnString);
                return returnString;
            }
        }

        protected override void CollectData(params object[] initializationArgs)
        {
            ReporterTraceSource.Instance.Enter();

            // Uses the Windows identity that is current on the thread running the collection.
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            SetCurrentPrincipalName = windowsPrincipal.Identity.Name;

            // Adds one pair per enum value, keyed by its name and valued by bool.ToString, for
            // example "Administrator" with "True".
            Array arrayBuiltInRoles = System.Enum.GetValues(typeof(WindowsBuiltInRole));
            foreach (object builtin in arrayBuiltInRoles)
            {
                try
                {
                    AddNameValuePair(builtin.ToString(), windowsPrincipal.IsInRole((WindowsBuiltInRole)builtin).ToString());
                }
                catch
                {
                    // A role whose check throws is traced and stored as "?", and the loop goes on
                    // with the next role.
                    ReporterTraceSource.Instance.Info(builtin.ToString() + "?");
                    AddNameValuePair(builtin.ToString(), "?");
                }
            }

            ReporterTraceSource.Instance.Exit();
        }
    }
}
