/*
 * RTF markup is stripped from a character buffer in place: control words and escape backslashes
 * are overwritten with '~', and the result string drops every '~' and NUL, so any '~' already in
 * the input disappears too. Both public methods reset one shared cursor and walk the buffer, and
 * the private helpers advance that same cursor, so the outer loop skips whatever a helper
 * consumes. Only _ReturnHTML also blanks each HYPERLINK keyword together with its quoted target,
 * and because the buffer is rewritten, later calls see earlier blanks.
 */
using System;

namespace OutlookRecovery.RTFConversion
{
    public class HTMLManipulator
    {
        #region Variables
        /// <summary>
        /// The array is held by reference, so the caller's array is also overwritten with '~'
        /// markers.
        /// </summary>
        char[] _rtf;
        int index = 0;

        #endregion

        #region Constructor

        public HTMLManipulator(char[] _rtf)
        {
            this._rtf = _rtf;
        }

        #endregion

        #region Public methods

        public string _ReturnHTML()
        {
            index = 0;

            for (; index < _rtf.Length; index++)
            {

                _CheckHyperLink();

                if (_IsRTFTag())
                {
                    // A character that _IsNonRTFTag accepts is kept; for "\{a" the backslash is
                    // blanked, the cursor moves onto '{', and the loop increment steps past it,
                    // leaving "{a".
                    if (!_IsNonRTFTag())
                    {
                        _RemoveRTFTag();
                    }
                }
            }

            return _BuildHTMLString();
        }

        /// <summary>
        /// This runs the same scan as _ReturnHTML without the hyperlink check, so HYPERLINK text
        /// and link targets are kept.
        /// </summary>
        public string _ReturnStylePortion()
        {
            index = 0;

            for (; index < _rtf.Length; index++)
            {
                if (_IsRTFTag())
                {
                    if (!_IsNonRTFTag())
                    {
                        _RemoveRTFTag();
                    }
                }
            }

            return _BuildHTMLString();
        }
        #endregion

        #region Private methods

        private bool _IsNonRTFTag()
        {
            try
            {
                // At the last character this read throws, and the catch treats that position as an
                // ordinary tag, so a trailing brace gets removed.
                if (_rtf[index + 1] == '{' || _rtf[index + 1] == '}')
                {
                    _rtf[index] = '~';
                    index++;
                    return true;
                }

                else if (_rtf[index] == '{' || _rtf[index] == '}')
                {
                    // A lone brace returns true without being blanked, so braces stay in the
                    // output.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private bool _IsRTFTag()
        {
            if (_rtf[index] == '{' || _rtf[index] == '}' || _rtf[index] == '\\')
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void _RemoveRTFTag()
        {
            try
            {
                if (index < _rtf.Length)
                {
                    // For "\par Hi" the four characters of \par are blanked and the cursor stops
                    // on the space, which is kept, and the outer loop's increment moves past it; a
                    // '<' or '/' ends the run the same way.
                    for (; _rtf[index] != ' '; )
                    {
                        if (_rtf[index] == '<' || _rtf[index] == '/')
                        {
                            break;
                        }
                        // The keyword is checked at every step, so a HYPERLINK inside the run is
                        // blanked with its target and the run resumes after it.
                        _CheckHyperLink();
                        _rtf[index] = '~';
                        index++;
                        if (index >= _rtf.Length)
                        {
                            break;
                        }
                    }

                    // This re-blanks the character before the stop position, which is the last
                    // character once the end is reached.
                    _rtf[index - 1] = '~';
                }
            }
            catch (Exception exc)
            {
                // Exceptions are reported rather than rethrown, so the buffer stays partly
                // blanked.
                Constants.ShowExceptionMessage(exc);
            }
        }

        private string _BuildHTMLString()
        {
            string _html = "";
            _html = ConstantFunctions._ConvertToString(_rtf);

            // Markers are removed only here, which keeps every position stable while the buffer is
            // being scanned.
            _html = _html.Replace("~", "");
            _html = _html.Replace("\0", "");
            return _html;
        }

        private void _CheckHyperLink()
        {
            // Only the uppercase keyword HYPERLINK starting at the cursor matches, checked one
            // letter at a time.
            if (_rtf[index] == 'H')
            {
                if (_rtf[index + 1] == 'Y')
                {
                    if (_rtf[index + 2] == 'P')
                    {
                        if (_rtf[index + 3] == 'E')
                        {
                            if (_rtf[index + 4] == 'R')
                            {
                                if (_rtf[index + 5] == 'L')
                                {
                                    if (_rtf[index + 6] == 'I')
                                    {
                                        if (_rtf[index + 7] == 'N')
                                        {
                                            if (_rtf[index + 8] == 'K')
                                            {

                                                _rtf[index] = '~';
                                                _rtf[index + 1] = '~';
                                                _rtf[index + 2] = '~';
                                                _rtf[index + 3] = '~';
                                                _rtf[index + 4] = '~';
                                                _rtf[index + 5] = '~';
                                                _rtf[index + 6] = '~';
                                                _rtf[index + 7] = '~';
                                                _rtf[index + 8] = '~';

                                                // Consumes characters through the second double
                                                // quote after the keyword, blanking each one, so the
                                                // quoted link target is erased along with it. The
                                                // loop stops at the end of the array, and index is
                                                // kept on the last character.
                                                for (int i = 0; i < 2 && index < _rtf.Length; )
                                                {
                                                    if (_rtf[index] == '"')
                                                    {
                                                        i++;
                                                    }
                                                    _rtf[index++] = '~';
                                                }
                                                // For 'HYPERLINK "x" y' the cursor ends on the space
                                                // after the second quote, and clamping at the end
                                                // keeps later reads of _rtf[index] inside the
                                                // buffer.
                                                if (index >= _rtf.Length)
                                                {
                                                    index = _rtf.Length - 1;
                                                }


                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

    }
}
