using System;
using System.Collections;
using System.Collections.Generic;
using GeekInitiate;
using DralaNo.ReiserFS;
using Recovery.Partitions;
using Recovery.ReadDisk;
using Recovery.FileSystems;
using Partition = Recovery.Partitions.Partition;

namespace DralaNo.FindPartition
{
    /// <summary>
    /// Findpartition class for ReiserFs file system
    /// </summary>

    internal partial class FindPartitionReiserFs : FindPartitions
    {
        const int SizeOf_REISERFS_BLOCK_HEAD = 24;
        const int SizeOf_REISERFS_ITEM_HEAD = 24;
        const int SizeOf_REISERFS_KEY = 16;
        REISERFS_CPU_KEY _rootKey;
        readonly Stack<string> _partitionUidList = new Stack<string>();
        int found_part = 0;
        

        public FindPartitionReiserFs()
            : base()
        {
            _rootKey.k_dir_id = 1;
            _rootKey.k_objectid = 2;
            _rootKey.k_offset = 1;
            _rootKey.k_type = 500;

        }
        public FindPartitionReiserFs(SectorReader SReader)
            : base(SReader)
        {
            _rootKey.k_dir_id = 1;
            _rootKey.k_objectid = 2;
            _rootKey.k_offset = 1;
            _rootKey.k_type = 500;
        }
        public FindPartitionReiserFs(long DriveSize,int driveNumber, ref SortedList partitionList)
            : base(DriveSize, driveNumber, ref partitionList)
        {
            _rootKey.k_dir_id = 1;
            _rootKey.k_objectid = 2;
            _rootKey.k_offset = 1;
            _rootKey.k_type = 500;
        }
        /// <summary>
        /// Gets unsafe integer of find partition
        /// </summary>
        /// <param name="sectorNumber"></param>
        /// <param name="drive"></param>
        /// <param name="bufferPointer"></param>
        /// <returns></returns>
        public override unsafe int FindPartition(long sectorNumber, ref Partition.LogicalDrive drive, byte* bufferPointer)
        {

            byte* TempBufferPointer = bufferPointer;
            found_part = 0;
            FindPartitions.Incr = 512;
            int numberOfSector = (int)FileSystem.SecPerBuffHit * 512;
            int i = 0;

            while (i < numberOfSector)
            {
                FindPartitions.CurrentSector = sectorNumber + i / 512;

                if (*(TempBufferPointer + 52) != 'R' ||
                    *(TempBufferPointer + 53) != 'e' ||
                    *(TempBufferPointer + 54) != 'I' ||
                    *(TempBufferPointer + 55) != 's' ||
                    *(TempBufferPointer + 56) != 'E' ||
                    *(TempBufferPointer + 57) != 'r')
                {
                    TempBufferPointer = TempBufferPointer + FindPartitions.Incr;

                }
                else
                {
                    reiserfs_super_block TempSupperBlock = new reiserfs_super_block(TempBufferPointer);
                    bool ShouldAddpartition = false;

                    if (ValidateSuperBlock(TempSupperBlock))
                    {

                        long np = 65536 / TempSupperBlock.s_blocksize + 3 + TempSupperBlock.s_orig_journal_size;

                        if (TempSupperBlock.s_blocksize == 1024 || TempSupperBlock.s_blocksize == 512) np++;
                        string temp = new string(TempSupperBlock.s_uuid);
                        Stack<long> tempRootSector = new Stack<long>();
                        if (!_partitionUidList.Contains(temp))
                        {

                            long r = CurrentSector + np * (TempSupperBlock.s_blocksize / 512);
                            bool rootfound = false;
                            bool removeLabelFound = false;
                            for (long p = r; p > FindPartitions.CurrentSector; p -= 1024)
                            {
                                byte[] Validated_Buffer = TempObjSectorReader.ReadSector(p, 1024);


                                fixed (byte* BufptrTemp = Validated_Buffer)
                                {
                                    byte* TempRootbuf = BufptrTemp;
                                    for (long k = 0; k < Validated_Buffer.Length; k += 512)
                                    {
                                        if (*(TempRootbuf + 52) == 'R' &&
                                            *(TempRootbuf + 53) == 'e' &&
                                            *(TempRootbuf + 54) == 'I' &&
                                            *(TempRootbuf + 55) == 's' &&
                                            *(TempRootbuf + 56) == 'E' &&
                                            *(TempRootbuf + 57) == 'r')
                                        {
                                            removeLabelFound = true;
                                            break;
                                        }
                                        if (k + TempSupperBlock.s_blocksize <= Validated_Buffer.Length && IsLeaf(TempRootbuf, TempSupperBlock.s_blocksize) == 0)
                                        {
                                            rootfound = ValidateStartSector(TempSupperBlock, np, p + k / 512, tempRootSector);
                                            if (!rootfound)
                                                rootfound = ValidateStartSector(TempSupperBlock, np + 1, p + k / 512, tempRootSector);
                                        }
                                        TempRootbuf = TempRootbuf + 512;
                                    }
                                    if (rootfound || removeLabelFound) 
                                    {
                                        break;
                                    }

                                }
                            }

                            if (tempRootSector.Count > 0)
                            {
                                ShouldAddpartition = true;
                                FindPartitions.StartingValue = tempRootSector.Pop();
                            }
                        }
                        string uid = new string(TempSupperBlock.s_uuid);
                        if (!_partitionUidList.Contains(uid) && ShouldAddpartition) 
                        {

                            _partitionUidList.Push(uid);
                            int iReturn = SaveData(ref FindPartitions.PList, ref TempSupperBlock,ref drive);
                            found_part = found_part == 1 ? 1 : iReturn;
                        }else if (_partitionUidList.Contains(uid) && ShouldAddpartition != false && TempSupperBlock.s_state==1)
                        {
                            int iReturn = SaveData(ref FindPartitions.PList, ref TempSupperBlock,ref drive);
                            found_part = found_part == 1 ? 1 : iReturn;
                        }

                    }

                    TempBufferPointer = TempBufferPointer + FindPartitions.Incr;
                }

                i += FindPartitions.Incr;
            }
            return found_part;
        }

