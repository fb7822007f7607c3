using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// The 64-bit node is 512 bytes; here the CRC comes before an 8-byte back pointer, the reverse
    /// of the 32-bit order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _64Bit_8686_IndexNode
    {
        /// <summary>
        /// This is unknown.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=496)]
        private byte[] unknown1;
    
        /// <summary>
        /// T5 in case of PST for Outlook 2003
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
        private byte[] typeIndicator;

        /// <summary>
        /// No value in Outlook 2003 tested. But cannot confirm.
        /// </summary>
        private Int16 unknown2;

        [MarshalAs(UnmanagedType.U4)]
        public Int32 crc32;
        
        [MarshalAs(UnmanagedType.U8)]
        public Int64 backPointer;
    }
}
