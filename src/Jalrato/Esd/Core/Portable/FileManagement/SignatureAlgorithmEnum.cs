using Intuit.Jalrato.Esd.Core.Util;
using System;
namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{
	/// <summary>
	/// Assists in conveying a file Signature Algorithm 
	/// value.
	/// </summary>
	public sealed class SignatureAlgorithmEnum
	{
		/// <summary>
		/// Creates a new instance of <see cref="SignatureAlgorithmEnum"/>.
		/// </summary>
		/// <param name="name">
		/// The algorith name.
		/// </param>
		private SignatureAlgorithmEnum(string name)
		{
			// The only instance is DSA_SHA1, so the constructor is private to keep callers from
			// creating other names.
			mName = name;
		}

		/// <summary>
		/// Returns the Signature Algorithm which matches the 
		/// string value parameter.
		/// </summary>
		/// <param name="value">
		/// The string value to match.
		/// </param>
		/// <param name="ignoreCase">
		/// True if case should be ignored when matching.
		/// </param>
		/// <returns>
		/// The Signature Algorithm object which matches the 
		/// string value parameter.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// if value is null.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// if value is empty.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// if value is not matched.
		/// </exception>
		public static SignatureAlgorithmEnum Parse(string value, bool ignoreCase)
		{
			// Null or blank input throws before any matching is attempted.
			ParamValidator.CheckIsNotNullOrBlankString(value, "value");
			// "DSA-SHA1" is the only name recognised. For example, "dsa-sha1" matches only when
			// ignoreCase is true.
			if (AreStringsEqual(SignatureAlgorithmEnum.DSA_SHA1.
				ToString(), value, ignoreCase))
				return SignatureAlgorithmEnum.DSA_SHA1;

			throw new ArgumentOutOfRangeException(
				String.Format("Invalid signature algorithm name: " + 
				"'{0}'.", value));
		}

		/// <summary>
		/// Overrides <see cref="ToString"/>
		/// </summary>
		/// <returns>
		/// Returns the object value as a CLS compliant string.
		/// </returns>
		public override string ToString()
		{
			return mName;
		}

		/// <summary>
		/// Compares two strings, optionally ignoring case.
		/// </summary>
		private static bool AreStringsEqual(string a, string b, bool ignoreCase)
		{
			// string.Compare with a bool uses the current culture's rules, not ordinal comparison.
			return (string.Compare(a, b, ignoreCase) == 0);	
		}
		/// <summary>
		/// Algorithm name.
		/// </summary>
		public static SignatureAlgorithmEnum DSA_SHA1 = new
			SignatureAlgorithmEnum("DSA-SHA1");

		private string mName;
	}
}
