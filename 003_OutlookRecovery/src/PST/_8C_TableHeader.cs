using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// A 12-byte header: an 8-byte size field followed by a 4-byte entry value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _8C_TableHeader
    {
        /// <summary>
        /// Describes the identifier size that we rather need to read
        /// </summary>
        [MarshalAs(UnmanagedType.I8)]
        public Int64 tableEntryIdentifierSize;

        /// <summary>
        /// Describes the value of the tableEntry
        /// used later to retrieve table entries.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 tableEntryValue;
    }
}
