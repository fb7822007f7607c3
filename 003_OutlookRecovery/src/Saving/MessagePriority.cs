namespace OutlookRecovery.Saving
{
    /// <summary>
    /// message priority
    /// </summary>
    public enum MessagePriority : byte
    {
        /// <summary>
        /// Normal, Low and High are 2, 1 and 3, so Low sorts below Normal.
        /// </summary>
        Normal = 2,
        Low = 1,
        High = 3
    }
}
