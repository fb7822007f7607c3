/*
 * Holds a 16-byte packed record, read field by field from an unmanaged buffer, and compares
 * records by value over all fields. Pack = 1 keeps the declared layout without padding: four
 * bytes, a uint at offset 4, three reserved bytes at 8, a byte at 11 and a uint at 12.
 */
namespace DralaNo.JFS
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public struct dasd
    {
        public byte thresh;
        public byte delta;
        public byte rsrvd1;
        public byte limit_hi;
        public uint limit_lo;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] rsrvd2;

        public byte used_hi;
        public uint used_lo;

        /// <summary>
        /// Reads 16 bytes from buffer, which must hold at least that many; the uint fields are read
        /// in the machine's byte order.
        /// </summary>
        public unsafe dasd(byte* buffer)
        {
            thresh = *buffer;
            delta = *(buffer + 1);
            rsrvd1 = *(buffer + 2);
            limit_hi = *(buffer + 3);
            limit_lo = *((uint*)(buffer + 4));
            // A struct built through this constructor always gets a fresh 3-byte array, so it
            // never reaches the null case in ==.
            rsrvd2 = new byte[3];
            for (int iLoop = 0; iLoop < 3; iLoop++)
            {
                rsrvd2[iLoop] = *(buffer + 8 + iLoop);
            }
            used_hi = *(buffer + 11);
            used_lo = *((uint*)(buffer + 12));
        }

        /// <summary>
        /// Compares every field, with the reserved array compared byte by byte. A
        /// default-constructed struct has a null rsrvd2, which equals only another null rsrvd2
        /// once the scalar fields match.
        /// </summary>
        public static bool operator ==(dasd dasd1, dasd dasd2)
        {
            bool ret = (dasd1.thresh == dasd2.thresh) &&
                (dasd1.delta == dasd2.delta) &&
                (dasd1.rsrvd1 == dasd2.rsrvd1) &&
                (dasd1.limit_hi == dasd2.limit_hi) &&
                (dasd1.limit_lo == dasd2.limit_lo) &&
                (dasd1.used_hi == dasd2.used_hi) &&
                (dasd1.used_lo == dasd2.used_lo);
            if (!ret)
                return false;
            else
            {
                if (dasd1.rsrvd2 == null || dasd2.rsrvd2 == null)
                    return dasd1.rsrvd2 == dasd2.rsrvd2;
                for (int iLoop = 0; iLoop < 3; iLoop++)
                {
                    if (dasd1.rsrvd2[iLoop] != dasd2.rsrvd2[iLoop])
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Defined through ==, so the two operators always agree, the null rsrvd2 case included.
        /// </summary>
        public static bool operator !=(dasd dasd1, dasd dasd2)
        {
            return !(dasd1 == dasd2);
        }
    }
}
