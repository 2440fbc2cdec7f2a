using System;
using System.Collections;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Enumerates the NameValuePair items of an underlying enumerator.
    /// </summary>
    public class NameValuePairEnumerator
    {
        /// <summary>
        /// Wraps the caller's enumerator directly, so position, MoveNext and Reset are shared with
        /// it.
        /// </summary>
        private IEnumerator mNameValuePairs;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="iterator">The enumerator over the NameValuePair items.</param>
        public NameValuePairEnumerator(IEnumerator iterator )
        {
            mNameValuePairs = iterator;
        }

        /// <summary>
        /// Gets the current NameValuePair.
        /// </summary>
        public NameValuePair Current
        {
            get
            {
                // Throws InvalidCastException if an item is not a NameValuePair. Behaviour before
                // the first MoveNext or after the end is that of the underlying enumerator.
                NameValuePair returnValue = (NameValuePair)mNameValuePairs.Current;
                return ( returnValue );
            }
        }

        /// <summary>
        /// Advances this enumerator to the next NameValuePair.
        /// </summary>
        /// <returns>Whether the current position has been validated.</returns>
        public bool MoveNext()
        {
            return ( mNameValuePairs.MoveNext() );
        }

        /// <summary>
        /// Resets this enumerator to the initial position.
        /// </summary>
        public void Reset()
        {
            // Delegated as is; enumerators that do not support Reset throw NotSupportedException
            // here.
            mNameValuePairs.Reset();
        }
    }

    /// <summary>
    /// A name and its value.
    /// </summary>
    [Serializable]
    public class NameValuePair
    {
        private string mName;
        private string mValue;

        public NameValuePair( string name, string value )
        {
            // Name must be non-empty while value may be empty but not null. Both are fixed after
            // construction.
            ErrorUtilities.ValidateArgumentsNotEmptyOrNull( "name", name );
            ErrorUtilities.ValidateArgumentsNotNull( "value", value );

            mName = name;
            mValue = value;
        }
        #region Public instance methods
        #region Public properties

        /// <summary>
        /// The name.
        /// </summary>
        public string Name
        {
            get
            {
                return ( mName );
            }
        }

        /// <summary>
        /// The value.
        /// </summary>
        public string Value
        {
            get
            {
                return ( mValue );
            }
        }
        #endregion
        #endregion
    }
}
