using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Pack = 1 gives 14 bytes. A 2-byte gap sits before the 4-byte descriptor identifier.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _AC_EntryDefinition
    {
        /// <summary>
        /// The Entry type
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public Int16 itemEntryValueType;
    
        /// <summary>
        /// The Value type
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public Int16 itemEntryType;
    
        [MarshalAs(UnmanagedType.I2)]
        public Int16 valuesArrayEntryOffset;
    
        [MarshalAs(UnmanagedType.I2)]
        public Int16 valuesArrayEntryNumber;
    
        /// <summary>
        /// No value. Not defined.
        /// </summary>
        private Int16 emptyValue;

        /// <summary>
        /// Descriptor related to NBD. Not the OffsetIdentifier
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 descriptorIdentifier;
    }
}
