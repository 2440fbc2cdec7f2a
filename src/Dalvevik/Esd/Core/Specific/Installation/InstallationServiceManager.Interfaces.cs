/*
 * Holds installation progress data for event handlers to read. The percentage is either stored
 * directly or, while unset, derived on each read from the subclass's forward calculation and
 * mirrored when the direction is Backward. The other properties are plain stored values.
 */
using System;

namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
    public abstract class InstallProgressChangedEventArgs : EventArgs
    {
        #region Enum Work

        public enum ProgressDirection
        {
            Forward = 0,
            Backward
        }

        #endregion

        #region Memebers Work

        /// <summary>
        /// Null means no explicit percentage, so the getter computes one on each read. Once the
        /// setter runs, the stored value wins regardless of direction, and because the setter takes
        /// an int it cannot be reset to null.
        /// </summary>
        private int? mProgressPercentage = null;
        private string mDescription = null;
        private TimeSpan? mEstimatedTimeRemaining = null;
        private bool mAllowCancelation = false;
        /// <summary>
        /// Defaults to Forward, so a computed percentage is returned unchanged unless Backward is
        /// set.
        /// </summary>
        private ProgressDirection mDirection = ProgressDirection.Forward;
        private bool mInitializing = false;

        /// <summary>
        /// Calculates the progress percentage while going forward.
        /// </summary>
        protected abstract int CalculateForwardPercentage();
        
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public bool AllowCancelation
        {
            get { return mAllowCancelation; }
            set { mAllowCancelation = value; }
        }

        public ProgressDirection Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        public int ProgressPercentage
        {
            get
            {
                if (mProgressPercentage == null)
                {
                    // Backward mirrors the forward value: a forward result of 30 reads as 70. The
                    // result is not clamped, and checked makes an overflowing subtraction throw
                    // OverflowException.
                    if (mDirection == ProgressDirection.Forward)
                        return this.CalculateForwardPercentage();
                    else
                        return checked(100 - this.CalculateForwardPercentage());
                }
                return mProgressPercentage.Value;
            }
            set { mProgressPercentage = value; }
        }
        public TimeSpan? EstimatedTimeRemaining
        {
            get { return mEstimatedTimeRemaining; }
            set { mEstimatedTimeRemaining = value; }
        }

        /// <summary>
        /// Flag to indicate that the progress changed is only for Window Title update and has nothing to do with progress update.
        /// </summary>
        public bool Initializing
        {
            get { return mInitializing; }
            set { mInitializing = value; }
        }

        #endregion

    }
}
