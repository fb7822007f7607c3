using System.Runtime.InteropServices;

namespace DralaNo.ReiserFS
{
    /// <summary>A key as the code compares it: the version-1 and version-2 disk keys brought to one form.</summary>
    public struct REISERFS_CPU_KEY
    {
        public uint k_dir_id;
        public uint k_objectid;
        public long k_offset;
        public int k_type;
    }

    /// <summary>The offset half of a version-1 key: 32-bit offset and uniqueness (the item type).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_OFFSET_V1
    {
        public uint k_offset;
        public int k_uniqueness;
    }

    /// <summary>The offset half of a version-2 key: a 60-bit offset and a 4-bit type in one 64-bit word.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_OFFSET_V2
    {
        public ulong v;
        public long k_offset { get { return (long)(v & 0x0FFFFFFFFFFFFFFFUL); } }
        public int k_type { get { return (int)(v >> 60); } }
    }

    /// <summary>The 16-byte key of an item on disk.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct REISERFS_KEY
    {
        [FieldOffset(0)] public uint k_dir_id;
        [FieldOffset(4)] public uint k_objectid;
        [FieldOffset(8)] public REISERFS_OFFSET_V1 k_offset_v1;
        [FieldOffset(8)] public REISERFS_OFFSET_V2 k_offset_v2;
    }

    /// <summary>The 24-byte head of a node: level, item count, free space and the right delimiting key.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_BLOCK_HEAD
    {
        public ushort blk_level;
        public ushort blk_nr_item;
        public ushort blk_free_space;
        public ushort blk_reserved;
        public REISERFS_KEY blk_right_delim_key;

        public unsafe REISERFS_BLOCK_HEAD(byte* buffer)
        {
            this = *(REISERFS_BLOCK_HEAD*)buffer;
        }
    }

    /// <summary>The 24-byte head of an item in a leaf: its key, entry count, length, location and key version.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_ITEM_HEAD
    {
        public REISERFS_KEY ih_key;
        public ushort ih_entry_count;
        public ushort ih_item_len;
        public ushort ih_item_location;
        public ushort ih_version;

        public unsafe REISERFS_ITEM_HEAD(byte* buffer)
        {
            this = *(REISERFS_ITEM_HEAD*)buffer;
        }
    }

    /// <summary>The 8-byte pointer of an internal node to a child block.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_DISK_KEY
    {
        public uint dc_block_number;
        public ushort dc_size;
        public ushort dc_reserved;
    }
}
