/*
 * Carries installer progress to event subscribers: a description, whether cancelling is allowed,
 * the direction, the estimated time left and status flags. ProgressPercentage returns a value that
 * was set directly. If none was set, it asks the subclass's CalculateForwardPercentage and mirrors
 * that result when the direction is Backward.
 */
using System;


namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    /// <summary>
    /// Abstract class for the InstallerProgressChangedEventArgs
    /// </summary>
    public abstract class InstallProgressChangedEventArgs : EventArgs
    {
        public enum ProgressDirection
        {
            Forward,
            Backward
        }

        private string mDescription;
        ///<summary>
        ///Some human readable text that describes the current action being
        ///performed.
        ///</summary>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        private bool mAllowCancelation;
        ///<summary>
        ///Indicates whether or not the user should be allowed to cancel the install.
        ///</summary>
        public bool AllowCancelation
        {
            get { return mAllowCancelation; }
            set { mAllowCancelation = value; }
        }

        private ProgressDirection mDirection;
        public ProgressDirection Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        private int? mProgressPercentage;
        public int ProgressPercentage
        {
            get
            {
                // The setter takes an int, so once a percentage is assigned the getter never goes
                // back to the computed path.
                if (mProgressPercentage == null)
                {
                    // Backward mirrors the forward figure: a forward value of 30 yields 70.
                    return Direction == ProgressDirection.Forward
                               ? CalculateForwardPercentage()
                               :
                           // The percent is always forward.
                                   100 - CalculateForwardPercentage();
                }
                return mProgressPercentage.Value;
            }
            set { mProgressPercentage = value; }
        }
        
        /// <summary>
        /// Subclasses compute progress as if moving forward; the ProgressPercentage getter handles
        /// the reversal.
        /// </summary>
        protected abstract int CalculateForwardPercentage();

        private TimeSpan? mEstimatedTimeRemaining;
        public TimeSpan? EstimatedTimeRemaining
        {
            get { return mEstimatedTimeRemaining; }
            set { mEstimatedTimeRemaining = value; }
        }

        public bool WaitingForInstallerService { get; set; }

        private bool mInitializing;
        public bool Initializing
        {
            get { return mInitializing; }
            set { mInitializing = value; }
        }
    }
}
