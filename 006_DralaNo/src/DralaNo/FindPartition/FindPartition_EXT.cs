using System;
using System.Collections.Generic;
using System.Text;
using DralaNo.Ext.EXT2_3;
using System.Runtime.InteropServices;
using System.Collections;
using Recovery.Partitions;
using Recovery.PhysicalMedia;
using Recovery.FileSystems;


namespace DralaNo.FindPartition
{
    /// <summary>
    /// Copies the 16-byte UUID at superblock offset 104 and the 16-byte volume name at offset 120
    /// out of the raw buffer.
    /// </summary>
    public struct tempSupperBlock2
    {
        public byte[] s_uuid;

        public byte[] s_volume_name;
       
        public tempSupperBlock2(ref byte[] tempBuffer,int offset)
        {
            this.s_uuid = new byte[16];
            this.s_volume_name = new byte[16];

            //byte for offset 104
            Buffer.BlockCopy(tempBuffer, offset + 104, s_uuid, 0, 16);

            //byte for offset 120
            Buffer.BlockCopy(tempBuffer, offset + 120, s_volume_name, 0, 16);
            
        }
    }

    public partial struct SupperBlock
    {
        public tempSupperBlock1 sb1;
        public tempSupperBlock2 sb2;
        
        /// <summary>
        /// Reinterprets the bytes at offset directly as tempSupperBlock1, so the caller must supply
        /// enough bytes after offset to cover that struct.
        /// </summary>
        unsafe public SupperBlock(ref byte[] tempBuffer,int offset)
        {
            fixed (byte* buffer = tempBuffer)
            {
                byte* tempB = buffer + offset;

                sb1 = *(tempSupperBlock1*)tempB;

                sb2 = new tempSupperBlock2(ref tempBuffer, offset);
            }
        }
    }
    internal class FindPartition_EXT : FindPartitions
    {
        private const byte EXT3_FEATURE_COMPAT_HAS_JOURNAL = 0x0004;

        private const byte EXT4_FEATURE_RO_COMPAT_HUGE_FILE = 0x0008;
	    private const byte EXT4_FEATURE_RO_COMPAT_GDT_CSUM = 0x0010;
	    private const byte EXT4_FEATURE_RO_COMPAT_DIR_NLINK = 0x0020;
	    private const byte EXT4_FEATURE_RO_COMPAT_EXTRA_ISIZE	= 0x0040;

        private const byte EXT4_FEATURE_INCOMPAT_64BIT = 0x0080;
	    private const int EXT4_FEATURE_INCOMPAT_MMP = 0x0100;

        public FindPartition_EXT(long DriveSize,int driveNumber, ref SortedList partitionList) : base(DriveSize,driveNumber,ref partitionList) { }

        public FindPartition_EXT() { } 

        private static int EXT2_HAS_COMPAT_FEATURE( byte mask, uint s_feature_compat)
        {
	        // Returns the masked bits rather than a bool; callers test the result against zero.
	        return ((int)s_feature_compat & mask);
        }

        private static int EXT2_HAS_RO_COMPAT_FEATURE( byte mask, uint s_feature_ro_compat)
        {
	        return ((int)s_feature_ro_compat & mask);
        }

        private static int EXT2_HAS_INCOMPAT_FEATURE(int mask, uint s_feature_incompat)
        {
	    return ((int)s_feature_incompat & mask);   
        }

