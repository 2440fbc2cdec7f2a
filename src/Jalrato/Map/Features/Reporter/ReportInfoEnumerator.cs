using System.Collections;
using System.Collections.Generic;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// A type-safe enumerator over the report infos collection.
    /// </summary>
    public sealed class ReportInfoEnumerator
    {
        /// <summary>
        /// Create a type-safe enumerator from the specified enumerator.
        /// </summary>
        /// <param name="iterator">An enumerator for report infos.</param>
        public ReportInfoEnumerator(IEnumerator iterator)
        {
            // The enumerator is kept as given, with no null check. A null value fails on first
            // use, not here.
            mReportInfos = iterator;
        }

        /// <summary>
        /// Gets the element in the report infos collection at the current position of the enumerator.
        /// </summary>
        /// <returns>
        /// An element of a particular report.
        /// </returns>
        public ReportInfo Current
        {
            get
            {
                // The cast throws InvalidCastException if the underlying collection holds anything
                // other than a ReportInfo. Before MoveNext, or after it returns false, the
                // underlying enumerator decides what happens.
                return (ReportInfo) mReportInfos.Current;
            }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>
        /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
        /// </returns>
        public bool MoveNext()
        {
            return mReportInfos.MoveNext();
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            // Some enumerators, such as those from iterator blocks, throw NotSupportedException
            // here.
            mReportInfos.Reset();
        }

        private IEnumerator mReportInfos;
    }
}
