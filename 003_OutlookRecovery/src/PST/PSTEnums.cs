namespace OutlookRecovery.PST
{
    /// <summary>
    /// Encryption applied on the data of the file
    /// </summary>
    public enum EncryptionType : byte
    {
        /// <summary>
        /// The member order fixes the underlying byte values: Simple is 0, Compressed 1,
        /// HighlyCompressed 2 and None 3.
        /// </summary>
        Simple,
        Compressed,
        HighlyCompressed,
        None
    }

    /// <summary>
    /// Kind of items a folder holds
    /// </summary>
    public enum PSTItemType : byte
    {
        Email,
        Contact,
        Appointment,
        Task,
        Activity,
        None
    }

    /// <summary>
    /// PSTReader.PstType holds one of these values and selects the 32-bit or 64-bit record layouts.
    /// </summary>
    public enum PSTType : byte
    {
        SixtyFour,
        ThirtyTwo
    }

    /// <summary>
    /// The names give the table signature byte each parser handles; none marks an unrecognised
    /// table.
    /// </summary>
    public enum TableType : byte
    {
        _6C,
        _7C,
        _8C,
        _9C,
        _A5,
        _AC,
        _BC,
        none
    }
}
