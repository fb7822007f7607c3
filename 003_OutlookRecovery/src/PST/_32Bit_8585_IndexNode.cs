using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Pack = 1 keeps the marshalled layout byte-exact to the on-disk node. The fields total 512
    /// bytes, ending with the back pointer and CRC.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _32Bit_8585_IndexNode
    {
        [MarshalAs(UnmanagedType.U4)]
        public Int32 nextNodeBackPointer;

        [MarshalAs(UnmanagedType.U4)]
        public Int32 nextNodeOffset;
    
        /// <summary>
        /// This is unknown.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=488)]
        private byte[] unknown;

        private byte unknown1;

        private byte unknown2;
    
        /// <summary>
        /// No value in Outlook 2003 tested. But cannot confirm.
        /// </summary>
        private byte emptyValue;

        /// <summary>
        /// No value in Outlook 2003 tested. But cannot confirm.
        /// </summary>
        private byte emptyValue1;
    
        /// <summary>
        /// T5 in case of PST for Outlook 2000 to 2003
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
        private byte[] typeIndicator;

        /// <summary>
        /// No value in Outlook 2003 tested. But cannot confirm.
        /// </summary>
        private short unknown3;
        
        [MarshalAs(UnmanagedType.U4)]
        public Int32 backPointer;

        [MarshalAs(UnmanagedType.U4)]
        public Int32 crc32;
    }
}