        /// <summary>
        /// Gets validate start sector in ReiserFs
        /// </summary>
        /// <param name="reiserfsSb"></param>
        /// <param name="startBlock"></param>
        /// <param name="currentOffset"></param>
        /// <param name="tempRootSector"></param>
        /// <returns></returns>
        unsafe bool ValidateStartSector(reiserfs_super_block reiserfsSb, long startBlock, long currentOffset, Stack<long> tempRootSector)
        {
            FindPartitions.StartingValue = currentOffset - startBlock * (long)(reiserfsSb.s_blocksize) / 512L;
            byte[] Validated_Buffer = TempObjSectorReader.ReadSector(FindPartitions.StartingValue + reiserfsSb.s_root_block * (reiserfsSb.s_blocksize / 512), (uint)(reiserfsSb.s_blocksize / 512));

            fixed (byte* BufptrTemp = Validated_Buffer)
            {
                if (IsInternal(BufptrTemp, reiserfsSb.s_blocksize) == 0)
                {
                    if (isFindRoot(FindPartitions.StartingValue, reiserfsSb.s_root_block, reiserfsSb.s_blocksize, startBlock))
                    {
                        tempRootSector.Push(FindPartitions.StartingValue);
                        return true;
                    }
                }
                else if (IsLeaf(BufptrTemp, reiserfsSb.s_blocksize) == 0)
                {
                    if (reiserfsSb.s_root_block == startBlock)
                    {
                        tempRootSector.Push(FindPartitions.StartingValue);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets whether the block is a leaf node holding the root key: checks the block level,
        /// the item count, the total length of all items, item locations and lengths,
        /// and the key type of each item
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="blocksize"></param>
        /// <returns></returns>
        unsafe int IsLeaf(byte* buffer, int blocksize)
        {
            int HEAD_SIZE = SizeOf_REISERFS_BLOCK_HEAD;
            int ITEM_HEAD_SIZE = SizeOf_REISERFS_ITEM_HEAD;
            REISERFS_BLOCK_HEAD blkhdr = new REISERFS_BLOCK_HEAD(buffer);

            // Decide if this may be a leaf
            if (blkhdr.blk_level != 1)
            {
                return 1;
            }

            // Leaf has # items between 1 and (blocksize-header_size) / (item_head_size + 1)
            int nitems = blkhdr.blk_nr_item;
            if (nitems < 1 || nitems > (blocksize - HEAD_SIZE) / (ITEM_HEAD_SIZE + 1))
            {
                return 1;
            }

            // Leaf has items ordered by increasing offset, with space on left and right
            REISERFS_ITEM_HEAD _itemHeadLast = new REISERFS_ITEM_HEAD(buffer + HEAD_SIZE + ITEM_HEAD_SIZE * (nitems - 1));
            int v3 = HEAD_SIZE + ITEM_HEAD_SIZE * nitems + (blocksize - _itemHeadLast.ih_item_location);
            if (v3 != blocksize - blkhdr.blk_free_space)
            {
                return 1;
            }

            // Leaf's items have plausible keys and lengths
            int MAX_ITEM_LEN1 = blocksize - HEAD_SIZE - ITEM_HEAD_SIZE;
            byte* item = buffer + HEAD_SIZE;
            int ilocBefore = blocksize;

            for (int i = 0; i < nitems; i++)
            {
                REISERFS_ITEM_HEAD item_proper = new REISERFS_ITEM_HEAD(item);
                REISERFS_KEY key = item_proper.ih_key;

                REISERFS_CPU_KEY ckey = new REISERFS_CPU_KEY();
                ckey.k_dir_id = key.k_dir_id;
                ckey.k_objectid = key.k_objectid;
                if (item_proper.ih_version == 0)
                {
                    ckey.k_type = item_proper.ih_key.k_offset_v1.k_uniqueness;
                    ckey.k_offset = (long)item_proper.ih_key.k_offset_v1.k_offset;
                }
                else
                {
                    if (item_proper.ih_version == 1)
                    {
                        ckey.k_type = item_proper.ih_key.k_offset_v2.k_type;
                        ckey.k_offset = (long)item_proper.ih_key.k_offset_v2.k_offset;
                    }
                    else
                    {
                        return 1;
                    }
                }

                if ((int)ckey.k_type == (int)15)
                {
                    return 1;
                }

                if (item_proper.ih_item_location < blocksize && item_proper.ih_item_location >= ITEM_HEAD_SIZE * nitems)
                {
                }
                else return 1;
                if (item_proper.ih_item_len >= 1 && item_proper.ih_item_len <= MAX_ITEM_LEN1)
                {
                }
                else return 1;

                if (ilocBefore - item_proper.ih_item_location == item_proper.ih_item_len)
                {
                    // Item ends where the previous item begins
                }
                else return 1;

                if (_rootKey.k_dir_id == ckey.k_dir_id && _rootKey.k_objectid == ckey.k_objectid)
                {
                    return 0; // A valid leaf which contains a root key being searched for
                }
                else
                {
                    item = item + SizeOf_REISERFS_ITEM_HEAD;
                    ilocBefore = item_proper.ih_item_location;
                }
            }

            return 1;  // A valid leaf which does NOT contain a root key being searched for
        }
        /// <summary>
        /// Gets static integer to determine whether the block is an internal node:
        /// the block level must be in 2 ... 5, the number of keys must not exceed the maximum
        /// keys in the node, and the bytes used by keys and child pointers plus free space must fill the block
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="blocksize"></param>
        /// <returns></returns>
        unsafe static int IsInternal(byte* buffer, int blocksize)
        {

            int HEAD_SIZE = SizeOf_REISERFS_BLOCK_HEAD;
            int KEY_SIZE = SizeOf_REISERFS_KEY;
            int DC_SIZE = 8;

            // Block head is checked to have valid blk_level
            REISERFS_BLOCK_HEAD blkhdr = new REISERFS_BLOCK_HEAD(buffer);

            int level = blkhdr.blk_level;
            if (level <= 1 || level > 5)
            {
                return 1;
            }

            // Determine if node is full (suppose version-3.5.8 only)
            int nrKey = blkhdr.blk_nr_item;
            if (nrKey > (blocksize - HEAD_SIZE - DC_SIZE) / sizeof(REISERFS_CPU_KEY) + 8)
            {
                return 1;
            }

            int used_space = HEAD_SIZE + KEY_SIZE * nrKey + DC_SIZE * (nrKey + 1);
            if (used_space != blocksize - blkhdr.blk_free_space)
            {
                return 1;
            }


            return 0;

        }

        /// <summary>
        /// Gets compkeys in ReiserFS
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        unsafe static int comp_keys(REISERFS_CPU_KEY* first, REISERFS_CPU_KEY* second)
        {
            if ((*first).k_dir_id < (*second).k_dir_id) return -1;
            if ((*first).k_dir_id > (*second).k_dir_id) return 1;
            if ((*first).k_objectid < (*second).k_objectid) return -1;
            if ((*first).k_objectid > (*second).k_objectid) return 1;
            if ((*first).k_offset < (*second).k_offset) return -1;
            if ((*first).k_offset > (*second).k_offset) return 1;
            if ((*first).k_type < (*second).k_type) return -1;
            if ((*first).k_type > (*second).k_type) return 1;
            return 0;
        }

        /// <summary>
        /// Gets true if reiserfssb is v2 or v3 and false.
        /// </summary>
        /// <param name="objReiserSuperblock"></param>
        /// <returns></returns>
        static bool ValidateSuperBlock(reiserfs_super_block objReiserSuperblock)
        {
            if (objReiserSuperblock.s_magic == null)
            {
                return false;
            }
            string magicString = new string(objReiserSuperblock.s_magic);
            magicString = magicString.Replace("\0", "");
            if (String.Compare(magicString, "ReIsEr2Fs") == 0)
            {
                return true;
            }
            else
            {
                return String.Compare(magicString, "ReIsEr3Fs") == 0;
            }
        }
        /// <summary>
        /// Gets integer and saving ReiserFs SuperBlock in the SortedList
        /// </summary>
        /// <param name="partitionList"></param>
        /// <param name="objReiserSuperblock"></param>
        /// <param name="drive"></param>
        /// <returns></returns>
        int SaveData(ref SortedList partitionList, ref reiserfs_super_block objReiserSuperblock, ref Partition.LogicalDrive drive)
        {

            int index = partitionList.IndexOfKey(FindPartitions.StartingValue);
            int i = 0;
            if (index == -1)
            {
                FindPartitions.ObjPartEntry.superblockOffset = FindPartitions.CurrentSector;
                FindPartitions.ObjPartEntry.SuperBlock = objReiserSuperblock;
                FindPartitions.ObjPartEntry.pFileSystem = "ReiserFs";
                drive.SBStartSector = FindPartitions.CurrentSector - FindPartitions.StartingValue;

                UpdateLogicalDrive(ref drive, ref objReiserSuperblock);
                partitionList.Add(FindPartitions.StartingValue, FindPartitions.ObjPartEntry);
                i = 1;
            }
            else
            {
                FindPartitions.ObjPartEntry.superblockOffset = FindPartitions.CurrentSector;
                FindPartitions.ObjPartEntry.SuperBlock = objReiserSuperblock;
                FindPartitions.ObjPartEntry.pFileSystem = "ReiserFs";
                drive.SBStartSector = FindPartitions.CurrentSector - FindPartitions.StartingValue;
                UpdateLogicalDrive(ref drive, ref objReiserSuperblock);
                partitionList.SetByIndex(index, FindPartitions.ObjPartEntry);
                i = 1;
            }
            return i;

        }
        /// <summary>
        /// Updates the logical drive from the ReiserFs superblock and returns 1
        /// </summary>
        /// <param name="drive"></param>
        /// <param name="objReiserSuperBlock"></param>
        /// <returns></returns>
        int UpdateLogicalDrive(ref Partition.LogicalDrive drive, ref reiserfs_super_block objReiserSuperBlock)
        {
            drive.RelativeSector = (uint)FindPartitions.StartingValue;
            drive.StartSector = (uint)FindPartitions.StartingValue;
            drive.FileSystem = "REISERFS";
            drive.SectorCount = (long)((ulong)objReiserSuperBlock.s_block_count * (ulong)objReiserSuperBlock.s_blocksize) / Recovery.PhysicalMedia.PhysicalDrive.bytes_per_sector;
            drive.Encrypted = 0;
            drive.Priority = Partition.PartitionPriority.High;
            drive.VolumeLabel = "REISERFS VOLUME";
            return 1;
        }
        /// <summary>
        /// Follows the leftmost child pointers from the root block down to a leaf, and tells
        /// whether that leaf holds the root directory's key
        /// </summary>
        unsafe bool isFindRoot(long startingValue, int rootBlock, int blocksize, long startBlock)
        {
            long block = rootBlock;
            for (int level = 0; level < 5 && block > startBlock; level++)
            {
                byte[] buffer = TempObjSectorReader.ReadSector(startingValue + block * (blocksize / 512), (uint)(blocksize / 512));
                if (buffer == null) return false;
                fixed (byte* node = buffer)
                {
                    if (IsLeaf(node, blocksize) == 0) return true;
                    if (IsInternal(node, blocksize) != 0) return false;
                    REISERFS_BLOCK_HEAD head = new REISERFS_BLOCK_HEAD(node);
                    block = ((REISERFS_DISK_KEY*)(node + SizeOf_REISERFS_BLOCK_HEAD + SizeOf_REISERFS_KEY * head.blk_nr_item))->dc_block_number;
                }
            }
            return false;
        }

        #region FindPartition Members


        public override void CorruptPartition(ref PartitionInfo partitionInfo, ref long driveSize, string fileName)
        {

        }

        public override void RestorePartition(ref PartitionInfo partitionInfo, ref long driveSize, string fileName)
        {

        }
        #endregion

    }
}
