using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Pack = 1 layout of 512 bytes: a 4-byte lead, 496 bytes of table data, then the type, a
    /// trailer, the table offset and the CRC.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _32Bit_AllocationTables
    {
        private Int32 emptyValues;
    
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=496)]
        public byte[] allocationTableData;
    
        [MarshalAs(UnmanagedType.I2)]
        public Int16 typeIndicator;
    
        /// <summary>
        /// There is not  any value. Don't know it's length also.
        /// </summary>
        private Int16 emptyValues1;
    
        [MarshalAs(UnmanagedType.U4)]
        public Int32 allocationTableOffset;
    
        [MarshalAs(UnmanagedType.U4)]
        public Int32 crc32;
    }
}
