using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// A 512-byte 64-bit allocation page: 496 data bytes, type, padding, CRC and an 8-byte offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _64Bit_AllocationTable
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=496)]
        public byte[] allocationTableData;

        /// <summary>
        /// Graphics T2
        /// Normal T1
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public Int16 typeIndicator;

        /// <summary>
        /// Empty Values
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public Int16 emptyValues;

        [MarshalAs(UnmanagedType.U4)]
        public Int32 crc32;
    
        [MarshalAs(UnmanagedType.U8)]
        public Int64 allocationTableOffset;
    }
}