        /// <summary>
        /// Returns 0 for a plausible ext superblock, or 1 to 6 for the first check that fails. As a
        /// side effect it sets the shared fileSystem field to EXT4, EXT3 or EXT2.
        /// </summary>
        public static int Check_EXT2(SupperBlock objExt2SuperBlock)
        {
            if (objExt2SuperBlock.sb1.s_magic != 0xEF53)
                return 1;
            if (objExt2SuperBlock.sb1.s_free_blocks_count >= objExt2SuperBlock.sb1.s_blocks_count)
                return 2;
            if (objExt2SuperBlock.sb1.s_free_inodes_count >= objExt2SuperBlock.sb1.s_inodes_count)
                return 3;
            if ((objExt2SuperBlock.sb1.s_errors != 0) && (objExt2SuperBlock.sb1.s_errors != 1) &&
                (objExt2SuperBlock.sb1.s_errors != 2) && (objExt2SuperBlock.sb1.s_errors != 3))
                return 4;
            if ((objExt2SuperBlock.sb1.s_state & ~0x0003) != 0)
                return 5;
            if (objExt2SuperBlock.sb1.s_blocks_count == 0)
                return 6;

            // Any EXT4 read-only or incompatible feature flag marks the volume EXT4 before the
            // journal flag is checked, because ext4 volumes usually also have a journal.
            if ((EXT2_HAS_RO_COMPAT_FEATURE(EXT4_FEATURE_RO_COMPAT_HUGE_FILE, objExt2SuperBlock.sb1.s_feature_ro_compat) != 0) ||
                (EXT2_HAS_RO_COMPAT_FEATURE(EXT4_FEATURE_RO_COMPAT_GDT_CSUM, objExt2SuperBlock.sb1.s_feature_ro_compat) != 0) ||
                (EXT2_HAS_RO_COMPAT_FEATURE(EXT4_FEATURE_RO_COMPAT_DIR_NLINK, objExt2SuperBlock.sb1.s_feature_ro_compat) != 0) ||
                (EXT2_HAS_RO_COMPAT_FEATURE(EXT4_FEATURE_RO_COMPAT_EXTRA_ISIZE, objExt2SuperBlock.sb1.s_feature_ro_compat) != 0) ||
                (EXT2_HAS_INCOMPAT_FEATURE(EXT4_FEATURE_INCOMPAT_64BIT, objExt2SuperBlock.sb1.s_feature_incompat) != 0) ||
                (EXT2_HAS_INCOMPAT_FEATURE(EXT4_FEATURE_INCOMPAT_MMP, objExt2SuperBlock.sb1.s_feature_incompat) != 0))
                FindPartitions.fileSystem = "EXT4";
            else if (EXT2_HAS_COMPAT_FEATURE(EXT3_FEATURE_COMPAT_HAS_JOURNAL, objExt2SuperBlock.sb1.s_feature_compat) != 0)
                FindPartitions.fileSystem = "EXT3";
            else
                FindPartitions.fileSystem = "EXT2";

            return 0;
        }

        /// <summary>
        /// Scans every 512-byte sector of the buffer for an ext superblock and records the
        /// partition start it implies. Returns 1 if the last match in the buffer added a new
        /// partition.
        /// </summary>
        public unsafe override int FindPartition(long sectorNumber, ref Partition.LogicalDrive drive, byte* pb)
        {
            int returnValue = 0;

            int p_i = 0;

            byte* pb_ = pb;

            int count = (int)FileSystem.SecPerBuffHit * 512;

            for (int i = 0; i < count; i += 512)
            {
                FindPartitions.CurrentSector = sectorNumber + i / 512;

                // 61267 is 0xEF53, the ext magic number. The superblock is 1024 bytes, and its
                // magic sits at byte 56 of its first sector.
                if (*(ushort*)(pb_ + 56) != 61267)
                {
                    pb_ += 512;
                    continue;
                }

                SupperBlock objExt2SuperBlock = new SupperBlock(pb_);

                if (Check_EXT2(objExt2SuperBlock) == 0)
                {
                    //EXT4
                    if (fileSystem == "EXT4")
                        _objExt4SuperBlock = new DralaNo.Ext.Ext4.ext4_super_block(pb_);

                    //We should match here for the partition.
                    uint currentBlockSize = 0;
                    // The block size is 1024 << s_log_block_size, so a value of 2 gives 4096.
                    currentBlockSize = (uint)Math.Pow(2, 10 + objExt2SuperBlock.sb1.s_log_block_size);

                    // A backup superblock lies s_block_group_nr groups into the partition, so that
                    // distance is subtracted. For example, 4096 × 32768 × 1 / 512 gives 262,144
                    // sectors.
                    if (objExt2SuperBlock.sb1.s_block_group_nr != 0 || objExt2SuperBlock.sb1.s_block_group_nr > 0)
                    {
                        StartingValue = sectorNumber + i / 512;

                        StartingValue = StartingValue - (((currentBlockSize * objExt2SuperBlock.sb1.s_blocks_per_group) * objExt2SuperBlock.sb1.s_block_group_nr) / 512);

                        // With 1 KiB blocks the group layout starts at block 1, so the 2 sectors
                        // of block 0 are also subtracted.
                        if (currentBlockSize == 1024)
                            StartingValue -= 2;
                    }
                    else
                    {
                        StartingValue = sectorNumber + i / 512;
                        // The primary superblock sits at byte 1024, which is 2 sectors after the
                        // partition start.
                        StartingValue -= 2;


                    }

                    currentSB = sectorNumber + i / 512;

                    for (int j = 0; j < FindPartitions.PList.Count; j++)
                    {
                        PartEntry tempValue =
                            (PartEntry)FindPartitions.PList.GetByIndex(j);

                        SupperBlock tempSuperBlock =
                            (SupperBlock)tempValue.SuperBlock;

                        // A UUID already in the list means this is a copy of a known filesystem,
                        // so the start already recorded for that copy is used instead.
                        if (FindPartitions.CompareBuffer(objExt2SuperBlock.sb2.s_uuid, tempSuperBlock.sb2.s_uuid))
                            StartingValue = (long)FindPartitions.PList.GetKey(j);

                        p_i = 0;
                    }


                    returnValue = SaveData(ref objExt2SuperBlock, ref drive, currentBlockSize);
                }

                pb_ += 512;
            }

            return returnValue;
        }

