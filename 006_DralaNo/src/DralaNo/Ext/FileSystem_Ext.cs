/*
 * Recovers ext2, ext3 and ext4 directory entries from a partition by one of two routes: walking
 * each group's inode table, or testing every raw sector for the start of a directory block.
 * ScanDrive picks the route from FileSystemScanAlgo, and InodeToLba with GetInode turns inode
 * numbers into sector reads. GetValueExtracted dispatches an inode buffer by ObjCurrentProcess,
 * and FindData walks one directory block, letting the subclass fill each entry through GetIntab1
 * before CopyAddData records it. ObjCurrentProcess is shared state that several methods switch,
 * and InodesPerGroup, InodeSize, Size and ListofGroupDesc must hold the partition geometry before
 * a scan starts.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Recovery.FileSystems;

namespace DralaNo.Ext
{
    public abstract partial class FileSystem_Ext : Recovery.FileSystems.FileSystem
    {
        #region variables

        protected const int Ext2SuperOffset = 0;
        public SelectedFileSystem CurrentFileSystem = SelectedFileSystem.None;
        /// <summary>
        /// Standard POSIX st_mode masks: SIfmt isolates the file-type bits and SIfdir is the
        /// directory type, both used by SIsdir.
        /// </summary>
        private const int SIfmt = 0xF000;  //0170000 /* file type: mask bits */
        private const int SIfdir = 0x4000; //0040000 /* file type: directory */
        /// <summary>
        /// One character per mode bit for PrintMode, ordered from bit 0x800 down to bit 0x001;
        /// position i prints when bit (0x800 &gt;&gt; i) is set.
        /// </summary>
        private readonly char[] table = { 'U', 'S', 'G', 'r', 'w', 'x', 'r', 'w', 'x', 'r', 'w', 'x' };
        /// <summary>
        /// Per-group values, unboxed as uint in InodeToLba and multiplied by Size to find each
        /// group's inode table; Count also bounds the group loop in StanderScanPartitionExtracted.
        /// </summary>
        protected readonly ArrayList ListofGroupDesc = new ArrayList();
        /// <summary>
        /// Filled through GetFileEntry; each constructor and each scan replaces it with a new,
        /// empty list.
        /// </summary>
        public FragList ScanResult = null;
        /// <summary>
        /// Cleared at the start of every advanced scan.
        /// </summary>
        protected SortedList ScannedBlock = new SortedList();//memory is to much use.
        private int _inode = 0;
        private uint _inodeNum = 0;
        protected int BlockLength;
        public string DirPath;
        protected int InodeInBuffer;
        protected int InodeSize;
        protected Ext4.ext4_super_block ObjExt4SuperBlock;
        protected uint InodesPerGroup;
        protected uint Inodetab;
        protected long inodeBitmap;
        protected long InodeTable;
        protected long NumberOfBlockInPartition;
        protected long Pad;
        /// <summary>
        /// Byte length of the directory block FindData walks, and the multiplier that turns a
        /// group's ListofGroupDesc value into a byte offset in InodeToLba.
        /// </summary>
        protected uint Size;
        protected byte[] ZeroArray;
        /// <summary>
        /// When true, Get_Index returns the inode's slot within a one-sector buffer; otherwise
        /// every inode read starts at offset 0 of its buffer.
        /// </summary>
        protected bool IsInodeLessThan512;
        /// <summary>
        /// Feature bits tested by Check_EXT2; each is ANDed with the matching superblock feature
        /// word, so a nonzero result means the feature is set.
        /// </summary>
        private static byte EXT3_FEATURE_COMPAT_HAS_JOURNAL = 0x00000004;
        private static byte EXT4_FEATURE_RO_COMPAT_HUGE_FILE = 0x0008;
        private static byte EXT4_FEATURE_RO_COMPAT_GDT_CSUM = 0x0010;
        private static byte EXT4_FEATURE_RO_COMPAT_DIR_NLINK = 0x0020;
        private static byte EXT4_FEATURE_RO_COMPAT_EXTRA_ISIZE = 0x0040;
        private static byte EXT4_FEATURE_INCOMPAT_64BIT = 0x0080;
        private static int EXT4_FEATURE_INCOMPAT_MMP = 0x0100;
        private static uint EXT2_FEATURE_INCOMPAT_ANY = 0xffffffff;
        /// <summary>
        /// Members each ext variant supplies: FindData calls GetIntab1 for each entry with the read
        /// inode buffer and slot index, and GetValueExtracted calls ReadingData for directory
        /// inodes other than 2 and 11.
        /// </summary>
        public abstract void GetSupperBlock();
        protected abstract long FindChildNode(ref EXT2_3.Filedetails objFileDetails, TreeNode tempNode, ref int level);
        protected abstract unsafe void ReadingData(byte* inodeBuffer, ulong inode, string dirPath);
        protected abstract unsafe void SaveFile(Stream outfile, byte* inodeBuffer, string fileName);
        protected abstract unsafe void GetIntab1(ulong inode, EXT2_3.Ext2DirEntry1* dirEntry, ref EXT2_3.Filedetails objFileDetails, int isam, byte* tempPtr2);

        #endregion variables

        #region constructor

        /// <summary>
        /// Every constructor sets inode 2 as the root, registers it with AddRootEntry and starts an
        /// empty ScanResult, so a root exists before any scan adds entries.
        /// </summary>
        public FileSystem_Ext(string MachineAddress, object CommSocket, string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(MachineAddress, CommSocket, LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        {
            this.RootEntry = 2;//for all ext filesystems root entry is 2.
            AddRootEntry(this.RootEntry);
            ScanResult = new FragList();
        }

        /// <summary>
        /// Same root and result setup as the first constructor, with fewer base arguments.
        /// </summary>
        public FileSystem_Ext(string LogicalDrive, bool DoFormattedScan)
            : base(LogicalDrive, DoFormattedScan)
        {
            this.RootEntry = 2;//for all ext filesystems root entry is 2.
            AddRootEntry(this.RootEntry);
            ScanResult = new FragList();
        }

        /// <summary>
        /// Same root and result setup as the first constructor.
        /// </summary>
        public FileSystem_Ext(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        {
            this.RootEntry = 2;//for all ext filesystems root entry is 2.
            AddRootEntry(this.RootEntry);
            ScanResult = new FragList();
        }

        # endregion constructor

        #region Public Methods

        //get block from group to get inode table offset its scan pratitions.
        public override int ScanDrive(TextBox lblStatus, TextBox lblFolders, TextBox lblFiles, TextBox lblCurrentSector, TextBox lblBadSectors, TextBox lblPercent, Label lblTitle, ProgressBar pbar)
        {
            // Kept for the progress and bad-sector updates made while the scan runs.
            this.lblStatus = lblStatus;
            this.lblFolders = lblFolders;
            this.lblFiles = lblFiles;
            this.lblCurrentSector = lblCurrentSector;
            this.lblBadSectors = lblBadSectors;
            this.lblPercent = lblPercent;
            this.lblTitle = lblTitle;
            this.pbStatus = pbar;

            // Formatted and Deleted scans walk the inode tables group by group; any other scan
            // type tests every sector of the drive for directory blocks.
            if (FileSystemScanAlgo == FileSystem.ScanTypes.Formatted || FileSystemScanAlgo == Recovery.FileSystems.FileSystem.ScanTypes.Deleted)
                StanderScanPartition();
            else
                AdvanceScanPartition();

            // Always returns 0; findings stay in the object's state rather than in the return
            // value.
            return 0;
        }

        public override void PostConfigureScan()
        {
            try
            {
                OnGuiThread(lblTitle, () => lblTitle.Text = lblStatus.Text = "Allocating indexes to missing entries...");
                // Any exception from the tree adjustment or from cancelling communication is
                // swallowed, so post-processing never throws.
                AdjustForTreeStructure();

                if (bln_network_recovery)
                    objSReader.CancelCommunication();
            }
            catch { }
        }

        public override void SaveFile(string getfileName, ulong inode)
        {
            // The mode must be set before GetValue so the inode is read in save mode, with the
            // current DirPath and the requested name.
            ObjCurrentProcess = CurrentProcess.SaveFile;
            GetValue(inode, DirPath, getfileName);
        }

        //advance scan is Files scan using :)
        //entry in directory -> inode number -> block groupnum -> block num :)
        private void AdvanceScanPartition()
        {
            // Both collections start empty so results from an earlier scan are not mixed in.
            ScannedBlock.Clear();

            ScanResult = new FragList();
            long Log_SectorCount = LogDrive.SectorCount;
            // A drive reporting no sectors ends the scan with no results.
            if (Log_SectorCount <= 0)
                return;
            CurrentSectorNumber = 0;
            ObjCurrentProcess = CurrentProcess.FindData;
            int slack = 4096;//change by 1k to 4k on date 10/9/2011 :)
            bool root_found = false;
            // Reads FileSystem.SecPerBuffHit sectors per pass; a failed read is retried through
            // ReadBadSectorChunk, and the chunk is skipped only when that retry also returns null.
            for (long iSectorLoop = 0; iSectorLoop < Log_SectorCount; iSectorLoop += FileSystem.SecPerBuffHit)
            {
                byte[] SectorData = objSReader.ReadSector(iSectorLoop, FileSystem.SecPerBuffHit);
                if (SectorData == null)
                {
                    SectorData = objSReader.ReadBadSectorChunk(iSectorLoop, FileSystem.SecPerBuffHit, lblBadSectors);
                }

                // When raw recovery is enabled it receives every chunk as read, before the ext
                // test below.
                if (RawFileScan) //do raw recovery scan in network.
                    objRawRecovery.Raw_Recovery_With_Advanced_Scan(SectorData);

                if (SectorData != null)
                {
                    unsafe
                    {
                        fixed (byte* pSectorData = SectorData)
                        {
                            byte* ptr = pSectorData;
                            // Tests every 512-byte slice of the chunk; ptr advances by 512 on both
                            // branches so it stays in step with jLoop.
                            for (int jLoop = 0; jLoop < SectorData.Length; jLoop += 512)
                            {
                                // Absolute sector of the slice under test, e.g. chunk start 2048
                                // plus jLoop 1536 gives sector 2051.
                                CurrentSectorNumber = iSectorLoop + jLoop / 512;
                                CurrentSectorNumber = (uint)CurrentSectorNumber + 0;

                                // Matches the start of an ext directory block: the '.' entry has
                                // its name at byte 8 and is 12 bytes long, so the '..' entry that
                                // follows has its name at bytes 20 and 21.
                                if (*(ptr + 8) == '.' && *(ptr + 20) == '.' && *(ptr + 21) == '.')
                                {
                                    // The first entry is '.', so its inode number is the inode of
                                    // the directory that owns this block.
                                    EXT2_3.Ext2DirEntry1 entry1 = *(EXT2_3.Ext2DirEntry1*)ptr;
                                    try
                                    {
                                        // Numbers above TotalNumberOfInode cannot be real inodes
                                        // and are skipped, which filters out many chance matches.
                                        if (entry1.InodeNumber <= TotalNumberOfInode)
                                        {
                                            // Only the first block naming inode 2 is read in
                                            // ReadingRoot mode; later root matches and all other
                                            // directories are read in FindData mode.
                                            if (entry1.InodeNumber == 2 && !root_found)
                                            {
                                                ObjCurrentProcess = CurrentProcess.ReadingRoot;
                                                if (entry1.InodeNumber != 0)
                                                {
                                                    GetValue(entry1.InodeNumber, "", "");//we cant give should save entry(whether in extract or save)..till then give null
                                                }
                                                root_found = true;
                                            }
                                            else
                                            {
                                                ObjCurrentProcess = CurrentProcess.FindData;
                                                if (entry1.InodeNumber != 0)
                                                {
                                                    GetValue(entry1.InodeNumber, "", "");//we cant give should save entry(whether in extract or save)..till then give null
                                                }
                                            }
                                        }
                                    }
                                    catch (AccessViolationException)
                                    {
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    ptr += 512;
                                }
                                else
                                {
                                    ptr += 512;
                                }
                            }
                        }
                    }
                }
                // Progress is taken from the chunk's start, e.g. 500 of 1000 sectors gives 50, so
                // the last update stays just under 100.
                crnt_percent = (int)(((float)iSectorLoop / (float)Log_SectorCount) * 100);
                UpdateProgressGUI();
            }//big for
        }

        private void GetWinFileEntry(DralaNo.Ext.EXT2_3.Filedetails entry, ref Recovery.FileSystems.FileSystem.FileEntry sEntry)
        {
            // Maps recovered details to a FileEntry: names pass through ValidateLinuxFileName, and
            // type 2, the ext directory type, gets the extension "Folder" instead of one taken
            // from the name.
            sEntry.Name = Recovery.FileSystems.FileSystem.ValidateLinuxFileName(entry.Filename);
            sEntry.Deleted = false;
            sEntry.Extension = (entry.FileType == 2) ? "Folder" :
                Recovery.FileSystems.FileSystem.GetFileExtension(entry.Filename);
            // Parent and own inode numbers are truncated to 32 bits.
            sEntry.ParentId = (uint)entry.ParentInode;
            sEntry.FileId = (uint)entry.Inode;
            sEntry.Length = (ulong)entry.Isize;
            // If a timestamp copy throws, the remaining timestamps and the flags stay unset, but
            // the file type below is still copied.
            try
            {
                sEntry.CreateDateTime = entry.Creationtime;
                sEntry.AccessDateTime = entry.Accesstime;
                sEntry.UpdateDateTime = entry.Modificationtime;

                // Every recovered entry is marked archive and read-only and is never marked
                // deleted.
                sEntry.FileFlags = (byte)(Recovery.FileSystems.FileSystem.Flag_Archive | Recovery.FileSystems.FileSystem.Flag_ReadOnly);
            }
            catch { }
            sEntry.FileType = (byte)entry.FileType;
        }

        protected override void StanderScanPartition()
        {
            // FindData mode is set first, so the walk starts in the mode that GetValueExtracted
            // and CopyAddData use to collect entries.
            ObjCurrentProcess = CurrentProcess.FindData;
            StanderScanPartitionExtracted();
        }

        private void StanderScanPartitionExtracted()
        {
            ScanResult = new FragList();
            int loop = 0;
            //iterate again again decrements gets base group number and pass it so you get different different offsets and put into names array
            max_sector = TotalNumberOfInode;
            // Visits groups 0 through Count; on the pass where loop equals Count the group index
            // lies past the list, InodeToLba returns -1 and nothing is read.
            while (loop <= ListofGroupDesc.Count)
            {
                //find inode table and find inode :)
                uint inode = loop == 0 ? 1 : (uint)(loop * InodesPerGroup + 1);
                long sector = InodeToLba(inode);
                if (sector != -1)
                {
                    // Sectors in one group's inode table, e.g. 8192 inodes of 256 bytes make 4096
                    // sectors.
                    int sectors = (int)(InodesPerGroup * InodeSize) / 512;
                    int d = 0;
                    bool is64BitRead;
                    // Reads 1024-sector chunks while more than 1024 sectors remain; with 4096
                    // sectors the loop covers offsets 0, 1024 and 2048, and the call below reads
                    // the last 1024 from 3072. A table of 1024 sectors or fewer is read in one
                    // call.
                    for (; d < sectors - 1024; d += 1024)
                    {
                        ExtractDataFromBlock((uint)inode, sector, 1024, d, out is64BitRead);
                        // is64BitRead ends the whole scan at once, not just this group.
                        if (is64BitRead)
                            return;
                    }
                    ExtractDataFromBlock((uint)inode, sector, (int)sectors - d, d, out is64BitRead);
                    if (is64BitRead)
                        return;
                }
                loop++;
            }
        }

        /// <summary>
        /// Returns 0 and appends "EXT2", "EXT3" or "EXT4" to fileSystem when every check passes.
        /// Otherwise it returns the code of the first check that fails, in this order: 1 for a
        /// wrong magic (0xEF53 is the ext signature), 2 when free blocks are not below the total, 3
        /// when free inodes are not below the total, 4 when s_errors is outside 0 to 3, 5 when
        /// state bits above the low two are set, and 6 for zero blocks.
        /// </summary>
        public static int Check_EXT2(EXT2_3.Ext2SuperBlock objExt2SuperBlock, ref ArrayList fileSystem)
        {
            if (objExt2SuperBlock.s_magic != 0xEF53)
                return 1;
            else
                if (objExt2SuperBlock.s_free_blocks_count >= objExt2SuperBlock.s_blocks_count)
                    return 2;//sb is corrupted.
                else
                    if (objExt2SuperBlock.s_free_inodes_count >= objExt2SuperBlock.s_inodes_count)
                        return 3;//update header
                    else
                        if (objExt2SuperBlock.s_errors != 0 && objExt2SuperBlock.s_errors != 1 &&
                            objExt2SuperBlock.s_errors != 2 && objExt2SuperBlock.s_errors != 3)
                            return 4;//corrupt
                        else
                            if ((objExt2SuperBlock.s_state & 0xFFFFFFFC) != 0)
                                return 5;//errors
                            else
                                if (objExt2SuperBlock.s_blocks_count == 0)
                                    return 6;//geometry
                                else//ext2/3/4 distinguish
                                {
                                    //ext4 specific or later features
                                    if (EXT2_HAS_RO_COMPAT_FEATURE(EXT4_FEATURE_RO_COMPAT_HUGE_FILE, ref objExt2SuperBlock) != 0 ||
                                        EXT2_HAS_RO_COMPAT_FEATURE(EXT4_FEATURE_RO_COMPAT_GDT_CSUM, ref objExt2SuperBlock) != 0 ||
                                        EXT2_HAS_RO_COMPAT_FEATURE(EXT4_FEATURE_RO_COMPAT_DIR_NLINK, ref objExt2SuperBlock) != 0 ||
                                        EXT2_HAS_RO_COMPAT_FEATURE(EXT4_FEATURE_RO_COMPAT_EXTRA_ISIZE, ref objExt2SuperBlock) != 0 ||
                                        EXT2_HAS_INCOMPAT_FEATURE(EXT4_FEATURE_INCOMPAT_64BIT, ref objExt2SuperBlock) != 0 ||
                                        EXT2_HAS_INCOMPAT_FEATURE(EXT4_FEATURE_INCOMPAT_MMP, ref objExt2SuperBlock) != 0)
                                    {
                                        // Any one of the listed read-only-compatible or
                                        // incompatible features marks the volume EXT4, with or
                                        // without a journal.
                                        fileSystem.Add("EXT4");
                                    }
                                    else
                                        if ((EXT2_HAS_COMPAT_FEATURE(EXT3_FEATURE_COMPAT_HAS_JOURNAL, ref objExt2SuperBlock) != 0))
                                        {
                                            // A journal without any of those features means EXT3;
                                            // with neither, the volume is EXT2.
                                            fileSystem.Add("EXT3");
                                        }
                                        else
                                        {
                                            fileSystem.Add("EXT2");
                                        }
                                    return 0;
                                }
        }

        /// <summary>
        /// Each helper returns the masked bits, nonzero when the feature is set; a byte mask only
        /// tests the low 8 bits of the feature word.
        /// </summary>
        private static int EXT2_HAS_COMPAT_FEATURE(byte mask, ref EXT2_3.Ext2SuperBlock objExt2SuperBlock)
        {
            return ((int)objExt2SuperBlock.s_feature_compat & mask);
        }

        private static int EXT2_HAS_RO_COMPAT_FEATURE(byte mask, ref EXT2_3.Ext2SuperBlock objExt2SuperBlock)
        {
            return (int)objExt2SuperBlock.s_feature_ro_compat & mask;
        }

        private static int EXT2_HAS_INCOMPAT_FEATURE(int mask, ref EXT2_3.Ext2SuperBlock objExt2SuperBlock)
        {
            return (int)objExt2SuperBlock.s_feature_incompat & mask;
        }

        #endregion Public Methods

        #region Protected Methods

        protected long InodeToLba(uint tempinode)
        {
            try
            {
                // Inodes are numbered from 1, so the position within the group and the group
                // number are both taken from inode - 1.
                long indexInGroup = (tempinode - 1u) % InodesPerGroup;
                int groupNumber = (int)((tempinode - 1u) / InodesPerGroup);
                // The group value times Size gives the table's byte offset, divided by 512 for its
                // sector, and the inode's byte offset in the table is added in whole sectors. E.g.
                // inode 8195 with 8192 inodes per group, 256-byte inodes, group value 1058 and
                // Size 4096: group 1, index 2, 1058*4096/512 + 2*256/512 = 8464 + 1 = 8465.
                long lba = (long)((ulong)(uint)ListofGroupDesc[groupNumber] * (ulong)Size) / 512 + (uint)(indexInGroup * InodeSize / 512);
                return lba;
            }
            catch
            {
                // Any exception, such as a group past ListofGroupDesc or InodesPerGroup of zero,
                // yields -1.
                return -1;
            }
        }

        protected int GetInode(ulong inode, ref byte[] bufferFolder)
        {
            // InodeToLba returns -1 for an out-of-range group, which the next check catches.
            long inodeLba = InodeToLba((uint)inode);
            _inodeNum = (uint)inodeLba;
            if (inodeLba == -1)
                return -1;

            // An inode smaller than a sector is read as the one sector that contains it; a larger
            // one is read as InodeSize / 512 sectors starting at the inode, e.g. 2 sectors for
            // 1024-byte inodes.
            if (InodeSize < 512)
                bufferFolder = objSReader.ReadSector(inodeLba, 1);
            else
                bufferFolder = objSReader.ReadSector(inodeLba, (uint)(InodeSize / 512));
            // Returns the inode's slot within the read buffer; when -1 is returned, bufferFolder
            // is left untouched.
            return Get_Index(inode);
        }

        //search inode parameter defines in file or in folder
        private int Get_Index(ulong inode)
        {
            // Slot = position in group (from 0) mod InodeInBuffer. E.g. with 8192 per group and
            // InodeInBuffer 2, inode 8195 is position 2 and slot 0. For the last inode of a group,
            // 8192, inode % InodesPerGroup is 0, so the first branch works from inode - 1 to avoid
            // an unsigned underflow and gets position 8191, slot 1.
            if (IsInodeLessThan512 == true)
            {
                //if inode is last one then modal defines -1 innode % Inodepergroup = 0 :)
                if (inode % InodesPerGroup == 0)
                    return (int)(((ulong)(inode - 1) % InodesPerGroup) % (ulong)InodeInBuffer);
                else
                    return (int)(((ulong)(inode % InodesPerGroup) - 1) % (ulong)InodeInBuffer);
            }
            else
                return 0;
        }

        private static bool SIsdir(ushort mode)
        {
            // True only when the type bits equal the directory type, e.g. 0x41ED, a 0755
            // directory, masks to 0x4000.
            return (mode & SIfmt) == SIfdir;
        }

        /// <summary>
        /// Builds a 12-character string from the low 12 mode bits, highest first, using '-' for
        /// clear bits; e.g. 0x1ED (octal 755) gives "---rwxr-xr-x".
        /// </summary>
        protected string PrintMode(ushort mode)
        {
            string retValue = "";
            ushort tempvar = 0x800;
            for (ushort i = 0; i < 12; i++)
            {
                if ((ushort)(mode & tempvar) == 0)
                    retValue += "-";
                else
                    retValue += table[i];
                tempvar = (ushort)(tempvar >> 1);
            }
            return retValue;
        }

        /// <summary>
        /// Maps a block size to a fixed count: 1024 and 2048 give 4, 4096 gives 8, 8192 gives 16,
        /// and any other size falls back to 8.
        /// </summary>
        protected uint GetSectors(uint blockSize)
        {
            uint blocks = 0;

            switch (blockSize)
            {
                case 1024:
                case 2048:
                    blocks = 4;
                    break;
                case 4096:
                    blocks = 8;
                    break;
                case 8192:
                    blocks = 16;
                    break;
                default:
                    blocks = 8;//SICHERHEIT FOR 4KB
                    break;
            }
            return blocks;
        }

        //read modes - READINGROOT, FINDDATA and  EXTRACTDATA
        protected unsafe void GetValueExtracted(ulong inode, string getdirPath, string fileName, byte* ptr)
        {
            // ptr points at an inode, and its first 16-bit field is read as the mode; modes other
            // than ReadingRoot, FindData and SaveData read nothing.
            switch (ObjCurrentProcess)
            {
                case CurrentProcess.ReadingRoot:
                    //just to check that it is a directory or file 15/11/10
                    if (SIsdir(*(ushort*)ptr) == true)
                        ObjCurrentProcess = CurrentProcess.FindData;
                    ReadingRootData(ptr, inode, getdirPath);
                    break;
                case CurrentProcess.FindData:
                case CurrentProcess.SaveData:
                    // The root and inode 11 go through ReadingRootData and every other directory
                    // through the subclass's ReadingData; non-directory inodes are ignored in
                    // these modes.
                    if (inode == 2 || inode == 11)//2 root and 11 for lost+found
                    {
                        if (SIsdir(*(ushort*)ptr) == true)
                            ReadingRootData(ptr, inode, getdirPath);
                    }
                    else
                    {
                        if (SIsdir(*(ushort*)ptr) == true)
                            ReadingData(ptr, inode, getdirPath);
                    }
                    break;
            }
        }

        //read data from folder inode - inodes of  files n folders in direntry struct.
        protected unsafe void FindData(byte* dirbuf, ulong inode, string dirPath)
        {
            // Walks the entries of one Size-byte directory block. j is the running byte offset of
            // the current entry, and priviousentry remembers the last normal entry so the
            // end-of-block case can step back from it. The walk ends on a zero record length, on a
            // step that would reach Size, or on any exception.
            uint j = 0;
            DralaNo.Ext.EXT2_3.Filedetails copy = new DralaNo.Ext.EXT2_3.Filedetails();
            copy.Child = new ArrayList();
            byte* ptrbufdir = dirbuf;
            EXT2_3.Ext2DirEntry1* direntry;
            EXT2_3.Ext2DirEntry1 priviousentry = new EXT2_3.Ext2DirEntry1();
            do
            {
                try
                {
                    EXT2_3.Filedetails temGuifile = new EXT2_3.Filedetails();
                    long entryOffset = ptrbufdir - dirbuf;
                    // Stops when the cursor has left the block or fewer than the 8 header bytes
                    // remain.
                    if (entryOffset < 0 || entryOffset + 8 > Size)
                        break;
                    direntry = (EXT2_3.Ext2DirEntry1*)(ptrbufdir);
                    byte* ptrchr = (ptrbufdir + 8);
                    temGuifile.Filename = "";

                    // Keeps only bytes from space to 'z' plus '|' and '~', so '{', '}' and
                    // non-ASCII bytes are dropped from the name; the second bound stops at the
                    // block end.
                    for (int i = 0; i < (*direntry).NameLen && entryOffset + 8 + i < Size; i++)
                    {
                        if (ptrchr[i] != '|' && ptrchr[i] != '~' && (ptrchr[i] >= 32 && ptrchr[i] <= 122) == false)
                        {
                            //nothing
                        }
                        else
                        {
                            if (ptrchr[i] != 0)
                                temGuifile.Filename += (char)ptrchr[i];
                        }
                    }

                    // '.', '..', empty names and inode numbers above TotalNumberOfInode produce no
                    // entry, but the walk below still moves past them.
                    if (String.Compare(temGuifile.Filename, ".") == 0
                        || String.IsNullOrEmpty(temGuifile.Filename))
                    {
                        //donothing.
                    }
                    else
                        if (String.Compare(temGuifile.Filename, "..") == 0)
                        {
                            //do nothing
                        }
                        else
                            if ((long)(ulong)(*direntry).InodeNumber > TotalNumberOfInode)//invalid inode.
                            {
                                //do nothing
                            }
                            else
                            {
                                int tempindex = 0;
                                byte[] buffer = new byte[0];
                                // Numbers below 11, including 0, are not read and GetIntab1 is
                                // skipped, so such an entry reaches CopyAddData with its name set
                                // and no inode details.
                                if ((*direntry).InodeNumber < 11)
                                {
                                } //it is not present in inode tables as these inode recrds represents system info in partition.
                                else
                                {
                                    temGuifile.Inode = (*direntry).InodeNumber;
                                    tempindex = GetInode((uint)temGuifile.Inode, ref buffer);

                                    // A failed inode lookup sets Inode to 0, but the entry is
                                    // still passed on.
                                    if (tempindex < 0)
                                    {
                                        temGuifile.Inode = 0;
                                    }
                                }
                                // fixed on an empty array yields a null pointer, so ptr1 is null
                                // whenever GetInode read no buffer.
                                fixed (byte* ptr1 = buffer)
                                {
                                    if ((*direntry).InodeNumber >= 11)//it is not system inode
                                        GetIntab1(inode, direntry, ref temGuifile, tempindex, ptr1);
                                    CopyAddData(ref temGuifile, dirPath, ref copy);
                                }
                            }

                    // The '..' entry is stepped over by its own record length.
                    if (String.Compare(temGuifile.Filename, "..") == 0)
                    {
                        //directory length= record length ex 16=> 12(direntry) + 4 (filename)
                        if ((*direntry).DirectoryEntryLength + j >= Size)
                        {
                            break;
                        }
                        else
                        {
                            ptrbufdir += (*direntry).DirectoryEntryLength;
                            j = (uint)((*direntry).DirectoryEntryLength + j);
                        }
                    }
                    else
                    {
                        int NameLenTemp;
                        // A record shorter than the block is a normal entry; one reaching Size or
                        // beyond is handled below as the block's last entry.
                        if ((*direntry).DirectoryEntryLength < Size) //normal entry
                        {
                            // No real entry needs more than 263 bytes (8 header bytes plus a
                            // 255-byte name). A longer record is therefore entered at its compact
                            // end, 8 bytes plus the name rounded up to 4, so NameLen 5 steps 16
                            // bytes. That lands on the bytes inside its slack, where removed
                            // entries may remain.
                            if ((*direntry).DirectoryEntryLength > 263) //with this string
                            {
                                if ((*direntry).NameLen % 4 == 0)
                                    NameLenTemp = (*direntry).NameLen / 4;
                                else
                                    NameLenTemp = (*direntry).NameLen / 4 + 1;

                                if ((long)(8 + (NameLenTemp) * 4 + j) >= Size)
                                {
                                    break;
                                }
                                else
                                {
                                    ptrbufdir += (8 + NameLenTemp * 4);
                                    j = (uint)(8 + (NameLenTemp) * 4 + j);
                                }
                            }
                            else
                            {
                                if ((*direntry).DirectoryEntryLength + j >= Size)
                                {
                                    break;
                                }
                                else
                                {
                                    ptrbufdir += (*direntry).DirectoryEntryLength;
                                    j = (uint)((*direntry).DirectoryEntryLength + j);
                                }
                            }
                            // Only normal entries update priviousentry.
                            priviousentry = *direntry;
                        }
                        else //current folder ptr complete,so goto next inode folder.
                        {
                            // For a record running to the block end, two candidates are compared.
                            // One is the compact end of this entry. The other is the end declared
                            // by the previous entry's record length, measured from that entry's
                            // start, taken as this cursor minus the previous entry's compact size.
                            if ((*direntry).NameLen % 4 == 0)
                                NameLenTemp = (*direntry).NameLen / 4;
                            else
                                NameLenTemp = (*direntry).NameLen / 4 + 1;
                            int NameLenPriv;
                            if (priviousentry.NameLen % 4 == 0)
                                NameLenPriv = priviousentry.NameLen / 4;
                            else
                                NameLenPriv = priviousentry.NameLen / 4 + 1;
                            EXT2_3.Ext2DirEntry1* direntryTemp = (EXT2_3.Ext2DirEntry1*)(ptrbufdir + (8 + NameLenTemp * 4));
                            EXT2_3.Ext2DirEntry1* dirpriTemp = (EXT2_3.Ext2DirEntry1*)(ptrbufdir - (8 + NameLenPriv * 4) + priviousentry.DirectoryEntryLength);
                            long tempOffset = entryOffset + 8 + NameLenTemp * 4;
                            long priOffset = entryOffset - (8 + NameLenPriv * 4) + priviousentry.DirectoryEntryLength;
                            bool inBlock = tempOffset + 8 <= Size && priOffset >= 0 && priOffset + 8 <= Size;

                            // If both candidates lie in the block and the compact candidate has
                            // the larger record length, the cursor moves to the previous entry's
                            // declared end; otherwise it takes this entry's compact step, or stops
                            // if that would reach Size.
                            if (inBlock && (*direntryTemp).DirectoryEntryLength > (*dirpriTemp).DirectoryEntryLength &&
                                (priviousentry.DirectoryEntryLength <= 263 || priviousentry.NameLen <= 255))
                            {
                                ptrbufdir = ptrbufdir - (8 + NameLenPriv * 4) + priviousentry.DirectoryEntryLength;//extracted properly
                                j -= (uint)(8 + NameLenPriv * 4);
                            }
                            else
                            {
                                priviousentry = *direntry;
                                if ((long)(8 + (NameLenTemp) * 4 + j) >= Size)
                                {
                                    break;
                                }
                                else
                                {
                                    ptrbufdir += (8 + (NameLenTemp) * 4);
                                    j = (uint)(8 + (NameLenTemp) * 4 + j);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!String.IsNullOrEmpty(ex.Message))
                        Debug.Write(ex.Message);
                    // Any exception is written to debug output and ends this block's walk.
                    break;
                }
            } while ((*direntry).DirectoryEntryLength > 0);
        }

        //save into file entries
        private void CopyAddData(ref EXT2_3.Filedetails temGuifile, string dirPath, ref EXT2_3.Filedetails guifile)
        {
            // In SaveData mode nothing is recorded. In ReadingRoot and FindData modes the entry's
            // size is added to guifile's running Isize, and each entry becomes a FileEntry added
            // with AddEntry unless an exception intervenes.
            FileEntry sEntry = new FileEntry();
            switch (ObjCurrentProcess)
            {
                case CurrentProcess.SaveData:
                    break;

                case CurrentProcess.ReadingRoot:
                case CurrentProcess.FindData:
                    try
                    {
                        guifile.Isize = guifile.Isize + temGuifile.Isize;
                        if (temGuifile.FileType == (uint)JFS.BlocksFileType.DirectoryType)
                            try
                            {
                                if (temGuifile.Filename != "." && temGuifile.Filename != ".." && temGuifile.Filename != "")
                                {
                                    // A directory with a real name switches the shared mode to
                                    // FindData, and the change lasts for the rest of the scan.
                                    ObjCurrentProcess = CurrentProcess.FindData;
                                    if (temGuifile.Filename != "." && temGuifile.Filename != ".." && temGuifile.Filename != "")
                                    {
                                        GetWinFileEntry(temGuifile, ref sEntry);
                                        AddEntry(ref sEntry);
                                    }
                                }
                                else
                                {
                                    GetWinFileEntry(temGuifile, ref sEntry);
                                    AddEntry(ref sEntry);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (!String.IsNullOrEmpty(ex.Message))
                                    Debug.Write(ex.Message);
                            }
                        else
                        {
                            GetWinFileEntry(temGuifile, ref sEntry);
                            AddEntry(ref sEntry);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!String.IsNullOrEmpty(ex.Message))
                            Debug.Write(ex.Message);
                    }
                    break;
            }
        }

        #endregion Protected Methods

        public void GetFileEntry(ulong currentInode, EXT2_3.Filedetails tempGuiFile)
        {
            // The first details stored for an inode win; later calls with the same inode are
            // ignored.
            int index = ScanResult.IndexOfKey(currentInode);
            if (index == -1)
                ScanResult.Add(currentInode, tempGuiFile);
        }
    }
}
