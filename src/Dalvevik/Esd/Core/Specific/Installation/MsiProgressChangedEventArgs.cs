namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
    /// <summary>
    /// Encapsulates info about an installation progress update.
    /// </summary>
    public class MsiProgressChangedEventArgs : InstallProgressChangedEventArgs
    {
        private int mProgressAccumulatedPoint;
        private int mEstimateStartingPoint_Progress;
        private System.DateTime mEstimateStartingPoint_Time;
        private int mSegmentExpectedTickCount;
        private int mCumulativeExpectedTickCount;
        private int mSegmentTicksElapsed;
        /// <summary>
        /// The chunk for the initializing phase. The first Reset credits these 10 points to the
        /// accumulated progress, so initialization can move the bar at most from 0 to 10.
        /// </summary>
        private int mSegmentProgressChunk = 10;

        /// <summary>
        /// Initializes a new instance of the <see cref="MsiProgressChangedEventArgs"/> class.
        /// </summary>
        private MsiProgressChangedEventArgs()
            : base()
        {
            this.AllowCancelation = true;
        }

        /// <summary>
        /// Creates a Progress changed event argument object that is updated as the installation proceeds.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="MsiProgressChangedEventArgs"/> class.
        /// </returns>
        public static MsiProgressChangedEventArgs GetUpdateableProgressChangedEventArgs()
        {
            return new MsiProgressChangedEventArgs();
        }

        /// <summary>
        /// Creates a Progress changed event argument object for a singular action, such as an description for a
        /// change in state (starting action, moving to new segment, and so forth) or an update on the total
        /// install count.
        /// 
        /// This object has no support to provide time remaining estimates because it does not track the finishing
        /// reference point, so the estimated time remaining will be set to null.
        /// </summary>
        /// <param name="description">
        /// The description of the progress point.
        /// </param>
        /// <param name="direction">
        /// The direction of the progress point.
        /// </param>
        /// <param name="progress">
        /// The percent complete to report.
        /// </param>
        /// <param name="estimatedTimeRemaining">
        /// The estimated Time that the overall installation has left. Note that this singular object does not try
        /// to estimate time remaining, so this number should be null for updateable objects.
        /// 
        /// If a number is set, it will remain constant. This is ok for singular updates.
        /// </param>
        /// <param name="allowCancelation">
        /// If true, cancels will be allowed.
        /// </param>
        /// <returns>
        /// A new instance of the <see cref="MsiProgressChangedEventArgs"/> class.
        /// </returns>
        public static MsiProgressChangedEventArgs GetStaticProgressChangedEventArgs(string description, InstallProgressChangedEventArgs.ProgressDirection direction, int progress, System.TimeSpan? estimatedTimeRemaining, bool allowCancelation)
        {
            return new MsiProgressChangedEventArgs
            {
                Description = description,
                Direction = direction,
                EstimatedTimeRemaining = estimatedTimeRemaining,
                AllowCancelation = allowCancelation,
                ProgressPercentage = progress
            };
        }

        internal void Initialize(int total)
        {
            this.Initializing = true;
            // Doubling the total slows the reported progress during initialization. For a total of
            // 500, 1000 ticks are expected, so 500 elapsed ticks show half of the 10-point chunk,
            // which is 5%.
            mCumulativeExpectedTickCount = total * 2;
            mSegmentExpectedTickCount = mCumulativeExpectedTickCount;
        }

        internal void Reset(int segmentTotal)
        {
            this.Initializing = false;
            // The finished segment is credited with its whole chunk even if its ticks fell short,
            // so accumulated progress never goes down between segments.
            mProgressAccumulatedPoint += mSegmentProgressChunk;
            mCumulativeExpectedTickCount += segmentTotal;
            mSegmentTicksElapsed = 0;
            mSegmentExpectedTickCount = segmentTotal;
            // This must follow the assignment of the new segment's tick count, because the chunk
            // size is derived from it.
            mSegmentProgressChunk = CalculateSegmentProgressChunk();
        }

        internal void Finished()
        {
            this.ProgressPercentage = 100;
            this.EstimatedTimeRemaining = new System.TimeSpan(0);
        }

        private int CalculateSegmentProgressChunk()
        {
            // nothing is left to assign once the accumulated progress reaches 99%
            if (mProgressAccumulatedPoint >= 99)
            {
                return 0;
            }

            int remainingPoints = 100 - mProgressAccumulatedPoint;
            // Each segment can claim at most 90% of the points that remain. Since the minimum of 1
            // only applies below 99, accumulated progress stays at or below 99, and only Finished
            // reports 100.
            double priorMax = remainingPoints * 0.9d; // the last section doesn't take that long.

            // start with a very small chunk assignment.
            // we will use the total amount of ticks in the process...courtesy of the MSI, to
            // decide how much progress this segment is worth.
            // We will do this by giving it a heavy percentage if the expected tick count is close enough to (or over)
            // the expected total.
            double calculatedProgress;
            if (mSegmentExpectedTickCount < 1000)
            {
                calculatedProgress = priorMax * 0.05d;
            }
            else if (mSegmentExpectedTickCount < 10000)
            {
                calculatedProgress = priorMax * 0.25d;
            }
            else if (mSegmentExpectedTickCount < 100000)
            {
                // Example: at 10 accumulated, 90 points remain, so priorMax is 81. A segment of
                // 50,000 ticks gets (int)60.75, which is 60 points, and accumulated reaches 70
                // after it.
                calculatedProgress = priorMax * 0.75d;
            }
            else if (mSegmentExpectedTickCount < 1000000)
            {
                calculatedProgress = priorMax * 0.85d;
            }
            else if (mSegmentExpectedTickCount < 10000000)
            {
                calculatedProgress = priorMax * 0.95d;
            }
            else
            {
                calculatedProgress = priorMax;
            }

            // don't just assign nothing
            if (calculatedProgress < 1.0)
            {
                return 1;
            }

            return (int)calculatedProgress;
        }

        internal System.TimeSpan? CalculateTimeRemainingEstimate()
        {
            // if we are initializing, say the estimated time remaining is null
            if (this.Initializing)
            {
                this.EstimatedTimeRemaining = null;
                return null;
            }

            // if we haven't started an estimate, start one now.
            if (mEstimateStartingPoint_Progress == 0)
            {
                // Zero doubles as "not started", so an estimate that begins at 0% is re-anchored
                // on every call until progress moves off zero.
                mEstimateStartingPoint_Progress = this.ProgressPercentage;
                mEstimateStartingPoint_Time = System.DateTime.Now;
            }
            else
            {
                // see how many points we've done so far, and how many progress percentages.
                // the proportion between the two should tell us how fast we will be going to the finish line.
                System.TimeSpan timeTaken = System.DateTime.Now - mEstimateStartingPoint_Time;
                int progressPointsTaken = ProgressPercentage - mEstimateStartingPoint_Progress;

                // no estimate if no seconds or progress points taken
                if (timeTaken.TotalSeconds != 0 &&
                    progressPointsTaken != 0)
                {
                    double progressPointsPerSecond = ((double)progressPointsTaken / (double)timeTaken.TotalSeconds);

                    // the remaining progress points needed.
                    double remainingPoints = ((double)100 - (double)mEstimateStartingPoint_Progress - (double)progressPointsTaken);
                    // Example: anchored at 20%, now 35% after 30 s. That is 0.5 points per second,
                    // 65 points remain, so the estimate is 130 s.
                    long secondsToFinish = (long)(remainingPoints / (double)progressPointsPerSecond);
                    if (secondsToFinish > 0)
                    {
                        this.EstimatedTimeRemaining = System.TimeSpan.FromSeconds(secondsToFinish);
                    }
                    else
                    {
                        // When rounding gives zero or less, one second is shown so the estimate
                        // stays positive. Finished is what sets it to zero.
                        this.EstimatedTimeRemaining = System.TimeSpan.FromSeconds(1);
                    }
                }
            }            

            return this.EstimatedTimeRemaining;
        }

        #region Properties and Events

        #region Internal Properties

        /// <summary>
        /// Gets the total tick count for this segment.
        /// </summary>
        internal int TotalTickCount
        {
            get { return mSegmentExpectedTickCount; }
            set { mSegmentExpectedTickCount = value; }
        }

        /// <summary>
        /// Gets the total elapsed ticks reported for this segment.
        /// </summary>
        internal int TicksElapsed
        {
            get { return mSegmentTicksElapsed; }
            set { mSegmentTicksElapsed= value; }
        }
        #endregion

        #endregion

        #region Protected methods

        protected override int CalculateForwardPercentage()
        {
            decimal calculatedSegmentPercentage = (decimal)this.CalculateSegmentPercentage();
            decimal segmentChunk = (decimal)mSegmentProgressChunk / (decimal)100;

            // Example: accumulated 10, chunk 60, segment half done. The result is 10 + (int)(0.60
            // × 50), which is 40.
            return mProgressAccumulatedPoint + (int)(segmentChunk * calculatedSegmentPercentage);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Calculates the percent complete of this segment.
        /// </summary>
        /// <returns></returns>
        private int CalculateSegmentPercentage()
        {
            // An empty or negative tick count reports 0 instead of dividing by zero.
            if (mSegmentExpectedTickCount <= 0)
            {
                return 0;
            }
            // Overrunning ticks are capped at 100, so a segment never spills past its own chunk.
            if (mSegmentTicksElapsed >= mSegmentExpectedTickCount)
            {
                return 100;
            }

            // this is unsafe because we don't know if the segment ticks
            // is going to add up to the ticks expected.
            decimal ticksElapsed = (decimal)mSegmentTicksElapsed;
            decimal totalTicks = (decimal)mSegmentExpectedTickCount;
            return ((int)((decimal)100 * (ticksElapsed / totalTicks)));
        }
        #endregion
    }
}
