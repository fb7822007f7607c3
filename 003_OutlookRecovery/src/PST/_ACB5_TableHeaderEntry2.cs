using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// A 6-byte entry under Pack = 1: a 4-byte reference and a 2-byte count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _ACB5_TableHeaderEntry2
    {
        /// <summary>
        /// HNID which contains the data of the Leaf Table Entries Array
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 firstValueTableEntryArray;

        /// <summary>
        /// This is used to determine the number of arrays containing Leaf Table Entries
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public Int16 ValueArrayNumber;
    }
}
