namespace OutlookRecovery.Saving
{
    /// <summary>
    /// this specifies the folder types
    /// </summary>
    public enum SpecialFolder : int
    {
        FolderNotSpecial = -1,
        FolderInbox = 0,
        FolderOutbox,
        FolderSent,
        FolderDeleted,
        FolderDraft,
        FolderMax
    }
}
