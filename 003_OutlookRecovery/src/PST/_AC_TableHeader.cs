using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Pack = 1 gives a 40-byte header. The private fields keep every public field at its on-disk
    /// offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _AC_TableHeader
    {
        [MarshalAs(UnmanagedType.I1)]
        public byte tableHeaderType;

        /// <summary>
        /// Empty Values or still to be determined
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public byte emptyValues;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
        private byte[] unknown;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 valuesArrayEntrySize;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 tableHeaderIndexReference;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 valuesArrayEntryReference;

        /// <summary>
        /// Empty Values or still to be determined
        /// </summary>
        private Int32 emptyValue;

        /// <summary>
        /// The number of entry definitions to read from tableArrayEntriesReference.
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public Int16 entryDefinitionsAmount;
    
        [MarshalAs(UnmanagedType.I4)]
        public Int32 tableArrayEntriesReference;

        /// <summary>
        /// Empty Values or still to be determined
        /// </summary>
        private Int64 emptyValue1;

        /// <summary>
        /// Empty Values or still to be determined
        /// </summary>
        private Int32 unknown1;
    }
}
