using System;


namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
    /// <summary>
    /// Progress changed event args for the MSI process. Progress is computed from
    /// tick counts, segment by segment.
    /// </summary>
    public class MsiProgressChangedEventArgs : InstallProgressChangedEventArgs
    {
        /// <summary>
        /// Instances come only from the two factories below. Cancellation is allowed unless the
        /// caller says otherwise.
        /// </summary>
        private MsiProgressChangedEventArgs()
        {
            AllowCancelation = true;
        }

        public static MsiProgressChangedEventArgs GetUpdateableProgressChangedEventArgs()
        {
            return new MsiProgressChangedEventArgs();
        }

        /// <summary>
        /// ProgressPercentage is assigned here, so these args never use the tick-based calculation.
        /// </summary>
        public static MsiProgressChangedEventArgs GetStaticProgressChangedEventArgs(string description, ProgressDirection direction, int progress, TimeSpan? estimatedTimeRemaining, bool allowCancelation)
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

        /// <summary>
        /// While Initializing is true, CalculateTimeRemainingEstimate returns null. The first
        /// segment expects twice the given total, so a total of 500 gives 1000 ticks.
        /// </summary>
        internal void Initialize(int total)
        {
            Initializing = true;
            mCumulativeExpectedTickCount = total * 2;
            mSegmentExpectedTickCount = mCumulativeExpectedTickCount;
        }

        internal void Reset(int segmentTotal)
        {
            Initializing = false;
            // Order matters. The finished segment's chunk is added first, and the new segment's
            // tick count is set, because CalculateSegmentProgressChunk reads both.
            mProgressAccumulatedPoint += mSegmentProgressChunk;
            mCumulativeExpectedTickCount += segmentTotal;
            mSegmentTicksElapsed = 0;
            mSegmentExpectedTickCount = segmentTotal;
            mSegmentProgressChunk = CalculateSegmentProgressChunk();
        }

        internal void Finished()
        {
            // Assigning the percentage freezes it at 100 for later reads.
            ProgressPercentage = 100;
            EstimatedTimeRemaining = new TimeSpan(0);
        }

        /// <summary>
        /// We need a chunk of progress for each segment. The chunk allocated must be
        /// relative to the amount of time it takes to complete. Since the remaining
        /// amount of the installation is finite, and the tick count is not,
        /// the values must be readjusted for each segment.
        /// </summary>
        private int CalculateSegmentProgressChunk()
        {
            // Once 99 is reached, later segments get no share, so the bar cannot pass 100.
            if (mProgressAccumulatedPoint >= 99)
            {
                return 0;
            }

            var remainingProgress = 100 - mProgressAccumulatedPoint;

            // It's important to leave a little headroom to finalize
            double variableProgressMax = 0.9 * remainingProgress;

            double chunk;

            // Larger segments get a larger share of what remains. Example: accumulated 40 leaves
            // 60, and 90% of that is 54. A segment of 5000 ticks gets 0.25 × 54 = 13.5, so the
            // chunk is 13.
            if (mSegmentExpectedTickCount < 1000)
            {
                chunk = variableProgressMax * 0.05;
            }
            else if (mSegmentExpectedTickCount < 10000)
            {
                chunk = variableProgressMax * 0.25;
            }
            else if (mSegmentExpectedTickCount < 100000)
            {
                chunk = variableProgressMax * 0.75;
            }
            else if (mSegmentExpectedTickCount < 1000000)
            {
                chunk = variableProgressMax * 0.85;
            }
            else if (mSegmentExpectedTickCount < 10000000)
            {
                chunk = variableProgressMax * 0.95;
            }
            else
            {
                chunk = variableProgressMax * 1.0;
            }

            // Every segment moves the bar by at least 1. With 98 accumulated, 0.05 × 1.8 is raised
            // to 1.
            if (chunk < 1)
            {
                return 1;
            }
            // The cast truncates toward zero.
            return (int)chunk;
        }
        
        /// <summary>
        /// Since the unit of progress is known, it's a simple (albeit long-hand) method
        /// for calculating the approximate time until installation is complete. This is
        /// based entirely on the progress, not on the time taken to complete each segment
        /// of the installation.
        /// </summary>
        /// <returns>
        /// null if time not ready to compute estimate
        /// </returns>
        internal TimeSpan? CalculateTimeRemainingEstimate()
        {
            if (Initializing)
            {
                EstimatedTimeRemaining = null;
                return null;
            }


            // The first call after initialization records the baseline. If progress is still 0,
            // the next call records it again.
            if (mEstimateStartingPoint_Progress == 0)
            {
                mEstimateStartingPoint_Progress = ProgressPercentage;
                mEstimateStartingPoint_Time = DateTime.Now;
            }
            else
            {
                // calculate
                var elapsedTime = (DateTime.Now - mEstimateStartingPoint_Time);
                var progressMade = (ProgressPercentage - mEstimateStartingPoint_Progress);

                // This guards against dividing by zero. When it fails, the previous estimate is
                // kept.
                if (elapsedTime.TotalSeconds != 0 && progressMade != 0)
                {
                    // Example: a baseline of 20, then 30 after 40 s, gives 10 / 40 = 0.25 per
                    // second. The remaining 70 then takes 280 s.
                    var progressMadePerSecond = progressMade / elapsedTime.TotalSeconds;
                    var progressRemaining = 100 - mEstimateStartingPoint_Progress - progressMade;
                    var estimate = (long)(progressRemaining / progressMadePerSecond);

                    // A zero or negative result, such as from progress going backwards, is
                    // reported as 1 second.
                    if (estimate > 0)
                    {
                        EstimatedTimeRemaining = TimeSpan.FromSeconds(estimate);
                    }
                    else
                    {
                        EstimatedTimeRemaining = TimeSpan.FromSeconds(1);
                    }
                }
            }

            return EstimatedTimeRemaining;
        }

        #region Ugly hacks for computing progress
        private int mProgressAccumulatedPoint;
        /// <summary>
        /// This is the current segment's expected tick count, not a cumulative one.
        /// </summary>
        internal int TotalTickCount
        {
            get { return mSegmentExpectedTickCount; }
            set { mSegmentExpectedTickCount = value; }
        }

        private int mEstimateStartingPoint_Progress;
        private DateTime mEstimateStartingPoint_Time;
        private int mSegmentExpectedTickCount;
        private int mCumulativeExpectedTickCount;
        private int mSegmentTicksElapsed;

        /// <summary>
        /// Counts ticks within the current segment only. Reset zeroes it.
        /// </summary>
        internal int TicksElapsed
        {
            get { return mSegmentTicksElapsed; }
            set { mSegmentTicksElapsed = value; }
        }

        /// <summary>
        /// The first segment, before any Reset, gets a 10% chunk.
        /// </summary>
        private int mSegmentProgressChunk = 10;

        protected override int CalculateForwardPercentage()
        {
            var subtask = CalculateSegmentPercentage();
            // Example: a chunk of 13 with the segment half done adds (int)(0.13 × 50) = 6.
            var segment = (decimal)mSegmentProgressChunk / 100;

            return mProgressAccumulatedPoint + ((int)(segment*subtask));
        }

        private int CalculateSegmentPercentage()
        {
            // A segment with no expected ticks reports 0 rather than dividing by zero.
            if (mSegmentExpectedTickCount <= 0)
            {
                return 0;
            }
            // Clamped so that overrunning ticks cannot push past this segment's chunk.
            if (mSegmentTicksElapsed >= mSegmentExpectedTickCount)
            {
                return 100;
            }
            // Decimal division avoids integer truncation. For example, 250 / 1000 gives 25 rather
            // than 0.
            decimal fix1 = mSegmentTicksElapsed;
            decimal fix2 = mSegmentExpectedTickCount;

            return (int)(100 * (fix1/fix2));
        }

        #endregion 
    }
}
