using System;
using System.Text;
using OutlookRecovery.RTFConversion;

namespace OutlookRecovery.PST
{
    public class LZFUCompression
    {
        /// <summary>
        /// True for the "MELA" (stored uncompressed) or "LZFu" (compressed) header magic; false for
        /// a null array.
        /// </summary>
        public static bool IsLZFU(ArrayManipulation src)
        {
            if (src.array != null)
            {
                LZFUHeader header = new LZFUHeader(src);

                // check for compression.
                if (header.magic == "MELA")
                    return true;
                if (header.magic == "LZFu")
                    return true;
            }
            return false;
        }

        #region RTF STRING
        /// <summary>
        /// This preset text fills the start of the 4096-byte dictionary before decoding, so
        /// back-references into it resolve to these bytes.
        /// </summary>
        public static string rtfString = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss " +
                    "\\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n" +
                    "\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";
        #endregion

        #region DECODE FUNCTION
        /// <summary>
        /// This function decodes RTF compression.
        /// Take the rtf bytes and then decodes it and then
        /// resulting string is then convert to html string.
        /// </summary>
        public static string DecodeLZFU(ArrayManipulation arrayObj)
        {
            // encoding rtf string
            byte[] src = Encoding.ASCII.GetBytes(rtfString);

            arrayObj.Position = 0;

            LZFUHeader header = new LZFUHeader(arrayObj);

            // each group of one control byte and eight tokens (at most 17 bytes)
            // expands to at most 136 bytes, so the output never exceeds 8 times the input
            long maxUncompressedSize = arrayObj.array.Length * 8L;
            // A negative header size is treated as 0, and a size above the 8x bound is cut to it,
            // so a damaged header cannot force an oversized allocation.
            long uncompressedSize = Math.Min(Math.Max((long)header.uncompressedSize, 0L), maxUncompressedSize);

            byte[] dest = new byte[uncompressedSize];

            try
            {
                // check magic
                if (header.magic == "MELA")
                {
                    // A "MELA" body is stored uncompressed and follows the 16-byte header.
                    dest = arrayObj.ReadBytes(arrayObj.array.Length - 16);

                    return ConvertRTFToHTML(dest);
                }
                else if (header.magic == "LZFu")
                {
                    // initializing dictionary
                    int destIterator = 0; // destination iterator
                    byte[] dict = new byte[4096];
                    Buffer.BlockCopy(src, 0, dict, 0, src.Length);
                    int dictIterator = src.Length; // dictionary iterator

                    int x = 16; // header iterator

                    // Each control byte governs eight tokens. A literal token is one byte and a
                    // reference token is two bytes.
                    while (x < arrayObj.array.Length - 7)
                    {
                        int ctrlByte = arrayObj.ReadByte(true);

                        for (int n = 0; n < 8; n++)
                        {
                            #region SHIFTING 1 UNITS RIGHT
                            if (((ctrlByte >> n) & 1) == 1) // check if bit is 1 or 0
                            #endregion
                            {
                                #region IF CONTROL BIT IS HIGH
                                int byte1 = arrayObj.ReadByte(true) & 0xff;
                                int byte2 = arrayObj.ReadByte(true) & 0xff;

                                #region CALCULATE OFFSET
                                // Shifting by 4 units left because hexadecimal
                                // The meaning of relaxed offset is that it need to be calculate with 1 added. so 12bit's max is 4096.
                                int offset = (byte1 << 4) | (byte2 >> 4);

                                // Making offset of 12 bit 
                                //   this is like preserving first 12 bit ignoring rest or masking with (0000-1111-1111-1111)
                                offset &= 0xfff;
                                #endregion

                                #region CALCULATE LENGTH
                                // In this case masking with 15 or (0000-0000-0000-1111).
                                // and adding 2 because relaxed Length
                                int length = (byte2 & 0xf) + 2;
                                #endregion

                                // calculating
                                for (int y = 0; y < length; y++)
                                {
                                    // Output stops at the declared size, so a damaged stream
                                    // yields a truncated body instead of an overrun.
                                    if (destIterator >= dest.Length)
                                        return ConvertRTFToHTML(dest);

                                    int bufferIterator = (offset + y) % 4096;
                                    dest[destIterator++] = dict[bufferIterator % 4096];
                                    // Copied bytes are also written back into the dictionary, so a
                                    // reference may overlap the bytes it is producing.
                                    dict[dictIterator] = dict[bufferIterator];
                                    dictIterator++;

                                    // wrapping around the dictionary
                                    dictIterator %= 4096;
                                }
                                #endregion
                            }
                            else
                            {
                                #region IF CONTROL BIT IS LOW
                                if (destIterator >= dest.Length)
                                    return ConvertRTFToHTML(dest);

                                // copying next byte to dictionary string at position i.
                                dict[dictIterator] = arrayObj.ReadByte(false);

                                // with every line incremented by 1.
                                dictIterator++;

                                // wrapping around the dictionary
                                dictIterator %= 4096;

                                // copy the next byte to results string.
                                dest[destIterator++] = arrayObj.ReadByte(true);
                                #endregion
                            }
                        }
                    }
                    return ConvertRTFToHTML(dest);
                }
            }
            catch (Exception ex)
            {
                // Any read past the end still converts whatever was decoded so far, so a damaged
                // body gives partial HTML.
                return ConvertRTFToHTML(dest);
            }
            return null;
        }
        #endregion

        #region CONVERT RTF TO HTML
        /// <summary>
        /// Returns null when conversion throws; the error is shown to the user.
        /// </summary>
        private static string ConvertRTFToHTML(byte[] data)
        {
            try
            {
                // convert resulting string into RTF
                SmartRTFToHTML htmlConvert = new SmartRTFToHTML(data);
                return htmlConvert.htmlBody;
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return null;
        }
        #endregion
    }
}
