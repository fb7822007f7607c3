using System.Collections.Generic;

namespace OutlookRecovery.RTFConversion
{
    public class StylePortionManipulator
    {
        private byte[] _rtf;
        private char[] _styleRtf;
        public string _styleString = null;
        public int _styleStart = 0;
        public int _styleEnd = 0;

        #region CONSTRUCTOR
        /// <summary>
        /// Style extraction runs in the constructor, so the public fields are filled once
        /// construction finishes.
        /// </summary>
        public StylePortionManipulator(byte[] rtf)
        {
            _rtf = rtf;
            ExtractStylePortions();
        }
        #endregion


        #region FUNCTIONS
        #region EXTRACT_STYLE_PORTION
        /// <summary>
        /// Pairs each "&lt;style" match with the "&lt;/style" match at the same position in the
        /// list. Each joined block is converted and appended to _styleString. _styleStart and
        /// _styleEnd then span from the first opening tag to the '&gt;' of the last closing tag.
        /// </summary>
        private void ExtractStylePortions()
        {
            List<int> styleStart_list = ConstantFunctions._PatternMatch(_rtf, "<style");
            List<int> styleEnd_list = ConstantFunctions._PatternMatch(_rtf, "</style");

            if (styleStart_list.Count > 0 && styleEnd_list.Count > 0)
            {
                // save last style end index
                _styleEnd = StyleEndIndex(styleEnd_list[styleEnd_list.Count - 1]);

                for (int iterator = 0; iterator < styleStart_list.Count && iterator < styleEnd_list.Count; iterator++)
                {
                    // This indexes the end list by the same position as the start list, so only
                    // positions present in both lists are paired.
                    int styleEndIndex = StyleEndIndex(styleEnd_list[iterator]);


                    // getting style portion string
                    string styleString = GetStyleString(styleStart_list[iterator], styleEndIndex);

                    _styleRtf = styleString.ToCharArray();

                    HTMLManipulator html = new HTMLManipulator(_styleRtf);

                    _styleString += html._ReturnStylePortion();
                }

                // save index of first style
                _styleStart = styleStart_list[0];
            }
        }
        #endregion

        #region GET_STYLE_STRING_FUNCTION
        private string GetStyleString(int startPos, int endPos)
        {
            string styleString = string.Empty;

            // The range includes endPos, so the closing '>' is part of the string.
            for (int iterator = startPos; iterator <= endPos; iterator++)
                styleString += (char)_rtf[iterator];

            return styleString;
        }
        #endregion

        #region STYLE_END_INDEX_FUNCTION
        /// <summary>
        /// Returns the index of the first '&gt;' at or after the given index, or 0 when there is
        /// none.
        /// </summary>
        private int StyleEndIndex(int index)
        {
            for (int iterator = index; iterator < _rtf.Length; iterator++)
            {
                char character = (char)_rtf[iterator];

                if (character == '>')
                    return iterator;
            }
            return 0;
        }
        #endregion
        #endregion
    }
}
