// Stand-in for GeekInitiate, the maker's helper library (not available): the members this suite calls.
using System;
using System.Runtime.InteropServices;

namespace GeekInitiate
{
    public static class StructToBuffer
    {
        /// <summary>Lays the bytes over a structure of the type of the given one.</summary>
        public static object ByteArrayToStructure(byte[] buffer, object structure)
        {
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), structure.GetType());
            }
            finally
            {
                handle.Free();
            }
        }
    }

    /// <summary>A partition of a disk or of a clone image.</summary>
    public struct PartitionInfo
    {
        public long StartSector;
        public long SectorInPartition;
        public uint BytesPerSector;
        public ushort Type;
        public string FileSystem;
        public int ParentDrive;
        public string ParentDriveName;
    }
}
