namespace OutlookRecovery.Saving
{
    /// <summary>
    /// <see cref="FolderStore"/>, <see cref="FolderNamespace"/> methods give
    /// you this handle to enumerate folders/messages.
    /// </summary>
    public struct IDStore
    {
        public uint num;
    }
}
