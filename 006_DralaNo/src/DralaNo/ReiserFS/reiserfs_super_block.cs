using System.Runtime.InteropServices;

namespace DralaNo.ReiserFS
{
    /// <summary>
    /// Pack=1 keeps the declared offsets, so s_inode_generation stays at byte 82 with no padding
    /// after s_reserved.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct reiserfs_super_block {
        /* 0 */    public uint s_block_count;             /* blocks count         */
        /* 4 */    public uint s_free_blocks;             /* free blocks count    */
        /* 8 */    public int s_root_block;               /* root block number    */
        /* 12 */   public uint s_journal_block;           /* journal block number    */
        /* 16 */   public uint s_journal_dev;             /* journal device number  */
        /* 20 */   public uint s_orig_journal_size;       /* size of the journal on FS creation.  used to make sure they don't overflow it */
        /* 24 */   public uint s_journal_trans_max;       /* max number of blocks in a transaction.  */
        /* 28 */   public uint s_journal_block_count;     /* total size of the journal. can change over time  */
        /* 32 */   public uint s_journal_max_batch;       /* max number of blocks to batch into a trans */
        /* 36 */   public uint s_journal_max_commit_age;  /* in seconds, how old can an async commit be */
        /* 40 */   public uint s_journal_max_trans_age;   /* in seconds, how old can a transaction be */
        /* 44 */   public ushort s_blocksize;             /* block size */
        /* 46 */   public ushort s_oid_maxsize;           /* max size of object id array, see get_objectid() commentary  */
        /* 48 */   public ushort s_oid_cursize;           /* current size of object id array */
        /* 50 */   public ushort s_state;                 /* valid or error */
        /* 52 */   /* reiserfs magic string indicates that file system is reiserfs */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
        public char[] s_magic;						/* copied fields see reiserfs_super_block in reiserfs_fs.h */
        /* 64 */   public uint s_hash_function_code;      /* indicate, what hash function is being use to sort names in a directory*/
        /* 68 */   public uint s_tree_height;             /* height of disk tree */
        /* 72 */   public uint s_bmap_nr;                 /* amount of bitmap blocks needed to address each block of file system */
        /* 76 */   public uint s_version;                 /* this field is only reliable on filesystem with non-standard journal
							                     * FS don't mount when journal requries standard place */
	    /* 80 */   public ushort s_reserved;              /* zero filled by mkreiserfs */
	    /* 82 */   public uint s_inode_generation;
	    /* 86 */   public uint s_flags;			  /* Right now used only by inode-attributes, if enabled */
	    /* 90 */   /* filesystem unique identifier */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] s_uuid;						/* copied fields see reiserfs_super_block in reiserfs_fs.h */
        /* 106 */ /* filesystem volume label */
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] s_volume_label;
        /* 122 */ [MarshalAs(UnmanagedType.ByValArray, SizeConst = 88)]
                  private char[] s_unused;
                  /// <summary>
                  /// The caller must pass at least 210 readable bytes, the highest offset used
                  /// being 122 + 88.
                  /// </summary>
                  public unsafe reiserfs_super_block(byte* buffer)
                  {
                      // Every number is read in the byte order of the host machine.
                      s_block_count = *(uint*)buffer;
                      s_free_blocks = *(uint*)(buffer + 4);
                      s_root_block = *(int*)(buffer + 8);
                      s_journal_block = *(uint*)(buffer + 12);
                      s_journal_dev = *(uint*)(buffer + 16);
                      s_orig_journal_size = *(uint*)(buffer + 20);
                      s_journal_trans_max = *(uint*)(buffer + 24);
                      s_journal_block_count = *(uint*)(buffer + 28);
                      s_journal_max_batch = *(uint*)(buffer + 32);
                      s_journal_max_commit_age = *(uint*)(buffer + 36);
                      s_journal_max_trans_age = *(uint*)(buffer + 40);
                      s_blocksize = *(ushort*)(buffer + 44);
                      s_oid_maxsize = *(ushort*)(buffer + 46);
                      s_oid_cursize = *(ushort*)(buffer + 48);
                      s_state = *(ushort *)(buffer + 50);
                      // Each byte is widened to a char on its own, so the magic text is read as
                      // single byte characters with no decoding.
                      s_magic = new char[12];
                      int i = 0;
                      for (; i < 12; i++)
                      {
                          // The magic text starts at byte 52 and takes 12 bytes, ending just
                          // before s_hash_function_code at 64.
                          s_magic[i] = (char)(*(byte*)(buffer + i + 52));
                      }
                      s_hash_function_code = *(uint*)(buffer + 64);
                      s_tree_height = *(uint*)(buffer + 68);
                      s_bmap_nr = *(uint*)(buffer + 72);
                      s_version = *(uint*)(buffer + 76);
                      s_reserved = *(ushort*)(buffer + 80);
                      // This value sits at byte 82 right after the 2 byte s_reserved, so the read
                      // is not aligned to 4.
                      s_inode_generation = *(uint*)(buffer + 82);
                      // s_flags sits at 86; with 4 bytes it ends at 90, where the uuid starts.
                      s_flags = *(uint*)(buffer + 86);
                      s_uuid = new char[16];
                      i = 0;
                      for (; i < 16; i++)
                      {
                          // The 16 uuid bytes are kept as raw values one per char and are never
                          // read as text.
                          s_uuid[i] = (char)(*(byte*)(buffer + i + 90) );
                      }
                      s_volume_label = new char[16];
                      i = 0;
                      for (; i < 16; i++)
                      {
                          // The label runs from byte 106 to 121 and can contain trailing zero
                          // bytes.
                          s_volume_label[i] = (char)(*(byte*)(buffer + i + 106 ) );
                      }
                      s_unused = new char[88];
                      i = 0;
                      for (; i < 88; i++)
                      {
                          // The 88 bytes from 122 fill the structure up to byte 210.
                          s_unused[i] = (char)(*(byte*)(buffer + i + 122));
                      }
                  }
    }
}
