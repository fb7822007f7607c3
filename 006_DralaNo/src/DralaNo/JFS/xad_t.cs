/*
 * Holds one 16-byte extent descriptor copied from a raw buffer, with each field kept as stored and
 * split values left uncombined. The equality operators compare all seven fields, and a helper
 * compares the three-byte length array by content rather than by reference.
 */
using System;
using System.Runtime.InteropServices;

/*
 *  JFS Extent Type Structure		(xad_t)
 */


namespace DralaNo.JFS
{
    [StructLayout(LayoutKind.Sequential, Pack=1)]
   	public struct xad_t
	{
		public byte flag;							// 1 byte
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public short rsvrd;							// 2 bytes
        public byte off1;							// 1 byte
        public uint off2;							// 4 bytes
		[MarshalAs (UnmanagedType.ByValArray, SizeConst=3)]
		public byte[] len;							// 3 bytes
		public byte addr1;							// 1 byte
        public uint addr2;							// 4 bytes

        /// <summary>
        /// Reads 16 bytes in host byte order through unaligned pointer casts. The layout is flag at
        /// 0, rsvrd at 1, off1 at 3, off2 at 4 to 7, len at 8 to 10, addr1 at 11 and addr2 at 12 to
        /// 15, so the caller must supply at least 16 readable bytes.
        /// </summary>
        public unsafe xad_t(byte* buffer)
        {
            this.flag = *buffer;
            this.rsvrd = *(short*)(buffer + 1);
            this.off1 = *(byte*)(buffer + 3);
            this.off2 = *(uint*)(buffer + 4);
            this.len = new byte[3];
            for (int i = 0; i < 3; i++)
            {
                this.len[i] = *(byte*)(buffer + 8 + i);
            }
            this.addr1 = *(byte*)(buffer + 11);
            this.addr2 = *(uint*)(buffer + 12);
        }

        private static bool LenEquals(byte[] len1, byte[] len2)
        {
            // A default struct has a null len, so two defaults compare equal, while a default and
            // a parsed value do not.
            if (len1 == null || len2 == null) return len1 == len2;
            if (len1.Length != len2.Length) return false;
            for (int i = 0; i < len1.Length; i++)
            {
                if (len1[i] != len2[i]) return false;
            }
            return true;
        }

        #region Operator Overloading
        public static bool operator ==(xad_t xadt1, xad_t xadt2)
        {
            bool equalFlag = false;
            if ((xadt1.flag == xadt2.flag) && (xadt1.rsvrd  == xadt2.rsvrd) && (xadt1.off1 == xadt2.off1) && (xadt1.off2 == xadt2.off2) 
                && LenEquals(xadt1.len, xadt2.len) && (xadt1.addr1 == xadt2.addr1)&& (xadt1.addr2 == xadt2.addr2)) equalFlag = true;

            if (equalFlag == false) return false;
            else return true;

        }

        /// <summary>
        /// Mirrors == through De Morgan's law, so for any pair exactly one of the two operators
        /// returns true.
        /// </summary>
        public static bool operator !=(xad_t xadt1, xad_t xadt2)
        {
            bool notequalFlag = false;
            if ((xadt1.flag != xadt2.flag) || (xadt1.rsvrd != xadt2.rsvrd) || (xadt1.off1 != xadt2.off1) || (xadt1.off2 != xadt2.off2)
                || !LenEquals(xadt1.len, xadt2.len) || (xadt1.addr1 != xadt2.addr1) || (xadt1.addr2 != xadt2.addr2)) notequalFlag = true;

            if (notequalFlag == false) return false;
            else return true;
        }
        #endregion
	}


}
