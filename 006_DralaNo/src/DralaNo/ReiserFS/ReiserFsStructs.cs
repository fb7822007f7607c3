using System;
using System.Collections;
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

    /// <summary>A directory entry head (16 bytes): hash offset, the entry's key and where its name lies in the item.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_DIRECTORY_HEAD
    {
        public uint deh_offset;
        public uint deh_dir_id;
        public uint deh_objectid;
        public ushort deh_location;
        public ushort deh_state;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_STAT1_UNION
    {
        public uint sd_rdev;
    }

    /// <summary>A version-1 stat item (32 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_STAT1
    {
        public ushort sd_mode;
        public ushort sd_nlink;
        public ushort sd_uid;
        public ushort sd_gid;
        public uint sd_size;
        public uint sd_atime;
        public uint sd_mtime;
        public uint sd_ctime;
        public REISERFS_STAT1_UNION u;      // rdev, or blocks
        public uint sd_first_direct_byte;
    }

    /// <summary>A version-2 stat item (44 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REISERFS_STAT2
    {
        public ushort sd_mode;
        public ushort sd_attrs;
        public uint sd_nlink;
        public ulong sd_size;
        public uint sd_uid;
        public uint sd_gid;
        public uint sd_atime;
        public uint sd_mtime;
        public uint sd_ctime;
        public uint sd_blocks;
        public REISERFS_STAT1_UNION u;      // rdev, or generation
    }

    /// <summary>The file type bits of a stat item's mode.</summary>
    public enum EntryType
    {
        None = 0,
        S_IFIFO = 0x1000,
        S_IFCHR = 0x2000,
        S_IFDIR = 0x4000,
        S_IFBLK = 0x6000,
        S_IFREG = 0x8000,
        S_IFLNK = 0xA000,
        S_IFSOCK = 0xC000
    }

    /// <summary>What the items of a file read from a leaf are handed to.</summary>
    public enum CallBack
    {
        None,
        PerformListDirCallback,
        PerformGetFileDirect,
        PerformGetFileIndirect
    }

    /// <summary>What a ReiserFS scan keeps of an object: its stat data, name, parent, children and the blocks of its items.</summary>
    public struct InodeData
    {
        public string Name;
        public ulong InodeNumber;
        public ulong PrentInode;
        public EntryType FileType;
        public long Isize;
        public DateTime Creationtime;
        public DateTime Accesstime;
        public DateTime Modificationtime;
        public SortedList Child;
        public ArrayList BlockNumber;
        public InodeOffset CurrentInodeOffset;   // the object and the leaf holding its stat item
        public InodeOffset ParentInodeOffset;
    }

    /// <summary>Where an object and its parent were found.</summary>
    public struct SaveChildInfo : IComparable
    {
        public InodeOffset ParentInodeOffset;
        public InodeOffset CurrentInodeOffset;

        public int CompareTo(object obj)
        {
            SaveChildInfo other = (SaveChildInfo)obj;
            int parent = ParentInodeOffset.CompareTo(other.ParentInodeOffset);
            return parent != 0 ? parent : CurrentInodeOffset.CompareTo(other.CurrentInodeOffset);
        }
    }
}
