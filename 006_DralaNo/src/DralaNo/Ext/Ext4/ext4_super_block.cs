using System.Runtime.InteropServices;

namespace DralaNo.Ext.Ext4
{
    /// <summary>
    /// The ext4 superblock as it lies on disk (1024 bytes, little-endian), 1024 bytes into the volume.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct ext4_super_block
    {
        /*0x00*/ public uint s_inodes_count;
        public uint s_blocks_count_lo;
        public uint s_r_blocks_count_lo;
        public uint s_free_blocks_count_lo;
        /*0x10*/ public uint s_free_inodes_count;
        public uint s_first_data_block;
        public uint s_log_block_size;
        public uint s_log_cluster_size;
        /*0x20*/ public uint s_blocks_per_group;
        public uint s_clusters_per_group;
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
        /*0xC8*/ public uint s_algorithm_usage_bitmap;
        public byte s_prealloc_blocks;
        public byte s_prealloc_dir_blocks;
        public ushort s_reserved_gdt_blocks;
        /*0xD0*/ public fixed byte s_journal_uuid[16];
        /*0xE0*/ public uint s_journal_inum;
        public uint s_journal_dev;
        public uint s_last_orphan;
        public fixed uint s_hash_seed[4];
        /*0xFC*/ public byte s_def_hash_version;
        public byte s_jnl_backup_type;
        public ushort s_desc_size;
        /*0x100*/ public uint s_default_mount_opts;
        public uint s_first_meta_bg;
        public uint s_mkfs_time;
        public fixed uint s_jnl_blocks[17];
        /*0x150*/ public uint s_blocks_count_hi;
        public uint s_r_blocks_count_hi;
        public uint s_free_blocks_count_hi;
        public ushort s_min_extra_isize;
        public ushort s_want_extra_isize;
        /*0x160*/ public uint s_flags;
        public ushort s_raid_stride;
        public ushort s_mmp_update_interval;
        public ulong s_mmp_block;
        /*0x170*/ public uint s_raid_stripe_width;
        public byte s_log_groups_per_flex;
        public byte s_checksum_type;
        public ushort s_reserved_pad;
        public ulong s_kbytes_written;
        /*0x180*/ public uint s_snapshot_inum;
        public uint s_snapshot_id;
        public ulong s_snapshot_r_blocks_count;
        /*0x190*/ public uint s_snapshot_list;
        public uint s_error_count;
        public uint s_first_error_time;
        public uint s_first_error_ino;
        /*0x1A0*/ public ulong s_first_error_block;
        public fixed byte s_first_error_func[32];
        /*0x1C8*/ public uint s_first_error_line;
        public uint s_last_error_time;
        public uint s_last_error_ino;
        public uint s_last_error_line;
        /*0x1D8*/ public ulong s_last_error_block;
        public fixed byte s_last_error_func[32];
        /*0x200*/ public fixed byte s_mount_opts[64];
        /*0x240*/ public uint s_usr_quota_inum;
        public uint s_grp_quota_inum;
        public uint s_overhead_blocks;
        public fixed uint s_backup_bgs[2];
        /*0x254*/ public fixed byte s_encrypt_algos[4];
        public fixed byte s_encrypt_pw_salt[16];
        /*0x268*/ public uint s_lpf_ino;
        public uint s_prj_quota_inum;
        public uint s_checksum_seed;
        /*0x274*/ public fixed uint s_reserved[98];
        /*0x3FC*/ public uint s_checksum;

        public ext4_super_block(byte* buffer)
        {
            this = *(ext4_super_block*)buffer;
        }
    }
}