        /// <summary>
        /// Adds a new PList entry keyed by the partition start, unless that key already exists. For
        /// a backup superblock it is also skipped when StartingValue - 2 is already a key.
        /// </summary>
        private static int SaveData(ref SupperBlock tempSupperBlock, ref Partition.LogicalDrive drive,
            uint currentBlockSize)
        {
            int returnValue = 0;
            int p_i = FindPartitions.PList.IndexOfKey(FindPartitions.StartingValue);

            if (p_i == -1)
            {
                p_i = FindPartitions.PList.IndexOfKey(FindPartitions.StartingValue);

                if (p_i == -1)
                {
                    PartEntry temp = new PartEntry();
                    temp.superblockOffset = FindPartitions.currentSB;

                    temp.SuperBlock = tempSupperBlock;
                    temp.pFileSystem = FindPartitions.fileSystem;
                    drive.SBStartSector = FindPartitions.currentSB - FindPartitions.StartingValue;
                    if (FindPartitions.StartingValue >= 0)
                    {
                        if (tempSupperBlock.sb1.s_block_group_nr != 0)
                        {
                            p_i = FindPartitions.PList.IndexOfKey(FindPartitions.StartingValue - 2);

                            if (p_i == -1)
                            {
                                FindPartitions.PList.Add(FindPartitions.StartingValue, temp);
                                UpdateLogicalDrive(ref drive, tempSupperBlock, currentBlockSize);
                                returnValue = 1;
                            }
                        }
                        else
                        {
                            FindPartitions.PList.Add(FindPartitions.StartingValue, temp);
                            UpdateLogicalDrive(ref drive, tempSupperBlock, currentBlockSize);
                            returnValue = 1;
                        }
                    }

                }
            }
            
            return returnValue;
        }

        public static int UpdateLogicalDrive( ref Partition.LogicalDrive drive, SupperBlock tempSupperBlock, uint currentBlockSize)
        {
            drive.RelativeSector = (uint)FindPartitions.StartingValue;

            drive.StartSector = (uint)FindPartitions.StartingValue;

            drive.FileSystem = FindPartitions.fileSystem;

            if (drive.FileSystem == "EXT4")
            {
                // The 64-bit block count is assembled from its high and low halves.
                long  lBlockCount = CombineHiAndLow(_objExt4SuperBlock.s_blocks_count_hi, _objExt4SuperBlock.s_blocks_count_lo) + 1;
                
                drive.SectorCount = lBlockCount*currentBlockSize/512;

            }
            else if (drive.FileSystem == "EXT2" || drive.FileSystem == "EXT3")
                drive.SectorCount = ((long)((ulong)tempSupperBlock.sb1.s_blocks_count * currentBlockSize) /
                                    PhysicalDrive.bytes_per_sector) - 1;

            
            drive.Encrypted = 0;

            drive.Priority = Partition.PartitionPriority.High;
            
            drive.VolumeLabel = "LINUX EXT VOLUME";

            return 1;
        }

