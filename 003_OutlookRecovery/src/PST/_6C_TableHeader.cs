using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// This structure is contained in the first 8 bytes of the allocationTableData[] array.<br />
    /// First physical structure of the LocalDescriptor of type A3, A4, A5, A6, 60, 8C, 9C and so on 
    /// that holds the data for body and etc.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _6C_TableHeader
    {
        /// <summary>
        /// Actually one byte, an 8 bit flag of index two reference as the value of the Table Header.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 tableHeaderIndexReference;

        /// <summary>
        /// Actually one byte, an 8 bit flag of index reference as the value of the Table Entry.
        /// A5 refns to itself,
        /// A4 refns to the backpointer of HID A4.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ValuesArrayEntriesIndexReference;
    } 
}
