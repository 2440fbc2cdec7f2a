using System;
using System.Globalization;
using System.Text;

namespace Intuit.Jalrato.Map.Core.Xml
{
    /// <summary>
    /// Contains Xml utils.
    /// </summary>
    public abstract class XmlFormatter
    {        
        /// <summary>
        /// Composes XML content.
        /// </summary>
        /// <param name="tag">Tag name.</param>
        /// <param name="value">Tag value.</param>
        /// <returns>Constructed Xml content in string reprentation.</returns>
        public static string Create(string tag, string value)
        {
            // Example: Create("File Name", "a<b") returns <File_Name>a&lt;b</File_Name>.
            return CreateStartTag(tag) + CreateValue(value) + CreateEndTag(tag);
        }
        
        /// <summary>
        /// Composes start tag.
        /// </summary>
        /// <param name="value">Tag name.</param>
        /// <returns>Constructed start tag in string representation.</returns>
        public static string CreateStartTag(string value)
        {
            return "<" + CreateTag(value) + ">";
        }

        /// <summary>
        /// Composes end tag.
        /// </summary>
        /// <param name="value">Tag name.</param>
        /// <returns>Constructed end tag in string representation.</returns>
        public static string CreateEndTag(string value)
        {
            return "</" + CreateTag(value) + ">";
        }

        /// <summary>
        /// Creates tag.
        /// </summary>
        /// <param name="value">Tag name.</param>
        /// <returns>Tag in string representation.</returns>
        public static string CreateTag(string value)
        {
            // Spaces and every other character that is not a letter, digit or underscore become
            // underscores. Example: "Size (KB)" becomes "Size__KB_".
            value = value.Replace(" ", "_");
            for (int i = 0; i < value.Length; i++)
            {
                if (!Char.IsLetterOrDigit(value[i]) && value[i] != '_')
                {
                    // Replace swaps every occurrence of that character at once. The length is
                    // unchanged, so index i stays valid.
                    value = value.Replace(value[i], '_');
                }
            }
            return CreateValue(value);
        }

        /// <summary>
        /// Creates Xml tag vlaue.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>String representation of the Xml tag value.</returns>
        public static string CreateValue(string value)
        {
            value = value.Replace("&", "&amp;");  // '&' has to be replaced first.
            value = value.Replace("<", "&lt;");
            value = value.Replace(">", "&gt;");
            value = value.Replace("\"", "&quot;");
            value = value.Replace("'", "&apos;");

            // If any character lies outside the accepted ranges, the whole escaped value is
            // emitted as UTF-8 hex bytes instead. Escaping runs first, so entities appear in the
            // hex.
            if (!CheckUnicodeString(value))
            {
                byte[] data = Encoding.UTF8.GetBytes(value.ToCharArray());
                return ConvertToHex(data);
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Checks if the string has valid unicode characters.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>True if valid, othwerwise False.</returns>
        internal static bool CheckUnicodeString(string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                // Reject everything except:
                //
                // #x9 | #xA | #xD
                // [#x20-#xD7FF] 
                // [#xE000-#xFFFD]

                if (value[i] > 0xFFFD)
                {
                    return false;
                }
                else if (value[i] < 0x20 && value[i] != 0x9 && value[i] != 0xA && value[i] != 0xD)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts byte stream to hex string.
        /// </summary>
        /// <param name="data">Byte stream.</param>
        /// <returns>Hex string.</returns>
        public static string ConvertToHex(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in data)
            {
                // Each byte becomes two uppercase hex digits plus a space, so the output always
                // ends with a space. Example: {0x0A, 0xFF} gives "0A FF ".
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0:X2} ", b));
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Converts hex string to byte stream.
        /// </summary>
        /// <param name="hex">Hex string.</param>
        /// <returns>Byte stream.</returns>
        public static byte[] ConvertFromHex(string hex)
        {
            string[] hexData = hex.Split(" ".ToCharArray());
            // Splitting on the trailing space leaves an empty last element, hence Length - 1.
            // Example: "0A FF " splits into 3 parts and gives 2 bytes. Input must keep that
            // trailing space.
            byte[] data = new byte[hexData.Length - 1];
            for (int i = 0; i < hexData.Length - 1; i++)
            {
                data[i] = Byte.Parse(hexData[i], System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return data;
        }
    }
}
