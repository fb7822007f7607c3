using System;
using System.Runtime.InteropServices;
using OutlookRecovery;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Pack = 1 layout with two 500-byte arrays, so the record is 1010 bytes, unlike the 8585 node.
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
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 500)]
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
