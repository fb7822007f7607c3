/*
 * Text helpers for RTF handling: they find repeated occurrences of a pattern in bytes or in a
 * string, and they turn byte or char arrays into strings, with bytes decoded as Windows-1252 at
 * one character per byte.
 */
using System;
using System.Collections.Generic;

namespace OutlookRecovery.RTFConversion
{
    public class ConstantFunctions
    {
        /// <summary>
        /// The input is lowercased but the pattern is not, so the pattern must be given in lower
        /// case to match. A match at index 0 is not recorded, and each later search starts 8
        /// characters past the last match, so closer matches are skipped; in "xabab" with "ab", 1
        /// is found and 3 is skipped. The loop ends when no match remains or pos + 8 reaches the
        /// length.
        /// </summary>
        public static List<int> _PatternMatch(Byte[] input, string patternString)
        {
            string m_inputString;

            List<int> foundPos = new List<int>();
            int pos = 0;
            unsafe
            {
                fixed (Byte* buffer = input)
                {
                    m_inputString = new string((sbyte*)buffer, 0, input.Length, System.Text.Encoding.GetEncoding(1252));

                }
            }
            m_inputString = m_inputString.ToLower();
            pos = m_inputString.IndexOf(patternString, 0);
            if (pos > 0)
            {
                foundPos.Add(pos);
            }
            while (pos != -1 && pos + 8 < m_inputString.Length)
            {
                pos = m_inputString.IndexOf(patternString, (pos + 8));
                if (pos > 0)
                {
                    foundPos.Add(pos);
                }
            }
            return foundPos;
        }

        /// <summary>
        /// Same search on a string that is already decoded.
        /// </summary>
        public static List<int> _PatternMatch(string inputString, string patternString)
        {
            List<int> foundPos = new List<int>();
            int pos = 0;

            inputString = inputString.ToLower();
            pos = inputString.IndexOf(patternString, 0);
            if (pos > 0)
            {
                foundPos.Add(pos);
            }
            while (pos != -1 && pos + 8 < inputString.Length)
            {
                pos = inputString.IndexOf(patternString, (pos + 8));
                if (pos > 0)
                {
                    foundPos.Add(pos);
                }
            }
            return foundPos;
        }

        public static string _ConvertToString(byte[] data)
        {
            string compData = null;
            unsafe
            {
                fixed (Byte* buffer = data)
                {
                    compData = new string((sbyte*)buffer, 0, data.Length, System.Text.Encoding.GetEncoding(1252));
                }
            }
            return compData;
        }

        /// <summary>
        /// Copies the chars unchanged into a new string.
        /// </summary>
        public static string _ConvertToString(char[] data)
        {
            string compData = null;
            unsafe
            {
                fixed (char* buffer = data)
                {
                    compData = new string(buffer, 0, data.Length);
                }
            }
            return compData;
        }

    }
}
