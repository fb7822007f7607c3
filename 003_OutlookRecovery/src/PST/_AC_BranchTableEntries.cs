using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// An 8-byte branch entry that holds a key reference and a value reference.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _AC_BranchTableEntries
    {
        /// <summary>
        /// Key attribute in Branch Table Entry.<br />
        /// Refns to the HNID having TableHeaderEntry1 Array
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 firstValueTableEntryArray;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 valueRefTableEntryArray;
    }
}
