using System;
using System.Runtime.InteropServices;
using OutlookRecovery;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Pack = 1 layout with a 500-byte array and a 2-byte type indicator, so the record is 512 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _32Bit_8686_IndexNode
    {
        /// <summary>
        /// This is unknown.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 500)]
        private byte[] unknown1;
    
        /// <summary>
        /// T5 in case of PST for Outlook 2003
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private byte[] typeIndicator;

        /// <summary>
        /// No value in Outlook 2003 tested. But cannot confirm.
        /// </summary>
        private short unknown2;
        
        [MarshalAs(UnmanagedType.U4)]
        public Int32 backPointer;

        [MarshalAs(UnmanagedType.U4)]
        public Int32 crc32;
    }
}