        /// <summary>
        /// Puts hiValue in the upper 32 bits and lowValue in the lower 32. For example, hi 1 and lo
        /// 5 give 0x1_0000_0005.
        /// </summary>
        static private long CombineHiAndLow(uint hiValue, uint lowValue)
        {
            long ret = hiValue;
            ret <<= 0x20;
            ret |= lowValue;
            return ret;
        }

        /// <summary>
        /// Finds the first ext superblock after the partition's first two sectors, saves its 1024
        /// bytes and a 16-byte tag to a file, and then writes zeros over it on disk.
        /// </summary>
        public override unsafe void CorruptPartition(ref GeekInitiate.PartitionInfo partitionInfo,
                                                    ref long driveSize, string fileName)
        {
            try
            {
                if (fileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                    fileName = fileName.Substring(0, fileName.Length - 4);

                Recovery.ReadDisk.SectorReader objSectorReader = new Recovery.ReadDisk.SectorReader("PhysicalDrive" + partitionInfo.ParentDrive);

                objSectorReader.UnmountDevice(objSectorReader.HDevice);

                byte[] ZeroEntry = new byte[1024];
                byte[] bLocation = new byte[8];
                byte[] bFileSystem = new byte[8];

                byte[] bFileSig = new byte[16];

                ASCIIEncoding AE = new ASCIIEncoding();

                // The search moves 2 sectors at a time, so only superblocks that start on an even
                // sector offset from the partition start are found.
                for (long location = (partitionInfo.StartSector+2); location < (partitionInfo.SectorInPartition + partitionInfo.StartSector); location += 2)
                {
                    Byte[] Data = (byte[])objSectorReader.ReadSector(location, 2);

                    if (Data != null)
                    {
                        fixed (byte* buffer = Data)
                        {
                            byte* pb_ = buffer;

                            SupperBlock objExt2SuperBlock = new SupperBlock(pb_);

                            if (Check_EXT2(objExt2SuperBlock) == 0)
                            {
                                bFileSystem = AE.GetBytes(partitionInfo.FileSystem);

                                bLocation = System.BitConverter.GetBytes(location);

                                // Tag layout: bytes 0 to 7 hold the location, and bytes 8 to 15
                                // hold the ASCII filesystem name, cut to 8 bytes.
                                System.Buffer.BlockCopy(bLocation, 0, bFileSig, 0, bLocation.Length);
                                System.Buffer.BlockCopy(bFileSystem, 0, bFileSig, 8, bFileSystem.Length);

                                System.IO.FileStream fout = new System.IO.FileStream(fileName + " " + partitionInfo.FileSystem + " Superblock [" + location + "]  (" + partitionInfo.ParentDriveName + ").txt", System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);

                                System.IO.BinaryWriter Out = new System.IO.BinaryWriter(fout);

                                Out.Write(Data);
                                Out.Write(bFileSig);

                                // The superblock is overwritten only after its copy has been
                                // written to the file.
                                objSectorReader.WriteSector(location, ZeroEntry);

                                Out.Close();
                                fout.Close();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            
        }


        /// <summary>
        /// Reads the 1024 saved bytes and the 8-byte sector location that follow them, then writes
        /// those bytes back at that location.
        /// </summary>
        public override void RestorePartition(ref GeekInitiate.PartitionInfo partitionInfo, ref long driveSize, string fileName)
        {
            try
            {
                System.IO.FileStream fin = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);

                System.IO.BinaryReader In = new System.IO.BinaryReader(fin);

                Recovery.ReadDisk.SectorReader objSectorReader = new Recovery.ReadDisk.SectorReader("PhysicalDrive" + partitionInfo.ParentDrive);

                objSectorReader.UnmountDevice(objSectorReader.HDevice);


                byte[] Data = new byte[1024];

                byte[] bLocation = new byte[8];
                Int64 iLocation = 0;

                In.Read(Data, 0, 1024);
                In.Read(bLocation, 0, 8);

                iLocation = Convert.ToInt64(System.BitConverter.ToInt64(bLocation, 0));

                objSectorReader.WriteSector(iLocation, Data);

                In.Close();
                fin.Close();
            }
            catch (Exception ex)
            {
            }
        }

    }
}
