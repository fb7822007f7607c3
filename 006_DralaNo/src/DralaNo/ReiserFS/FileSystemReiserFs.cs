/*
 * Recovers files from a ReiserFS partition by reading its tree blocks straight from disk.
 * Initialize reads and checks the superblock. ScanDrive then either walks the tree breadth-first
 * from the root block, or for other scan types also sweeps every sector of the partition for leaf
 * blocks the walk did not reach. Leaf items are merged into per-object InodeData records held in
 * _healtyData (tree walk) or _formatedData (raw sweep), and stat items also register the record in
 * ag and _savingBlockList under an (inode, block) key. ScanDrive turns records in ag that have a
 * name into FileEntry objects, and RestoreFile later uses the same key to find the file's blocks
 * and write its data out.
 */
#region USING_DIRECTIVES

using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

using Recovery.FileSystems;

#endregion

namespace DralaNo.ReiserFS
{
    public partial class FileSystemReiserFs : FileSystem
    {
        #region PRIVATE_MENBERS
        /// <summary>
        /// Byte sizes of the on-disk block head, item head and key. The block head and item heads
        /// are also stepped over with a literal 24 elsewhere in this class, so these values and
        /// those offsets must stay in step.
        /// </summary>
        private const int SizeOfReiserfsBlockHead = 0x18;
        private const int SizeOfReiserfsItemHead = 24; // sizeof (struct reiserfs_item_head
        private const int SizeOfReiserfsKey = 16;      // sizeof (struct reiserfs_key)

        #endregion

        #region PRIVATE_VARIABLE

        /// <summary>
        /// Bytes of the file being restored that have been written so far. GetFileIndirect
        /// subtracts it from _fileSize to get the bytes still to write, and SaveFileForPlugin
        /// zeroes both fields before each restore.
        /// </summary>
        private long _fileSaveSize;
        private long _fileSize;
        /// <summary>
        /// Key of the file being restored, set by the three-argument ParseTreeSaveFile. It points
        /// at a local in SaveFileForPlugin, so it is only meaningful while that call is running.
        /// </summary>
        private unsafe REISERFS_CPU_KEY* _mLpKeyToFind;
        /// <summary>
        /// Selects the item reader that MlpCallback dispatches to during a restore: direct items go
        /// to GetFileDirect and indirect items to GetFileIndirect. Any other value makes
        /// MlpCallback do nothing.
        /// </summary>
        private CallBack _currentCallBack = CallBack.None;

        /// <summary>
        /// Block numbers met as children of internal nodes during the tree walk, keyed and valued
        /// by block number. The raw sweep in AdvanceScanPartition skips leaf candidates found here
        /// because the walk already visited them.
        /// </summary>
        private readonly Hashtable _blockContained = new Hashtable();
        /// <summary>
        /// Maps each InodeOffset (object id plus the block holding its stat item) to that object's
        /// ArrayList of BlockList entries. WriteFileSystemMeta serialises it, and
        /// GetFileClustersList and SaveFileForPlugin read it back.
        /// </summary>
        private readonly Hashtable _savingBlockList = new Hashtable();
        // stores List of InodeData
        private readonly Hashtable _healtyData = new Hashtable();
        // stores List of Guifile
        private readonly Hashtable _formatedData = new Hashtable();
        /// <summary>
        /// Keyed by inode number; each value is a SortedList of SaveChildInfo location pairs
        /// (parent offset, own offset) collected by UpdateChildList. An inode seen in several
        /// places therefore keeps every distinct location.
        /// </summary>
        protected Hashtable ChildList = new Hashtable();
        /// <summary>
        /// Parsed superblock. When the magic check fails in Initialize, it is replaced by a
        /// default-constructed struct, so the block size, root block and other fields read later
        /// come from that default.
        /// </summary>
        protected reiserfs_super_block _objReiserfsSuperBlock;
        /// <summary>
        /// Destination stream for the file being restored, set by RestoreFile before
        /// SaveFileForPlugin runs; GetFileIndirect writes recovered blocks into it.
        /// </summary>
        private FileStream _saveFile;

        /// <summary>
        /// Gates the conversion of scan records into FileEntry objects at the end of ScanDrive; it
        /// starts out true.
        /// </summary>
        private bool bln_create_end = true;

        #endregion

        #region Public Call Back/Contructors...

