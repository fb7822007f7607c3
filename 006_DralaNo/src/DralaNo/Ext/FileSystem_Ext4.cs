using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using GeekInitiate;
using DralaNo.Ext.EXT2_3;
using DralaNo.Ext.Ext4;
using Recovery.FileSystems;
using Recovery.ReadDisk;

namespace DralaNo.Ext
{
    public partial class FileSystem_Ext4 : FileSystem_Ext
    {
        private const string fileName = "";
        private ext4_inode _intab;
        public int ExtInitMaxLen = 32768;
        public FileSystem_Ext4(string MachineAddress, Object CommSocket, string LogicalDriveName,string PhysicalDriveName, bool DoFormattedScan)
            : base( MachineAddress, CommSocket,LogicalDriveName ,PhysicalDriveName , DoFormattedScan)
        {

        }

        public FileSystem_Ext4(string LogicalDrive, bool DoFormattedScan)
            : base(LogicalDrive, DoFormattedScan) { }


        public FileSystem_Ext4(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(LogicalDriveName, PhysicalDriveName, DoFormattedScan) { }

        #region Methods

        protected override void Initialize()
        {
            type = "EXT4";
            CurrentFileSystem = SelectedFileSystem.Ext4;
            ObjCurrentProcess = CurrentProcess.None;
            if (BiosParam.intBytesPerSector == 0) GetSupperBlock();

            ZeroArray = new byte[(long)Size];
            
            ZeroArray.Initialize();
        }
        public override byte[] GetClusterData(uint clusterNumber)
        {
            byte[] b = objSReader.ReadSector(clusterNumber * (Size / 512), Size / 512);
            return b;
        }

        public sealed override void GetSupperBlock()
        {

            byte[] b = objSReader.ReadSector(LogDrive.SBStartSector, 2);
            ObjExt4SuperBlock = (ext4_super_block)StructToBuffer.ByteArrayToStructure(b, new ext4_super_block());


            Size = (uint)Math.Pow((double)2, 10 + ObjExt4SuperBlock.s_log_block_size);
            switch (Size)
            {
                case 1024:
                    BlockLength = 2;
                    break;
                case 2048:
                    BlockLength = 4;
                    break;
                case 4096:
                    BlockLength = 8;
                    break;
                case 8192:
                    BlockLength = 16;
                    break;
                default:
                    BlockLength = 8;
                    break;

            }
            if (ObjExt4SuperBlock.s_inode_size <= 512)
            {
                IsInodeLessThan512 = true;
                //No. of inode per sector
                InodeInBuffer = 512 / ObjExt4SuperBlock.s_inode_size;

            }
            else if (ObjExt4SuperBlock.s_inode_size > 512)
            {
                IsInodeLessThan512 = false;

                // No. of sector per inode
                InodeInBuffer = ObjExt4SuperBlock.s_inode_size / 512;
            }

            InodeSize = ObjExt4SuperBlock.s_inode_size;

            uint inodeTableStart = GetSectors(Size);
            InodesPerGroup = ObjExt4SuperBlock.s_inodes_per_group;
            InodeSize = ObjExt4SuperBlock.s_inode_size;
            TotalNumberOfInode = ObjExt4SuperBlock.s_inodes_count;
            NumberOfBlockInPartition = (long)CombineHiAndLow(ObjExt4SuperBlock.s_blocks_count_hi, ObjExt4SuperBlock.s_blocks_count_lo);
            GetInodeTable(inodeTableStart, (ObjExt4SuperBlock.s_inodes_count / ObjExt4SuperBlock.s_inodes_per_group));


        }
        protected override unsafe void ReadingData(byte* inodeBuffer, ulong inode, string dirPath)
        {
            ext4_extent[] dtree = GetListofExtent(inodeBuffer);

            for (int i = 0; i < dtree.Length; i++)
            {
                if (ExtPblock(dtree[i]) == 0)
                {
                    continue;
                }
                if (ExtPblock(dtree[i]) > (long)CombineHiAndLow(ObjExt4SuperBlock.s_blocks_count_hi, ObjExt4SuperBlock.s_blocks_count_lo)||
                    Ext4ExtGetActualLen(dtree[i])>ObjExt4SuperBlock.s_blocks_per_group)
                {
                    continue;
                }
                if (ObjCurrentProcess == CurrentProcess.FindData)
                {
                    int indexValue = ScannedBlock.IndexOfKey(ExtPblock(dtree[i]));
                    if (indexValue != -1) continue;
                    ScannedBlock.Add(ExtPblock(dtree[i]), ExtPblock(dtree[i]));
                }
                for (int k = 0; k < Ext4ExtGetActualLen(dtree[i]); k++)
                {
                    byte[] b = objSReader.ReadSector((Size / 512) * (ExtPblock(dtree[i]) + k), Size / 512);

                    fixed (byte* buffer = b)
                    {
                        FindData(buffer, inode, dirPath);
                    }
                }
            }
        }
        private static ulong idx_pblock(ext4_extent_idx ix)
        {
            ulong block_nr = ix.ei_leaf_lo;
            block_nr |= ((ulong)ix.ei_leaf_hi) << 31 << 1;
            return block_nr;
        }
        private static long ext4_isize(ext4_inode raw_inode)
        {
            return (((long)raw_inode.i_size_high) << 32) | raw_inode.i_size_lo;
        }
        protected override unsafe void SaveFile(Stream outfile, byte* inodeBuffer, string cfileName)
        {
            _intab = new ext4_inode(inodeBuffer);
            CurrentRecoveryFileSize = Ext4Isize(_intab);
            ext4_dtree_SavingData dtree = new ext4_dtree_SavingData(_intab.i_block);
            CurrentFileDataRecover = 0;

            if (CurrentRecoveryFileSize <= 60 && dtree.Header.eh_magic != 0xF30A)
            {
                bool shouldReturn;
                CopyLessThanSixtyByte(outfile, out shouldReturn);
                if (shouldReturn) return;
            }
            else
            {
                if (dtree.Header.eh_magic == 0xF30A)
                {
                    ext4_extent[] dtree1 = GetListofExtent(inodeBuffer);
                    
                    CopyLargerThanSixtyByte(outfile, ref dtree1);
                }
            }

            bool shouldReturn1;
            FillRemainArea(outfile, out shouldReturn1);

                outfile.Close();
        }

        private void FillRemainArea(Stream outfile, out bool shouldReturn)
        {
            shouldReturn = false;
            if (CurrentRecoveryFileSize == CurrentFileDataRecover)
                return;

            byte[] tempArray = new byte[Size];
            long n = CurrentRecoveryFileSize - CurrentFileDataRecover;
            while (n > 0)
            {
                if (n > Size)
                {
                    outfile.Write(tempArray, 0, tempArray.Length);
                    n -= Size;
                    CurrentFileDataRecover += Size;
                }
                else
                {
                    byte[] buffer = new byte[n];
                    Buffer.BlockCopy(ZeroArray, 0, buffer, 0, (int)n);
                    outfile.Write(buffer, 0, buffer.Length);
                    CurrentFileDataRecover += n;
                    n -= n;
                    outfile.Close();
                    shouldReturn = true;
                    return;
                }
            }
        }

        private static long Ext4Isize(ext4_inode rawInode)
        {
            return (((long)rawInode.i_size_high) << 32) | rawInode.i_size_lo;
        }

        private void CopyLessThanSixtyByte(Stream outfile, out bool shouldReturn)
        {
            shouldReturn = false;
            try
            {
                byte[] buffer = new byte[CurrentRecoveryFileSize];
                Buffer.BlockCopy(_intab.i_block, 0, buffer, 0, (int)CurrentRecoveryFileSize);
                outfile.Write(buffer, 0, buffer.Length);
                CurrentFileDataRecover += buffer.Length;
            }
            catch
            {
            }
        }

        private void CopyLargerThanSixtyByte(Stream outfile, ref ext4_extent[] dtree)
        {
            long l = 0;
            for (int i = 0; i < dtree.Length; i++)
            {
                l = CopyBlock(dtree[i], outfile, l);

            }
        }
        private long CopyBlock(ext4_extent objExtent, Stream outfile, long currentSize)
        {
            if (ExtPblock(objExtent) > (long)CombineHiAndLow(ObjExt4SuperBlock.s_blocks_count_hi, ObjExt4SuperBlock.s_blocks_count_lo)) return currentSize;
            // An uninitialized (preallocated) extent holds no data yet: like a hole, it reads as zeros
            if (ExtPblock(objExtent) != 0 && objExtent.ee_len <= ExtInitMaxLen)
            {
                // The extent's data starts at its file block (ee_block): the blocks before it that
                // no extent holds are a hole, which reads as zeros.
                for (long hole = Math.Min((long)objExtent.ee_block * Size, CurrentRecoveryFileSize) - currentSize; hole > 0; hole -= Size)
                {
                    int count = (int)Math.Min(hole, Size);
                    outfile.Write(ZeroArray, 0, count);
                    currentSize += count;
                    CurrentFileDataRecover += count;
                }
                CopyExt4Block((Size / 512) * ExtPblock(objExtent), outfile, objExtent, ref currentSize);
            }
            return currentSize;

        }
        private unsafe ext4_extent[] GetListofExtent(byte* inodeBuffer)
        {
            _intab = new ext4_inode(inodeBuffer);
            ext4_dtree_SavingData dtree = new ext4_dtree_SavingData(_intab.i_block);
            if (dtree.Header.eh_depth == 0) return dtree.TreeData.Extent;

            if (dtree.Header.eh_depth == 1)
            {
                ArrayList tempValue = new ArrayList();

                for (int i = 0; i < 4; i++)
                {
                    ulong j = IdxPblock(dtree.TreeData.Leaf[i]);
                    byte[] buffer = objSReader.ReadSector((long)((Size / 512) * j), Size / 512);
                    ext4_dtree _dtree = new ext4_dtree(buffer);

                    if (_dtree.Header.eh_magic == 0xF30A)
                    {
                        fixed (byte* tempBufferPointer = buffer)
                        {
                            byte* _buffer = tempBufferPointer;
                            _buffer = _buffer + 12;
                            for (int m = 0; m < _dtree.Header.eh_entries && 12 + (m + 1) * 12 <= buffer.Length; m++)
                            {
                                tempValue.Add(*(ext4_extent*)_buffer);
                                _buffer = _buffer + 12;
                            }
                        }
                    }
                }
                ext4_extent[] _list = new ext4_extent[tempValue.Count];
                for (int l = 0; l < tempValue.Count; l++)
                {
                    _list[l] = (ext4_extent)tempValue[l];
                }
                return _list;
            }
            else
            {
                ArrayList _tempValue = new ArrayList();
                GetListOfChildExtent(dtree, ref _tempValue);
                ext4_extent[] _list = new ext4_extent[_tempValue.Count];

                for (int l = 0; l < _tempValue.Count; l++)
                {
                    _list[l] = (ext4_extent)_tempValue[l];
                }
                return _list;
            }
        }
        /// <summary>Adds the extents of the tree below the root's index entries (a tree of depth 2 or more).</summary>
        private void GetListOfChildExtent(ext4_dtree_SavingData dtree, ref ArrayList list)
        {
            for (int i = 0; i < Math.Min((int)dtree.Header.eh_entries, 4); i++)
                AddNodeExtents(IdxPblock(dtree.TreeData.Leaf[i]), ref list, 1);
        }

        private unsafe void AddNodeExtents(ulong block, ref ArrayList list, int level)
        {
            byte[] buffer = objSReader.ReadSector((long)((Size / 512) * block), Size / 512);
            ext4_dtree node = new ext4_dtree(buffer);
            if (node.Header.eh_magic != 0xF30A || level > 5)
                return;
            fixed (byte* pbuffer = buffer)
            {
                for (int m = 0; m < node.Header.eh_entries && 12 + (m + 1) * 12 <= buffer.Length; m++)
                {
                    if (node.Header.eh_depth == 0)
                        list.Add(*(ext4_extent*)(pbuffer + 12 + m * 12));
                    else
                        AddNodeExtents(IdxPblock(*(ext4_extent_idx*)(pbuffer + 12 + m * 12)), ref list, level + 1);
                }
            }
        }

        protected override unsafe void GetIntab1(ulong inode, Ext2DirEntry1* dirEntry, ref Filedetails objFileDetails, int isam, byte* tempPtr2)
        {
            byte* child = tempPtr2 + isam * InodeSize;
            SetDetailsFromInode(inode, dirEntry, ref objFileDetails, child, Ext4Isize(new ext4_inode(child)));
        }

        private static ulong IdxPblock(ext4_extent_idx ix)
        {
            ulong blockNr = ix.ei_leaf_lo;
            blockNr |= ((ulong)ix.ei_leaf_hi) << 31 << 1;
            return blockNr;
        }
        protected override long FindChildNode(ref Filedetails temp, TreeNode tempNode, ref int level)
        {
            return 0;
        }
        private static long ExtPblock(ext4_extent ex)
        {
            long start = ex.ee_start_lo;
            start |= ((long)ex.ee_start_hi) << 31 << 1;
            return start;
        }
        private int Ext4ExtGetActualLen(ext4_extent ext)
        {
            return ext.ee_len <= ExtInitMaxLen ? ext.ee_len : (ext.ee_len - ExtInitMaxLen);
        }
        private static long CombineHiAndLow(uint hiValue, uint lowValue)
        {
            return ((long)hiValue << 32) | lowValue;
        }
        private void CopyExt4Block (long blockAddress, Stream saveFile, ext4_extent extent,ref long currentLength)
        {
            long z = 0;
            int blockCount = Ext4ExtGetActualLen(extent);
            if (CurrentRecoveryFileSize <= currentLength) return;

            try
            {
                for (long counter = 0; counter < blockCount && blockCount * Size > z && CurrentRecoveryFileSize != currentLength; counter++)
                {
                    if ((blockCount * Size) - z >= (Size) && CurrentRecoveryFileSize - currentLength >= Size && (z + (100 * Size) <= CurrentRecoveryFileSize && (CurrentRecoveryFileSize - (currentLength + (100 * ((Size / 512) * 512)))) > 0) && ((z + (100 * Size) <= blockCount * Size)))
                    {
                        byte[] inodeBuffer = objSReader.ReadSector((long)(blockAddress + (z / 512)), 100 * (Size / 512));
                        saveFile.Write(inodeBuffer, 0, inodeBuffer.Length);
                        currentLength = currentLength + inodeBuffer.Length;
                        z = z + inodeBuffer.Length;
                        CurrentFileDataRecover += inodeBuffer.Length;
                        // The hundredth block is counted by the loop itself
                        counter = counter + 99;
                    }
                    else
                    {
                        while (blockCount * Size > z && CurrentRecoveryFileSize != currentLength)
                        {
                            byte[] inodeBuffer = objSReader.ReadSector((long)(blockAddress + (z / 512)), Size / 512);
                            if (currentLength + inodeBuffer.Length <= CurrentRecoveryFileSize)
                            {

                                saveFile.Write(inodeBuffer, 0, inodeBuffer.Length);
                                currentLength = currentLength + inodeBuffer.Length;
                                z = z + inodeBuffer.Length;
                                CurrentFileDataRecover += inodeBuffer.Length;
                            }
                            else
                            {
                                byte[] _buffer = new byte[CurrentRecoveryFileSize - currentLength];
                                Buffer.BlockCopy(inodeBuffer, 0, _buffer, 0, _buffer.Length);
                                saveFile.Write(_buffer, 0, _buffer.Length);
                                currentLength = currentLength + _buffer.Length;
                                z = z + _buffer.Length;
                                CurrentFileDataRecover += _buffer.Length;
                            }
                            counter++;
                        }
                        counter = blockCount;
                    }

                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Write(ex.Message);
            }

        }
        #endregion
    }
}
