/*
 * Base identity for deliverable items on the Windows client: Domain, Name and Version are checked
 * by ParamValidator before being stored, ParentName is stored as given, and Platform is fixed.
 * Setter failures are logged and surface as a BaseException, rethrown as is or wrapped in
 * GeneralException.
 */
using System;
using System.ComponentModel;
using System.Reflection;

using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public class DeliveryTarget
    {
        private string mDomain;
        private string mParentName;
        private string mName;
        private string mVersion;
        /// <summary>
        /// Read-only and set at construction, so every instance reports "Windows" and Platform has
        /// no setter.
        /// </summary>
        private readonly string mPlatform = "Windows";
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Internal, so instances come only from code in this assembly, such as derived types.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal DeliveryTarget()
        {
            
        }

        public string Domain
        {
            get { return mDomain; }
            set
            {
                try
                {
                    // Validation runs before the assignment, so a rejected value leaves the
                    // previous Domain in place.
                    ParamValidator.CheckIsNotNullOrBlankString(value, "Domain");
                    mDomain = value;
                }
                catch (Exception ex)
                {
                    sLogger.Error(ex);
                    // GeneralException is itself a BaseException, so callers catching
                    // BaseException see every failure from these setters.
                    if (ex is BaseException)
                        throw;

                    throw new GeneralException(ex.Message, ex);
                }
            }
        }

        public string ParentName
        {
            get { return mParentName; }
            set
            {
                try
                {
                    // No validation here: null or blank parent names are accepted.
                    mParentName = value;
                }
                catch (Exception ex)
                {
                    sLogger.Error(ex);
                    if (ex is BaseException)
                        throw;

                    throw new GeneralException(ex.Message, ex);
                }
            }
        }

        public string Name
        {
            get { return mName; }
            set
            {
                try
                {
                    // A rejected Name leaves the stored one unchanged, as with Domain and Version.
                    ParamValidator.CheckIsNotNullOrBlankString(value, "Name");
                    mName = value;
                }
                catch (Exception ex)
                {
                    sLogger.Error(ex);
                    if (ex is BaseException)
                        throw;

                    throw new GeneralException(ex.Message, ex);
                }
            }
        }

        public string Version
        {
            get { return mVersion; }
            set
            {
                try
                {
                    ParamValidator.CheckIsNotNullOrBlankString(value, "Version");
                    mVersion = value;
                }
                catch (Exception ex)
                {
                    sLogger.Error(ex);
                    if (ex is BaseException)
                        throw;

                    throw new GeneralException(ex.Message, ex);
                }
            }
        }

        public string Platform
        {
            get { return mPlatform; }
        }
        
    }
}
