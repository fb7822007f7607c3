/*
 * Maps the on-disk ReiserFS superblock onto a managed struct, so that a raw byte buffer read from
 * a volume can be viewed as named superblock fields in one marshalling step.
 */
using System.Runtime.InteropServices;

namespace Recovery.FileSystems.Defs
{
	#region ReiserFS

	/// <summary>
	/// Pack = 1 removes alignment padding, so each field starts at the byte offset in its leading
	/// comment; for example, s_inode_generation sits at 82, straight after the two-byte s_reserved
	/// at 80.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct reiserfs_super_block
	{
		/* 0 */
		public uint s_block_count;              /* sbd_blocks        */
		/* 4 */
		public uint s_free_blocks;              /* sbd_free_blocks   */
		/* 8 */
		public int s_root_block;                /* sbd_root_block    */
		/* 12 */
		public uint s_journal_block;            /* sbd_journal_block */
		/* 16 */
		public uint s_journal_dev;              /* sbd_journal_dev   */
		/* 20 */
		public uint s_orig_journal_size;
		/* 24 */
		public uint s_journal_trans_max;
		/* 28 */
		public uint s_journal_block_count;
		/* 32 */
		public uint s_journal_max_batch;
		/* 36 */
		public uint s_journal_max_commit_age;
		/* 40 */
		public uint s_journal_max_trans_age;
		/* 44 */
		public ushort s_blocksize;              /* sbd_blocksize     */
		/* 46 */
		public ushort s_oid_maxsize;            /* sbd_oid_maxsize   */
		/* 48 */
		public ushort s_oid_cursize;            /* sbd_oid_cursize   */
		/* 50 */
		public ushort s_state;                  /* sbd_umount_state  */
		/* 52 */
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
		public char[] s_magic;
		/* 64 */
		public uint s_hash_function_code;
		/* 68 */
		public uint s_tree_height;              /* sbd_tree_height (depth)   */
		/* 72 */
		public uint s_bmap_nr;
		/* 76 */
		public uint s_version;
		/* 80 */
		public ushort s_reserved;
		/* 82 */
		public uint s_inode_generation;
		/* 86 */
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=124)]
		private char[] s_unused;

		/// <summary>
		/// Builds the struct from a raw superblock buffer that begins at offset 0.
		/// </summary>
		public reiserfs_super_block(byte[] buffer)
		{
			// Assigning to this replaces every field at once with the helper's result; the default
			// instance is passed to supply the target type.
			this = (reiserfs_super_block)GeekInitiate.StructToBuffer.ByteArrayToStructure(buffer, default(reiserfs_super_block));
		}
	}

	#endregion

}
