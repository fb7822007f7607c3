/*
 * Recovers files from a JFS volume. Initialize loads and checks the superblock, confirms that
 * inode 2 can be found through the inode allocation tables, and estimates the inode count.
 * ScanDrive then fills ag with InodeData records keyed by inode number and turns each named record
 * into a FileEntry. Standard and Deleted scans walk the extent tree of the fileset inode table and
 * read every inode extent it lists, while other scan types test every 512-byte sector of the
 * partition against inode signatures. Directory listings supply names and parent numbers, and
 * inode data and names for the same number are merged whichever arrives first. RestoreFile and
 * GetFileClustersList reread a file's inode from its recorded sector and follow its extent tree,
 * and the recursive tree walks keep a set of visited page addresses so a page reached twice is not
 * read again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Recovery.FileSystems;

namespace DralaNo.JFS
{
    public partial class FileSystemJfs : FileSystem
    {
        private uint _inodeStemp;
        /// <summary>
        /// Parsed superblock from the last attempt in ReadAndValidateSupperBlock. Its bsize,
        /// l2bsize, Size, s_ait2 and time fields drive every address conversion and bounds check
        /// below, so it must be loaded before any scan or restore.
        /// </summary>
        private JfsSuperblock _objJsfSuperblock;
        /// <summary>
        /// When true, FindIag reads the fileset inode from the copy past the s_ait2 location
        /// instead of the primary table address. VaildateIagTable sets it after the first
        /// root-inode lookup fails or lands somewhere other than expected.
        /// </summary>
        private bool isUseBackup;
        /// <summary>
        /// When false, FindInode fails at once and StanderScanPartition returns without reading
        /// anything. It is reset to true at the start of each superblock attempt.
        /// </summary>
        private bool isIagFound = true;
        /// <summary>
        /// Gates the conversion of collected records into FileEntry objects at the end of
        /// ScanDrive.
        /// </summary>
        bool bln_create_end = true;

        /// <summary>
        /// The three constructors only forward to the base; JFS state is set up later in
        /// Initialize.
        /// </summary>
        public FileSystemJfs(string MachineAddress, object CommSocket, string LogicalDriveName, string PhysicalDriveName,
            bool DoFormattedScan)
            : base(
                MachineAddress, CommSocket,
                LogicalDriveName, PhysicalDriveName,
                DoFormattedScan)
        {
        }
        public FileSystemJfs(string LogicalDrive, bool DoFormattedScan)
            : base(LogicalDrive, DoFormattedScan)
        {
        }

        public FileSystemJfs(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        {
        }

        protected override void Initialize()
        {
            // Inode 2 is the JFS root directory inode. The same number is named "Root" during the
            // raw scan and is treated separately when merging in GetDirectoryEntry.
            RootEntry = 2;
            AddRootEntry(RootEntry);
            ag = new FragList();
            type = "JFS";
            // StartSector must be set before ReadSupperBlock, which reads relative to it. The
            // superblock read also counts inodes through GetTotalNumberOfInode, which replaces ag
            // again.
            StartSector = LogDrive.SBStartSector;
            ReadSupperBlock();
        }

        /// <summary>
        /// Stores the status controls for progress updates, runs one of two scans to fill ag, then
        /// converts the records into FileEntry objects. Returns 0 in every path shown.
        /// </summary>
        public override int ScanDrive(TextBox lblStatus, TextBox lblFolders, TextBox lblFiles,
            TextBox lblCurrentSector, TextBox lblBadSectors, TextBox lblPercent, Label lblTitle, ProgressBar pbar)
        {
            this.lblStatus = lblStatus;
            this.lblFolders = lblFolders;
            this.lblFiles = lblFiles;
            this.lblCurrentSector = lblCurrentSector;
            this.lblBadSectors = lblBadSectors;
            this.lblPercent = lblPercent;
            this.lblTitle = lblTitle;
            pbStatus = pbar;
            // Standard and Deleted scans walk the inode allocation tables, with max_sector set to
            // the estimate from GetTotalNumberOfInode. Any other scan type reads every sector of
            // the logical drive.
            if (FileSystemScanAlgo == ScanTypes.Standard || FileSystemScanAlgo == ScanTypes.Deleted)
            {
                max_sector = TotalNumberOfInode;
                StanderScanPartition();
            }
            else
                AdvanceScanPartition(LogDrive.SectorCount);

            if (bln_create_end)
            {
                crnt_percent = 0;
                NumberofFolders = 0;
                NumberofFiles = 0;
                bool bSuccess = true;
                var sEntry = new FileEntry();
                // The record count is taken once, before the loop, and records without a name are
                // dropped by GetWinFileEntry. Progress is recomputed every 1000 records: with
                // 50000 records, j = 25000 gives 25000/50000*100 = 50.
                for (int i = ag.Count, j = 0 ; j < i ; j++)
                {
                    InodeData _igDes = (InodeData)ag.GetByIndex(j);
                    sEntry = new FileEntry();
                    bSuccess = GetWinFileEntry(_igDes, out sEntry);

                    if (bSuccess)
                        AddEntry(ref sEntry);
                    
                    if (j % 1000 == 0)
                        crnt_percent = (int)(((float)((float)j / (float)i)) * 100.0f);
                }
            }
            return 0;
        }

        /// <summary>
        /// Treats StartCluster as the sector holding the file's inode, which is the value
        /// GetWinFileEntry stores as StartSector. The file is copied through SaveFileForPlugin,
        /// which also closes the stream.
        /// </summary>
        public override long RestoreFile(long StartCluster, uint FileId, ulong FileLength, string FileFlags,
            ref FileStream fStream, ref ProgressBar pbar, bool blnValidated)
        {
            SaveFileForPlugin(fStream, fStream.Name, FileId, (long)FileLength, StartCluster);
            return 0;
        }
        public override void PostConfigureScan()
        {
            // Sets both status labels through OnGuiThread, rebuilds the tree structure, and
            // cancels communication on objSReader when bln_network_recovery is set. Any exception
            // is swallowed.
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
        /// Returns false with an empty-named entry for any record without a name, such as an inode
        /// that no directory listing named, so ScanDrive skips it.
        /// </summary>
        private bool GetWinFileEntry(InodeData entry, out FileEntry sEntry)
        {
            if (string.IsNullOrEmpty(entry.Name))
            {
                sEntry = new FileEntry { Name = "" };
                return false;
            }

            sEntry = new FileEntry { Name = entry.Name, Deleted = false };
            // Directories get the pseudo-extension "Folder". The mode is masked with IFMT so
            // permission bits do not affect the test.
            sEntry.Extension = (entry.FileType & JfsValidator.IFMT) == JfsValidator.IFDIR
                ? "Folder"
                : GetFileExtension(sEntry.Name);
            sEntry.ParentId = (uint)entry.PrentInode;
            sEntry.FileId = (uint)entry.InodeNumber;
            sEntry.Length = (ulong)entry.Isize;
            // If any of these assignments throws, the flags stay unset but the entry is still
            // returned. Otherwise every entry gets Archive plus ReadOnly.
            try
            {
                sEntry.CreateDateTime = entry.Creationtime;
                sEntry.AccessDateTime = entry.Accesstime;
                sEntry.UpdateDateTime = entry.Modificationtime;
                sEntry.FileFlags = (byte)(FileSystem.Flag_Archive | FileSystem.Flag_ReadOnly);
            }
            catch
            {

            }
            sEntry.FileType = (byte)entry.FileType;
            // StartSector holds the sector of the inode itself, not of file data; restore and
            // cluster listing reread the inode from there.
            sEntry.StartSector = entry.InodeOffset;
            return true;
        }

        /// <summary>
        /// Returns 0 when agsize is at least 2 raised to L2BPERDMAP, otherwise EINVAL.
        /// </summary>
        private static int ValidateSizes(JfsSuperblock sb) {
            return sb.agsize >= (1 << JfsValidator.L2BPERDMAP) ? 0 : (int)JfsValidator.EINVAL;
        }

        /// <summary>
        /// Decodes the superblock magic as ASCII text and compares it with JFS_MAGIC, then rejects
        /// versions newer than JFS_VERSION and allocation group sizes that fail ValidateSizes.
        /// Returns 0 on success or the matching LIBFS code; older versions pass.
        /// </summary>
        public static int UjfsValidateSuper(JfsSuperblock sb)
        {
            ASCIIEncoding objAscii = new ASCIIEncoding();
            string strMagic = objAscii.GetString(sb.magic);
            if (String.Compare(strMagic, JfsValidator.JFS_MAGIC) != 0) {
                return (int)JfsValidator.LIBFS_BADMAGIC;
            } else {
                if (sb.version > JfsValidator.JFS_VERSION ) {
                    return (int)JfsValidator.LIBFS_BADVERSION;
                }
                if (ValidateSizes(sb) == JfsValidator.EINVAL) {
                    return (int)JfsValidator.LIBFS_CORRUPTSUPER;}
            }
            return 0;
        }

        /// <summary>
        /// Tries the superblock at StartSector and, if that fails, at the alternate position 56
        /// sectors later. The second attempt's result is returned, and its parsed superblock stays
        /// in the field either way.
        /// </summary>
        private bool ReadSupperBlock()
        {
            if (!ReadAndValidateSupperBlock(StartSector))
            {
                return ReadAndValidateSupperBlock(StartSector + 56);
            }


            return true;
        }

        /// <summary>
        /// Parses a two-sector superblock, checks that inode 2 can be found at the expected place
        /// (switching to the secondary table or disabling table lookups as needed), and counts
        /// inodes. Returns true only when the size check and the magic/version check both give 0,
        /// but the parsed superblock and the flags are kept even on failure.
        /// </summary>
        private bool ReadAndValidateSupperBlock(long supperBlockPossition)
        {
            isIagFound = true;
            byte[] readSector = ReadSector(supperBlockPossition, 2);
            if (readSector == null) return false;
            _objJsfSuperblock = new JfsSuperblock(readSector);
            if (Object.Equals(null, _objJsfSuperblock))
                return false;
            // Converts the s_ait2 block address to sectors: block 1000 with bsize 4096 gives
            // 1000*4096/512 = 8000. The root inode is accepted only when FindInode places it
            // exactly 34 sectors beyond that.
            var rootAddress = JfsValidator.addressPXD(_objJsfSuperblock.s_ait2) * _objJsfSuperblock.bsize / 512;
            long tempRootAddress = 0;
            // The first lookup uses whichever table isUseBackup currently selects. A failed lookup
            // or an unexpected address leads to a retry against the secondary location.
            if (FindInode(2, ref tempRootAddress) == 0)
            {
                if (rootAddress + 34 != tempRootAddress)
                {
                    VaildateIagTable(tempRootAddress, rootAddress);
                }
            }
            else
            {
                VaildateIagTable(tempRootAddress, rootAddress);
            }

            // Counting happens before validation, so it runs even for a superblock that later
            // fails its checks.
            TotalNumberOfInode = GetTotalNumberOfInode();
            // The bitwise OR of the two results is zero only if both are zero.
            return (ValidateSizes(_objJsfSuperblock) | UjfsValidateSuper(_objJsfSuperblock)) == 0;
        }

        /// <summary>
        /// Retries the root-inode lookup with isUseBackup set. A found but misplaced root keeps
        /// isUseBackup true and sets isIagFound false. A failed lookup clears both flags. A
        /// correctly placed root keeps isUseBackup true and leaves isIagFound unchanged.
        /// </summary>
        private void VaildateIagTable(long tempRootAddress, long rootAddress)
        {
            isUseBackup = true;
            if (FindInode(2, ref tempRootAddress) == 0)
            {
                if (rootAddress + 34 != tempRootAddress)
                {
                    isIagFound = false;
                }
            }
            else
            {
                isIagFound = false;
                isUseBackup = false;
            }
        }

        /// <summary>
        /// Estimates the inode count from the number of leaf entries in the extent tree of the
        /// fileset inode table. Any failure returns the count gathered so far, which is 0 if
        /// nothing was read.
        /// </summary>
        private long GetTotalNumberOfInode()
        {
            long totalNumberOfInode = 0;
            try
            {
                ag = new FragList();
                ResetScanValues();
                var aggInode = JfsValidator.addressPXD(_objJsfSuperblock.s_ait2) * _objJsfSuperblock.bsize / 512;

                // The fileset inode is taken from a fixed sector first. If its di_inostamp does
                // not match the superblock time, the copy 16 sectors past the s_ait2 location is
                // used instead.
                byte[] readSector = ReadSector(104, 32);
                var fileSetInodeAgg = new dinode(readSector);
                if (fileSetInodeAgg.di_inostamp != _objJsfSuperblock.time.tv_sec)
                {
                    readSector = ReadSector(aggInode + 16, 32);
                    fileSetInodeAgg = new dinode(readSector);
                }
                var filesetiag = new xtpage_t(fileSetInodeAgg.di_xtroot);
                uint inodeNumber = 0;
                ReadIagTreeCount(filesetiag, ref inodeNumber, ref totalNumberOfInode);
                return totalNumberOfInode;
            }
            catch
            {
                return totalNumberOfInode;
            }
        }

        /// <summary>
        /// Starts the counting walk with an empty visited set.
        /// </summary>
        private void ReadIagTreeCount(xtpage_t filesetiag, ref uint inodeNumber, ref long TotalValue)
        {
            ReadIagTreeCount(filesetiag, ref inodeNumber, ref TotalValue, new HashSet<long>());
        }

        /// <summary>
        /// Internal pages are followed from entry 2 up to nextindex; each child page is read as 16
        /// sectors at its block address shifted by l2bsize. An address already visited is skipped,
        /// which stops cycles in damaged trees. Each leaf entry adds 0x1000 inodes, so a leaf with
        /// nextindex 3 and a longer xad array adds 12288. When nextindex equals the xad array
        /// length, one fewer entry is counted.
        /// </summary>
        private void ReadIagTreeCount(xtpage_t filesetiag, ref uint inodeNumber, ref long TotalValue, HashSet<long> visitedPages)
        {
            if ((filesetiag.header.flag & JfsValidator.BT_INTERNAL) != 0)
            {
                for (int j = 2; j < filesetiag.header.nextindex && j < filesetiag.xad.Length; j++)
                {
                    long pageAddress = (JfsValidator.addressXAD(filesetiag.xad[j]) << _objJsfSuperblock.l2bsize) / 512;
                    if (!visitedPages.Add(pageAddress))
                        continue;
                    byte[] readSector = ReadSector(pageAddress, 16);
                    var xtTreeBlock = new xtpage_t(readSector);
                    ReadIagTreeCount(xtTreeBlock, ref inodeNumber, ref TotalValue, visitedPages);
                }
            }
            else
            {
                int i;
                var total = filesetiag.header.nextindex;
                if (total == filesetiag.xad.Length)
                    total--;
                for (i = 0; i < total; i++)
                {
                    TotalValue +=  0x1000;
                }
            }
        }

        /// <summary>
        /// Raw scan: reads the partition in chunks of SecPerBuffHit sectors, tests each 512-byte
        /// sector for inode signatures and parses matches into InodeData records. Unreadable chunks
        /// go through ReadBadSector; a chunk that is still null is skipped but still advances the
        /// progress value.
        /// </summary>
        private void AdvanceScanPartition(long partitonLength)
        {
            ag = new FragList();

            int i;
            CurrentSectorNumber = 0;
            NumberofFolders = 0;
            NumberofFiles = 0;
            ObjCurrentProcess = CurrentProcess.FindData;
            for (long offSet = 0; offSet < partitonLength; offSet += SecPerBuffHit)
            {
                var chunkSectors = ReadSector(offSet, SecPerBuffHit);
                if (chunkSectors == null)
                {
                    chunkSectors = ReadBadSector(offSet, SecPerBuffHit, lblBadSectors);
                }

                // When raw file recovery is enabled, it sees each chunk before inode parsing.
                if (RawFileScan) objRawRecovery.Raw_Recovery_With_Advanced_Scan(chunkSectors);
                if (chunkSectors != null)
                {
                    unsafe
                    {
                        fixed (byte* ptrSecCluster = chunkSectors)
                        {
                            for (i = 0; i < chunkSectors.Length; i += 512)
                            {
                                try
                                {
                                    var secPosition = (ptrSecCluster + i);
                                    // The sector number is the chunk start plus the sector's index
                                    // in the chunk: offset 2048 with i = 1536 gives 2051.
                                    CurrentSectorNumber = offSet + i / 512;
                                    // A sector is a candidate when either of two byte patterns
                                    // matches. Either the first four bytes hold fixed values, or
                                    // byte 16 is 4, the 32-bit value at offset 40 is nonzero and
                                    // the one at offset 8 is at least 2. The 32-bit value at
                                    // offset 4 must then equal 16.
                                    if (*(secPosition) == 7 && *(secPosition + 1) == 128 && *(secPosition + 2) == 184 && *(secPosition + 3) == 54 || *(secPosition + 16) == 4 && *(uint*) (secPosition + 40) != 0 && *(uint*) (secPosition + 8) >= 2)
                                    {
                                        if (*(uint*) (secPosition + 4) != 16)
                                        {
                                            secPosition = (byte*) (secPosition + 512);
                                            continue;
                                        }
                                        var objInode = new dinode(secPosition);
                                        // Inode numbers larger than the superblock Size are
                                        // skipped.
                                        if (objInode.di_number > _objJsfSuperblock.Size)
                                        {
                                            secPosition = (byte*) (secPosition + 512);
                                            continue;
                                        }
                                        var tempinode = new InodeData
                                            {
                                                FileType = objInode.di_mode,
                                                InodeNumber = objInode.di_number,
                                                InodeOffset = CurrentSectorNumber,
                                                Accesstime = UnixTime.DateTimeFromUnixTime(objInode.di_atime.tv_sec),
                                                Modificationtime = UnixTime.DateTimeFromUnixTime(objInode.di_mtime.tv_sec),
                                                Creationtime = UnixTime.DateTimeFromUnixTime(objInode.di_ctime.tv_sec)
                                            };

                                        if (Object.Equals(null, Object.Equals(null, tempinode)))
                                        {
                                            secPosition = (byte*) (secPosition + 512);
                                            continue;
                                        }
                                        // The root inode is named "Root" directly so that
                                        // GetWinFileEntry does not drop it for lacking a name.
                                        if (tempinode.InodeNumber == 2)
                                        {
                                            tempinode.Name = "Root";
                                        }
                                        // For directories and for the listed file types alike, a
                                        // match is accepted only if it sits at the sector
                                        // FindInode gives for that number, which discards copies
                                        // of the inode found elsewhere. If the lookup fails, every
                                        // match is accepted.
                                        if ((tempinode.FileType & JfsValidator.IFMT) == JfsValidator.IFDIR)
                                        {
                                            var fileOffset = 0L;
                                            if (FindInode((uint)tempinode.InodeNumber, ref fileOffset) == 0)
                                            {
                                                if (CurrentSectorNumber == fileOffset)
                                                {
                                                    GetDirectoryEntry(objInode, tempinode); 
                                                }
                                            }
                                            else
                                            {
                                                GetDirectoryEntry(objInode, tempinode);
                                            }

                                        }
                                        else if ((objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFREG || (objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFLNK || (objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFBLK || (objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFCHR || (objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFFIFO || (objInode.di_mode & JfsValidator.IFMT) == 49152)
                                        {
                                            var fileOffset = 0L;
                                            if (FindInode((uint)tempinode.InodeNumber, ref fileOffset) == 0)
                                            {
                                                if (CurrentSectorNumber == fileOffset)
                                                {
                                                    GetFileEntry(objInode, tempinode);
                                                }
                                            }
                                            else
                                            {
                                                GetFileEntry(objInode, tempinode);
                                            }
                                        }
                                    }
                                }
                                catch (AccessViolationException)
                                {
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                // Progress is the fraction of sectors passed at the chunk start: offset 500000 of
                // 1000000 gives 50.
                crnt_percent = (int)(((float)((float)offSet / (float)partitonLength)) * 100.0f);

                UpdateProgressGUI();
            }
        }


        /// <summary>
        /// Merges a file inode into ag. If a record with the same number exists and is not yet
        /// marked IsUpdate, the new record takes its name and parent, is marked IsUpdate and
        /// replaces it; a record already marked is left alone. A new number is added unmarked, with
        /// no name until a directory listing supplies one.
        /// </summary>
        private void GetFileEntry(dinode objInode, InodeData tempinode)
        {
            NumberofFiles++;
            tempinode.Isize = objInode.di_size;
            var indexFile = ag.IndexOfKey(tempinode.InodeNumber);
            if (indexFile != -1)
            {
                var tempInodeData = (InodeData)ag.GetByIndex(indexFile);
                if (!tempInodeData.IsUpdate)
                {
                    tempinode.IsUpdate = true;
                    tempinode.Name = tempInodeData.Name;
                    tempinode.PrentInode = tempInodeData.PrentInode;
                    ag.Update(indexFile, tempinode);
                }
            }
            else
            {
                tempinode.IsUpdate = false;
                GetFileEntry(objInode.di_number, tempinode);
            }

        }


        /// <summary>
        /// Merges a directory inode. Its parent comes from the dtree header's idotdot and its
        /// children from ExtractInodeNames, which also registers each child in ag. An unmarked
        /// existing record other than the root is replaced with the new data, keeping the old name.
        /// </summary>
        private void GetDirectoryEntry(dinode objInode, InodeData tempinode)
        {
            NumberofFolders++;
            var _indexNode = new dtroot(objInode.di_xtroot);

            tempinode.PrentInode = _indexNode.header.idotdot;
            tempinode.Child = ExtractInodeNames(_indexNode, tempinode.InodeNumber);

            var indexDir = ag.IndexOfKey(tempinode.InodeNumber);
            if (indexDir != -1)
            {
                var tempindexInodeData = (InodeData)ag.GetByIndex(indexDir);
                if (!tempindexInodeData.IsUpdate && tempinode.InodeNumber != 2)
                {
                    tempinode.IsUpdate = true;
                    tempinode.Name = tempindexInodeData.Name;
                    ag.Update(indexDir, tempinode);

                }
                else
                {
                    // For the root or an already marked record, the new copy replaces it only if
                    // the parent matches and the copy lists more children. An existing record with
                    // 3 children is replaced by a copy with 5, but not by one with 3. An existing
                    // record with no child list is replaced by any copy with at least one child.
                    if (tempinode.PrentInode == tempindexInodeData.PrentInode)
                    {
                        if (tempindexInodeData.Child == null)
                        {
                            if (tempinode.Child != null && tempinode.Child.Count > 0)
                            {
                                tempinode.IsUpdate = true;
                                tempinode.Name = tempindexInodeData.Name;
                                ag.Update(indexDir, tempinode);
                            }
                        }
                        else
                        {
                            if (tempinode.Child != null && tempinode.Child.Count > tempindexInodeData.Child.Count)
                            {
                                tempinode.IsUpdate = true;
                                tempinode.Name = tempindexInodeData.Name;
                                ag.Update(indexDir, tempinode);
                            }
                        }
                    }
                }
            }
            else
            {
                tempinode.IsUpdate = false;
                GetFileEntry(objInode.di_number, tempinode);
            }

        }

        /// <summary>
        /// Parses every 512-byte sector of an inode extent read by ReadIagExtect, using the same
        /// signature tests as the raw scan. InodeOffset is the extent's first sector plus the
        /// sector index. Unlike the raw scan, an existing directory record is always replaced while
        /// keeping its name, and an existing file record always takes the old name and parent.
        /// </summary>
        private unsafe void ReadExtentData(ref byte[] readExtentBlock, long address)
        {
            int i;
            for (i = 0; i < readExtentBlock.Length / 512; i++)
            {
                try
                {
                    fixed (byte* ptrSecCluster = readExtentBlock)
                    {
                        // CurrentSectorNumber is only a running count here, not the sector
                        // address.
                        CurrentSectorNumber++;
                        var secPosition = (ptrSecCluster + i * 512);
                        if (*(secPosition) == 7 && *(secPosition + 1) == 128 && *(secPosition + 2) == 184 && *(secPosition + 3) == 54 || *(secPosition + 16) == 4 && *(uint*)(secPosition + 40) != 0 && *(uint*)(secPosition + 8) >= 2)
                        {
                            if (*(uint*)(secPosition + 4) != 16)
                            {
                                secPosition = (byte*)(secPosition + 512);
                                continue;
                            }
                            var temp = new InodeData();
                            var objInode = new dinode(secPosition);
                            temp.FileType = objInode.di_mode;
                            temp.InodeNumber = objInode.di_number;
                            temp.InodeOffset = address + i;
                            temp.Accesstime = UnixTime.DateTimeFromUnixTime(objInode.di_atime.tv_sec);
                            temp.Modificationtime = UnixTime.DateTimeFromUnixTime(objInode.di_mtime.tv_sec);
                            temp.Creationtime = UnixTime.DateTimeFromUnixTime(objInode.di_ctime.tv_sec);
                            if (Object.Equals(null, Object.Equals(null, temp)))
                            {
                                secPosition = (byte*)(secPosition + 512);
                                continue;
                            }
                            if ((objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFDIR)
                            {
                                NumberofFolders++;
                                var indexnode = new dtroot(objInode.di_xtroot);
                                temp.PrentInode = indexnode.header.idotdot;
                                temp.Child = ExtractInodeNames(indexnode, temp.InodeNumber);
                                var index = ag.IndexOfKey(temp.InodeNumber);
                                if (index != -1)
                                {
                                    var tempindex = (InodeData)ag.GetByIndex(index);
                                    temp.Name = tempindex.Name;
                                    ag.Update(index, temp);
                                }
                                else
                                {
                                    GetFileEntry(objInode.di_number, temp);
                                }
                            }
                            else if ((objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFREG || (objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFLNK || (objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFBLK || (objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFCHR || (objInode.di_mode & JfsValidator.IFMT) == JfsValidator.IFFIFO || (objInode.di_mode & JfsValidator.IFMT) == 49152)
                            {
                                NumberofFiles++;
                                temp.Isize = objInode.di_size;
                                var index = ag.IndexOfKey(temp.InodeNumber);
                                if (index != -1)
                                {
                                    var tempindex = (InodeData)ag.GetByIndex(index);
                                    temp.PrentInode = tempindex.PrentInode;
                                    temp.Name = tempindex.Name;
                                    ag.Update(index, temp);
                                }
                                else
                                {
                                    GetFileEntry(objInode.di_number, temp);
                                }
                            }
                        }
                    }
                }
                catch (AccessViolationException)
                {
                    // An access violation abandons the rest of the extent, while any other
                    // exception moves on to the next sector.
                    return;
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Sets cmp to 0 when logical block k lies inside the extent x, to -1 when k lies before
        /// it, and to 1 when k is at or after its end. With offset 10 and length 4, k = 12 gives 0,
        /// k = 9 gives -1 and k = 14 gives 1.
        /// </summary>
        private static void XtCmp(ref int cmp, int k, xad_t x)
        {
            long start = JfsValidator.offsetXAD(x);

            cmp = (k >= start + JfsValidator.lengthXAD(x)) ? 1 : (k < start) ? -1 : 0;
        }

        /// <summary>
        /// Finds the disk byte address of IAG number iagnum by converting it to a logical block of
        /// the inode table file and searching that file's extent tree. Returns 0 with address set
        /// on success. Returns 1 if no leaf extent covers the block or a page repeats.
        /// </summary>
        private int FindIag(uint iagnum, ref long address)
        {
            int t, p, j, i;
            int cmp = 0;
            // next is the IAG's logical block within the table file, computed by IAGTOLBLK from
            // the page-to-block size shift.
            var next = JfsValidator.IAGTOLBLK((int)iagnum, JfsValidator.L2PSIZE - _objJsfSuperblock.l2bsize);
            var fileAggregateInode = (JfsValidator.AGGR_INODE_TABLE_START + 8192) / 512;
            byte[] readSector;

            // The fileset inode comes from the primary table after AGGR_INODE_TABLE_START unless
            // isUseBackup selects the copy past the s_ait2 location.
            if (!isUseBackup)
            {
                readSector = ReadSector(fileAggregateInode, 16);
            }
            else
            {
                var aggInode = JfsValidator.addressPXD(_objJsfSuperblock.s_ait2) * _objJsfSuperblock.bsize / 512;
                readSector = ReadSector(aggInode + 16, 32);
            }

            var fileSetInodeAgg = new dinode(readSector);
            var filesetiag = new xtpage_t(fileSetInodeAgg.di_xtroot);
            var visitedPages = new HashSet<long>();
            while (true)
            {
                bool descended = false;
                int entryCount = Math.Min((int)filesetiag.header.nextindex, filesetiag.xad.Length);
                // Binary search over entries XTENTRYSTART to entryCount-1: t is the lower bound
                // and i the remaining width, halved each pass. On a match in a leaf, the address
                // is the extent's start block plus how far next lies into it, shifted by l2bsize.
                // An extent at block 200 covering offsets 8 to 11, with next 10 and l2bsize 12,
                // gives (200+2) << 12 = 827392.
                for (t = JfsValidator.XTENTRYSTART, i = entryCount - JfsValidator.XTENTRYSTART; i > 0; i >>= 1) {
                    p = t + (i >> 1);
                    XtCmp(ref cmp, (int)next, filesetiag.xad[p]);
                    if (cmp == 0) {
                        if ((filesetiag.header.flag & JfsValidator.BT_LEAF) != 0)
                        {
                            address = ((JfsValidator.addressXAD(filesetiag.xad[p]) + (next - JfsValidator.offsetXAD(filesetiag.xad[p]))) << _objJsfSuperblock.l2bsize);
                            return 0;
                        }
                        else
                        {
                            // In an internal page, a match descends into its child page; a page
                            // seen before ends the search with 1.
                            long pageAddress = (JfsValidator.addressXAD(filesetiag.xad[p]) << _objJsfSuperblock.l2bsize) / 512;
                            if (!visitedPages.Add(pageAddress))
                                return 1;
                            readSector =
                                ReadSector(pageAddress, 16);

                            filesetiag = new xtpage_t(readSector);
                            descended = true;
                            break;
                        }
                    }
                    else if (cmp > 0) {
                        t = p + 1;
                        --i;
                    }
                }

                if (descended)
                    continue;

                // With no match, a leaf ends the search. In an internal page, the child just
                // before the insertion point t is followed, because it covers keys below the next
                // entry's offset.
                if ((filesetiag.header.flag & JfsValidator.BT_INTERNAL) == 0)
                    break;
                j = (t > 0) ? t - 1 : t;

                long nextPageAddress = (JfsValidator.addressXAD(filesetiag.xad[j]) << _objJsfSuperblock.l2bsize) / 512;
                if (!visitedPages.Add(nextPageAddress))
                    break;
                readSector = ReadSector(nextPageAddress,
                                        16);

                filesetiag = new xtpage_t(readSector);
            }
            return 1;
        }

        /// <summary>
        /// Converts an inode number to the sector holding its 512-byte on-disk inode. INOTOIAG
        /// picks the IAG, the bits below INOSPERIAG shifted by L2INOSPEREXT pick one of its inode
        /// extents, and the low bits pick the inode within that extent. An extent at block 100 with
        /// l2bsize 12 and slot 3 gives (409600 + 1536) / 512 = 803. Returns 1 without touching
        /// address when tables are unusable or the IAG cannot be found.
        /// </summary>
        private int FindInode(uint inum, ref long address)
        {
            var _iagStaus = 0;
            long cPosition = 0;
            uint n = JfsValidator.INOTOIAG(inum);
            int iQuotient = (int)((inum & (JfsValidator.INOSPERIAG-1)) >> JfsValidator.L2INOSPEREXT);
            if (!isIagFound)
                return 1;
            if (FindIag(n, ref cPosition) == 1)
                return 1;

            // The IAG is read as 16 sectors starting at the byte address that FindIag returned.
            var readSector = ReadSector(cPosition / 512, 16);

            var cIagTable = new iag(readSector);
            address = (((JfsValidator.addressPXD(cIagTable.inoext[iQuotient])) << _objJsfSuperblock.l2bsize) + (inum & ((JfsValidator.INOSPEREXT) - 1)) * 512);
            address /= 512;
            return _iagStaus;
        }

        /// <summary>
        /// Reads each of the 128 inode extent descriptors of an IAG, converting its block address
        /// to sectors with a fixed shift of 12. Zero or beyond-volume addresses are skipped; each
        /// remaining extent is read as 34 sectors and parsed by ReadExtentData.
        /// </summary>
        private void ReadIagExtect(iag cIagTable)
        {
            long _cInodePosition;
            int i;
            for (i = 0; i < 128; i++)
            {
                try
                {
                    _cInodePosition = ((JfsValidator.addressPXD(cIagTable.inoext[i])) << 12) / 512;

                    if (_cInodePosition <= 0 || _cInodePosition >= _objJsfSuperblock.Size) continue;
                    var readSector = ReadSector(_cInodePosition, 34);
                    ReadExtentData(ref readSector, _cInodePosition);
                }
                catch (Exception m)
                {
                    Debug.Write(m.Message + "FileSystemJfs, 328");
                }
            }
        }

        /// <summary>
        /// Table-driven scan that does nothing when isIagFound is false. Otherwise it clears ag and
        /// the counters, picks the fileset inode the same way as GetTotalNumberOfInode, and walks
        /// its extent tree with ReadIagTree. Any exception ends the scan silently, keeping the
        /// records gathered so far.
        /// </summary>
        private void StanderScanPartition()
        {
            try
            {
                if(!isIagFound)
                    return;
                ag = new FragList();
                ResetScanValues();
                var aggInode = JfsValidator.addressPXD(_objJsfSuperblock.s_ait2) * _objJsfSuperblock.bsize / 512;
                var readSector = ReadSector(aggInode, 96);

                readSector = ReadSector(104, 32);
                var fileSetInodeAgg = new dinode(readSector);
                if (fileSetInodeAgg.di_inostamp != _objJsfSuperblock.time.tv_sec)
                {
                    readSector = ReadSector(aggInode + 16, 32);
                    fileSetInodeAgg = new dinode(readSector);
                }
                var filesetiag = new xtpage_t(fileSetInodeAgg.di_xtroot);
                uint inodeNumber = 0;
                ReadIagTree(filesetiag, ref inodeNumber);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts the walk with an empty visited set.
        /// </summary>
        private void ReadIagTree(xtpage_t filesetiag, ref uint inodeNumber)
        {
            ReadIagTree(filesetiag, ref inodeNumber, new HashSet<long>());
        }

        /// <summary>
        /// Has the same tree shape as ReadIagTreeCount: internal pages are followed from entry 2
        /// with a visited set, and each leaf entry stands for one IAG. inodeNumber advances by
        /// 0x1000 per leaf entry even when the lookup fails or throws. Entries across the whole
        /// tree therefore map in order to inode numbers 0, 4096, 8192 and so on, and INOTOIAG of
        /// each picks the IAG that FindIag searches for.
        /// </summary>
        private void ReadIagTree(xtpage_t filesetiag, ref uint inodeNumber, HashSet<long> visitedPages)
        {
            uint tempNumberOfInode = 0x1000;
            long cPosition = 0;
            if ((filesetiag.header.flag & JfsValidator.BT_INTERNAL) != 0)
            {
                for (int j = 2; j < filesetiag.header.nextindex && j < filesetiag.xad.Length; j++)
                {
                    long pageAddress = (JfsValidator.addressXAD(filesetiag.xad[j]) << _objJsfSuperblock.l2bsize) / 512;
                    if (!visitedPages.Add(pageAddress))
                        continue;
                    byte[] readSector = ReadSector(pageAddress, 16);
                    var xtTreeBlock = new xtpage_t(readSector);
                    ReadIagTree(xtTreeBlock, ref inodeNumber, visitedPages);
                }
            }
            else
            {
                int i;
                var total = filesetiag.header.nextindex;
                if (total == filesetiag.xad.Length)
                    total--;
                for (i = 0; i < total; i++)
                {
                    try
                    {
                        if (FindIag(JfsValidator.INOTOIAG(inodeNumber), ref cPosition) == 0)
                        {
                            // Only 8 sectors of the IAG are read here; ReadIagExtect uses its
                            // inode extent descriptors.
                            byte[] readSector = ReadSector(cPosition / 512, 8);
                            var cIagTable = new iag(readSector);

                            // Get extent of the fileset inode table.
                            ReadIagExtect(cIagTable);
                        }
                        inodeNumber += tempNumberOfInode;
                    }
                    catch
                    {
                        inodeNumber += tempNumberOfInode;
                    }
                }
            }
        }

        /// <summary>
        /// Clears ag, the sector position and the counters, and sets the process state to FindData
        /// before a scan.
        /// </summary>
        private void ResetScanValues()
        {
            ag = new FragList();
            CurrentSectorNumber = 0;
            NumberofFolders = 0;
            NumberofFiles = 0;
            ObjCurrentProcess = CurrentProcess.FindData;
        }

        /// <summary>
        /// Lists the entries of a directory's in-inode dtree root in a table keyed by child inode
        /// number, and registers each child in ag. An unmarked record with known inode data
        /// (nonzero FileType) takes the name and parent and is marked IsUpdate. An unknown number
        /// gets a placeholder with name, parent and an empty child list. The table is returned even
        /// after errors, and for internal roots the entries are passed to Descend.
        /// </summary>
        private SortedList ExtractInodeNames(dtroot root, ulong parentInodeNumber)
        {
            SortedList localTable = null;
            var stack = new Stack<byte>();
            try
            {
                localTable = new SortedList();
            }
            catch (Exception m)
            {
                Debug.Write(m.Message + "FileSystemJfs, 403");
                if (Object.Equals(null, Object.ReferenceEquals(null, localTable))) return null;
            }
            try
            {
                int stblhead, namIndex;
                InodeName dirres;
                int i;
                if ((root.header.flag & JfsValidator.BT_LEAF) != 0)
                {
                    stack.Clear();
                    // An empty leaf root yields an empty table.
                    if (root.header.nextindex == 0)
                        return localTable;
                    for (stblhead = 0; stblhead < root.header.nextindex; stblhead++)
                    {
                        try
                        {
                            if (stblhead > root.header.stbl.Length - 1)
                                return localTable;
                            // Slot indices of 9 or more end the listing. An index already seen is
                            // skipped, so a looping table is read only once.
                            if (root.header.stbl[stblhead] < 9)
                            {
                                if (stack.Contains(root.header.stbl[stblhead]))
                                    continue;
                                stack.Push(root.header.stbl[stblhead]);
                                // Get the directory result from the root table
                                dirres = GetDirentry(ref root.slot, root.header.stbl[stblhead]);
                                if (!string.IsNullOrEmpty(dirres.name))
                                    if (localTable != null)
                                    {
                                        // A child number already in this table is not processed
                                        // twice.
                                        if (localTable.IndexOfKey(dirres.di_number) == -1)
                                        {
                                            namIndex = ag.IndexOfKey(dirres.di_number);

                                            if (namIndex != -1)
                                            {
                                                var itemTemp = (InodeData)ag.GetByIndex(namIndex);
                                                if (!itemTemp.IsUpdate)
                                                {
                                                    if (itemTemp.FileType != 0)
                                                    {
                                                        itemTemp.IsUpdate = true;
                                                        itemTemp.PrentInode = parentInodeNumber;
                                                        itemTemp.Name = dirres.name;
                                                        ag.Update(namIndex, itemTemp);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                InodeData tempinode = new InodeData();
                                                tempinode.IsUpdate = false;
                                                tempinode.Name = dirres.name;
                                                tempinode.InodeNumber = dirres.di_number;
                                                tempinode.PrentInode = parentInodeNumber;
                                                tempinode.Child = new SortedList();
                                                GetFileEntry(tempinode.InodeNumber, tempinode);
                                            }
                                            localTable.Add(dirres.di_number, dirres);
                                        }
                                    }
                            }
                            else
                                return localTable;
                        }
                        catch (Exception m)
                        {
                            Debug.Write(m.Message + "FileSystemJfs, 438");
                        }

                    }
                    return localTable;
                }
                // Non-leaf root: each of the first 8 sorted-table entries names a slot holding an
                // internal entry, and indices outside the slot array are skipped.
                stack.Clear();
                for (i = 0; i < 8; i++)
                {
                    if (root.header.stbl[i] >= root.slot.Length)
                        continue;
                    var entryrr = new idtentry(dtslot.GetByteArrayofSlot(root.slot[root.header.stbl[i]]));

                    // Goto the next level search
                    Descend(ref localTable, entryrr, parentInodeNumber);
                }
            }
            catch (Exception m)
            {
                Debug.Write(m.Message + "FileSystemJfs, 455");
                return localTable;
            }
            return localTable;
        }


        #region Not In Use
        private void NextLeafList(ref ArrayList clusterList, dtpage_t dtree, long address)
        {

            // Add the current page first
            try
            {
                clusterList.Add(address);
                if (dtree.header.next > 2)
                {
                    if (((uint)(dtree.header.next << 12)) < _objJsfSuperblock.Size * 512)
                    {
                        var readSector = ReadSector(((uint)dtree.header.next << 12) / 512, 8);
                        var ddtreep = new dtpage_t(readSector); //next
                        if (ddtreep == dtree)
                            return;
                        if (dtree.header.next == 0 && dtree.header.prev == 0 && dtree.header.nextindex == 0)
                            return;
                        if ((ddtreep.header.next << 12) / 512 > _objJsfSuperblock.Size || (ddtreep.header.next << 12) / 512 < 0)
                            return;
                        NextLeafList(ref clusterList, ddtreep, dtree.header.next);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion Not In Use

        /// <summary>
        /// Builds one directory entry's name and inode number from the slot at headIndex, treating
        /// 0 as 1. The head slot gives up to 11 characters, and each slot reached through next
        /// links gives up to 15 more; characters outside 32 to 127 are dropped. A 20-character name
        /// takes 11 characters from the head and 9 from the next slot.
        /// </summary>
        private InodeName GetDirentry(ref dtslot[] slot, int headIndex)
        {
            InodeName workingDir = new InodeName();
            workingDir.name = "";
            try
            {
                if (headIndex == 0) headIndex = 1;
                var@ldtentry = new ldtentry(dtslot.GetByteArrayofSlot(slot[headIndex]));
                dtslot newslot;
                int remaining = @ldtentry.namlen;
                if (@ldtentry.namlen == 0) return workingDir;
                int len = JfsValidator.MIN(remaining, 11);
                char etx;
                int k;
                for (k = 0; k < len; k++)
                {
                    etx = (char)@ldtentry.name[k];
                    if (etx < 32 || etx > 127)
                        continue;
                    if (etx != 0x0) workingDir.name += etx;
                }

                int next = @ldtentry.next;
                int current = 0;
                // Continuation slots are read only if the head did not give the whole name. The
                // walk stops at an out-of-range link, at namlen characters, when the remaining
                // length reaches 0, or after as many steps as there are slots, which bounds a
                // looping chain.
                if (workingDir.name.Length != @ldtentry.namlen)
                {
                    while (next > 0 && next < slot.Length && current < slot.Length)
                    {
                        newslot = slot[next];
                        remaining -= len;
                        len = JfsValidator.MIN(remaining, 15);
                        if (len == 0)
                        {
                            break;
                        }
                        if (newslot.name != null)
                        {
                            for (k = 0; k < newslot.name.Length; k++)
                            {
                                 if (workingDir.name.Length == @ldtentry.namlen) break;
                                etx = (char)newslot.name[k];
                                if (etx < 32 || etx > 127)
                                    continue;
                                if (etx != 0x0)
                                {
                                    workingDir.name += etx;
                                }
                            }
                        }
                        next = newslot.next;
                        if (workingDir.name.Length == @ldtentry.namlen) break;
                        current++;
                    }
                }
                workingDir.di_number = @ldtentry.inumber;

                // The assembled name is passed through ValidateLinuxFileName; a non-empty result
                // is also stored in CurretnFileName.
                if (!string.IsNullOrEmpty(workingDir.name))
                    workingDir.name = ValidateLinuxFileName(workingDir.name);
            }
            catch (Exception m)
            {
                Debug.Write(m.Message + "FileSystemJfs, 648");
                return workingDir;
            }
            if (!string.IsNullOrEmpty(workingDir.name))
                CurretnFileName = workingDir.name;
            return workingDir;
        }

        /// <summary>
        /// Collects leaf extents from index 2 up to nextindex - 1, capped at index 254 and at the
        /// list length: nextindex 5 adds xad[2], xad[3] and xad[4].
        /// </summary>
        private static void GetLeafXads(IList<xad_t> xad, short nextindex, ref ArrayList v)
        {
            for (int i = 2; i < 255 && nextindex > 0 && i < nextindex && i < xad.Count; i ++)
                v.Add(xad[i]);
        }

        /// <summary>
        /// Follows each child entry of an internal page from index 2, starting with a fresh visited
        /// set.
        /// </summary>
        private void GetInternalXads(IList<xad_t> xad, short nextindex, ref ArrayList v) {
            GetInternalXads(xad, nextindex, ref v, new HashSet<long>());
        }

        private void GetInternalXads(IList<xad_t> xad, short nextindex, ref ArrayList v, HashSet<long> visitedPages) {
            for (var i = 2; i < nextindex && i < xad.Count; i++)
            {
                GetInternalXtpage(xad[i], ref v, visitedPages);
            } 
        }

        private void GetInternalXtpage(xad_t xad, ref ArrayList v)
        {
            GetInternalXtpage(xad, ref v, new HashSet<long>());
        }

        /// <summary>
        /// Reads one child page. Its block address must be above 0 and within the volume size in
        /// blocks (Size times 512 over bsize), and an address already visited is skipped. The page
        /// is read as one block: leaves contribute their extents, internal pages recurse, and pages
        /// with nextindex 2 or less add nothing. Errors end this branch silently.
        /// </summary>
        private void GetInternalXtpage(xad_t xad, ref ArrayList v, HashSet<long> visitedPages)
        {
            try
            {
                long addr = JfsValidator.addressXAD(xad);
                if (addr <= 0 || addr > _objJsfSuperblock.Size * 512 / _objJsfSuperblock.bsize)
                    return;
                if (!visitedPages.Add(addr))
                    return;
                var readSector = ReadSector(addr * _objJsfSuperblock.bsize / 512, (uint)(_objJsfSuperblock.bsize / 512));
                var temp = new xtpage_t(readSector);
                if (temp.header.nextindex > 2)
                {
                    if ((temp.header.flag & JfsValidator.BT_LEAF) != 0)
                    {
                        GetLeafXads(temp.xad, temp.header.nextindex, ref v);
                    }
                    else
                    {
                        GetInternalXads(temp.xad, temp.header.nextindex, ref v, visitedPages);
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Copies extent x to saveFile until fileLength bytes have been written in total;
        /// currentLength carries the running total across extents. The bytes of x.len are read as a
        /// block count. While at least 800 sectors of the file remain and 100 blocks of the extent
        /// are left, 100 blocks are read per call; otherwise single blocks are copied, and the last
        /// one is cut to the bytes still needed.
        /// </summary>
        private void WriteExtentToFile(xad_t x, ref Stream saveFile, long fileLength, ref long currentLength)
        {
            byte[] readSector;
            long writtenOffset = 0;
            byte[] sectorLengthbArray = new byte[8];
            x.len.CopyTo(sectorLengthbArray, 0);
            int sectorLength = BitConverter.ToInt32(sectorLengthbArray, 0);
            long byteLength = (long)sectorLength * _objJsfSuperblock.bsize;
            if (fileLength <= currentLength)
                return;
            long currentPosition = 0;


            while (currentPosition < sectorLength)
            {
                if (byteLength <= writtenOffset || fileLength == currentLength)
                    break;

                if ((byteLength - writtenOffset >= _objJsfSuperblock.bsize) && (fileLength - currentLength) >= _objJsfSuperblock.bsize && (fileLength - currentLength) >= 800 * 512 && writtenOffset + 100 * _objJsfSuperblock.bsize <= byteLength)
                {
                    long readAddress = (JfsValidator.addressXAD(x) * _objJsfSuperblock.bsize + writtenOffset);
                    readSector = ReadSector(readAddress / 512, (uint)(100 * _objJsfSuperblock.bsize / 512));
                    saveFile.Write(readSector, 0, readSector.Length);
                    currentLength += readSector.Length;
                    writtenOffset += readSector.Length;
                    currentPosition += 100;
                    CurrentFileDataRecover += readSector.Length;
                }
                else
                {
                    while (byteLength > writtenOffset && fileLength != currentLength)
                    {
                        if ((byteLength - writtenOffset >= _objJsfSuperblock.bsize) && (fileLength - currentLength) >= _objJsfSuperblock.bsize)
                        {
                            long readAddress = (JfsValidator.addressXAD(x) * _objJsfSuperblock.bsize + writtenOffset);
                            readSector = ReadSector(readAddress / 512, (uint)(_objJsfSuperblock.bsize / 512));
                            saveFile.Write(readSector, 0, readSector.Length);
                            currentLength += readSector.Length;
                            writtenOffset += readSector.Length;
                            CurrentFileDataRecover += readSector.Length;
                        }
                        else
                        {
                            // Worked case with bsize 4096 and fileLength 10000 in one 3-block
                            // extent: two full blocks bring currentLength to 8192, then this
                            // branch writes the remaining 1808 bytes of the third block.
                            int remain = (int)(fileLength - currentLength);
                            long readAddress = (JfsValidator.addressXAD(x) * _objJsfSuperblock.bsize + writtenOffset);
                            readSector = ReadSector(readAddress / 512, (uint)(_objJsfSuperblock.bsize / 512));
                            var buf = new byte[remain];
                            Buffer.BlockCopy(readSector, 0, buf, 0, remain);
                            saveFile.Write(buf, 0, buf.Length);
                            currentLength += remain;
                            writtenOffset += buf.Length;
                            CurrentFileDataRecover += remain;
                        }
                    }
                    currentPosition = sectorLength;
                }
            }
        }

        /// <summary>
        /// Pads the output with zero bytes when fewer bytes were recovered than
        /// CurrentRecoveryFileSize, writing whole blocks and then a final partial block. After the
        /// final block it closes the stream and sets shouldReturn. Nothing is written when both
        /// counters are equal.
        /// </summary>
        private void FillRemainArea(Stream outfile, out bool shouldReturn)
        {
            shouldReturn = false;
            if (CurrentRecoveryFileSize == CurrentFileDataRecover)
                return;
            long file_recovered = CurrentFileDataRecover;
            byte[] _bTemp = new byte[_objJsfSuperblock.bsize]; long filesize_remained = CurrentRecoveryFileSize;
            while (filesize_remained > file_recovered)
            {
                if (filesize_remained > _objJsfSuperblock.bsize)
                {
                    outfile.Write(_bTemp, 0, _bTemp.Length);
                    filesize_remained -= _objJsfSuperblock.bsize;
                    CurrentFileDataRecover += _objJsfSuperblock.bsize;
                }
                else
                {
                    byte[] _bTemp_ = new byte[filesize_remained];
                    Buffer.BlockCopy(_bTemp, 0, _bTemp_, 0, (int)filesize_remained);
                    outfile.Write(_bTemp_, 0, _bTemp_.Length);
                    CurrentFileDataRecover += filesize_remained;
                    filesize_remained -= filesize_remained;
                    outfile.Close();
                    shouldReturn = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Restores one file from its inode sector, parsing the extent-tree root at byte 224 of
        /// that sector. With no extents beyond the header, files up to 256 bytes are copied from
        /// byte 256 of the sector, and larger ones give an empty output. Otherwise the extents are
        /// gathered and written in order, and any shortfall is zero-filled. The stream is closed
        /// before returning.
        /// </summary>
        private unsafe void SaveFileForPlugin(Stream outFile, string name, ulong inode_number, long FileSize, long InodeOffset)
        {

            var trsrectsec = objSReader.ReadSector(InodeOffset, 1);
            var objTempDinode = new dinode(trsrectsec);
            xtpage_t lDtree;
            fixed (byte* secPosition = trsrectsec)
            {
                lDtree = new xtpage_t(secPosition + 224);
            }
            if (lDtree.header.nextindex <= 2)
            {
                if (FileSize <= 256)
                {
                    var bTemp = new byte[FileSize + 32];
                    Buffer.BlockCopy(trsrectsec, 256, bTemp, 0, (int)FileSize);
                    outFile.Write(bTemp, 0, (int)FileSize);
                }
                outFile.Close();
            }
            else {
                var v = new ArrayList();
                if ((lDtree.header.flag & JfsValidator.BT_LEAF) != 0)
                {
                    GetLeafXads(lDtree.xad, lDtree.header.nextindex, ref v);
                }
                else {
                    GetInternalXads(lDtree.xad, lDtree.header.nextindex, ref v);
                }

                long fileLength = FileSize;
                long currentLength = 0;
                // The recovery counters are reset for each file, so FillRemainArea compares
                // against this file only.
                CurrentRecoveryFileSize = FileSize;
                CurrentFileDataRecover = 0;
                for (int i = 0; i < v.Count; i++)
                {

                    if (outFile != null)
                        WriteExtentToFile((xad_t)v[i], ref outFile, fileLength, ref currentLength);
                }
                bool shouldReturn;
                FillRemainArea(outFile, out shouldReturn);
                if (outFile != null)
                    outFile.Close();
            }
        }
        /// <summary>
        /// Adds the record under currentInode only when that number is absent, so here the first
        /// record for a number wins and merging is left to the callers. An object that is not
        /// InodeData throws, and the error is logged.
        /// </summary>
        private void GetFileEntry(ulong currentInode, Object tempGuiFile)
        {
            try
            {
                var index = ag.IndexOfKey(currentInode);
                if (index == -1)
                    ag.Add(currentInode, (InodeData)tempGuiFile);

            }
            catch (Exception m)
            {
                Debug.Write(m.Message + "FileSystemJfs, 1251");
            }

        }

        /// <summary>
        /// Reads one block, since cluster numbers are block numbers here: with bsize 4096, cluster
        /// 10 reads 8 sectors starting at sector 80.
        /// </summary>
        public override byte[] GetClusterData(uint clusterNumber)
        {
            var returnData = ReadSector(clusterNumber * (_objJsfSuperblock.bsize / 512), (uint)(_objJsfSuperblock.bsize / 512));
            return returnData;
        }

        /// <summary>
        /// Looks up the record for fileId in ag and rereads its inode. For a directory, a leaf root
        /// lists the inode's own sector, and each of the first 8 sorted-table entries is expanded
        /// through GetDescendList. For a file, inline data of up to 256 bytes lists the inode
        /// sector, and extent-based files list every block of every extent: an extent at block 500
        /// with length 3 adds 500, 501 and 502.
        /// </summary>
        public override ArrayList GetFileClustersList(long fileStart, uint fileId, ref int fragmentsCount, int functionOption)
        {
            var _clusterList = new ArrayList();
            int treeData = ag.IndexOfKey(fileId);
            var tempData = (InodeData)ag.GetByIndex(treeData);
            var readSector = ReadSector(tempData.InodeOffset, 1);
            var objTempDinode = new dinode(readSector);
            if ((tempData.FileType & JfsValidator.IFMT) == JfsValidator.IFDIR)
            {
                var dirroot = new dtroot(objTempDinode.di_xtroot);
                if ((dirroot.header.flag & JfsValidator.BT_LEAF) != 0)
                {
                    _clusterList.Add(tempData.InodeOffset);
                }
                for (int i = 0; i < 8; i++)
                {
                    if (dirroot.header.stbl[i] >= dirroot.slot.Length)
                        continue;
                    var entryrr = new idtentry(dtslot.GetByteArrayofSlot(dirroot.slot[dirroot.header.stbl[i]]));

                    GetDescendList(ref _clusterList, entryrr);
                }
            }
            else
            {
                var lDtree = new xtpage_t(objTempDinode.di_xtroot);
                if (lDtree.header.nextindex <= 2)
                {
                    if (tempData.Isize <= 256)
                    {
                        _clusterList.Add(tempData.InodeOffset);
                    }
                }
                else {
                    var v = new ArrayList();
                    if ((lDtree.header.flag & JfsValidator.BT_LEAF) != 0)
                    {
                        GetLeafXads(lDtree.xad, lDtree.header.nextindex, ref v);
                    }
                    else {
                        GetInternalXads(lDtree.xad, lDtree.header.nextindex, ref v);
                    }
                    for (int i = 0; i < v.Count; i++)
                    {
                        var sectorLengthbArray = new byte[8];
                        ((xad_t)v[i]).len.CopyTo(sectorLengthbArray, 0);
                        int sectorLength = BitConverter.ToInt32(sectorLengthbArray, 0);
                        var filestart = JfsValidator.addressXAD((xad_t)v[i]);
                        for (int j = 0; j < sectorLength; j++)
                        {
                            _clusterList.Add(filestart + j);
                        }

                    }
                }
            }
            return _clusterList;
        }
    }
}
