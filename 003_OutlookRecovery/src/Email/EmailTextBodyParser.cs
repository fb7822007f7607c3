/*
 * Makes plain text safe to show as HTML: special characters are HTML-encoded, then each CRLF
 * becomes <br>. Null or empty input comes back unchanged. Encoding runs first so the inserted <br>
 * tags are not themselves escaped.
 */
#region NameSpaces

using System;


#endregion

namespace OutlookRecovery.Email
{
    public class EmailTextBodyParser
    {
        public static string GetTextFormat(string text)
        {
            if (!string.IsNullOrEmpty(text))
                text = System.Net.WebUtility.HtmlEncode(text).Replace("\r\n", "<br>");

            return text;
        }
    }
}
