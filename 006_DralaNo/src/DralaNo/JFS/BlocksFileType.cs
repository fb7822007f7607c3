namespace DralaNo.JFS
{
    /// <summary>The file types that directory entries record (as ext2 numbers them).</summary>
    public enum BlocksFileType : uint
    {
        UnknownType = 0,
        RegularFileType = 1,
        DirectoryType = 2,
        CharacterDeviceType = 3,
        BlockDeviceType = 4,
        FifoType = 5,
        SocketType = 6,
        SymbolicLinkType = 7
    }
}
