/*
 * Pulls an HTML body out of RTF bytes into htmlBody. The start is the first "<html" match, or else
 * the first "<!doctype html" match. When StylePortionManipulator reports a style string, three
 * pieces are joined: the text from that start up to the style, the style string, and the text
 * after the style end; otherwise only the text from the start is used. Each slice goes through
 * HTMLManipulator with braces stripped, and RemoveExtraString cleans the joined result. If no
 * start is found, htmlBody stays empty; exceptions are shown and leave whatever was already set.
 */
#region Namespaces

using System;
using System.Collections.Generic;

#endregion

namespace OutlookRecovery.RTFConversion
{
    public class SmartRTFToHTML
    {
        /// <summary>
        /// Raw RTF kept for the slicing helpers, which index into it with positions from the
        /// pattern matches.
        /// </summary>
        private byte[] _rtf;
        public string htmlBody = "";
        public SmartRTFToHTML(byte[] _rtf)
        {
            try
            {
                this._rtf = _rtf;

                StylePortionManipulator _styleObj = new StylePortionManipulator(_rtf);
                List<int> _pttLst = ConstantFunctions._PatternMatch(_rtf, "<html");

                char[] _beforeStyle = null;
                char[] _afterStyle = null;

                if (_pttLst.Count > 0)
                {
                    if (!string.IsNullOrEmpty(_styleObj._styleString))
                    {
                        int htmlIndex = _pttLst[0];

                        _beforeStyle = GetHtmlFirstPortion(htmlIndex, _styleObj._styleStart);
                        // Starting at styleEnd + 1 leaves out the character at the style end; the
                        // style string itself is inserted between the two parts.
                        _afterStyle = GetHtmlLastPortion(_styleObj._styleEnd + 1);

                        string part1 = GetHTMLPortion(_beforeStyle);
                        string part2 = GetHTMLPortion(_afterStyle);

                        htmlBody = part1 + _styleObj._styleString + part2;
                        htmlBody = RemoveExtraString(htmlBody);

                    }
                    else
                    {
                        int htmlIndex = _pttLst[0];
                        _afterStyle = GetHtmlLastPortion(htmlIndex);
                        string part2 = GetHTMLPortion(_afterStyle);
                        htmlBody = part2;
                        htmlBody = RemoveExtraString(htmlBody);
                    }
                }
                else
                {
                    // Without "<html", only the doctype match is tried; if it is also missing,
                    // htmlBody stays empty.
                    if (!string.IsNullOrEmpty(_styleObj._styleString))
                    {
                        _pttLst = ConstantFunctions._PatternMatch(_rtf, "<!doctype html");

                        if (_pttLst.Count > 0)
                        {
                            int htmlIndex = _pttLst[0];

                            _beforeStyle = GetHtmlFirstPortion(htmlIndex, _styleObj._styleStart);
                            _afterStyle = GetHtmlLastPortion(_styleObj._styleEnd + 1);

                            string part1 = GetHTMLPortion(_beforeStyle);
                            string part2 = GetHTMLPortion(_afterStyle);

                            htmlBody = part1 + _styleObj._styleString + part2;
                            htmlBody = RemoveExtraString(htmlBody);
                        }
                    }
                    else
                    {
                        _pttLst = ConstantFunctions._PatternMatch(_rtf, "<!doctype html");

                        if (_pttLst.Count > 0)
                        {
                            int htmlIndex = _pttLst[0];

                            char[] html = GetHtmlLastPortion(htmlIndex);

                            htmlBody = GetHTMLPortion(html);

                            htmlBody = GetHTMLPortion(html);
                            htmlBody = RemoveExtraString(htmlBody);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
        }

        private string RemoveExtraString(string htmlBody)
        {
            List<int> fillcolor = ConstantFunctions._PatternMatch(htmlBody, "fillcolor");
            List<int> ffilled = ConstantFunctions._PatternMatch(htmlBody, "ffilled 1");

            if (fillcolor.Count > 0 && ffilled.Count > 0)
            {
                // Removes from the first "fillcolor" through the end of the first "ffilled 1" (9
                // characters). Example: matches at 10 and 30 remove 29 characters, indices 10 to
                // 38.
                htmlBody = htmlBody.Remove(fillcolor[0], (ffilled[0] - fillcolor[0]) + 9);
            }

            return htmlBody;
        }

        private string RemoveExtraCharacters(string html)
        {
            // Every brace is removed, wherever it sits in the text.
            html = html.Replace("{", "");
            html = html.Replace("}", "");

            return html;
        }

        private string GetHTMLPortion(char[] html)
        {
            HTMLManipulator _htmlObj = new HTMLManipulator(html);
            return RemoveExtraCharacters(_htmlObj._ReturnHTML());
        }

        private char[] GetHtmlFirstPortion(int htmlIndex, int styleStart)
        {
            char[] beforeStyle = null;

            if (htmlIndex < styleStart)
            {
                // The slice length is the distance between the HTML start and the style start,
                // copied from htmlIndex. Example: 40 and 100 give the 60 characters at 40 to 99.
                beforeStyle = new char[styleStart - htmlIndex];
            }
            else if (htmlIndex > styleStart)
            {
                beforeStyle = new char[htmlIndex - styleStart];
            }

            Array.Copy(_rtf, htmlIndex, beforeStyle, 0, beforeStyle.Length);

            return beforeStyle;
        }

        private char[] GetHtmlLastPortion(int styleEnd)
        {
            // Copies from the given index to the end of the RTF. Example: length 500 and index 201
            // give 299 characters.
            char[] afterStyle = new char[_rtf.Length - styleEnd];
            Array.Copy(_rtf, styleEnd, afterStyle, 0, afterStyle.Length);

            return afterStyle;
        }
    }
}
