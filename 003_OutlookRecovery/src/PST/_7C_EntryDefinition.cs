namespace OutlookRecovery.PST
{
    /// <summary>
    /// This structure holds all the data for Entry Definition Type 7C.
    /// </summary>
    public struct _7C_EntryDefinition
    {
        /// <summary>
        /// Contains the Value Type
        /// </summary>
        public short itemEntryValueType;
    
        /// <summary>
        /// Contains the Type of the Value
        /// </summary>
        public short itemEntryType;
    
        /// <summary>
        /// This is used only when externalFlag is false; otherwise the data comes through an
        /// external reference.
        /// </summary>
        public short valuesArrayEntryOffset;
    
        /// <summary>
        /// The entry size is at most 255 bytes.
        /// </summary>
        public byte valuesArrayEntrySize;
    
        public byte valuesArrayEntryNumber;

        /// <summary>
        /// This is not mapped in data structure though it's a part of the structure.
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