        /// <summary>
        /// Constructor...
        /// </summary>
        /// <param name="MachineAddress"></param>
        /// <param name="CommSocket"></param>
            /// <param name="PhysicalDriveName"></param>
        /// <param name="DoFormattedScan"></param>
        public FileSystemReiserFs(string MachineAddress, object CommSocket, string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(MachineAddress, CommSocket, LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="LogicalDrive"></param>
        public FileSystemReiserFs(string LogicalDrive, bool DoFormattedScan)
            : base(LogicalDrive, DoFormattedScan)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="LogicalDriveName"></param>
            /// <param name="PhysicalDriveName"></param>
        /// <param name="DoFormattedScan"></param>
        public FileSystemReiserFs(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        {
        }
        /// <summary>
        /// This functions drives the scan depending on type of scan
        /// </summary>
        /// <param name="lblStatus">lblStatus  textbox reference</param>
        /// <param name="lblFolders">lblFolders textbox reference</param>
        /// <param name="lblFiles">lblFiles textbox reference</param>
        /// <param name="lblCurrentSector">lblCurrentSector textbox reference</param>
        /// <param name="lblBadSectors">lblBadSectors textbox reference</param>
        /// <param name="lblPercent">lblPercent textbox reference</param>
            /// <param name="lblTitle">lblTitle label reference</param>
        /// <param name="pbar">pbar progrss bar reference</param>
        /// <returns>Success -  0 or failuer - IntError </returns>
        public override int ScanDrive(TextBox lblStatus, TextBox lblFolders, TextBox lblFiles, TextBox lblCurrentSector, TextBox lblBadSectors, TextBox lblPercent, Label lblTitle, ProgressBar pbar)
        {
            // The controls are stored on the base class so the scan routines and UpdateProgressGUI
            // can report status and progress while they run.
            this.lblStatus = lblStatus;
            this.lblFolders = lblFolders;
            this.lblFiles = lblFiles;
            this.lblCurrentSector = lblCurrentSector;
            this.lblBadSectors = lblBadSectors;
            this.lblPercent = lblPercent;
            this.lblTitle = lblTitle;
            pbStatus = pbar;

            // Complete and Deleted scans only walk the live tree from the root block. Every other
            // scan type also sweeps all sectors of the partition for level-1 blocks that are no
            // longer linked into the tree.
            if (FileSystemScanAlgo == ScanTypes.Complete || FileSystemScanAlgo == ScanTypes.Deleted)
            {
                // The progress maximum for the tree walk comes from TotalNumberOfInode, which
                // Initialize sets from the superblock's tree-height field.
                max_sector = TotalNumberOfInode;
                StanderScanPartition();
            }
            else
                AdvanceScanPartition(LogDrive.SectorCount);

            // Each record in ag is converted in turn. Records with no name, such as one built from
            // a stat item that no directory entry named, are rejected by GetWinFileEntry and not
            // added.
            if (bln_create_end)
            {
                crnt_percent = 0;
                NumberofFolders = 0;
                NumberofFiles = 0;
                bool ret = true;
                var entry = new FileEntry();

                int totalCount;
                totalCount = ag.Count;
                for (int i = 0; i < totalCount; i++)
                {
                    var obk = (InodeData)ag.GetByIndex(i);
                    entry = new FileEntry();
                    ret = GetWinFileEntry(obk, ref entry);

                    if (ret == true)
                        AddEntry(ref entry);

                    // Progress is refreshed once every 1000 records. With 25000 records, i = 5000
                    // gives (5000 / 25000) * 100 = 20 percent.
                    if (i % 1000 == 0)
                        crnt_percent = (int) ((float)((float) i / (float) totalCount) * 100);
                }
            }

            return 0;
        }
        #endregion

        #region Public SaveRestoreFile...
        /// <summary>
        /// This function is used copy the file data to hard disk partiion
        /// </summary>
        /// <param name="StartCluster">file id</param>
        /// <param name="FileLength">File size</param>
        /// <param name="fStream">File name which wants to be saved in hard disk</param>
        /// <param name="pbar">Progressbar object reference</param>
        /// <returns>Success -  0 or failuer - IntError </returns>
        public override long RestoreFile(long StartCluster, uint FileId, ulong FileLength, string FileFlags, ref FileStream fStream, ref ProgressBar pbar, bool blnValidated)
        {
            // StartCluster is the StartSector that GetWinFileEntry filled in, which is the block
            // holding the file's stat item. Together with FileId it rebuilds the InodeOffset key
            // used by ag and _savingBlockList. FileLength, FileFlags, pbar and blnValidated are
            // not consulted, and 0 is returned whether or not any data was written.
            _saveFile = fStream;
            SaveFileForPlugin(fStream, fStream.Name, FileId, (ulong)StartCluster);
            return 0;
        }

        public override int WriteFileSystemMeta(StreamWriter writer)
        {
                // Writes one line per object: its InodeOffset text, a colon, then each BlockList
                // as "block,offset,type" separated by "?", with no separator after the last. An
                // object with two blocks gives a line such as key:120,1,2?121,4097,2, and one with
                // an empty list gives only key:.
                foreach (object key in _savingBlockList.Keys)
                    {
                        var offset = (InodeOffset)key;
                        var tempList = (ArrayList)_savingBlockList[offset];
                        var data = offset.ToString() + ":";
                        // x is the index of the last entry. The loop writes every earlier entry
                        // with a trailing "?", and the x >= 0 check leaves an empty list with just
                        // the colon.
                        int x = tempList.Count - 1;
                        for (int j = 0; j < x; j++)
                        {
                            var bl = (BlockList)tempList[j];
                            data = data + bl.ToString() + "?";
                        }

                        if (x >= 0)
                        {
                            var dd = (BlockList)tempList[x];
                            data += dd.ToString();
                        }
                        writer.WriteLine(data);
                    }

                    // The FFFF line closes this file system's block metadata in the writer's
                    // output.
                    writer.WriteLine("FFFF");
            return 0;
        }
        #endregion

        #region Private BaseClass FunctionOverride
        /// <summary>
        /// Builds the tree structure after the scan
        /// </summary>
        public override void PostConfigureScan()
        {
            // Any exception while building the tree or closing the network link is swallowed, so
            // the scan results stand even if this step fails partway.
            try
            {
                OnGuiThread(lblTitle, () => lblTitle.Text = lblStatus.Text = "Allocating indexes to missing entries...");
                AdjustForTreeStructure();

                if (bln_network_recovery)
                    objSReader.CancelCommunication();
            }
            catch
            {
            }
        }

        /// <summary>
        /// fills the file entry from inode data
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="sEntry"></param>
        /// <returns></returns>
        private bool GetWinFileEntry(InodeData entry, ref FileEntry sEntry)
        {
            // Returns false for records that no directory entry has named; ScanDrive then skips
            // them.
            if (string.IsNullOrEmpty(entry.Name))
            {
                sEntry.Name = "";
                return false;
            }

            sEntry.Name = entry.Name;
            sEntry.Deleted = false;
            // Directories get the literal extension "Folder"; other entries take their extension
            // from the name.
            sEntry.Extension = (entry.FileType == EntryType.S_IFDIR) ? "Folder" : GetFileExtension(sEntry.Name);
            sEntry.ParentId = (uint)entry.PrentInode;
            sEntry.FileId = (uint)entry.InodeNumber;
            sEntry.Length = (ulong)entry.Isize;

            try
            {
                sEntry.CreateDateTime = entry.Creationtime;
                sEntry.AccessDateTime = entry.Accesstime;
                sEntry.UpdateDateTime = entry.Modificationtime;
                // Every entry gets the same archive and read-only flags; the on-disk mode is not
                // mapped into them.
                sEntry.FileFlags = (byte)(Flag_Archive | Flag_ReadOnly);
            }
            catch
            {
            }

            sEntry.FileType = (byte)entry.FileType;
            // StartSector holds a block number, not a sector: the block of the stat item.
            // RestoreFile and GetFileClustersList need it back to rebuild the InodeOffset key.
            sEntry.StartSector = (long)entry.CurrentInodeOffset.blockNumber;
            return true;
        }

        /// <summary>
        /// BaseClass Initialize function override
        /// </summary>
        protected override void Initialize()
        {
            // Inode 2 is used as the root entry, matching the placeholder record that
            // AdvanceScanPartition adds to ag under inode 2.
            RootEntry = 2;
            AddRootEntry(RootEntry);
            ag = new FragList();
            type = "REISERFS";
            StartSector = LogDrive.SBStartSector;

            // If the superblock cannot be read or its magic does not match, scanning still goes
            // ahead with a default-constructed superblock instead of stopping here.
            if (!CheckReiserFsPartition(StartSector))
                _objReiserfsSuperBlock = new reiserfs_super_block();
            
            ResetContainersValue();
            // TotalNumberOfInode is taken from the superblock's tree-height field; ScanDrive uses
            // it as max_sector for the tree walk.
            TotalNumberOfInode = _objReiserfsSuperBlock.s_tree_height;
        }

        /// <summary>
        /// checks  reiserfs partition
        /// </summary>
        /// <param name="superblockOffset"></param>
        /// <returns></returns>
        private unsafe bool CheckReiserFsPartition(long superblockOffset)
        {
            // Eight sectors are read starting at the superblock sector, giving 4096 bytes for the
            // struct constructor to parse.
            byte[] reiserfsSuperBlockBuffer = ReadSector(superblockOffset, 8);

            if (reiserfsSuperBlockBuffer == null)
            {
                return false;
            }

            // The buffer is pinned only while the superblock struct is being built from it.
            fixed (byte* superblockPointer = reiserfsSuperBlockBuffer)
            {
                _objReiserfsSuperBlock = new reiserfs_super_block(superblockPointer);
            }

            if (_objReiserfsSuperBlock.s_magic == null)
                return false;

            // The magic characters are passed through ValidateLinuxFileName before comparison.
            // Either of the two accepted strings returns true; anything else, including a buffer
            // that could not be read, returns false.
            string magicNumber = new string(_objReiserfsSuperBlock.s_magic);
            magicNumber = ValidateLinuxFileName(magicNumber);

            if (magicNumber == "ReIsEr2Fs")
                return true;
            if (magicNumber == "ReIsEr3Fs")
                return true;
            return false;
        }
        #endregion

        #region Plugin
        /// <summary>
        /// Finds the scanned record for (inode, block), picks the item reader from its first block
        /// entry, then re-reads each distinct leaf block of the file through ParseTreeSaveFile.
        /// Matching items are fed to GetFileDirect or GetFileIndirect through MlpCallback. Returns
        /// without writing when the key is not in ag, the record has no block entries, or its size
        /// is zero or negative.
        /// </summary>
        private unsafe void SaveFileForPlugin(Stream outFile, string name, ulong inode, ulong offset)
        {
            var blockArr = new Hashtable();
            var nodeOffset = new InodeOffset();
            nodeOffset.inodeNumber = inode;
            nodeOffset.blockNumber = offset;
            var indexOf = ag.IndexOfKey(nodeOffset);

            if (indexOf == -1)
                return;

            _fileSize = 0;
            _fileSaveSize = 0;
            var file = (InodeData)ag.GetByIndex(indexOf);
            var blockList = (ArrayList)_savingBlockList[nodeOffset];
            var cpukey = new REISERFS_CPU_KEY();

            // _fileSize limits how much GetFileIndirect writes. _fileSaveSize was zeroed above, so
            // the remaining count starts at the full file size.
            CurrentRecoveryFileSize = file.Isize;
            _fileSize = file.Isize;

            if (file.BlockNumber.Count <= 0)
                return;

            if (file.Isize <= 0)
                return;

            // Sorting uses BlockList.CompareTo, so entries are ordered by file offset and element
            // 0 is the lowest-offset item; its Type decides the reader.
            file.BlockNumber.Sort();

            var blkList = (BlockList)file.BlockNumber[0];

            // A first item whose type equals SizeOfReiserfsKey selects the indirect reader; any
            // other type selects the direct reader with key type -1. Either way the key starts at
            // offset 1 with the file's parent id and object id.
            if (blkList.Type == SizeOfReiserfsKey)
            {
                cpukey.k_dir_id = (uint)file.PrentInode;
                cpukey.k_objectid = (uint)file.InodeNumber;
                cpukey.k_offset = 1;
                cpukey.k_type = SizeOfReiserfsKey;
                _currentCallBack = CallBack.PerformGetFileIndirect;
            }
            else
            {
                cpukey.k_dir_id = (uint)file.PrentInode;
                cpukey.k_objectid = (uint)file.InodeNumber;
                cpukey.k_offset = 1;
                cpukey.k_type = -1;
                _currentCallBack = CallBack.PerformGetFileDirect;
            }

            long oldBlkNum = 0;
            // Each leaf block is visited once. An entry is skipped when it repeats the previous
            // block, when its offset is 0, or when blockArr already holds its block. For blocks
            // 120, 120, 121, 120 only 120 and 121 are parsed: the second 120 matches the previous
            // block, and the last one is already in blockArr.
            for (int i = 0; i < blockList.Count; i++)
            {
                blkList = (BlockList)blockList[i];

                if (oldBlkNum == blkList.BlockNumber)
                    continue;

                if (blkList.Offset == 0) continue;
                oldBlkNum = blkList.BlockNumber;

                if (blockArr.Contains((int)blkList.BlockNumber))
                    continue;

                blockArr.Add((int)blkList.BlockNumber, (int)blkList.BlockNumber);

                ParseTreeSaveFile(&cpukey, blkList.BlockNumber, _currentCallBack);
            }
        }
        #endregion

        #region Private Function
        /// <summary>
        /// checks blocks is intenal block is not
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="blocksize"></param>
        /// <returns></returns>
        private static unsafe bool IsInternal(byte* buf, int blocksize)
        {
            // Accepts a block as an internal node only when its level is 2 to 5, its key count
            // fits the block, and its keys plus child pointers end exactly where the free space
            // begins. With a 4096-byte block and 10 keys the used area is 24 + 16*10 + 8*11 = 272
            // bytes, so blk_free_space must be 3824.
            try
            {
                var blockHeader = new REISERFS_BLOCK_HEAD(buf);

                int blk_level = blockHeader.blk_level;

                if ((blk_level <= 1) || (blk_level > 5))
                {
                    return false;
                }

                var blk_nr_item = blockHeader.blk_nr_item;

                // Upper bound on the key count for this block size; a header reporting more keys
                // is rejected before the size arithmetic.
                if (blk_nr_item > ((blocksize - SizeOfReiserfsBlockHead - 8) / 16) + 8)
                {
                    return false;
                }

                // An internal node with n keys carries n+1 child pointers of 8 bytes each after
                // its keys.
                var blkEndAdd = SizeOfReiserfsBlockHead + SizeOfReiserfsKey * blk_nr_item + 8 * (blk_nr_item + 1);
                return (blkEndAdd == blocksize - blockHeader.blk_free_space) ? true : false;
            }
            catch (AccessViolationException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// finds block is lead block or not
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="blocksize"></param>
        /// <returns></returns>
        private static unsafe bool IsLeaf(ref byte* buf, int blocksize)
        {
            // Accepts level-1 blocks whose item count is between 1 and (blocksize-24)/25, which is
            // 162 for a 4096-byte block. The item heads plus item bodies must also fill the block
            // up to the free space. Bodies are packed from the end of the block, so the last item
            // head's ih_item_location marks the lowest used body byte.
            try
            {
                var blockHeader = new REISERFS_BLOCK_HEAD(buf);

                bool ret = (blockHeader.blk_level == 1) ? true : false;
                if (!ret)
                {
                    return false;
                }

                var blk_nr_item = blockHeader.blk_nr_item;
                ret = (blk_nr_item >= 1 && blk_nr_item <= (blocksize - 24) / 25)
                      ? true
                      : false;
                if (!ret)
                {
                    return false;
                }

                // Example: 3 items in a 4096-byte block with the last item at 3000. Used space is
                // 24 + 72 + (4096 - 3000) = 1192, so blk_free_space must be 2904.
                var itemHead = new REISERFS_ITEM_HEAD(buf + 24 + 24 * (blk_nr_item - 1));
                int totalItemSize = 24 + 24 * (blk_nr_item) + (blocksize - itemHead.ih_item_location);

                var blk_free_space = blockHeader.blk_free_space;
                ret = (totalItemSize == blocksize - blk_free_space) ? true : false;
                if (!ret)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the tree till leaf node is found
        /// </summary>
        private unsafe void ParseTreeStanderScan()
        {
            // Breadth-first walk from the superblock's root block. Leaf blocks are parsed into
            // _healtyData and ag, and internal blocks queue their children. qList holds the block
            // numbers already queued so a waiting child is not queued twice, and a block never
            // queues itself.
            long nBlock = _objReiserfsSuperBlock.s_root_block;

            Queue<long> blkQueue = new Queue<long>();
            Hashtable qList = new Hashtable();
            blkQueue.Enqueue(nBlock);
            qList.Add(nBlock, nBlock);
            
            byte[] nodeBlock = null;

            while (blkQueue.Count > 0)
            {
                nBlock = blkQueue.Dequeue();

                try
                {
                    GetBlock(nBlock, ref nodeBlock);

                    // Missing or short blocks are dropped from qList and skipped.
                    if (nodeBlock == null || nodeBlock.Length < _objReiserfsSuperBlock.s_blocksize)
                    {
                        qList.Remove(nBlock);
                        continue;
                    }

                    fixed (byte* bMemory = nodeBlock)
                    {
                        var lpMemory = bMemory;
                        var blockHead = new REISERFS_BLOCK_HEAD(lpMemory);

                        // Level-1 blocks are parsed only if they pass IsLeaf. The continue skips
                        // the qList.Remove at the end of the loop body, so leaf block numbers stay
                        // in qList.
                        if (blockHead.blk_level == 1)
                        {
                            if (IsLeaf(ref lpMemory, _objReiserfsSuperBlock.s_blocksize))
                            {
                                CurrentSectorNumber++;
                                GetValueOfLeafNodes(nBlock, ref nodeBlock, true);
                            }

                            continue;
                        }

                        if (!IsInternal(lpMemory, _objReiserfsSuperBlock.s_blocksize))
                        {
                            continue;
                        }
                        var itemPointer = (byte*)(lpMemory + 24);
                        // Child pointers start right after the n keys that follow the 24-byte
                        // block head. There are n+1 of them, hence the <= bound.
                        var dcItem = (byte*)(lpMemory + 24 + (blockHead.blk_nr_item * SizeOfReiserfsKey));

                        for (int i = 0; i <= blockHead.blk_nr_item; i++)
                        {
                            CurrentSectorNumber++;

                            // Stops reading child pointers once the next one would run past the
                            // buffer.
                            if ((dcItem - lpMemory) + (long)(i + 1) * sizeof(REISERFS_DISK_KEY) > nodeBlock.Length)
                                break;

                            try
                            {
                                var dcKey = (REISERFS_DISK_KEY*)dcItem + i;

                                if (!qList.Contains(dcKey->dc_block_number) && nBlock != dcKey->dc_block_number)
                                {
                                    // Each child is first recorded in _blockContained. If the
                                    // block is already recorded, Add throws, the catch moves on
                                    // and the child is not queued again, so a block referenced
                                    // twice is walked only once.
                                    _blockContained.Add((long)dcKey->dc_block_number, dcKey->dc_block_number);
                                    blkQueue.Enqueue(dcKey->dc_block_number);
                                }
                            }
                            catch (AccessViolationException)
                            {
                                continue;
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }
                catch (AccessViolationException)
                {
                    continue;
                }
                catch
                {
                }
                qList.Remove(nBlock);
            }
        }

        /// <summary>
        /// partition scan
        /// </summary>
        /// <param name="partitonLength"></param>
        private unsafe void AdvanceScanPartition(long partitonLength)
        {
            // Walks the live tree first so that _blockContained lists the blocks already handled.
            // It then sweeps the disk from past the journal, treats every 512-byte boundary as a
            // possible block start, and parses level-1 blocks the walk did not reach into
            // _formatedData.
            ResetContainersValue();
            ParseTreeStanderScan();

            // First block to sweep: 65536 divided by the block size, plus 3, plus the journal
            // size. With 4096-byte blocks and a journal size of 8192 blocks this is 16 + 3 + 8192
            // = 8211; 1024- and 512-byte blocks add one more.
            long minBlockNum = 65536 / _objReiserfsSuperBlock.s_blocksize + 3 + _objReiserfsSuperBlock.s_orig_journal_size;

            if (_objReiserfsSuperBlock.s_blocksize == 1024 || _objReiserfsSuperBlock.s_blocksize == 512)
                minBlockNum++;

            // A placeholder record for inode 2 at the first swept block is added to ag if that key
            // is absent.
            var nodeOffset = new InodeOffset();
            nodeOffset.inodeNumber = 2;
            nodeOffset.blockNumber = (ulong)minBlockNum;
            if (!ag.ContainsKey(nodeOffset))
                ag.Add(nodeOffset, new InodeData());

            // Starts at the first swept block's sector (8211 * 8 = 65688 for 4096-byte blocks) and
            // advances 1024 sectors per read of SecPerBuffHit sectors.
            for (long j = (minBlockNum * (_objReiserfsSuperBlock.s_blocksize / 512)); j < partitonLength; j += 1024)
            {
                var physicalSectors = ReadSector(j, SecPerBuffHit);
                if (physicalSectors == null)
                {
                    // A failed read is retried through ReadBadSector. The raw-file recovery hook
                    // receives the buffer even if it is still null.
                    physicalSectors = ReadBadSector(j, SecPerBuffHit, lblBadSectors);
                }

                if (RawFileScan)
                    objRawRecovery.Raw_Recovery_With_Advanced_Scan(physicalSectors);

                if (physicalSectors == null)
                    continue;

                fixed (byte* phyMemory = physicalSectors)
                {
                    int i = 0;
                    while (i < physicalSectors.Length)
                    {
                        try
                        {
                            CurrentSectorNumber = j + i / 512;
                            var memory = phyMemory + (i);
                            // Converts the sector to a block number within the partition. At j =
                            // 65688 and i = 4096 with 4096-byte blocks, (65688 + 8) / 8 = 8212.
                            long blockPointWithinLogicalDrive = (j + (i / 512)) / (_objReiserfsSuperBlock.s_blocksize / 512);
                            var blockHead = new REISERFS_BLOCK_HEAD(memory);

                            if (blockHead.blk_level == 1)
                            {
                                if (!_blockContained.Contains(blockPointWithinLogicalDrive))
                                {
                                    byte[] buffer;
                                    // A candidate block lying wholly inside the read buffer is
                                    // copied out; one crossing the buffer's end is read again from
                                    // disk at its own sector.
                                    if (i + _objReiserfsSuperBlock.s_blocksize <= physicalSectors.Length)
                                    {
                                        buffer = new byte[_objReiserfsSuperBlock.s_blocksize];

                                        Buffer.BlockCopy(physicalSectors, i, buffer, 0, (int)_objReiserfsSuperBlock.s_blocksize);
                                    }
                                    else
                                    {
                                        buffer = ReadSector(j + (i / 512), (uint)(_objReiserfsSuperBlock.s_blocksize / 512));
                                    }

                                    if (buffer != null && buffer.Length >= _objReiserfsSuperBlock.s_blocksize)
                                    {
                                        fixed (byte* leafMemory = buffer)
                                        {
                                            var leafPointer = leafMemory;
                                            if (IsLeaf(ref leafPointer, _objReiserfsSuperBlock.s_blocksize))
                                            {
                                                // Sweep results pass isRootBlock false, so they go
                                                // to _formatedData and are kept apart from the
                                                // records built by the tree walk.
                                                GetValueOfLeafNodes(blockPointWithinLogicalDrive, ref buffer, false);
                                            }
                                        }
                                    }
                                }
                            }

                            // The position advances one sector at a time, so every 512-byte
                            // boundary is checked, not just block boundaries.
                            i+=512;
                        }
                        catch (AccessViolationException)
                        {
                            i += 512;
                            continue;
                        }
                        catch
                        {
                            i += 512;
                            continue;
                        }
                        // Progress uses the start sector of the current read. It is not updated
                        // when an exception moves the loop on.
                        crnt_percent = (int)(((float)j / (float)partitonLength) * 100);
                        UpdateProgressGUI();
                    }
                }
            }
        }

        /// <summary>
        /// Setting default values to container
        /// </summary>
        private void ResetContainersValue()
        {
            // Clears all scan state, including ag. It runs in Initialize and again at the start of
            // each scan path, so results from an earlier scan are discarded.
            ag = new FragList();
            CurrentSectorNumber = 0;
            TotalScanSize = 0;
            NumberofFolders = 0;
            NumberofFiles = 0;
            _blockContained.Clear();
            _savingBlockList.Clear();
            _healtyData.Clear();
            _formatedData.Clear();
            ChildList.Clear();
        }

        /// <summary>
        /// standard scan into a partition
        /// </summary>
        private void StanderScanPartition()
        {
            // Scan path for Complete and Deleted scans: only the live tree is walked, so
            // _formatedData stays empty.
            ResetContainersValue();

            if (_objReiserfsSuperBlock.s_root_block <= Int64.MaxValue && _objReiserfsSuperBlock.s_root_block >= Int64.MinValue)
            {
                ParseTreeStanderScan();
            }
        }

        private unsafe void ParseTreeSaveFile(REISERFS_CPU_KEY* lpKeyToFind, long nBlock, CallBack tempcurrentCallBack)
        {
            // The key pointer and the reader choice are kept in fields so that the block-number
            // overload and MlpCallback can reach them without parameters.
            _mLpKeyToFind = lpKeyToFind;
            _currentCallBack = tempcurrentCallBack;
            ParseTreeSaveFile(nBlock);
        }

        private void GetBlock(long blockNumber, ref byte[] buffer)
        {
            // Block 0 is treated as nothing to read and leaves buffer unchanged. Block numbers
            // convert to sectors by blocksize/512, so block 100 of 4096 bytes is the 8 sectors
            // starting at sector 800.
            if (blockNumber == 0)
                return;

            buffer = ReadSector(blockNumber * (_objReiserfsSuperBlock.s_blocksize / 512), (uint)(_objReiserfsSuperBlock.s_blocksize / 512));
        }
        
        private unsafe InodeData GetObjInodeData(long nBlock, ref byte[] buffer, bool isRootBlock, byte* bMemory, REISERFS_ITEM_HEAD itemHeader, REISERFS_CPU_KEY cpukey, ref InodeData objInodeData)
        {
            // Routes one leaf item by key type. Type 0x1f4 is parsed as a directory listing and
            // type 0 as stat data; any other type only stamps the object id on the record, since
            // the caller has already listed its block.
            switch (cpukey.k_type)
            {
                case 0x1f4:
                    GetDirectoryData(ref buffer, bMemory, itemHeader, cpukey, ref objInodeData, nBlock, isRootBlock);
                    break;
                case 0x000:
                    // A stat item fixes the record's identity. Its InodeOffset pairs this leaf
                    // block with the object id, the key used by ag, _savingBlockList and later
                    // RestoreFile.
                    objInodeData.CurrentInodeOffset.blockNumber = (ulong)nBlock;
                    objInodeData.CurrentInodeOffset.inodeNumber = cpukey.k_objectid;
                    int itemSize = itemHeader.ih_item_len;
                    byte* stat = bMemory + itemHeader.ih_item_location;
                    var statData = new REISERFS_STAT2();
                    // Stat data is read only if the item lies within the buffer and its length
                    // matches one of the two stat layouts. Otherwise statData keeps its default,
                    // and the record gets default times, size and mode.
                    bool statInBuffer = buffer != null && itemHeader.ih_item_location >= 0 &&
                                        (long)itemHeader.ih_item_location + itemSize <= buffer.Length;

                    if (statInBuffer && itemSize == sizeof(REISERFS_STAT2))
                    {
                        statData = *(REISERFS_STAT2*)stat;
                    }
                    else if (statInBuffer && itemSize == sizeof(REISERFS_STAT1))
                    {
                        // The older layout is copied field by field into the newer struct, so the
                        // code below reads a single shape.
                        var ss = (REISERFS_STAT1*)stat;
                        statData.sd_mode = ss->sd_mode;
                        statData.sd_nlink = ss->sd_nlink;
                        statData.sd_uid = ss->sd_uid;
                        statData.sd_gid = ss->sd_gid;
                        statData.sd_size = ss->sd_size;
                        statData.sd_atime = ss->sd_atime;
                        statData.sd_mtime = ss->sd_mtime;
                        statData.sd_ctime = ss->sd_ctime;
                        statData.u.sd_rdev = ss->u.sd_rdev;
                    }

                    objInodeData.Creationtime = UnixTime.DateTimeFromUnixTime(statData.sd_ctime);
                    objInodeData.Accesstime = UnixTime.DateTimeFromUnixTime(statData.sd_atime);
                    objInodeData.Modificationtime = UnixTime.DateTimeFromUnixTime(statData.sd_mtime);
                    objInodeData.Isize = (long)statData.sd_size;
                    // Only the file-type bits of the mode are kept.
                    objInodeData.FileType = (EntryType)(0xf000 & statData.sd_mode);

                    if (objInodeData.FileType == EntryType.S_IFDIR)
                    {
                        NumberofFolders++;
                    }

                    if (objInodeData.FileType == EntryType.S_IFREG)
                    {
                        NumberofFiles++;
                    }

                    // Both tables use Add, so a second stat item with the same block and object id
                    // throws; GetValueOfLeafNodes catches that and moves to the next item head.
                    // The ArrayList stored is the record's own BlockNumber list, so block entries
                    // added to that list later also appear here.
                    _savingBlockList.Add(objInodeData.CurrentInodeOffset, objInodeData.BlockNumber);
                    ag.Add(objInodeData.CurrentInodeOffset, objInodeData);
                    UpdateChildList(objInodeData);
                    break;
                default:
                    objInodeData.InodeNumber = cpukey.k_objectid;
                    break;
            }
            return objInodeData;
        }

        /// <summary>
        /// gets leaf node data
        /// </summary>
        /// <param name="nBlock"></param>
        /// <param name="buffer"></param>
        /// <param name="isRootBlock"></param>
        private unsafe void GetValueOfLeafNodes(long nBlock, ref byte[] buffer, bool isRootBlock)
        {
            // Walks every item head of one leaf block and merges each item into the record for its
            // object id, creating the record the first time the id is seen. isRootBlock true means
            // the block came from the tree walk and uses _healtyData; false means the raw sweep
            // and uses _formatedData.
            if (buffer == null || buffer.Length < SizeOfReiserfsBlockHead)
                return;

            try
            {
                fixed (byte* ptrReiserfsBlockBuffer = buffer)
                {
                    var bMemory = ptrReiserfsBlockBuffer;
                    var blockHead = new REISERFS_BLOCK_HEAD(bMemory);
                    var blockLevel = blockHead.blk_level;

                    if (blockLevel != 1)
                        return;

                    var itemPointer = (byte*)(bMemory + 24);
                    int itemCount = blockHead.blk_nr_item;
                    var objInodeData = new InodeData();
                    objInodeData.Child = new SortedList();

                    for (int i = 0; i < itemCount; i++)
                    {
                        // Stops when the next 24-byte item head would run past the buffer.
                        if ((itemPointer - bMemory) + SizeOfReiserfsItemHead > buffer.Length)
                            return;

                        try
                        {
                            var itemHeader = new REISERFS_ITEM_HEAD(itemPointer);
                            var diskKey = itemHeader.ih_key;
                            var cpukey = new REISERFS_CPU_KEY { k_dir_id = diskKey.k_dir_id, k_objectid = diskKey.k_objectid };

                            // Version 0 keys store the type in the uniqueness field of the v1
                            // offset, and version 1 keys use the v2 type and offset. Any other
                            // version ends parsing of the whole block.
                            if (itemHeader.ih_version == 0)
                            {
                                cpukey.k_type = itemHeader.ih_key.k_offset_v1.k_uniqueness;
                                cpukey.k_offset = itemHeader.ih_key.k_offset_v1.k_offset;
                            }
                            else if (itemHeader.ih_version == 1)
                            {
                                cpukey.k_type = itemHeader.ih_key.k_offset_v2.k_type;
                                cpukey.k_offset = itemHeader.ih_key.k_offset_v2.k_offset;
                            }
                            else
                                return;

                            bool ret = (isRootBlock == true)
                                           ? _healtyData.Contains((ulong)cpukey.k_objectid)
                                           : _formatedData.Contains((ulong)cpukey.k_objectid);

                            if (!ret)
                            {
                                objInodeData = new InodeData();
                                objInodeData.Child = new SortedList();
                                objInodeData.BlockNumber = new ArrayList();

                                // For a first-seen object, this block is recorded only for items
                                // that are neither directory (0x1f4) nor stat (0) items. For a
                                // known object, the block is recorded for any non-stat item.
                                if (cpukey.k_type != 0x1f4 && cpukey.k_type != 0)
                                {
                                    var objBlockNumber = new BlockList
                                                             {
                                                                 BlockNumber = nBlock,
                                                                 Type = (byte)cpukey.k_type,
                                                                 Offset = cpukey.k_offset
                                                             };
                                    objInodeData.BlockNumber.Add(objBlockNumber);
                                }
                            }
                            else
                            {
                                objInodeData = (isRootBlock == true)
                                                   ? (InodeData)_healtyData[(ulong)cpukey.k_objectid]
                                                   : (InodeData)_formatedData[(ulong)cpukey.k_objectid];

                                try
                                {
                                    if (cpukey.k_type != 0)
                                    {
                                        var objBlockNumber = new BlockList
                                                                 {
                                                                     BlockNumber = nBlock,
                                                                     Type = (byte) cpukey.k_type,
                                                                     Offset = cpukey.k_offset
                                                                 };
                                        objInodeData.BlockNumber.Add(objBlockNumber);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    System.Diagnostics.Debug.Write(ex);
                                }
                            }

                            // GetObjInodeData may fill in stat fields, add directory children, or
                            // register the record in ag and _savingBlockList.
                            objInodeData = GetObjInodeData(nBlock, ref buffer, isRootBlock, bMemory, itemHeader, cpukey, ref objInodeData);

                            // The updated record is written back under its object id; new records
                            // are keyed by InodeNumber, which is set just before the Add.
                            if (!ret)
                            {
                                objInodeData.InodeNumber = cpukey.k_objectid;

                                if (isRootBlock)
                                    _healtyData.Add(objInodeData.InodeNumber, objInodeData);
                                else
                                    _formatedData.Add(objInodeData.InodeNumber, objInodeData);

                            }
                            else
                            {
                                if (isRootBlock)
                                    _healtyData[(ulong)cpukey.k_objectid] = objInodeData;
                                else
                                    _formatedData[(ulong)cpukey.k_objectid] = objInodeData;
                            }

                            // If this object is already in ag, both its ag entry and its list in
                            // _savingBlockList are refreshed, so they include blocks found after
                            // its stat item.
                            int indexOfObject = ag.IndexOfKey(objInodeData.CurrentInodeOffset);

                            if (indexOfObject != -1)
                            {
                                ag.Update(indexOfObject, objInodeData);
                                _savingBlockList[objInodeData.CurrentInodeOffset] = objInodeData.BlockNumber;
                            }

                            UpdateChildList(objInodeData);
                            // Each item head is 24 bytes. A general exception also advances the
                            // pointer, so one bad item does not stop the block, while an access
                            // fault abandons the block.
                            itemPointer += 24;
                        }
                        catch (AccessViolationException)
                        {
                            return;
                        }
                        catch (Exception ex)
                        {
                            itemPointer += 24;
                        }
                    }
                }
            }
            catch (AccessViolationException)
            {
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// gets directory data
        /// </summary>
        /// <param name="bMemory"></param>
        /// <param name="itemHeader"></param>
        /// <param name="cpukey"></param>
        /// <param name="objInodeData"></param>
        /// <param name="parentBlock"></param>
        /// <param name="isRootBlock"></param>
        private unsafe void GetDirectoryData(ref byte[] buffer, byte* bMemory, REISERFS_ITEM_HEAD itemHeader, REISERFS_CPU_KEY cpukey, ref InodeData objInodeData, long parentBlock, bool isRootBlock)
        {
            // Reads the entry heads at the start of a directory item and the names packed
            // backwards from the item's end. Each name runs from its own deh_location to the
            // previous entry's location, and the first runs to the item length. For an item of
            // length 100 whose first two entries sit at 90 and 80, the names are bytes 90-99 and
            // 80-89.
            objInodeData.InodeNumber = cpukey.k_objectid;
            int myEntryCount = 0;
            int lastLocation = itemHeader.ih_item_len;

            if (buffer == null || itemHeader.ih_item_location < 0 || lastLocation < 0 ||
                (long)itemHeader.ih_item_location + lastLocation > buffer.Length)
                return;

            var bufferPointer = bMemory;
            var childLocation = bufferPointer + (itemHeader.ih_item_location);
            // The loop ends once the heads reach the start of the name area (lastLocation), or
            // when the next head would pass the item length.
            while (myEntryCount < lastLocation)
            {
                if (myEntryCount + sizeof(REISERFS_DIRECTORY_HEAD) > itemHeader.ih_item_len)
                    return;

                try
                {
                    var deh = (REISERFS_DIRECTORY_HEAD*)(childLocation + myEntryCount);
                    var objChildData = new ChildData();
                    var nameLength = lastLocation - deh->deh_location;
                        
                    if (nameLength < 0)
                        return;

                    var bufData = new byte[nameLength];

                    if (buffer == null)
                        return;
                        
                    Buffer.BlockCopy(buffer, itemHeader.ih_item_location + deh->deh_location, bufData, 0, nameLength);
                    objChildData.Name = Encoding.UTF8.GetString(bufData, 0, nameLength);
                    // NUL padding is removed from the name before validation.
                    objChildData.Name = objChildData.Name.Replace("\0", "");
                    objChildData.Name = ValidateFileName(objChildData.Name);
                    CurretnFileName = objChildData.Name;
                    objChildData.ChildInodeNumber = deh->deh_objectid;
                    lastLocation = deh->deh_location;
                    myEntryCount += sizeof(REISERFS_DIRECTORY_HEAD);
                    objChildData.ParnetInodeNumber = objInodeData.InodeNumber;
                    var indexOfChild = objInodeData.Child.IndexOfKey(objChildData.ChildInodeNumber);

                    // Children already in this directory's Child list are skipped. "." and ".."
                    // are added to the Child list but create no records.
                    if (indexOfChild == -1)
                    {
                        if (objChildData.Name != "." && objChildData.Name != "..")
                        {
                            bool ret = (isRootBlock == true)
                                           ? _healtyData.Contains(objChildData.ChildInodeNumber)
                                           : _formatedData.Contains(objChildData.ChildInodeNumber);

                            InodeData objInodeTempData1;
                            // A child whose record already exists takes this entry's name and
                            // parent. Its ag entry is refreshed if it is registered there.
                            if (ret)
                            {
                                objInodeTempData1 = (isRootBlock == true)
                                                        ? (InodeData)_healtyData[objChildData.ChildInodeNumber]
                                                        : (InodeData)_formatedData[objChildData.ChildInodeNumber];

                                objInodeTempData1.Name = objChildData.Name;
                                objInodeTempData1.PrentInode = objInodeData.InodeNumber;
                                objInodeTempData1.ParentInodeOffset = objInodeData.CurrentInodeOffset;
                                objInodeTempData1.InodeNumber = objChildData.ChildInodeNumber;
                                
                                if (isRootBlock)
                                    _healtyData[objChildData.ChildInodeNumber] = objInodeTempData1;
                                else
                                    _formatedData[objChildData.ChildInodeNumber] = objInodeTempData1;

                                int indexOfObject = ag.IndexOfKey(objInodeTempData1.CurrentInodeOffset);

                                if (indexOfObject != -1)
                                    ag.Update(indexOfObject, objInodeTempData1);

                                UpdateChildList(objInodeTempData1);
                            }
                            else
                            {
                                // A child not yet seen gets a placeholder record in the same
                                // table, holding its name and its parent offset (parent inode plus
                                // the directory item's block).
                                objInodeTempData1 = new InodeData();
                                objInodeTempData1.PrentInode = objInodeData.InodeNumber;
                                objInodeTempData1.InodeNumber = objChildData.ChildInodeNumber;
                                objInodeTempData1.Name = objChildData.Name;
                                objInodeTempData1.Child = new SortedList();
                                objInodeTempData1.BlockNumber = new ArrayList();
                                objInodeTempData1.ParentInodeOffset.inodeNumber = objInodeData.InodeNumber;
                                objInodeTempData1.ParentInodeOffset.blockNumber = (ulong)parentBlock;

                                if (isRootBlock)
                                    _healtyData.Add(objInodeTempData1.InodeNumber, objInodeTempData1);
                                else
                                    _formatedData.Add(objInodeTempData1.InodeNumber, objInodeTempData1);
                            }
                        }
                        objInodeData.Child.Add(objChildData.ChildInodeNumber, objChildData);
                    }
                }
                catch (AccessViolationException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    /*Do Nothing*/
                }
            }
        }

        private void UpdateChildList(InodeData objInodeTempData)
        {
            // Records one location pair per inode. The call returns early when any part of either
            // offset is zero, which is the case until a record has both its own stat item and a
            // parent entry. An identical pair is not added twice.
            var info = new SaveChildInfo
                           {
                               ParentInodeOffset = objInodeTempData.ParentInodeOffset,
                               CurrentInodeOffset = objInodeTempData.CurrentInodeOffset
                           };

            if (info.ParentInodeOffset.inodeNumber == 0 || info.ParentInodeOffset.blockNumber == 0 || info.CurrentInodeOffset.inodeNumber == 0 || info.CurrentInodeOffset.blockNumber == 0)
                return;

            SortedList tempData;
            if (!ChildList.Contains(objInodeTempData.InodeNumber))
            {
                tempData = new SortedList {{info, info}};
                ChildList.Add(objInodeTempData.InodeNumber, tempData);
            }
            else
            {
                tempData = (SortedList)ChildList[objInodeTempData.InodeNumber];
                var indexOfKey = tempData.IndexOfKey(info);

                if (indexOfKey == -1)
                {
                    tempData.Add(info, info);
                }
                ChildList[objInodeTempData.InodeNumber] = tempData;
            }
        }

        private void GetFileEntry(ulong currentInode, object tempGuiFile)
        {
            try
            {
                // Adds the record to ag under the bare inode number; a failed cast or a duplicate
                // key is silently ignored.
                var objInodeData = (InodeData)tempGuiFile;
                ag.Add(currentInode, objInodeData);
            }
            catch { }
        }

        private void MlpCallback(ref byte[] lpbMemory, int offset, int nSize)
        {
            // Dispatches on the _currentCallBack value set in SaveFileForPlugin; CallBack.None or
            // any other value ignores the item.
            switch (_currentCallBack)
            {
                case CallBack.PerformGetFileDirect:
                    GetFileDirect(ref lpbMemory, offset, nSize);
                    break;
                        
                case CallBack.PerformGetFileIndirect:
                    GetFileIndirect(ref lpbMemory, offset, nSize);
                    break;
            }
        }

        private unsafe void GetFileIndirect(ref byte[] leafBuffer, int offset, int nSize)
        {
            // An indirect item body is read as 32-bit block numbers, nSize / 4 of them. Each named
            // block is read and written to _saveFile until _fileSize bytes have been written in
            // total. The method returns at once if the item range does not lie inside the buffer.
            if (leafBuffer == null || offset < 0 || nSize < 0 || (long)offset + nSize > leafBuffer.Length)
                return;

            fixed (byte* bMemory = leafBuffer)
            {
                var memory = bMemory + offset;
                uint blocksize = _objReiserfsSuperBlock.s_blocksize;
                int readDataCount = nSize/4;
                // writtenBytes holds the bytes still to write, not the bytes already written.
                long writtenBytes = _fileSize - _fileSaveSize;

                for (int i = 0; i < readDataCount; i++)
                {
                    if (writtenBytes == 0)
                        return;

                    int iPointer = ((int*)memory)[i];

                    byte[] buffer = ReadSector(iPointer * (_objReiserfsSuperBlock.s_blocksize / 512), (uint)(_objReiserfsSuperBlock.s_blocksize / 512));

                    // An unreadable block is skipped and writes nothing.
                    if (buffer == null)
                    {
                        continue;
                    }

                    // Only the remaining tail of the final block is written. A 10000-byte file
                    // with 4096-byte blocks writes 4096, 4096 and then 1808 bytes, and the next
                    // pointer then ends the loop.
                    if (writtenBytes < blocksize)
                    {
                        var checkSumArray = new byte[writtenBytes];
                        Buffer.BlockCopy(buffer, 0, checkSumArray, 0, (int)writtenBytes);
                        _saveFile.Write(checkSumArray, 0, (int)writtenBytes);

                        writtenBytes -= checkSumArray.Length;
                        _fileSaveSize += checkSumArray.Length;

                        CurrentFileDataRecover += checkSumArray.Length;
                        OverallRecoverySize += checkSumArray.Length;
                    }
                    else
                    {
                        _saveFile.Write(buffer, 0, buffer.Length);
                        writtenBytes -= buffer.Length;
                        _fileSaveSize += buffer.Length;

                        CurrentFileDataRecover += buffer.Length;
                        OverallRecoverySize += buffer.Length;
                    }
                }
            }
        }

        public override byte[] GetClusterData(uint clusterNumber)
        {
            // Cluster numbers are file-system blocks: block 100 with 4096-byte blocks reads 8
            // sectors starting at sector 800.
            byte[] buffer = ReadSector((clusterNumber) * (_objReiserfsSuperBlock.s_blocksize / 512), (uint)(_objReiserfsSuperBlock.s_blocksize / 512));
            return buffer;
        }

        public override ArrayList GetFileClustersList(long fileStart, uint fileId, ref int fragmentsCount, int functionOption)
        {
            // Looks up the block list by the same (inode, stat block) key that RestoreFile uses.
            // Returns the block numbers of entries with non-zero offset, in list order and with
            // repeats kept. An unknown key yields an empty list, and fragmentsCount and
            // functionOption are left untouched.
            var offSets = new InodeOffset {inodeNumber = fileId, blockNumber = (ulong)fileStart};
            var clusterList = new ArrayList();

            if (_savingBlockList.Contains(offSets))
            {
                var blockNumbers = (ArrayList)_savingBlockList[offSets];

                for (int i = 0; i < blockNumbers.Count; i++)
                {
                    var objBlockList = (BlockList)blockNumbers[i];
                    if (objBlockList.Offset != 0)
                        clusterList.Add(objBlockList.BlockNumber);
                }
            }
            return clusterList;
        }
        #endregion  

        #region BlockList
        /// <summary>
        /// block of a file with its offset and item type
        /// </summary>
        private struct BlockList : IComparable
        {
            /// <summary>
            /// BlockNumber is the leaf block holding the item, Offset is the item's key offset
            /// within the file, and Type is the key type narrowed to a byte.
            /// </summary>
            public long BlockNumber;
            public long Offset;
            public byte Type;

            /// <summary>
            /// Orders entries by file offset only, so two entries at the same offset compare equal
            /// whatever their blocks; SaveFileForPlugin's Sort relies on this order.
            /// </summary>
            public int CompareTo(object obj)
            {
                var other = (BlockList)obj;

                if (Offset > other.Offset)
                    return 1;
                if (Offset < other.Offset)
                    return -1;
                return 0;
            }

            /// <summary>
            /// Declared with new, so it applies only when called on a BlockList-typed value, as
            /// WriteFileSystemMeta does. The output is "block,offset,type", for example
            /// "120,4097,2".
            /// </summary>
            public new string ToString()
            {
                return string.Format("{0},{1},{2}", BlockNumber, Offset, Type);
            }
        }
        #endregion
    }
}
