namespace DralaNo.FindPartition
{
    /// <summary>A volume found by a partition finder: where its superblock lies, the superblock, and its file system.</summary>
    public struct PartEntry
    {
        public long superblockOffset;
        public object SuperBlock;
        public string pFileSystem;
    }
}
