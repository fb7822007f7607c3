using System;
using System.Runtime.InteropServices;

namespace DralaNo.FindPartition
{
    /// <summary>The first 104 bytes of an ext2/3/4 superblock, as they lie on disk.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tempSupperBlock1
    {
        public uint s_inodes_count;
        public uint s_blocks_count;
        public uint s_r_blocks_count;
        public uint s_free_blocks_count;
        public uint s_free_inodes_count;
        public uint s_first_data_block;
        public uint s_log_block_size;
        public uint s_log_frag_size;
        public uint s_blocks_per_group;
        public uint s_frags_per_group;
        public uint s_inodes_per_group;
        public uint s_mtime;
        public uint s_wtime;
        public ushort s_mnt_count;
        public short s_max_mnt_count;
        public ushort s_magic;
        public ushort s_state;
        public ushort s_errors;
        public ushort s_minor_rev_level;
        public uint s_lastcheck;
        public uint s_checkinterval;
        public uint s_creator_os;
        public uint s_rev_level;
        public ushort s_def_resuid;
        public ushort s_def_resgid;
        public uint s_first_ino;
        public ushort s_inode_size;
        public ushort s_block_group_nr;
        public uint s_feature_compat;
        public uint s_feature_incompat;
        public uint s_feature_ro_compat;
    }

    public partial struct SupperBlock
    {
        /// <summary>The superblock at the pointer: its first 136 bytes are read.</summary>
        unsafe public SupperBlock(byte* buffer)
        {
            sb1 = *(tempSupperBlock1*)buffer;
            byte[] head = new byte[136];
            Marshal.Copy((IntPtr)buffer, head, 0, head.Length);
            sb2 = new tempSupperBlock2(ref head, 0);
        }
    }
}
