using System;
using System.Text;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Turns a raw property value into text, choosing the encoding from the value type code.
    /// </summary>
    public class TableItemName
    {
        static int stringType = 0x1E;
        static int binaryType = 0x102;
        static int unicode = 0x1F;

        public static string GetTableItemName(byte[] array, int valueType)
        {
            // Both a null array and an empty array give null, not an empty string.
            if (array != null)
            {
                if (array.Length == 0)
                {
                    return null;
                }
                // Type 0x1F is decoded as UTF-16 little-endian; 0x1E and 0x102 are decoded byte by
                // byte as ASCII. A string stored with its terminating null loses it.
                if (valueType == unicode)
                {
                    return System.Text.Encoding.Unicode.GetString(array).TrimEnd('\0');
                }
                else if (valueType == binaryType || valueType == stringType)
                {
                    return System.Text.Encoding.ASCII.GetString(array).TrimEnd('\0');
                }
                else
                {
                    // Any other type is also read as ASCII, with "<br>" tags stripped from the
                    // result.
                    string name = System.Text.Encoding.ASCII.GetString(array);
                    return GetFormattedString(name);
                }
            }

            return null;
        }

        static string GetFormattedString(string html)
        {
            html = html.Replace("<br>", "");
            return html;
        }
    }
}
