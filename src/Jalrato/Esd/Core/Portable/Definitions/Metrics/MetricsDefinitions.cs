/*
 * Defines metrics event capabilities as small interfaces plus one concrete event. IPackageEvent
 * marks events tied to a package and IFailureEvent marks events carrying an ErrorResult, so
 * consumers can read either without knowing the concrete type. InstallPackageFailureEvent
 * implements both on top of ApplicationEvent.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    #region IPackageEvent

    public interface IPackageEvent
    {
        #region public properties

        PackageIdentifier PackageIdentifier { get; set; }

        #endregion public properties
    }

    #endregion IPackageEvent

    #region IFailureEvent

    public interface IFailureEvent
    {
        #region public properties

        ErrorResult ErrorResult { get; set; }

        #endregion public properties
    }

    #endregion IFailureEvent

    #region InstallPackageFailureEvent

    [Serializable]
    public class InstallPackageFailureEvent : ApplicationEvent, IFailureEvent, IPackageEvent
    {
        private PackageIdentifier mPackageIdentifier;
        public PackageIdentifier PackageIdentifier
        {
            get { return mPackageIdentifier; }
            set { mPackageIdentifier = value; }
        }

        protected override string EventName
        {
            // Constant, so every instance reports the same event name whatever its data.
            get { return "InstallPackageFailureEvent"; }
        }

        /// <summary>
        /// If the failure triggers the Esd fallback mode.
        /// </summary>
        public bool FallbackMode { get; set; }

        /// <summary>
        /// The value that has triggered fallback mode.
        /// </summary>
        public int? FallbackTrigger { get; set; }

        /// <summary>
        /// No initializer, so this is null until a caller assigns it.
        /// </summary>
        public ErrorResult ErrorResult { get; set; }
    }

    #endregion InstallPackageFailureEvent
}
