using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// This struct has no layout attribute because tableData and externalFlag are filled after
    /// parsing, not marshalled.
    /// </summary>
    public struct _BC_LeafTableEntries
    {
        /// <summary>
        /// 0x7C_REFN identifier  specifying the Entry Type Defintion
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 itemIdentifier;
    
        /// <summary>
        /// DataType refers to the Item Data
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 itemDataType;
    
        /// <summary>
        /// descriptor identifier to be used to retrieve later on
        /// the descriptor entries.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 itemEntryValue;

        /// <summary>
        /// Representing the data for the particular
        /// table
        /// </summary>
        public byte[] tableData;

        /// <summary>
        /// This flag holds a value describing
        /// whether the data is to be taken from
        /// valuesArrayEntryOffset or from external reference
        /// </summary>
        public bool externalFlag;
    } 
}
