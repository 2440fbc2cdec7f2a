using System;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation.Fix1612
{
	/// <summary>
	/// Encodes and decodes obfuscated string Windows
	/// Installer GUIDs.
	/// </summary>
	/// <remarks>
	/// This obfuscation
	/// hack is required because our authoring tool introduces a
	/// bug where the compression guid typerecord is different
	/// from the default guid actually included in patches.  This
	/// typeguid bug seems to cause error 1612.
	/// </remarks>
	public static class MsiGuidObfuscator
	{
		/// <summary>
		/// Obfuscates a STRING GUID for Installer.  Inverts
		/// the orderings of certain GUID chars.
		/// </summary>
		/// <param name="msiGuid">
		/// The GUID to obfuscate.
		/// </param>
		/// <returns>
		/// The obfuscated GUID text.
		/// </returns>
		/// <example>
		/// {8EBFA570-B519-429E-B31C-11D5CAB4005A} becomes 075AFBE8915BE9243BC1115DAC4B00A5
		/// </example>
		public static string Obfuscate(Guid msiGuid)
		{
			// Format "B" gives 38 characters with braces and hyphens. The offsets below index into
			// that layout.
			string obGuidText = msiGuid.ToString("B");
			// The first three groups are reversed whole. Example: "8EBFA570" becomes "075AFBE8".
			string obfuscatedString = ReverseString(obGuidText.Substring(1, 8)); //{8EBFA570 
			obfuscatedString += ReverseString(obGuidText.Substring(10, 4)); //-B519 
			obfuscatedString += ReverseString(obGuidText.Substring(15, 4)); //-429E
			// The last two groups are reversed two characters at a time, so each byte's hex digits
			// swap. Example: "B3" becomes "3B".
			obfuscatedString += ReverseString(obGuidText.Substring(20, 2)); //-B3
			obfuscatedString += ReverseString(obGuidText.Substring(22, 2)); //-1C
			obfuscatedString += ReverseString(obGuidText.Substring(25, 2)); //11
			obfuscatedString += ReverseString(obGuidText.Substring(27, 2)); //D5
			obfuscatedString += ReverseString(obGuidText.Substring(29, 2)); //CA
			obfuscatedString += ReverseString(obGuidText.Substring(31, 2)); //B4
			obfuscatedString += ReverseString(obGuidText.Substring(33, 2)); //00
			obfuscatedString += ReverseString(obGuidText.Substring(35, 2)); //5A}

			// Guid.ToString gives lowercase. The result is 32 uppercase hex digits with no braces
			// or hyphens.
			return obfuscatedString.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
		}

		#region Deobfuscate

		/// <summary>
		/// Reverses the Obfuscate method.
		/// </summary>
		/// <param name="obfuscatedGuidText">
		/// The GUID text in obfuscated format.
		/// </param>
		/// <returns>
		/// A guid in parseable format.
		/// </returns>
		/// <example>
		/// 075AFBE8915BE9243BC1115DAC4B00A5 becomes {8EBFA570-B519-429E-B31C-11D5CAB4005A} 
		/// </example>
		public static Guid Deobfuscate(string obfuscatedGuidText)
		{
			// Guid accepts the bare 32-digit text and reformats it as "B", so the same offsets
			// apply. Text that is not a GUID throws FormatException.
			string unformattedGuidText = new Guid(obfuscatedGuidText).ToString("B");

			// Each reversal undoes itself, so applying the same slicing again restores the
			// original digits.
			string textGuid = ReverseString(unformattedGuidText.Substring(1, 8));
			textGuid += ReverseString(unformattedGuidText.Substring(10, 4));
			textGuid += ReverseString(unformattedGuidText.Substring(15, 4));
			textGuid += ReverseString(unformattedGuidText.Substring(20, 2));
			textGuid += ReverseString(unformattedGuidText.Substring(22, 2));
			textGuid += ReverseString(unformattedGuidText.Substring(25, 2));
			textGuid += ReverseString(unformattedGuidText.Substring(27, 2));
			textGuid += ReverseString(unformattedGuidText.Substring(29, 2));
			textGuid += ReverseString(unformattedGuidText.Substring(31, 2));
			textGuid += ReverseString(unformattedGuidText.Substring(33, 2));
			textGuid += ReverseString(unformattedGuidText.Substring(35, 2));

			// textGuid is 32 hex digits without separators, which Guid parses as format "N".
			Guid msiGuid = new Guid(textGuid);

			return msiGuid;
		}
		#endregion

		private static string ReverseString(string toReverse)
		{
			char[] chars = toReverse.ToCharArray();
			Array.Reverse(chars);
            return new string(chars);
		}
	}
}
