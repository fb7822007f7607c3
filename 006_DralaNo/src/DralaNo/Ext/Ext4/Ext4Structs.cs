using System;
using System.Runtime.InteropServices;

namespace DralaNo.Ext.Ext4
{
    /// <summary>An ext4 inode: mode, size, times and i_block (60 bytes: an extent tree or inline data).</summary>
    public struct ext4_inode
    {
        public ushort i_mode;
        public ushort i_uid;
        public uint i_size_lo;
        public uint i_atime;
        public uint i_ctime;
        public uint i_mtime;
        public uint i_dtime;
        public ushort i_gid;
        public ushort i_links_count;
        public uint i_blocks_lo;
        public uint i_flags;
        public byte[] i_block;
        public uint i_generation;
        public uint i_file_acl_lo;
        public uint i_size_high;

        public unsafe ext4_inode(byte* buffer)
        {
            i_mode = *(ushort*)buffer;
            i_uid = *(ushort*)(buffer + 2);
            i_size_lo = *(uint*)(buffer + 4);
            i_atime = *(uint*)(buffer + 8);
            i_ctime = *(uint*)(buffer + 12);
            i_mtime = *(uint*)(buffer + 16);
            i_dtime = *(uint*)(buffer + 20);
            i_gid = *(ushort*)(buffer + 24);
            i_links_count = *(ushort*)(buffer + 26);
            i_blocks_lo = *(uint*)(buffer + 28);
            i_flags = *(uint*)(buffer + 32);
            i_block = new byte[60];
            Marshal.Copy((IntPtr)(buffer + 40), i_block, 0, 60);
            i_generation = *(uint*)(buffer + 100);
            i_file_acl_lo = *(uint*)(buffer + 104);
            i_size_high = *(uint*)(buffer + 108);
        }
    }

    /// <summary>The 12-byte head of an extent-tree node (magic 0xF30A).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ext4_extent_header
    {
        public ushort eh_magic;
        public ushort eh_entries;
        public ushort eh_max;
        public ushort eh_depth;
        public uint eh_generation;
    }

    /// <summary>A leaf entry: ee_len blocks of the file from ee_block lie at the 48-bit block ee_start.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ext4_extent
    {
        public uint ee_block;
        public ushort ee_len;
        public ushort ee_start_hi;
        public uint ee_start_lo;
    }

    /// <summary>An index entry: the node for the file's blocks from ei_block lies at the 48-bit block ei_leaf.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ext4_extent_idx
    {
        public uint ei_block;
        public uint ei_leaf_lo;
        public ushort ei_leaf_hi;
        public ushort ei_unused;
    }

    /// <summary>The entries of the extent-tree root in i_block: leaves (depth 0) or indexes.</summary>
    public struct ext4_tree_data
    {
        public ext4_extent[] Extent;
        public ext4_extent_idx[] Leaf;
    }

    /// <summary>The extent-tree root in an inode's i_block: its head and up to 4 entries.</summary>
    public struct ext4_dtree_SavingData
    {
        public ext4_extent_header Header;
        public ext4_tree_data TreeData;

        public unsafe ext4_dtree_SavingData(byte[] iBlock)
        {
            fixed (byte* p = iBlock)
            {
                Header = *(ext4_extent_header*)p;
                int count = Math.Min((int)Header.eh_entries, 4);
                TreeData.Extent = new ext4_extent[Header.eh_depth == 0 ? count : 0];
                TreeData.Leaf = new ext4_extent_idx[4];
                for (int i = 0; i < count; i++)
                {
                    if (Header.eh_depth == 0)
                        TreeData.Extent[i] = *(ext4_extent*)(p + 12 + i * 12);
                    else
                        TreeData.Leaf[i] = *(ext4_extent_idx*)(p + 12 + i * 12);
                }
            }
        }
    }

    /// <summary>An extent-tree node read from a block: its head.</summary>
    public struct ext4_dtree
    {
        public ext4_extent_header Header;

        public unsafe ext4_dtree(byte[] block)
        {
            Header = new ext4_extent_header();
            if (block != null && block.Length >= 12)
                fixed (byte* p = block)
                    Header = *(ext4_extent_header*)p;
        }
    }
}
