/*
 * Reads FAT12, FAT16 and FAT32 volumes sector by sector to list live and deleted files and
 * folders, and to copy file data out. LoadBIOSParameters picks the FAT width and the root layout
 * from the boot sector values. LoadFATTable decodes the allocation table into FATTable, and
 * GetFATChain and GetLogicalSector turn cluster numbers into chains and sector addresses for the
 * readers here. ScanDrive walks the tree from the root through ScanNormalDrive and AddDirectories,
 * queues deleted folders in DeletedDirEntries and scans them afterwards; PostConfigureScan then
 * searches free clusters for orphaned folders and merges deleted folder entries. RestoreFile
 * writes a file's bytes either along its FAT chain or as a contiguous run from its first cluster.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using Recovery.PhysicalMedia;
using Microsoft.Win32;
using System.IO;
using GeekInitiate;

namespace Recovery.FileSystems

{
    /// <summary>
    /// Class FAT implements functions which are required for scanning 
    /// FAT based file systems.
    /// </summary>
    public class Fat : FileSystem
    {

        public int MaxEntrInCluster = 0;

        private int intFatEntries = 0;
        //List of found directory entry
        public struct FatDirectoryEntry
        {
            /// <summary>
            /// Filled by GetDirectoryEntry. The time and date words are kept as raw FAT values, not
            /// converted, and FileId joins the high cluster word at offset 20 with the low word at
            /// offset 26. Name is empty for anything that is not a directory entry, and Deleted is
            /// set when the first name byte is 0xE5.
            /// </summary>
            public string Name;
            public byte Attribute;
            public ushort CreateTime;
            public ushort CreateDate;
            public ushort AccessDate;
            public ushort UpdateTime;
            public ushort UpdateDate;
            public uint FileId;
            /// <summary>
            /// Set only by GetDirectories(uint, uint): 0 for entries read from cluster 2, otherwise
            /// the cluster number that was read.
            /// </summary>
            public uint ParentId;
            public bool Deleted;

        }

        struct FatFileEntry
        {
            public string Name;
            public string Extension;
            public byte Attribute;
            public ushort CreateTime;
            public ushort CreateDate;
            public ushort AccessDate;
            public ushort UpdateTime;
            public ushort UpdateDate;
            public uint FileId;
            public uint Length;
            public bool Deleted;
        }

        /// <summary>
        /// Both AddDirectories overloads bump these counters for each named entry. The array
        /// overload counts a folder before its duplicate and cluster checks, so skipped and deleted
        /// folders are counted too.
        /// </summary>
        private int FileCount;
        private int FolderCount;

        //List of clusters containig directory entries
        protected ArrayList NormalClusters;
        //List of clusters containing file entries 
        protected ArrayList NormalFileClusters;
        //List of clusters scanned
        protected ArrayList ScannedClusters;
        //List of clusters having FAT structure (unknown clusters containing directory entries)
        protected ArrayList FatClusters;
        //List containing start cluster of unknown directory in key and total directories found in value
        protected SortedList RemFatClusters;
        //List containing deleted directory entries
        protected ArrayList DeletedDirEntries;

        private string LogicalDriveName;
        /// <summary>
        /// Width of one FAT entry in bytes, as set by LoadBIOSParameters: 2 for FAT16 and 4 for
        /// FAT32. The value 1 stands for FAT12's 12-bit packing, which LoadFATTable and GetFATChain
        /// handle as a separate case. It stays 0 when the type is EXFAT.
        /// </summary>
        public int IncrementValue;


        /// <summary>
        /// Number of sectors in the fixed FAT12/16 root directory region, set by LoadBIOSParameters
        /// from the root entry count. The initial 32 stays in place on FAT32, where
        /// GetLogicalSector and GetEquivalentCluster do not use it.
        /// </summary>
        public uint FDTSectorCount = 32;

        /// <summary>
        /// Decoded allocation table: the index is a cluster number and the value is the next
        /// cluster or a marker, with 0 meaning free. LoadFATTable fills it, and GetFATChain and
        /// ScanRemainingClusters load it on demand when it is still null.
        /// </summary>
        private uint[] FATTable;

        private byte[] normalscanbuffer;


        /// <summary>
        /// Constructor
        /// </summary>
        public Fat(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        {
            // Creates the bookkeeping lists the scan fills. RootEntry stays 0 until
            // LoadBIOSParameters sets it from the boot sector, and FATTable stays null until
            // LoadFATTable runs.
            this.LogicalDriveName = LogicalDriveName;

            RootEntry = 0;
            ScannedClusters = new ArrayList();
            NormalClusters = new ArrayList();
            RemFatClusters = new SortedList();
            DeletedDirEntries = new ArrayList();


        }

        public Fat(string MachineAddress, object CommSocket, string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(MachineAddress, CommSocket, LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        {
            // Same setup as the local constructor; the machine address and the socket are only
            // passed to the base constructor.
            this.LogicalDriveName = LogicalDriveName;
            RootEntry = 0;
            ScannedClusters = new ArrayList();
            NormalClusters = new ArrayList();
            RemFatClusters = new SortedList();
            DeletedDirEntries = new ArrayList();



        }


        /// <summary>
        /// At the time of constructor call, this function is called. It loads the 
        /// disk boot sector  into the specified structure
        /// </summary>
        /// <param name="DriveLetter">Name of the drive (e.g C:,D: etc.)</param>		
        public override void LoadBIOSParameters(string DriveLetter)
        {
            uint SectorsPerCluster;
            ushort FatEntires;
            uint BPS;
            uint TS;
            uint SSA = 0;
            uint DSA = 0;

            //
            //Reading physical drive parameter
            //
            SectorsPerCluster = BiosParam.intSectorPerCluster;
            FatEntires = 0x1000;

            // BPS is the sector size used below to round the root directory size up to whole
            // sectors.
            BPS = CalculateBytesPerSector(Disk.BytesPerSector);

            // Only the non-FAT32 types get a root region size and a FAT12/FAT16 decision; FAT32
            // keeps its cluster-based root.
            if (type != "FAT32")
            {

                // When the boot values give no root cluster, TS becomes a data cluster count plus
                // two: the sectors after the reserved area and all FAT copies, divided by sectors
                // per cluster. Otherwise the raw sector total is used.
                if (BiosParam.intRootDirectory == 0)
                    TS = (uint)((BiosParam.intTotalSectors - BiosParam.intResSectorCount - (BiosParam.intFATCount * BiosParam.intSectorPerFat) + (2 * SectorsPerCluster)) / SectorsPerCluster);
                else
                    TS = (uint)BiosParam.intTotalSectors;
                SSA = 2;
                // Root directory sectors, rounded up. With 224 entries of 32 bytes (7168 bytes)
                // and 512-byte sectors, (7168 + 511) / 512 gives 14 sectors. GetLogicalSector adds
                // this count in front of the data clusters.
                DSA = ((BiosParam.intMaxRootEntries * 32) + (BPS - 1)) / BPS;
                FDTSectorCount = DSA;


                // 4085 clusters is the FAT12/FAT16 boundary of the FAT layout. An EXFAT type takes
                // neither branch, so RootEntry and IncrementValue keep their earlier values.
                if (type != "EXFAT" && TS >= 4085)
                {
                    type = "FAT16";
                    RootEntry = BiosParam.intRootDirectory;
                    IncrementValue = 2;

                }
                else if (type != "EXFAT")
                {
                    type = "FAT12";
                    RootEntry = BiosParam.intRootDirectory;
                    IncrementValue = 1;
                }
            }
            else
            {

                // FAT32: the root directory is an ordinary cluster chain starting at the boot
                // sector's root cluster, and each FAT entry is 4 bytes wide.
                RootEntry = BiosParam.intRootDirectory;
                IncrementValue = 4;


            }


        }

        /// <summary>
        /// Gets the list of directories on a specified cluster
        /// </summary>
        /// <param name="StartCluster">Cluster number of the parent directory</param>
        /// <returns>Arraylist</returns>
        public virtual ArrayList GetDirectories(uint StartCluster)
        {
            // This overload and the next four only return a new empty list. The scan collects
            // entries through AddDirectories, and listings come from the overloads that take
            // sector numbers further down.
            return new ArrayList();
        }

        /// <summary>
        /// Gets the list of files on a specified cluster
        /// </summary>
        /// <param name="StartCluster">Cluster number of the parent 
        ///directory</param>
        /// <returns>Arraylist</returns>
        public override ArrayList GetFiles(uint StartCluster)
        {
            return (new ArrayList());

        }

        /// <summary>
        /// Gets the list of directories on a specified cluster
        /// </summary>
        /// <param name="StartCluster">Cluster number of the parent directory</param>
        /// <returns>Arraylist</returns>
        public override ArrayList GetDirectoryNames(uint StartCluster)
        {
            return new ArrayList();
        }
        /// <summary>
        /// Gets the list of directories on a specified cluster
        /// </summary>
        /// <param name="StartCluster">Cluster number of the parent directory</param>
        /// <returns>Arraylist</returns>
        public override ArrayList GetDirectoryNames(uint StartCluster, uint ParentId, bool IsDeleted)
        {
            return (new ArrayList());
        }

        /// <summary>
        /// Gets the list of directories on a specified cluster
        /// </summary>
        /// <param name="StartCluster">Cluster number of the parent 
        ///directory</param>
        /// <returns>Arraylist</returns>
        public override ArrayList GetDirectories(ref uint StartCluster, uint ParentId, bool IsDeleted)
        {
            return (new ArrayList());
        }

        public override int ScanDrive(TextBox lblStatus, TextBox lblFolderCount, TextBox lblFileCount, TextBox lblCurrentSector, TextBox lblBadSectors, TextBox lblPercent, Label lblTitle, ProgressBar pbStatus)
        {
            this.lblStatus = lblStatus;
            this.lblFolders = lblFolderCount;
            this.lblFiles = lblFileCount;
            this.lblCurrentSector = lblCurrentSector;
            this.lblBadSectors = lblBadSectors;
            this.lblPercent = lblPercent;
            this.lblTitle = lblTitle;
            this.pbStatus = pbStatus;

            // LoadFATTable runs first because ScanNormalDrive follows directory chains through
            // FATTable.
            LoadFATTable();
            max_sector = LogDrive.SectorCount;
            //From the root down, then the folders that were deleted
            ScanNormalDrive(BiosParam.intRootDirectory, false, false);
            // This runs after the tree walk because ScanNormalDrive only queues deleted folders in
            // DeletedDirEntries while walking. Here the queued clusters are read with the
            // deleted-folder flag, so they are parsed instead of queued again.
            ScanDeletedFolderEntries();
            crnt_percent = 100;
            return 0;
        }

        /// <summary>
        /// Reads the free clusters that start like a directory ("." and "..") and were not
        /// reached from the root: folders whose parent is lost.
        /// </summary>
        protected unsafe void ScanRemainingClusters()
        {
            // The FAT is needed to tell free clusters (value 0) from allocated ones.
            if (FATTable == null)
                LoadFATTable();
            // last is the cluster that holds the drive's final sector; the clusters from 2 up to
            // it are tested.
            uint last = GetEquivalentCluster(LogDrive.SectorCount);
            // per_read is how many clusters fit in one buffered read. With SecPerBuffHit 128 and 8
            // sectors per cluster, 16 clusters are fetched at once. Math.Max keeps the step at 1
            // when a cluster is larger than the buffer.
            uint per_read = Math.Max(1, SecPerBuffHit / BiosParam.intSectorPerCluster);
            for (uint first = 2; first < last && first < FATTable.Length; first += per_read)
            {
                // The final batch is shortened so the read never passes last. For example, first 2
                // with last 10 and per_read 16 reads only 8 clusters.
                uint count = Math.Min(per_read, last - first);
                byte[] buffer = RawSectorReader.ReadSector(GetLogicalSector(first), count * BiosParam.intSectorPerCluster);
                // A failed read skips the whole batch, and progress is not updated for it.
                if (buffer == null)
                    continue;
                for (uint i = 0; i < count && first + i < FATTable.Length; i++)
                {
                    uint cluster = first + i;
                    // Only free clusters that no earlier walk reached are candidates; allocated
                    // clusters are left to the tree walk.
                    if (FATTable[cluster] != 0 || ScannedClusters.Contains(cluster))
                        continue;
                    fixed (byte* pbuffer = buffer)
                    {
                        // The candidate must begin with '.' and '..' directory entries.
                        // ValidFDTEntry reads the first 64 bytes of the cluster, found at i times
                        // the cluster size inside the batch buffer.
                        if (!ValidFDTEntry(pbuffer + i * BiosParam.intBytesPerCluster))
                            continue;
                    }
                    // With blnDeleted false, the chain comes from GetFATChain. For a free cluster
                    // that chain is just the cluster itself, because its FAT value 0 ends the
                    // walk. The deleted-folder flag makes ScanNormalDrive parse the cluster at
                    // once.
                    ScanNormalDrive(cluster, false, true);
                }
                CurrentSectorNumber = GetLogicalSector(first);
                // Progress uses the cluster position: first 500 of last 2000 gives 25 percent.
                crnt_percent = (int)((float)first / last * 100);
            }
        }

        /// <summary>
        /// Adds the entries of one directory cluster (or of the FAT12/16 root directory) and
        /// returns its sub-folders: their first cluster, and whether they are deleted. The first
        /// cluster of a sub-directory must start with its "." and ".." entries.
        /// </summary>
        unsafe protected SortedList AddDirectories(byte[] buffer, uint FoundAt, bool RootEntry, bool FirstCluster, ref bool isValidEntries, ref bool blnLastEntry)
        {
            SortedList folders = new SortedList();
            fixed (byte* pbuffer = buffer)
            {
                // Root buffers and later clusters of a chain carry no '.' and '..' pair, so only a
                // sub-directory's first cluster is checked. A failed check returns an empty list
                // and tells ScanNormalDrive to stop this chain.
                isValidEntries = RootEntry || !FirstCluster || ValidFDTEntry(pbuffer);
                if (!isValidEntries)
                    return folders;

                for (int offset = 0; offset + 32 <= buffer.Length; offset += 32)
                {
                    // A first name byte of 0 marks the end of the directory. blnLastEntry tells
                    // the caller not to read further clusters of the chain.
                    if (pbuffer[offset] == 0x00)
                    {
                        blnLastEntry = true;
                        break;
                    }
                    FileEntry entry = GetFileEntry(pbuffer + offset, pbuffer);
                    // Empty names come from dot entries, long-name parts and volume labels, which
                    // GetFileEntry does not turn into entries.
                    if (entry.Name == "")
                        continue;
                    entry.ParentId = FoundAt;

                    if (entry.Extension == "Folder")
                    {
                        FolderCount++;
                        // Cluster numbers 0 and 1 are not data clusters, and a cluster already in
                        // folders would be walked twice. Both cases are skipped after being
                        // counted.
                        if (entry.FileId < 2 || folders.Contains(entry.FileId))
                            continue;
                        // The key is the folder's first cluster and the value is whether it is
                        // deleted. The SortedList hands them back in cluster order to
                        // ScanNormalDrive, which recurses into each one.
                        folders.Add(entry.FileId, entry.Deleted);
                        // Deleted folders wait in DelEntries until MoveDirEntries adds those whose
                        // cluster no live folder claims. Live folders are added now and recorded
                        // in NormalClusters for that check.
                        if (entry.Deleted)
                            DelEntries.Add(entry);
                        else
                        {
                            AddEntry(ref entry);
                            NormalClusters.Add(entry.FileId);
                        }
                    }
                    else
                    {
                        // Files are added whether or not they are deleted; the deleted state is
                        // already in FileFlags.
                        FileCount++;
                        AddEntry(ref entry);
                    }
                }
            }
            return folders;
        }

        /// <summary>
        /// Reads the 32-byte directory entry at pbuffer, with its long name when one stands
        /// before it. Dot entries, long-name parts and the volume label give an empty Name.
        /// </summary>
        unsafe protected FileEntry GetFileEntry(byte* pbuffer, byte* bufferStart)
        {
            FileEntry entry = new FileEntry();
            entry.Name = "";
            byte flag = pbuffer[0];
            entry.Attribute = pbuffer[11];
            // Some entries are never listed and return with an empty Name: the end of directory
            // (0x00), '.' and '..' (0x2E), long-name parts (low four attribute bits all set, 0x0F)
            // and volume labels (bit 0x08).
            if (flag == 0x00 || flag == 0x2E || (entry.Attribute & 0x0F) == 0x0F || (entry.Attribute & 0x08) != 0)
                return entry;

            // 0xE5 in the first byte marks a deleted entry in FAT.
            entry.Deleted = flag == 0xE5;
            bool Complete = false;
            // GetLongName reads the long-name parts stored in the entries before this one, staying
            // inside the buffer that starts at bufferStart.
            string name = GetLongName(pbuffer, bufferStart, ref Complete);
            if (name == "")
            {
                //8.3 name, with the lower-case flags of byte 12
                string basename = ToString(pbuffer, 8).TrimEnd(' ');
                string ext = ToString(pbuffer + 8, 3).TrimEnd(' ');
                // Byte 12 carries case flags: 0x08 lowers the base name and 0x10 lowers the
                // extension. 'README  TXT' with 0x10 set becomes 'README.txt'.
                if ((pbuffer[12] & 0x08) != 0) basename = basename.ToLower();
                if ((pbuffer[12] & 0x10) != 0) ext = ext.ToLower();
                // A stored first byte of 0x05 stands for a real 0xE5 character, which would
                // otherwise read as a deleted entry.
                if (flag == 0x05) basename = (char)0xE5 + basename.Substring(1);
                // The real first character of a deleted name is overwritten by 0xE5, so it is
                // replaced by 'x': a deleted 'NOTES' reads as 'xOTES'.
                if (entry.Deleted) basename = "x" + basename.Substring(1);
                name = ext == "" ? basename : basename + "." + ext;
            }
            entry.Name = name;
            // Folders get the marker text 'Folder' as Extension, which AddDirectories tests to
            // tell folders from files.
            entry.Extension = (entry.Attribute & Flag_Folder) != 0 ? "Folder" : GetFileExtension(name);
            // The first cluster joins the high word at offset 20 with the low word at offset 26:
            // high 0x0001 and low 0x0203 give 0x00010203. StartSector gets that same cluster
            // number.
            entry.FileId = (uint)(*(ushort*)(pbuffer + 20) << 16 | *(ushort*)(pbuffer + 26));
            entry.Length = *(uint*)(pbuffer + 28);
            entry.StartSector = entry.FileId;
            entry.FileFlags = GetAttributes(entry.Attribute);
            if (entry.Deleted)
                entry.FileFlags |= Flag_Deleted;
            // Offsets: creation time 14, creation date 16, last access date 18, write time 22,
            // write date 24. The access date has no time field, so it is built with time 0, which
            // is midnight.
            entry.CreateDateTime = FatDateTime(*(ushort*)(pbuffer + 16), *(ushort*)(pbuffer + 14));
            entry.AccessDateTime = FatDateTime(*(ushort*)(pbuffer + 18), 0);
            entry.UpdateDateTime = FatDateTime(*(ushort*)(pbuffer + 24), *(ushort*)(pbuffer + 22));
            return entry;
        }

        //A FAT date (day, month, years from 1980) and time (2-second steps)
        private static DateTime FatDateTime(ushort date, ushort time)
        {
            try
            {
                // Date bits: day 0–4, month 5–8, years since 1980 in 9–15. Time bits: seconds
                // halved in 0–4, minutes 5–10, hours 11–15. Time 0x6000 gives 12:00:00, since
                // 0x6000 >> 11 is 12 and the lower bits are zero.
                return new DateTime(1980 + (date >> 9), (date >> 5) & 0x0F, date & 0x1F, time >> 11, (time >> 5) & 0x3F, (time & 0x1F) * 2);
            }
            catch (ArgumentException)
            {
                // A month or day of 0, or any other impossible field, makes the DateTime
                // constructor throw, and DateTime.MinValue is returned.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Scans the drive to search directory entries that may belongs to FAT structure
        /// </summary>
        /// <param name="StartCluster"></param>
        protected void ScanNormalDrive(uint StartCluster, bool blnDeleted, bool blnDeletedFolderScan)
        {
            // During the tree walk a deleted folder is only queued. Its cluster goes to
            // DeletedDirEntries, and ScanDeletedFolderEntries reads it after the live tree with
            // blnDeletedFolderScan true, so it passes this branch.
            if (!blnDeletedFolderScan)
            {
                if (blnDeleted)
                {
                    DeletedDirEntries.Add(StartCluster);
                    return;
                }
            }

            // ScannedClusters stops a cluster from being parsed twice, which also ends cycles
            // between folders that point at each other.
            if (ScannedClusters.Contains(StartCluster))
                return;

            ScannedClusters.Add(StartCluster);

            try
            {
                ArrayList FATChain = new ArrayList();

                // When blnDeleted is set, only the start cluster is read; otherwise the chain from
                // GetFATChain is read in order.
                if (blnDeleted)
                    FATChain.Add(StartCluster);
                else
                    FATChain = GetFATChain(StartCluster);

                bool isRootEntry = false;

                // The root arrives as the boot sector's root value. isRootEntry turns off the
                // '.'/'..' check and, on FAT12/16, makes the whole fixed root region be read.
                if (StartCluster == BiosParam.intRootDirectory)
                {
                    StartCluster = (uint)RootEntry;
                    isRootEntry = true;
                }
                else
                    isRootEntry = false;

                for (int i = 0; i < FATChain.Count; i++)
                {
                    try
                    {
                        long startlsn = GetLogicalSector((uint)FATChain[i]);
                        SortedList lstContents = new SortedList();
                        int ret = 0;

                        uint totsec = 0;

                        if (type == "FAT32")
                            totsec = BiosParam.intSectorPerCluster;
                        else
                        {
                            if (isRootEntry)
                                totsec = (uint)(BiosParam.intMaxRootEntries * 32 / BytesPerSector);
                            else
                                totsec = BiosParam.intSectorPerCluster;

                        }

                        byte[] pbuffer = new byte[totsec * BytesPerSector];

                        ret = RawSectorReader.ReadSector(startlsn, totsec, ref pbuffer);

                        // A short read is tried once more, and the buffer is parsed whatever the
                        // second result.
                        if (ret < pbuffer.Length)
                        {
                            ret = RawSectorReader.ReadSector(startlsn, totsec, ref pbuffer);
                        }
                        //Logute sector number for recover usage of parent

                        CurrentSectorNumber = startlsn;

                        bool blnLastEntry = false;
                        // Only the first cluster of the chain must start with '.' and '..'.
                        bool blnScanFiles = (i == 0) ? true : false;
                        bool isValidEntries = false;


                        lstContents = AddDirectories(pbuffer, StartCluster, isRootEntry, blnScanFiles, ref isValidEntries, ref blnLastEntry);

                        // A first cluster that fails the check is not a directory, so none of its
                        // chain is parsed.
                        if (!isValidEntries)
                            break;

                        for (int j = 0; j < lstContents.Count; j++)
                        {
                            uint tFoundAt = (uint)lstContents.GetKey(j);
                            bool blnone = (bool)lstContents[tFoundAt];

                            // The walk is depth-first: each sub-folder is walked before the next
                            // cluster of this directory is read. Deleted sub-folders are only
                            // queued, because blnDeletedFolderScan is passed as false.
                            ScanNormalDrive(tFoundAt, blnone, false);
                        }

                        if (blnLastEntry)
                            break;
                    }

                    catch (Exception e)
                    {
                        // A failure in one cluster is shown only in debug mode, and the walk moves
                        // on to the next cluster of the chain.
                        if (IsDebug)
                            MessageBox.Show(e.Source + "\n\n" + e.Message + "\n\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    }

                }
            }
            catch (Exception e)
            {
                if (IsDebug)
                    MessageBox.Show(e.Source + "\n\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Scans deleted directories to extract files which are deleted directly
        /// from the files over
        /// </summary>
        protected void ScanDeletedFolderEntries()
        {
            try
            {
                // Count is read on every pass, so the deleted sub-folders queued while a deleted
                // folder is scanned are picked up in this same loop.
                for (int i = 0; i < DeletedDirEntries.Count; i++)
                {
                    uint dirCluster = (uint)DeletedDirEntries[i];

                    // blnDeletedFolderScan true makes ScanNormalDrive parse the cluster instead of
                    // queuing it again, and ScannedClusters skips any cluster already read.
                    ScanNormalDrive(dirCluster, false, true);
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Adds the file and folder entries found in a directory buffer
        /// </summary>
        /// <param name="pbuffer">Buffer holding the directory entries</param>		
        /// <returns>integer</returns>
        unsafe protected int AddDirectories(byte* pbuffer, uint FoundAt, bool RootEntry)
        {
            // flags starts as a directory attribute so the first entry passes the attribute test.
            byte flags = 0x10;
            byte attrib = 0x10;

            string CluName = "";
            int end = 0;
            int tdir = 0;
            int offset = 0;

            FileSystem.FileEntry fDirectory = new FileSystem.FileEntry();
            byte flagmask = 0x3f;

            try
            {
                do
                {
                    try
                    {
                        attrib = (byte)(flags & flagmask);

                        if (!RootEntry && !(attrib == flags))
                        {
                            return tdir;
                        }

                        // Passing pbuffer minus offset gives GetLongName the start of this buffer,
                        // so its look-back for long-name parts stops at the first entry.
                        fDirectory = GetFileEntry(pbuffer, pbuffer - offset);

                        attrib = fDirectory.Attribute;


                        fDirectory.ParentId = FoundAt;

                        attrib = (byte)(fDirectory.Attribute & flagmask);


                        if (fDirectory.Name != "")
                        {
                            // Only entries with no attribute bits above 0x3F are counted and
                            // added. tdir counts them, files and folders alike, and is the return
                            // value.
                            if (attrib == fDirectory.Attribute)
                            {
                                tdir++;
                                CluName = fDirectory.Name;


                                if (fDirectory.Extension == "Folder")
                                {
                                    if (!fDirectory.Deleted)
                                    {
                                        AddEntry(ref fDirectory);
                                        NormalClusters.Add(fDirectory.FileId);
                                    }
                                    else
                                    {
                                        // Deleted folders go to DelEntries for MoveDirEntries;
                                        // live ones are added and their cluster is noted in
                                        // NormalClusters.
                                        DelEntries.Add(fDirectory);
                                    }
                                    FolderCount++;
                                }
                                else
                                {

                                    AddEntry(ref fDirectory);
                                    FileCount++;
                                }

                            }
                        }

                    }
                    catch (Exception e)
                    {
                        if (IsDebug)
                            MessageBox.Show(e.Source + "\n\n" + e.Message + "\n\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    pbuffer = pbuffer + 32;
                    end++;
                    offset = offset + 32;

                    // A first name byte of 0 ends the directory; a plain file may have no attribute
                    if (*(pbuffer - 32) == 0) break;

                    flags = attrib;

                    // After a full cluster has been read (on FAT32, or for any non-root
                    // directory), the chain of FoundAt is stored in RemFatClusters and the listing
                    // stops. SortedList.Add throws for a cluster already stored, and the outer
                    // catch absorbs that, returning the count so far.
                    if (type == "FAT32")
                    {
                        if (offset >= (long)BiosParam.intBytesPerCluster)
                        {
                            ArrayList FATChain = GetFATChain(FoundAt);
                            RemFatClusters.Add(FoundAt, FATChain);
                            break;

                        }
                    }
                    else
                    {
                        if (RootEntry)
                        {
                            // The FAT12/16 root ends after intMaxRootEntries entries of 32 bytes.
                            if (offset >= (BiosParam.intMaxRootEntries * 32))
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (offset >= (long)BiosParam.intBytesPerCluster)
                            {

                                ArrayList FATChain = GetFATChain(FoundAt);

                                RemFatClusters.Add(FoundAt, FATChain);
                                break;

                            }
                        }

                    }
                } while (true);
            }

            catch (Exception ex)
            {
                if (IsDebug)
                    MessageBox.Show(ex.Source + "\n\n" + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return tdir;

        }



        /// <summary>
        /// Gets attribute for a specific file/directory
        /// </summary>
        /// <param name="flags">Flag</param>
        /// <returns>Byte</returns>
        private short GetAttributes(byte flags)
        {
            short Attribute = 0;
            // The mask walks bits 0, 1 and 2 (read-only, hidden, system), then jumps by three to
            // bit 5, archive. Bits 3 and 4 (volume label, directory) are not mapped. Attribute
            // 0x21 gives Flag_ReadOnly | Flag_Archive.
            short mask = (byte)0x01;

            //Readonly
            short val = (byte)(flags & mask);
            if (val >= 0x01)
                Attribute |= Flag_ReadOnly;

            mask <<= 1;
            val = (byte)(flags & mask);
            if (val >= 0x01)
                Attribute |= Flag_Hidden;

            mask <<= 1;
            val = (byte)(flags & mask);
            if (val >= 0x01)
                Attribute |= Flag_System;


            //Make archive
            mask <<= 3;
            val = (byte)(flags & mask);
            if (val >= 0x01)
                Attribute |= Flag_Archive;


            return Attribute;
        }
        public override void PostConfigureScan()
        {
            // This runs after ScanDrive. The free-cluster search needs ScannedClusters from the
            // tree walk, and MoveDirEntries needs NormalClusters complete before deleted folders
            // are merged.
            OnGuiThread(lblTitle, () => lblTitle.Text = lblStatus.Text = "Scanning Remaining Clusters");
            ScanRemainingClusters();

            OnGuiThread(lblTitle, () => lblTitle.Text = lblStatus.Text = "Moving from unknown cluster space to known spcace");
            MoveDirEntries();

            OnGuiThread(lblTitle, () => lblTitle.Text = lblStatus.Text = "Allocatin indexes to missing entries...");
            AdjustForTreeStructure();
            if (bln_network_recovery) objSReader.CancelCommunication();
        }

        private bool ValidFDTCluster(byte[] buffer)
        {
            if (buffer == null)
                return false;

            int buflen = buffer.Length;

            // The attribute byte of every 32-byte entry must have no bits above 0x3F; a null
            // buffer is rejected.
            byte Mask = 0x3F;

            for (int i = 0; i < buflen; i += 32)
            {
                byte attribute = buffer[11 + i];
                byte var = (byte)(attribute & Mask);

                if (attribute == var)
                    continue;
                else
                    return false;
            }

            return true;
        }


        protected int MoveDirEntries()
        {
            if (DelEntries == null)
                return 0;

            int Condition = DelEntries.Count;

            FileSystem.FileEntry fFileStart;

            for (int i = 0; i < Condition; i++)
            {

                fFileStart = (FileSystem.FileEntry)DelEntries[i];

                // A deleted folder is added only when its first cluster is not the first cluster
                // of a live folder, so a cluster reused by a live folder is not listed twice.
                if (!NormalClusters.Contains(fFileStart.FileId))
                    AddEntry(ref fFileStart);

            }

            // DelEntries is dropped, so a second call returns at once. AddDirectories must not run
            // after this point, since its DelEntries.Add would then meet null.
            DelEntries = null;

            return 0;

        }

        unsafe protected bool ValidFDTEntry(byte* pbuffer)
        {
            byte attribute = 0, attribute2 = 0;
            attribute = *(pbuffer + 11);
            attribute2 = *(pbuffer + 0 + 32 + 11);

            // Entry 0 must start with '.' and entry 1 with '..', each with attribute 0x10
            // (directory) or 0x30 (directory and archive). Any other attribute fails, for example
            // 0x12 for a hidden directory. 64 bytes must be readable at pbuffer.
            if (*pbuffer == 0x2E && (attribute == 0x30 || attribute == 0x10) && ((*(pbuffer + 32) == 0x2E) &&
                (*(pbuffer + 32 + 1) == 0x2E) && ((attribute2 == 0x30) || (attribute2 == 0x10))))
                return true;
            else
                return false;
        }

        unsafe protected ArrayList GetDirectoryNames(uint StartCluster, uint StartLogicalSector)
        {
            ArrayList directories = new ArrayList();

            // Reads one cluster only, from the sector given, without following the chain.
            byte[] pbuffer = RawSectorReader.ReadSector(StartLogicalSector, (uint)BiosParam.intSectorPerCluster);

            if (pbuffer == null)
                return directories;


            byte flags = Flag_Folder;

            if (pbuffer == null) return directories;





            // Past the root, the listing is skipped only when neither byte 0 nor byte 32 is '.';
            // one '.' is enough to go on.
            if (StartCluster > BiosParam.intRootDirectory)
                if (pbuffer[0] != 0x2E && pbuffer[32] != 0x2E)
                    return directories;

            fixed (byte* pbufPtr = pbuffer)
            {
                byte* pbyte = pbufPtr;
                byte* pbufEnd = pbufPtr + pbuffer.Length;

                // The loop ends after the entry whose first byte is 0, or when less than a full
                // entry is left. That final entry is still passed to GetDirectoryEntryName and
                // added only if it yields a name.
                do
                {
                    ShortFileEntry fDirectory = GetDirectoryEntryName(pbyte, pbufPtr);
                    // A first name byte of 0 ends the directory; a plain file may have no attribute
                    flags = *pbyte;
                    if (fDirectory.Name != "")
                    {
                        directories.Add(fDirectory);
                    }
                    pbyte += 32;
                }
                while (flags != 0 && pbyte + 32 <= pbufEnd);
            }
            return directories;
        }

        unsafe protected ArrayList GetFiles(uint StartCluster, uint FDTStartSector)
        {
            ArrayList MyFileNames = new ArrayList();

            ArrayList MyClusters = new ArrayList();

            // FDTStartSector is recomputed for each cluster of the chain, so the value passed in
            // is not used.
            MyClusters = GetFATChain(StartCluster);

            byte[] pbuffer;

            for (int i = 0; i < MyClusters.Count; i++)
            {
                StartCluster = (uint)MyClusters[i];

                FDTStartSector = GetLogicalSector(StartCluster);

                pbuffer = RawSectorReader.ReadSector(FDTStartSector, (uint)BiosParam.intSectorPerCluster);


                byte flags = Flag_Folder;

                // A failed read ends the listing with the entries found so far.
                if (pbuffer == null) return MyFileNames;


                // Only the first cluster of the chain must look like the start of a directory.
                if (StartCluster > BiosParam.intRootDirectory)
                    if (i == 0)
                        if (pbuffer[0] != 0x2E && pbuffer[32] != 0x2E)
                            return MyFileNames;

                fixed (byte* pbufPtr = pbuffer)
                {
                    byte* pbyte = pbufPtr;
                    byte* pbufEnd = pbufPtr + pbuffer.Length;

                    do
                    {
                        // Every named entry is returned as GetFileEntry builds it: files and
                        // folders, live and deleted.
                        FileEntry fFile = GetFileEntry(pbyte, pbufPtr);
                        // A first name byte of 0 ends the directory; a plain file may have no attribute
                        flags = *pbyte;
                        if (fFile.Name != "")
                        {
                            MyFileNames.Add(fFile);
                        }
                        pbyte += 32;
                    }
                    while (flags != 0 && pbyte + 32 <= pbufEnd);
                }

            }
            pbuffer = null;
            return MyFileNames;
        }

        public override unsafe ArrayList GetDirectoryNames(uint StartCluster, uint ParentId, uint StartLogicalSector, bool IsDeleted)
        {
            ArrayList directories = new ArrayList();

            ArrayList MyClusters = new ArrayList();

            // Follows the whole chain from StartCluster; StartLogicalSector is recomputed for each
            // cluster.
            MyClusters = GetFATChain(StartCluster);


            for (int j = 0; j < MyClusters.Count; j++)
            {

                StartCluster = (uint)MyClusters[j];

                StartLogicalSector = GetLogicalSector(StartCluster);

                byte[] pbuffer = RawSectorReader.ReadSector(StartLogicalSector, (uint)BiosParam.intSectorPerCluster);


                byte flags = Flag_Folder;

                if (pbuffer == null) return directories;


                if (pbuffer == null) return directories;

                if (StartCluster > BiosParam.intRootDirectory && j == 0)

                    if (pbuffer[0] != 0x2E && pbuffer[32] != 0x2E)
                        return directories;

                fixed (byte* pbufPtr = pbuffer)
                {
                    byte* pbyte = pbufPtr;
                    byte* pbufEnd = pbufPtr + pbuffer.Length;


                    do
                    {
                        ShortFileEntry fDirectory = GetDirectoryEntryName(pbyte, pbufPtr);

                        // A first name byte of 0 ends the directory; a plain file may have no attribute
                        flags = *pbyte;


                        // A deleted folder's stored cluster goes through GetValidStartCluster,
                        // with the cluster being read as the expected parent. It may come back as
                        // a cluster whose '..' entry points back here.
                        if (fDirectory.Deleted)
                            fDirectory.FileId = GetValidStartCluster(fDirectory.FileId, StartCluster);


                        if (fDirectory.Name != "")
                        {
                            directories.Add(fDirectory);
                        }

                        pbyte += 32;

                    }
                while (flags != 0 && pbyte + 32 <= pbufEnd);

                }

            }
            return directories;
        }

        unsafe protected uint GetValidStartCluster(uint StartCluster, uint ParentId)
        {
            // The '..' entry of a folder directly under the root stores 0, so a root parent is
            // compared as 0. Start clusters at or below the root value are returned unchanged.
            if (ParentId <= BiosParam.intRootDirectory) ParentId = 0;
            if (StartCluster <= BiosParam.intRootDirectory)
                return StartCluster;

            uint IncrementalValue = 0;
            uint IncrementedLowOrderVal = 0;
            uint PreObtainedStartCluster = StartCluster;

            do
            {
                uint PreCalculatedLogicalSector = GetLogicalSector(PreObtainedStartCluster);

                // Only the first sector is read, which is enough for the '.' and '..' entries.
                byte[] bytClusterStartVal = RawSectorReader.ReadSector(PreCalculatedLogicalSector, 1);

                if (bytClusterStartVal == null)
                    return StartCluster;

                // A candidate is accepted when it starts with '.' and '..' and the cluster in its
                // '..' entry equals ParentId.
                if (bytClusterStartVal[0] == 0x2E && bytClusterStartVal[32] == 0x2E)
                {
                    fixed (byte* pbufPtr = bytClusterStartVal)
                    {
                        byte* pbyte = pbufPtr;
                        uint val = GetDirectoryCluster(pbyte);
                        pbyte += 32;
                        uint val1 = GetDirectoryCluster(pbyte);
                        if (val1 == ParentId) return PreObtainedStartCluster;
                    }
                }

                // Candidates keep the stored low bits and try high words 1 to 25 after the stored
                // value itself. For StartCluster 0x0123 the next tries are 0x10123, 0x20123 and so
                // on. If none matches, or a read fails, the stored value comes back unchanged.
                IncrementalValue++;
                IncrementedLowOrderVal = (uint)(IncrementalValue << 16);

                PreObtainedStartCluster = (uint)(IncrementedLowOrderVal | StartCluster);

            } while (IncrementalValue <= 25);

            return StartCluster;

        }
        public unsafe ArrayList GetDirectories(uint StartCluster, uint ParentId, uint StartLogicalSector, bool IsDeleted)
        {
            byte flags = Flag_Folder;

            ArrayList directories = new ArrayList();

            ArrayList MyClusters = new ArrayList();

            // Same walk over the chain as GetDirectoryNames, but it returns FatDirectoryEntry
            // values with raw timestamps. Only directory entries get a name.
            MyClusters = GetFATChain(StartCluster);

            for (int j = 0; j < MyClusters.Count; j++)
            {
                StartCluster = (uint)MyClusters[j];

                StartLogicalSector = GetLogicalSector(StartCluster);

                byte[] pbuffer = RawSectorReader.ReadSector(StartLogicalSector, (uint)BiosParam.intSectorPerCluster);

                int ic = 0;

                if (pbuffer == null) return directories;

                if (StartCluster > BiosParam.intRootDirectory)
                {

                    if (j == 0)

                        if (pbuffer[0] != 0x2E && pbuffer[32] != 0x2E)
                            return directories;
                }


                fixed (byte* pbufPtr = pbuffer)
                {
                    byte* pbyte = pbufPtr;
                    byte* pbufEnd = pbufPtr + pbuffer.Length;


                    do
                    {
                        FatDirectoryEntry fDirectory = GetDirectoryEntry(pbyte, pbufPtr);
                        // A first name byte of 0 ends the directory; a plain file may have no attribute
                        flags = *pbyte;

                        if (fDirectory.Name != "")
                        {
                            directories.Add(fDirectory);

                        }

                        pbyte += 32;
                        ic++;
                    }
                    while (flags != 0 && pbyte + 32 <= pbufEnd);

                }

            }
            return directories;
        }

        /// <summary>
        /// Gets the list of sub-directories on a specific cluster number
        /// </summary>
        /// <param name="StartCluster">Cluster number of the parent directory</param>
        /// <returns>ArrayList</returns>
        unsafe protected ArrayList GetDirectories(uint StartCluster, uint StartLogicalSector)
        {
            // Reads only the one cluster at StartLogicalSector.
            byte[] pbuffer = RawSectorReader.ReadSector(StartLogicalSector, (uint)BiosParam.intSectorPerCluster);
            byte flags = Flag_Folder;

            ArrayList directories = new ArrayList();

            if (pbuffer == null) return directories;



            if (StartCluster > BiosParam.intRootDirectory)

                if (pbuffer[0] != 0x2E && pbuffer[32] != 0x2E)
                    return directories;

            fixed (byte* pbufPtr = pbuffer)
            {
                byte* pbyte = pbufPtr;
                byte* pbufEnd = pbufPtr + pbuffer.Length;

                do
                {
                    FatDirectoryEntry fDirectory = GetDirectoryEntry(pbyte, pbufPtr);
                    // A first name byte of 0 ends the directory; a plain file may have no attribute
                    flags = *pbyte;

                    // Entries read from cluster 2 get parent 0; all others get the cluster number
                    // passed in.
                    if (StartCluster == 0x02)
                        fDirectory.ParentId = 0;
                    else
                        fDirectory.ParentId = Convert.ToUInt32(StartCluster);

                    if (fDirectory.Name != "")
                    {
                        directories.Add(fDirectory);

                    }

                    pbyte += 32;
                }
                while (flags != 0 && pbyte + 32 <= pbufEnd);

            }
            return directories;
        }

        /// <summary>
        /// Gets parent cluster number for a child cluster
        /// </summary>
        /// <param name="pbuffer">Buffer</param>
        /// <returns>Parent cluster</returns>
        unsafe protected uint GetParentCluster(byte* pbuffer)
        {
            // Returns the cluster stored in the entry at pbuffer, from the high word at offset 20
            // and the low word at 26. Passing a '..' entry gives the parent.
            pbuffer += 20;
            uint ret;
            ret = (*(ushort*)pbuffer);
            ret <<= 16;

            pbuffer += 6;
            uint ret1 = (*(ushort*)pbuffer);
            ret1 = ret | ret1;

            return ret1;
        }

        public override unsafe uint GetParentCluster(uint ChildCluster)
        {
            uint parentCluster = 0;
            uint parentLow = 0;

            uint LogicalSectorNumber = GetLogicalSector(ChildCluster);

            // The first sector of the child holds its '.' and '..' entries.
            byte[] ClusterStartVal = RawSectorReader.ReadSector(LogicalSectorNumber, 1);

            if (ClusterStartVal == null) return 0;


            // 0 comes back when the sector is unreadable, when it does not start with '.', or when
            // the child is at or below the root value.
            if (ClusterStartVal[0] != 0x2E) return parentCluster;

            if (ChildCluster <= BiosParam.intRootDirectory)
                return parentCluster;


            fixed (byte* ptrClusterStartVal = ClusterStartVal)
            {
                byte* pbytecluster = ptrClusterStartVal;
                // Offset 32 is the '..' entry; its high word at +20 and low word at +26 give the
                // parent. Words 0x0000 and 0x0005 make cluster 5, and 0 means the parent is the
                // root.
                pbytecluster += 32;
                pbytecluster += 20;
                parentLow = (*(ushort*)pbytecluster);
                parentLow <<= 16;
                pbytecluster += 6;
                parentCluster = (*(ushort*)pbytecluster);
                parentCluster = parentLow | parentCluster;
            }

            return parentCluster;
        }
        /// <summary>
        /// Gets the list of directories on a specified cluster
        /// </summary>
        /// <param name="pbuffer">Cluster number</param>
        /// <returns>Directory name</returns>
        unsafe protected ShortFileEntry GetDirectoryEntryName(byte* pbuffer, byte* bufferStart)
        {
            byte[] lpFileName = new byte[8];

            long dwvalue = 0;
            byte attribute = 0;

            fixed (byte* lpFileNamePtr = lpFileName)
            {


                ShortFileEntry FileEntry = new ShortFileEntry();

                byte flag = *pbuffer;
                if (flag == 0xE5)
                    FileEntry.Deleted = true;

                pbuffer += 11;
                FileEntry.Attribute = *pbuffer;
                // Only bits 0x10 (directory) and 0x20 (archive) are kept, and exactly one must be
                // set: 0x10 marks a folder and 0x20 a file. Values 0x30 and 0x00, and long-name
                // parts (0x0F masks to 0), give an empty name.
                attribute = (byte)(FileEntry.Attribute & 0x30);
                pbuffer -= 11;

                if (flag == 0x2E)
                {
                    FileEntry.Name = "";
                    return FileEntry;
                }

                if (!(attribute == 0x10 || attribute == 0x20))
                {
                    FileEntry.Name = "";
                    return FileEntry;
                }

                *(long*)lpFileNamePtr = *(long*)pbuffer;

                // The short name is the 8 name bytes only; the 3 extension bytes are not part of
                // it.
                FileEntry.Name = ToString(lpFileName);

                bool Complete = false;


                if (attribute == 0x10 || attribute == 0x20)
                {
                    string tName = GetLongName(pbuffer, bufferStart, ref Complete);

                    if (tName != "")
                        FileEntry.Name = tName;

                    else
                    {
                        // Without a long name, a deleted name gets 'x' in place of its overwritten
                        // first character.
                        if (FileEntry.Deleted)
                            FileEntry.Name = "x" + FileEntry.Name.Substring(1, FileEntry.Name.Length - 1).Trim();
                        else
                            FileEntry.Name = FileEntry.Name.Trim();
                    }

                }

                if (attribute == 0x10)
                    FileEntry.Extension = "Folder";
                else
                    FileEntry.Extension = GetFileExtension(FileEntry.Name);

                // FileId: high cluster word at offset 20, low word at offset 26.
                pbuffer += 20;
                dwvalue = *(ushort*)pbuffer;
                dwvalue <<= 16;
                pbuffer += 6;
                FileEntry.FileId = *(ushort*)pbuffer;

                FileEntry.FileId = (uint)dwvalue | FileEntry.FileId;

                return FileEntry;
            }
        }

        private bool ValidFATFileName(string name)
        {
            // Returns false only when the first character is NUL; an empty string throws from
            // name[0].
            if (Convert.ToByte(name[0]) == 0)
                return false;

            return true;
        }

        public override long GetEquivalentSector(uint ClusterNumber)
        {
            return GetLogicalSector(ClusterNumber);
        }


        public override uint GetEquivalentCluster(long StartLogicalSector)
        {


            long CalculatedCluster = 0;


            // This is the inverse of GetLogicalSector. FAT32 subtracts the reserved and FAT
            // sectors; FAT12/16 also subtracts the root region. With 1 reserved sector, 2 FATs of
            // 9 sectors, 14 root sectors and 1 sector per cluster, sector 33 gives (33 - 14 - 1 -
            // 18) / 1 + 2 = 2.
            if (type == "FAT32")
                CalculatedCluster = (StartLogicalSector - BiosParam.intResSectorCount - (BiosParam.intFATCount * BiosParam.intSectorPerFat)) / BiosParam.intSectorPerCluster + 2;
            else
            {
                CalculatedCluster = (StartLogicalSector - FDTSectorCount - BiosParam.intResSectorCount - (BiosParam.intFATCount * BiosParam.intSectorPerFat)) / BiosParam.intSectorPerCluster + 2;
            }

            // Sectors before the data area would give a negative value, which is clamped to 0.
            if (CalculatedCluster < 0) CalculatedCluster = 0;

            return (uint)CalculatedCluster;


        }
        /// <summary>
        /// Gets logical sector number for physical sector
        /// </summary>
        /// <param name="StartCluster">Start cluster number</param>
        /// <returns>Sector number (LBA)</returns>
        protected uint GetLogicalSector(uint StartCluster)
        {

            uint LogicalSector = 0;

            // FAT32: data starts right after the reserved and FAT sectors, and cluster 2 is the
            // first data cluster.
            if (type == "FAT32")
                LogicalSector = BiosParam.intResSectorCount + BiosParam.intFATCount * BiosParam.intSectorPerFat + (StartCluster - 2) * BiosParam.intSectorPerCluster;
            else
            {
                // FAT12/16: a cluster at or below the root value maps into the root region just
                // after the FATs, while a data cluster also skips FDTSectorCount root sectors.
                // With the numbers above and a root value below 5, cluster 5 maps to 14 + 1 + 18 +
                // 3 = 36.
                if (StartCluster <= BiosParam.intRootDirectory)
                    LogicalSector = BiosParam.intResSectorCount + BiosParam.intFATCount * BiosParam.intSectorPerFat + (StartCluster - BiosParam.intRootDirectory) * BiosParam.intSectorPerCluster;
                else
                    LogicalSector = FDTSectorCount + BiosParam.intResSectorCount + BiosParam.intFATCount * BiosParam.intSectorPerFat + (StartCluster - 2) * BiosParam.intSectorPerCluster;

            }

            return LogicalSector;
        }




        /// <summary>
        /// Gets the cluster number for directory
        /// </summary>
        /// <param name="pbuffer">Buffer</param>		
        /// <returns>Cluster number</returns>
        unsafe protected uint GetDirectoryCluster(byte* pbuffer)
        {
            pbuffer += 11;
            byte attribute = *pbuffer;
            pbuffer -= 11;

            byte attrib = (byte)(attribute & 0x10);
            // Only directory entries give their first cluster; any other entry gives 0.
            if (attrib != 0x10)
            {
                return 0;
            }


            uint ret = 0;
            uint ret1 = 0;

            pbuffer += 20;
            ret = (*(ushort*)pbuffer);
            ret <<= 16;
            pbuffer += 6;
            ret1 = (*(ushort*)pbuffer);
            ret1 = ret | ret1;
            return ret1;


        }

        /// <summary>
        /// Gets the Entry structure filled with specified data
        /// </summary>
        /// <param name="pbuffer"></param>
        /// <returns></returns>
        unsafe protected FatDirectoryEntry GetDirectoryEntry(byte* pbuffer, byte* bufferStart)
        {
            byte[] lpFileName = new byte[8];

            long dwvalue = 0;
            byte attribute = 0;

            fixed (byte* lpFileNamePtr = lpFileName)
            {


                FatDirectoryEntry FileEntry = new FatDirectoryEntry();

                byte flag = *pbuffer;
                if (flag == 0xE5)
                    FileEntry.Deleted = true;

                pbuffer += 11;
                FileEntry.Attribute = *pbuffer;
                // Only the directory bit is tested here, so hidden or system folders pass, unlike
                // in GetDirectoryEntryName.
                attribute = (byte)(FileEntry.Attribute & 0x10);
                pbuffer -= 11;

                if (flag == 0x2E)
                {
                    FileEntry.Name = "";
                    return FileEntry;
                }

                if (!(attribute == 0x10))
                {
                    FileEntry.Name = "";
                    return FileEntry;
                }

                *(long*)lpFileNamePtr = *(long*)pbuffer;

                FileEntry.Name = ToString(lpFileName);

                bool Complete = false;


                if (attribute == 0x10)
                {
                    string tName = GetLongName(pbuffer, bufferStart, ref Complete);

                    if (tName != "")
                        FileEntry.Name = tName;

                    else
                    {
                        if (FileEntry.Deleted)
                            FileEntry.Name = "x" + FileEntry.Name.Substring(1, FileEntry.Name.Length - 1).Trim();
                        else
                            FileEntry.Name = FileEntry.Name.Trim();
                    }

                }

                // The pointer steps through offsets 14 (create time), 16 (create date), 18 (access
                // date), 20 (high cluster word), 22 (write time), 24 (write date) and 26 (low
                // cluster word).
                pbuffer += 14;
                FileEntry.CreateTime = *(ushort*)pbuffer;
                pbuffer += 2;
                FileEntry.CreateDate = *(ushort*)pbuffer;
                pbuffer += 2;
                FileEntry.AccessDate = *(ushort*)pbuffer;
                pbuffer += 2;
                dwvalue = *(ushort*)pbuffer;
                dwvalue <<= 16;
                pbuffer += 2;
                FileEntry.UpdateTime = *(ushort*)pbuffer;
                pbuffer += 2;
                FileEntry.UpdateDate = *(ushort*)pbuffer;
                pbuffer += 2;
                FileEntry.FileId = *(ushort*)pbuffer;
                FileEntry.FileId = (uint)dwvalue | FileEntry.FileId;
                pbuffer += 6;

                return FileEntry;
            }
        }


        public override byte[] RawContents(uint StartCluster)
        {

            uint startlsn = GetLogicalSector(StartCluster);

            // Reads one cluster only; a null read result is passed on to the caller.
            byte[] pbuffer = RawSectorReader.ReadSector(startlsn, (uint)BiosParam.intSectorPerCluster);

            return pbuffer;
        }


        /// <summary>
        /// In the case of long file name, this function gets the long name 
        /// and returns as a string
        /// </summary>
        /// <param name="pbuffer">Buffer - containing directory entry</param>
        /// <param name="bufferStart">Start of that buffer</param>
        /// <returns>String</returns>
        unsafe protected string GetLongName(byte* pbuffer, byte* bufferStart, ref bool blnCompleteName)
        {
            byte flags = 0;
            char ch;
            string val = "";
            // Long-name parts sit just above the short entry. The part right above holds
            // characters 1 to 13, the one above that 14 to 26, so stepping backwards gives the
            // text in reading order.
            pbuffer -= 32;

            do
            {
                // The parts of the long name stand before the entry, in the same buffer
                if (pbuffer < bufferStart) break;
                // 0x40 in the sequence byte marks the final part of the name, and blnCompleteName
                // reports that it was reached.
                if ((*pbuffer & 0x40) == 0x40)
                    blnCompleteName = true;


                pbuffer += 11;
                flags = *pbuffer;
                pbuffer -= 11;
                pbuffer = pbuffer + 1;
                // The walk ends at the first entry above that is not a long-name part (attribute
                // 0x0F).
                if (flags != 0x0f) break;
                // pbuffer starts at offset 1 of the part, so i is the byte offset. Odd offsets 1
                // to 9 give five characters, even offsets 14 to 24 give six, and 28 to 30 give
                // two, skipping 26, the cluster field. A null character or one of the listed
                // marker values ends the name.
                for (int i = 1; i < 32; i++)
                {
                    if (i < 10)
                    {
                        if (i % 2 == 1)
                        {
                            ch = (char)*(ushort*)pbuffer;
                            if (ch == (char)0xff || ch == (char)0x0f || ch == '\0' || ch == '\x0e')
                                return val;
                            val = val + ch;
                        }
                    }

                    else if (i == 11) flags = *pbuffer;

                    else if (i > 13)
                    {
                        if ((i % 2 == 0) && i != 26)
                        {
                            ch = (char)*(ushort*)pbuffer;
                            if (ch == '\0' || ch == (char)0xff || ch == (char)0x0f)
                                return val;
                            val = val + ch;
                        }
                    }

                    pbuffer += 1;
                }

                // After the inner loop pbuffer sits at offset 32 of this part, so stepping back 64
                // lands on the part above. A 21-character name takes two parts: the first read
                // gives characters 1 to 13, the second 14 to 21, then it stops at its null.
                pbuffer -= 64;



            } while (flags == 0x0f);



            return val;

        }


        /// <summary>
        /// Gets the file clusters 
        /// </summary>
        /// <param name="FileStart">File start cluster</param>
        /// <returns>array list of file clusters</returns>

        public override ArrayList GetFileClustersList(long FileStart, uint FileId, ref int FragmentsCount, int FunctionOption)
        {
            // FragmentsCount is always filled from the chain. The returned list is the run list
            // for validated recovery and the plain chain otherwise.
            ArrayList FATChain = GetFATChain((uint)FileStart);
            ArrayList listFileFragmentClusters = GetFileFragments(ref FATChain, ref FragmentsCount);

            if (FunctionOption == (int)RecoverOption.ValidatedRecover)
                return listFileFragmentClusters;
            else
                return FATChain;

        }

        public ArrayList GetFileFragments(ref ArrayList _fatchain, ref int FragmentCount)
        {
            int nextindex, startcluster;
            int totcluster = 0;
            ArrayList objFilefragments = new ArrayList();
            DataNibble objData = new DataNibble();

            if (_fatchain.Count == 0)
            {
                FragmentCount = 0;
                return objFilefragments;
            }
            else if (_fatchain.Count == 1)
            {
                FragmentCount = 1;
                objData.LogicalClusterNumber = Convert.ToInt32((uint)_fatchain[0]);
                objData.ClusterCount = 1;
                objFilefragments.Add(objData);
                return objFilefragments;
            }



            // Groups the chain into runs of consecutive clusters: 5, 6, 7, 10, 11 gives runs (5,
            // 3) and (10, 2), with FragmentCount 2.
            FragmentCount = 1;

            startcluster = Convert.ToInt32((uint)_fatchain[0]);
            objData.LogicalClusterNumber = startcluster;

            bool lastCluster = false;
            for (int i = 1; i < _fatchain.Count; i++)
            {
                if (i == _fatchain.Count - 1)
                    lastCluster = true;

                // totcluster counts the clusters of the current run that come before position i.
                totcluster += 1;

                // A gap closes the run that started at startcluster and opens a new one at this
                // cluster.
                if ((uint)_fatchain[i - 1] + 1 != (uint)_fatchain[i])
                {
                    FragmentCount++;

                    objData.LogicalClusterNumber = startcluster;
                    objData.ClusterCount = totcluster;


                    objFilefragments.Add(objData);
                    totcluster = 0;
                    startcluster = Convert.ToInt32((uint)_fatchain[i]);

                }
                //The last cluster ends the fragment that it stands in
                if (lastCluster)
                {
                    // The last cluster is counted into the open run (+1), so the final run is
                    // always stored.
                    objData.LogicalClusterNumber = startcluster;
                    objData.ClusterCount = totcluster + 1;
                    objFilefragments.Add(objData);
                }
            }

            return objFilefragments;
        }
        //To get the RawContents of Deleted File
        public override byte[] GetClusterData(uint StartCluster)
        {
            // Reads exactly one cluster from its first sector.
            long startlsn = GetLogicalSector(StartCluster);
            byte[] pbuffer = RawSectorReader.ReadSector(startlsn, (uint)BiosParam.intSectorPerCluster);
            return pbuffer;
        }






        /// <summary>
        /// Gets list of clusters occupied by file or folder
        /// </summary>
        /// <param name="StartCluster">Start cluster</param>
        /// <returns>ArrayList containing clusters</returns>
        protected ArrayList GetFATChain(uint StartCluster)
        {
            ArrayList clusters = new ArrayList();
            uint CurrentCluster = StartCluster;


            int count = 1;
            // The start cluster is always in the result, even when the FAT marks it free.
            clusters.Add(CurrentCluster);

            if (FATTable == null)
                LoadFATTable();

            // A next value outside the table is appended, and then ends the walk.
            while (CurrentCluster < FATTable.Length)
            {
                CurrentCluster = FATTable[CurrentCluster];

                // End markers depend on entry width: 0xFFF or 0xFF8 for FAT12, 0xFFFF or 0xFFF8
                // for FAT16, 0xFFFFFFF or 0xFFFFFF8 for FAT32, and 0 (free) for all three. Other
                // values are followed. On FAT16, FATTable[5] = 6 with FATTable[6] = 0xFFFF gives
                // [5, 6].
                if (IncrementValue == 1)
                {
                    if ((CurrentCluster == 0x0FFF || CurrentCluster == 0x0FF8 || CurrentCluster == 0x00))
                        break;
                }
                else if (IncrementValue == 2)
                {
                    if ((CurrentCluster == 0xFFFF || CurrentCluster == 0xFFF8 || CurrentCluster == 0x00))
                        break;
                }
                else if (IncrementValue == 4)
                {
                    if ((CurrentCluster == 0xFFFFFFF || CurrentCluster == 0xFFFFFF8 || CurrentCluster == 0x00))
                        break;
                }

                clusters.Add(CurrentCluster);
                count++;

                // A chain longer than the table must contain a loop, so the walk is cut off there.
                if (count > FATTable.Length)
                    break;


            }
            return clusters;

        }


        public override void ConfigureReocver()
        {
            // Recovery follows chains through FATTable, so the table is decoded here before files
            // are restored.
            LoadFATTable();
        }



        /// <summary>
        /// This function recovers the deleted file.
        /// </summary>		
        /// <param name="SCluster">Start cluster of the deleted file</param>
        public override long RestoreFile(long SCluster, uint FileId, ulong FileLength, string FileFlags, ref FileStream fStream, ref ProgressBar pbar, bool blnValidated)
        {
            uint StartCluster = (uint)SCluster;
            // totalClusters is the number of clusters the length needs, rounded up. 10000 bytes
            // with 512-byte sectors and 4 sectors per cluster gives 10000 / 512 = 19 and 19 / 4 =
            // 4; since 10000 is not a multiple of 2048, the result is 5.
            int totalClusters = (int)(FileLength / (ulong)BytesPerSector) / (int)BiosParam.intSectorPerCluster; //To determine whether file stored contigous or not
            if (FileLength % ((ulong)BytesPerSector * BiosParam.intSectorPerCluster) != 0)
                totalClusters += 1;

            try
            {
                ArrayList FatChain = GetFATChain(StartCluster);

                // A file shorter than one cluster, or whose chain length differs from the
                // length-based count, is read as a contiguous run from its start cluster. Only a
                // chain of exactly the expected length is followed cluster by cluster.
                if (FileLength < (BiosParam.intSectorPerCluster * BiosParam.intBytesPerSector))
                {

                    RecoverContigousFile(StartCluster, FileLength, ref fStream, ref pbar, blnValidated);
                }
                else if (FatChain.Count < totalClusters || FatChain.Count > totalClusters)
                {


                    RecoverContigousFile(StartCluster, FileLength, ref fStream, ref pbar, blnValidated);
                }
                else
                {
                    RecoverFromFATChain(FatChain, FileLength, ref fStream, ref pbar, blnValidated);

                }

                return 0;
            }
            catch
            {

                // Any failure returns -1; success returns 0.
                return -1;
            }

        }


        private void RecoverContigousFile(uint StartCluster, ulong FileLength, ref FileStream stream, ref ProgressBar pbar, bool blnValidated)
        {
            bool LastChunk = false;

            // Sector count, rounded up: 1000 bytes in 512-byte sectors is 2 sectors.
            uint SectorsInFile = (uint)(FileLength / (ulong)PhysicalDrive.bytes_per_sector);

            if (FileLength % BiosParam.intBytesPerSector != 0)
                SectorsInFile++;

            uint rclusters = SectorsInFile / BiosParam.intSectorPerCluster;

            if (SectorsInFile % BiosParam.intSectorPerCluster != 0)
                rclusters++;

            uint StartSec = GetLogicalSector(StartCluster);

            int i = 0, sec = 0;

            // Reads at most SecPerBuffHit sectors per pass from consecutive sectors; the FAT is
            // not consulted.
            for (i = 0; i < (int)SectorsInFile; i += (int)SecPerBuffHit)
            {
                sec = (int)((int)SectorsInFile - i);

                if (sec > SecPerBuffHit)
                    sec = (int)SecPerBuffHit;

                // A failed read ends the copy with what has been written so far.
                byte[] pbuffer = objSReader.ReadSector(StartSec, (uint)sec);

                if (pbuffer == null) return;

                if (!blnValidated)
                    pbuffer = new byte[sec * BytesPerSector];

                // CurrentFileDataRecover is the running count of bytes written, and each write is
                // cut to the bytes still owed. A 1000-byte file read into a 1024-byte buffer
                // writes 1000 bytes and then returns.
                int count = (int)Math.Min((ulong)pbuffer.Length, FileLength - (ulong)CurrentFileDataRecover);
                stream.Write(pbuffer, 0, count);

                CurrentFileDataRecover += count;
                if ((ulong)CurrentFileDataRecover >= FileLength)
                {
                    LastChunk = true;
                    return;
                }

                StartSec += SecPerBuffHit;

            }
            pbar.Value = 0;

        }

        unsafe private void RecoverFromFATChain(ArrayList FATChain, ulong FileLength, ref FileStream fStream, ref ProgressBar pbar, bool blnValidated)
        {
            byte[] buffer;

            // dwLength is the file's sector count plus one, counted with 512-byte sectors.
            uint dwLength = (uint)(FileLength / 512 + 1);

            uint startLSN = 0;
            int totclusters = FATChain.Count;

            uint remsec = 0;

            for (int i = 0; i < totclusters; i++)
            {
                startLSN = GetLogicalSector((uint)FATChain[i]);

                //To write the last section
                if (i == totclusters - 1)
                {
                    // For the last cluster, remsec is the sectors covered by earlier clusters and
                    // red is the bytes left. For a 5000-byte file with 4 sectors per cluster and 3
                    // clusters: remsec is 8, red is 5000 - 4096 = 904, and 5000 / 512 + 1 - 8 = 2
                    // sectors are read, of which 904 bytes are written.
                    remsec = (uint)(i * BiosParam.intSectorPerCluster);
                    ulong red = (uint)(FileLength - (remsec * BiosParam.intBytesPerSector));
                    byte[] inputbuffer = new byte[red];
                    buffer = objSReader.ReadSector(startLSN, dwLength - remsec);
                    if (buffer != null)
                    {
                        fixed (byte* s = inputbuffer, s1 = buffer)
                        {
                            byte* dest = s;
                            byte* src = s1;

                            for (int j = 0; j < (long)red; j++)
                            {
                                *dest = *src;
                                dest++;
                                src++;
                            }
                        }
                        fStream.Write(inputbuffer, 0, inputbuffer.Length);
                        CurrentFileDataRecover += buffer.Length;
                    }
                }
                else
                {
                    // Every cluster before the last one is written whole.
                    buffer = objSReader.ReadSector(startLSN, BiosParam.intSectorPerCluster);
                    if (buffer != null)
                    {
                        if (!blnValidated)
                            buffer = new byte[BiosParam.intSectorPerCluster * BytesPerSector];

                        fStream.Write(buffer, 0, buffer.Length);
                        CurrentFileDataRecover += buffer.Length;

                    }

                }
            }

        }


        unsafe protected void LoadFATTable()
        {
            // Table slots are FAT bytes divided by entry width, plus one. IncrementValue must
            // already be set by LoadBIOSParameters, since 0 would divide by zero. FAT12 (width 1)
            // gets one slot per byte, more than its 1.5-byte entries need.
            uint total = (uint)((long)BiosParam.intSectorPerFat * BiosParam.intBytesPerSector / IncrementValue) + 1;

            FATTable = new uint[total];
            uint startsect = BiosParam.intResSectorCount;
            uint Nextstartsect = BiosParam.intResSectorCount + BiosParam.intSectorPerFat;
            uint ret = 0;

            int fatsize = (int)(BiosParam.intSectorPerFat * BytesPerSector);

            byte[] pbufferfat = new byte[fatsize];
            int bufsize = (int)(SecPerBuffHit * BytesPerSector);

            byte[] outbuffer = new byte[BytesPerSector];

            int totentries = (int)BiosParam.intSectorPerFat;

            int i = 0, j = 0, readbytes = 0;

            // Reads the first FAT copy in chunks of SecPerBuffHit sectors into pbufferfat, placing
            // each chunk at byte offset i sectors.
            for (i = 0; i < totentries; i += (int)SecPerBuffHit)
            {
                readbytes = totentries - i;

                if (readbytes > SecPerBuffHit)
                    readbytes = (int)SecPerBuffHit;

                outbuffer = objSReader.ReadSector(startsect, (uint)readbytes);

                if (outbuffer == null)
                {
                    // An unreadable chunk is read again through ReadBadSectorChunk.
                    outbuffer = objSReader.ReadBadSectorChunk(startsect, (uint)readbytes, new Label());
                }

                Buffer.BlockCopy(outbuffer, 0, pbufferfat, BytesPerSector * i, readbytes * BytesPerSector);

                startsect += SecPerBuffHit;

            }

            try
            {
                fixed (byte* pbuf = pbufferfat)
                {
                    i = 0;
                    byte* ptempbuf = pbuf;
                    if (IncrementValue == 1)
                    {
                        // FAT12 packs two 12-bit entries into three bytes. Bytes 03 40 00 give
                        // 0x003 (the first byte plus the low nibble of the middle byte) and 0x004
                        // (the high nibble of the middle byte plus the third byte shifted left by
                        // four).
                        for (; i < pbufferfat.Length; i += 3)
                        {
                            try
                            {
                                byte bt1, bt2, bt3;

                                ushort t1;
                                ushort t2;
                                ushort t3;
                                ushort t4;

                                bt1 = *ptempbuf;
                                ptempbuf += 1;
                                bt2 = *ptempbuf;
                                ptempbuf += 1;
                                bt3 = *ptempbuf;
                                ptempbuf += 1;

                                t1 = (ushort)(((int)(bt2) & 0x0F) << 8);
                                t2 = (ushort)(((int)(bt2) & 0xF0) >> 4);
                                t3 = (ushort)((int)t1 | bt1);
                                t4 = ((ushort)((int)bt3 << 4));
                                t4 = (ushort)(t4 | t2);

                                // Decoding stops once fewer than two slots are left.
                                if (j < total - 1)
                                {
                                    FATTable[j] = t3;
                                    j++;
                                    FATTable[j] = t4;
                                    j++;
                                }
                                else
                                    break;

                            }
                            catch (Exception e)
                            {
                                if (IsDebug)
                                    MessageBox.Show(e.Source + "\n\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                                // A failed pair leaves both slots as they are, and decoding moves
                                // on by two.
                                j += 2;
                            }

                        }
                    }
                    else
                    {
                        for (j = 0; j < total; j++)
                        {
                            try
                            {
                                if (IncrementValue == 2)
                                {
                                    ret = (*(ushort*)ptempbuf);
                                }
                                else if (IncrementValue == 4)
                                {
                                    ret = (*(uint*)ptempbuf);
                                }

                                // FAT16 reads 2-byte and FAT32 4-byte entries, one per slot,
                                // stepping by IncrementValue.
                                ret = IncrementValue == 4 ? *(uint*)ptempbuf : *(ushort*)ptempbuf;
                                FATTable[j] = ret;
                                ptempbuf += IncrementValue;


                            }
                            catch (Exception e)
                            {
                                if (IsDebug)
                                    MessageBox.Show(e.Source + "\n\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                if (IsDebug)
                    MessageBox.Show(e.Source + "\n\n" + e.Message + "\n\n" + e.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Returns the last segment of the runtime type name, so 'Recovery.FileSystems.Fat'
            // gives 'Fat'; a subclass gives its own name.
            string typeName = this.GetType().ToString();
            string[] names = typeName.Split(new char[] { '.' });

            string className = names[names.Length - 1];

            return className;
        }
        protected void ClearDataStructures()
        {


        }
    }
}
