/*
 * Static argument guards that throw when a required argument is missing. Null yields
 * ArgumentNullException and an empty string yields ArgumentOutOfRangeException, each naming the
 * parameter in an invariant-culture message.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Intuit.Jalrato.Map.Core.ExceptionHandling
{
    /// <summary>Argument validation helpers.
    /// This class does not include a resources file, nor does it 
    /// use a Debug.Assert.
    /// </summary>
    public static class ErrorUtilities
    {
        public static void ValidateArgumentsNotNull(string name, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name, String.Format(CultureInfo.InvariantCulture, "{0} cannot be null", name));
            }
        }

        public static void ValidateArgumentsNotEmpty(string name, string value)
        {
            // Null passes this check, so callers that need both rules use
            // ValidateArgumentsNotEmptyOrNull.
            if (value != null && value.Length == 0)
            {
                throw new ArgumentOutOfRangeException(name, String.Format(CultureInfo.InvariantCulture, "{0} cannot be empty", name));
            }
        }

        public static void ValidateArgumentsNotEmptyOrNull(string name, string value)
        {
            // Null is tested first, so a null string gets ArgumentNullException rather than
            // slipping past the empty check.
            ValidateArgumentsNotNull(name, value);
            ValidateArgumentsNotEmpty(name, value);
        }
    }
}
