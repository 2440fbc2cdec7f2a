/*
 * Throws on bad arguments in a fixed order: null before empty before blank. Each stricter check
 * first calls the weaker one.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Util
{
    /// <summary>
    /// Argument checks: ArgumentNullException for null, ArgumentException for an empty or blank
    /// string.
    /// </summary>
    public static class ParamValidator
    {
        public static void CheckIsNotNull(object value, string paramName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(paramName);
            }
        }

        public static void CheckIsNotNullOrEmptyString(string value, string paramName)
        {
            CheckIsNotNull(value, paramName);
            if (value.Length == 0)
            {
                throw new ArgumentException("The value is empty.", paramName);
            }
        }

        public static void CheckIsNotNullOrBlankString(string value, string paramName)
        {
            CheckIsNotNullOrEmptyString(value, paramName);
            // Only reached for non-empty strings: "   " trims to length 0 and throws "blank",
            // while "" has already thrown "empty".
            if (value.Trim().Length == 0)
            {
                throw new ArgumentException("The value is blank.", paramName);
            }
        }
    }
}
