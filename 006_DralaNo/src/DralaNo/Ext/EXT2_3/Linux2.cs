/*
 * Lays out twelve bytes, offsets 116 to 127 per the field comments: fragment number and size, a
 * 16-bit pad and eight reserved bytes. Sequential layout with Pack = 1 stops padding so the fields
 * can be overlaid on raw bytes, and the private reserved bytes are read only through a string
 * property.
 */
using System;

namespace DralaNo.Ext.EXT2_3
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct Linux2
    {
        /* 116 */
        public byte LIFrag;        /* Fragment number */
        /* 117 */
        public byte LIFsize;       /* Fragment size */
        /* 118 */
        public Int16 Pad1;         /* (ext4) */
        //Linux reserved
        /* 120 */
        private byte tempLIReserved20;
        /* 121 */
        private byte tempLIReserved21;
        /* 122 */
        private byte tempLIReserved22;
        /* 123 */
        private byte tempLIReserved23;
        /* 124 */
        private byte tempLIReserved24;
        /* 125 */
        private byte tempLIReserved25;
        /* 126 */
        private byte tempLIReserved26;
        /* 127 */
        private byte tempLIReserved27;

        /// <summary>
        /// Each byte casts to one char in U+0000 to U+00FF, so the result is always eight chars
        /// long, and zero bytes stay in it as '\0' characters.
        /// </summary>
        public string LIReserved2
        {
            get
            {
                string temp = "";
                temp += (Char)tempLIReserved20;
                temp += (Char)tempLIReserved21;
                temp += (Char)tempLIReserved22;
                temp += (Char)tempLIReserved23;
                temp += (Char)tempLIReserved24;
                temp += (Char)tempLIReserved25;
                temp += (Char)tempLIReserved26;
                temp += (Char)tempLIReserved27;
                return temp;
            }
        }





    }
}
