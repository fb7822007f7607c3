using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace DralaNo.Ext.EXT2_3
{
    /// <summary>The ext2/ext3 superblock as it lies on disk, 1024 bytes into the volume (little-endian).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct Ext2SuperBlock
    {
        /*0x00*/ public uint s_inodes_count;
        public uint s_blocks_count;
        public uint s_r_blocks_count;
        public uint s_free_blocks_count;
        /*0x10*/ public uint s_free_inodes_count;
        public uint s_first_data_block;
        public uint s_log_block_size;
        public uint s_log_frag_size;
        /*0x20*/ public uint s_blocks_per_group;
        public uint s_frags_per_group;
        public uint s_inodes_per_group;
        public uint s_mtime;
        /*0x30*/ public uint s_wtime;
        public ushort s_mnt_count;
        public short s_max_mnt_count;
        public ushort s_magic;
        public ushort s_state;
        public ushort s_errors;
        public ushort s_minor_rev_level;
        /*0x40*/ public uint s_lastcheck;
        public uint s_checkinterval;
        public uint s_creator_os;
        public uint s_rev_level;
        /*0x50*/ public ushort s_def_resuid;
        public ushort s_def_resgid;
        public uint s_first_ino;
        public ushort s_inode_size;
        public ushort s_block_group_nr;
        public uint s_feature_compat;
        /*0x60*/ public uint s_feature_incompat;
        public uint s_feature_ro_compat;
        /*0x68*/ public fixed byte s_uuid[16];
        /*0x78*/ public fixed byte s_volume_name[16];
        /*0x88*/ public fixed byte s_last_mounted[64];

        public Ext2SuperBlock(byte[] buffer)
        {
            fixed (byte* p = buffer)
                this = *(Ext2SuperBlock*)p;
        }
    }

    /// <summary>An ext2/ext3 block group descriptor (32 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct Ext2GroupDesc
    {
        public uint bg_block_bitmap;
        public uint bg_inode_bitmap;
        public uint bg_inode_table;
        public ushort bg_free_blocks_count;
        public ushort bg_free_inodes_count;
        public ushort bg_used_dirs_count;
        public ushort bg_pad;
        public fixed uint bg_reserved[3];

        public Ext2GroupDesc(byte* buffer)
        {
            this = *(Ext2GroupDesc*)buffer;
        }
    }

    /// <summary>An ext2/ext3 inode: mode, size, times, block count and the 15 block pointers.</summary>
    public struct Ext2Inode
    {
        public ushort mode;
        public ushort uid;
        public uint size;              // i_size, low 32 bits
        public uint atime;
        public uint ctime;
        public uint mtime;
        public uint dtime;
        public ushort gid;
        public ushort LinksCount;
        public uint BlocksCount;       // 512-byte sectors held
        public uint flags;
        public uint[] BlockPointers;   // 12 direct, single, double and triple indirect
        public uint SizeHigh;          // i_size_high (i_dir_acl)

        public unsafe Ext2Inode(byte* buffer)
        {
            mode = *(ushort*)buffer;
            uid = *(ushort*)(buffer + 2);
            size = *(uint*)(buffer + 4);
            atime = *(uint*)(buffer + 8);
            ctime = *(uint*)(buffer + 12);
            mtime = *(uint*)(buffer + 16);
            dtime = *(uint*)(buffer + 20);
            gid = *(ushort*)(buffer + 24);
            LinksCount = *(ushort*)(buffer + 26);
            BlocksCount = *(uint*)(buffer + 28);
            flags = *(uint*)(buffer + 32);
            BlockPointers = new uint[15];
            for (int i = 0; i < 15; i++)
                BlockPointers[i] = *(uint*)(buffer + 40 + i * 4);
            SizeHigh = *(uint*)(buffer + 108);
        }

        /// <summary>i_size with its high 32 bits.</summary>
        public long Size
        {
            get { return (long)SizeHigh << 32 | size; }
        }
    }

    /// <summary>A directory entry (ext2_dir_entry_2): inode, record length, name length, file type; the name follows.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Ext2DirEntry1
    {
        public uint InodeNumber;
        public ushort DirectoryEntryLength;
        public byte NameLen;
        public byte FileType;
    }

    /// <summary>A file or folder that an ext scan found, with its inode's details.</summary>
    public struct Filedetails
    {
        public string Filename;
        public ulong Inode;
        public ulong ParentInode;
        public uint FileType;
        public long Isize;
        public DateTime Creationtime;
        public DateTime Accesstime;
        public DateTime Modificationtime;
        public ArrayList Child;
    }
}
