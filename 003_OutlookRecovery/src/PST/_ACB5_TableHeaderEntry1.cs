using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// An 8-byte pair of heap references to the two arrays read next.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _ACB5_TableHeaderEntry1
    {
        /// <summary>
        /// HNID containing the data of B5 TableHeader Entry Array.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 firstValueTableEntryArray;

        /// <summary>
        /// HNID containing the data of TableHeaderEntry2 Array
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 valueRefTableEntryArray;
    }
}
