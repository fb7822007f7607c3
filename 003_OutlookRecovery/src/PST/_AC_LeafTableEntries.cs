using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// A 6-byte leaf entry: a reference and a 2-byte array count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _AC_LeafTableEntries
    {
        /// <summary>
        /// HNID refns to Entry Definition HID
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 firstValueTableEntryArray;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 ValueArrayNumber;
    }
}
