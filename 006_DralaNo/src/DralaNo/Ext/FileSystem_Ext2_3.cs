using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DralaNo.Ext.EXT2_3;
using Recovery;
using Recovery.FileSystems;

namespace DralaNo.Ext
{
    /// <summary>
    /// File system,that will take care of the file recovery on Ext2 and Ext3 file systems.
    /// </summary>
    public class FileSystem_Ext2_3 : FileSystem_Ext
    {
        #region Fields

        /// <summary>
        /// Name of the file system
        /// file.
        /// </summary>
        private const string fileName = "";

        /// <summary>
        /// Ext2 group descriptor.
        /// </summary>
        private Ext2GroupDesc _objExt2GroupDesc;

        /// <summary>
        /// Ext2 super block.
        /// </summary>
        public Ext2SuperBlock _objExt2SuperBlock;

        /// <summary>
        /// File size.
        /// </summary>
        private Int64 _fileSize;

        /// <summary>
        /// Flag for complete writing is done or not.
        /// </summary>
        private bool _isComplete;
        
        /// <summary>
        /// Determine the sparse data.
        /// </summary>
        private Boolean _isSparse;
        #endregion
        #region Constructors and Destructor

        /// <summary>
        /// Represents to recovery the EXT2 and EXT3 file system
        /// </summary>
        /// <param name="MachineAddress">IP address</param>
        /// <param name="CommSocket">Communication socket</param>
        /// <param name="LogicalDriveName">Logical drive name</param>
        /// <param name="PhysicalDriveName">Physical drive name</param>
        public FileSystem_Ext2_3(string MachineAddress, object CommSocket, string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(MachineAddress, CommSocket, LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        {
        }

        /// <summary>
        /// Represents to recovery the EXT2 and Ext3 file system
        /// </summary>
        /// <param name="LogicalDrive">Logical drive</param>
        /// <param name="DoFormattedScan">In case formatted scan is true</param>
        public FileSystem_Ext2_3(string LogicalDrive, bool DoFormattedScan)
            : base(LogicalDrive, DoFormattedScan)
        { }

        /// <summary>
        ///  Represents to recovery the EXT2 and EXT3 file system
        /// </summary>
        /// <param name="LogicalDriveName">Logical drive name</param>
        /// <param name="PhysicalDriveName">Physical drive name</param>
        public FileSystem_Ext2_3(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
            : base(LogicalDriveName, PhysicalDriveName, DoFormattedScan)
        { }

        #endregion

        // Initialize the data member and control objects.
        protected override void Initialize()
        {
            type = "EXT2";
            CurrentFileSystem = SelectedFileSystem.Ext2;
            ObjCurrentProcess = CurrentProcess.None;
            if (_objExt2SuperBlock.s_inodes_count == 0)
                GetSupperBlock();
        }

        // Get the cluster data.
        public override byte[] GetClusterData(uint clusterNumber)
        {
            // Size is the block size in bytes, so the sector count is Size / bytes_per_sector. For
            // example, 4096 / 512 gives 8 sectors per cluster.
            byte[] currentClusterBytes = objSReader.ReadSector((Int64)clusterNumber * ((long)Size / Recovery.PhysicalMedia.PhysicalDrive.bytes_per_sector), (System.UInt32)((long)Size / Recovery.PhysicalMedia.PhysicalDrive.bytes_per_sector));

            return currentClusterBytes;
        }

        /// <summary>
        /// To read the super block data.
        /// </summary>
        public sealed override void GetSupperBlock()
        {
            ObjCurrentProcess = CurrentProcess.FindData;
            // Reads two sectors, which is 1024 bytes when sectors are 512 bytes, the full
            // superblock. A shorter read leaves the fields untouched and ends the method early.
            byte[] sb = objSReader.ReadSector(LogDrive.SBStartSector, 2);
            if (sb == null || sb.Length < 1024)
                return;
            Ext2SuperBlock superBlock = new Ext2SuperBlock(sb);
            // Ext2/3 block sizes range from 1 KiB (log 0) to 64 KiB (log 6).
            if (superBlock.s_log_block_size > 6 || superBlock.s_inode_size == 0 || superBlock.s_inodes_per_group == 0)
                return;
            // The superblock is stored only after it passes validation, so Initialize keeps
            // calling this method while s_inodes_count is still 0.
            _objExt2SuperBlock = superBlock;

            InodesPerGroup = _objExt2SuperBlock.s_inodes_per_group;
            InodeSize = _objExt2SuperBlock.s_inode_size;

            // Block size is 2^(10 + log). For example, log 2 gives 2^12 = 4096 bytes.
            Size = (uint)Math.Pow(2, 10 + _objExt2SuperBlock.s_log_block_size);

            uint clustercount = GetSectors(Size);
            // BlockLength is the block size counted in 512-byte sectors. Sizes above 8 KiB fall
            // through to 8 sectors, the 4 KiB value.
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

            if (_objExt2SuperBlock.s_inode_size <= 512)
            {
                IsInodeLessThan512 = true;

                // Small inodes are counted as inodes per 512-byte sector, and large ones as
                // sectors per inode. For example, 128-byte inodes give 4 per buffer, and 1024-byte
                // inodes give 2 sectors each.
                InodeInBuffer = 512 / _objExt2SuperBlock.s_inode_size; // Number of inode in 512 byte buffer size
            }
            else if (_objExt2SuperBlock.s_inode_size > 512)
            {
                IsInodeLessThan512 = false;
                InodeInBuffer = _objExt2SuperBlock.s_inode_size / 512;
            }
            InodeSize = _objExt2SuperBlock.s_inode_size;
            TotalNumberOfInode = _objExt2SuperBlock.s_inodes_count;
            InodesPerGroup = _objExt2SuperBlock.s_inodes_per_group;
            NumberOfBlockInPartition = _objExt2SuperBlock.s_blocks_count;
            ZeroArray = new byte[Size];
            // The group count is inodes_count / inodes_per_group. For example, 65536 / 8192 gives
            // 8 groups.
            GetInodeTable(clustercount, (_objExt2SuperBlock.s_inodes_count / _objExt2SuperBlock.s_inodes_per_group));
        }

        /// <summary>
        ///  For the finding the tree node
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="tempNode"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        protected override long FindChildNode(ref Filedetails temp, TreeNode tempNode, ref int level)
        {
            return 0;
        }

        protected override unsafe void GetIntab1(ulong inode, Ext2DirEntry1* dirEntry, ref Filedetails objFileDetails, int isam, byte* tempPtr2)
        {
            byte* child = tempPtr2 + isam * InodeSize;
            SetDetailsFromInode(inode, dirEntry, ref objFileDetails, child, new Ext2Inode(child).Size);
        }

        /// <summary>
        /// Reads the blocks of a directory (direct, single and double indirect) and the entries
        /// in each; while finding data, a block read once is not read again.
        /// </summary>
        protected override unsafe void ReadingData(byte* inodeBuffer, ulong inode, string dirPath)
        {
            Ext2Inode directory = new Ext2Inode(inodeBuffer);
            System.Collections.Generic.List<uint> blocks = new System.Collections.Generic.List<uint>();
            for (int i = 0; i < 12; i++)
                blocks.Add(directory.BlockPointers[i]);
            if (directory.BlockPointers[12] != 0)
                blocks.AddRange(new Sindirect(objSReader.ReadSector(Size / 512 * directory.BlockPointers[12], Size / 512)).Add);
            if (directory.BlockPointers[13] != 0)
                foreach (uint single in new Dindirect(objSReader.ReadSector(Size / 512 * directory.BlockPointers[13], Size / 512)).Add)
                    if (single != 0 && single <= NumberOfBlockInPartition)
                        blocks.AddRange(new Sindirect(objSReader.ReadSector(Size / 512 * single, Size / 512)).Add);

            foreach (uint block in blocks)
            {
                if (block == 0 || block > NumberOfBlockInPartition)
                    continue;
                if (ObjCurrentProcess == CurrentProcess.FindData)
                {
                    if (ScannedBlock.ContainsKey(block))
                        continue;
                    ScannedBlock.Add(block, block);
                }
                byte[] data = objSReader.ReadSector(Size / 512 * block, Size / 512);
                if (data == null)
                    continue;
                fixed (byte* pdata = data)
                    FindData(pdata, inode, dirPath);
            }
        }

        /// <summary>
        /// Save file
        /// </summary>
        /// <param name="outfile"></param>
        /// <param name="inodeBuffer"></param>
        /// <param name="cfileName"></param>
        protected override unsafe void SaveFile(Stream outfile, byte* inodeBuffer, string cfileName)
        {
            Ext2Inode inode = new Ext2Inode(inodeBuffer);
            ushort sindblock = 0;
            // _fileSize is a countdown of bytes still to write. Each block copy subtracts from it,
            // and the last partial block sets _isComplete.
            CurrentRecoveryFileSize = _fileSize = (long)inode.size;
            CurrentFileDataRecover = 0;
            // Only a file of 60 bytes or less with no allocated blocks is read from the inode
            // itself. Ext2 keeps such small data in the 15 block pointers, 15 × 4 = 60 bytes, so
            // any larger size or nonzero block count goes through the block pointers.
            if (_fileSize <= 60 && inode.BlocksCount == 0)
            {
                WriteNormalData(ref inodeBuffer, outfile, inode);
            }
            else
            {
                WriteBlockData(inode, outfile, ref sindblock);
            }
        }

        /// <summary>
        /// To recovery the files.
        /// </summary>
        /// <param name="inode">inode</param>
        /// <param name="dirPath">path</param>
        public void CopyFolder(uint inode, string dirPath)
        {
            if (string.IsNullOrEmpty(dirPath))
                return;
            DirPath = dirPath;
            try
            {
                Directory.CreateDirectory(dirPath);
                ObjCurrentProcess = CurrentProcess.SaveData;
                GetValue(inode, dirPath, "");
            }
            catch
            {
            }
        }

        /// <summary>
        ///  To write the normal data for small file. 
        /// </summary>
        /// <param name="ptr">inode pointer</param>
        /// <param name="outfile">output file object</param>
        /// <param name="_intab"> inode data object</param>
        private static unsafe void WriteNormalData(ref byte* ptr, Stream outfile, Ext2Inode _intab)
        {
            // Skips the first 40 bytes of the inode so ptr lands on the block pointer area where
            // the small file's bytes are stored. The copy below reads size bytes from there, which
            // stays within that area only because the caller limits size to 60.
            ptr += 40;
            try
            {
                // Copy the data to intermediate buffer.
                byte[] inodeArray = new byte[_intab.size];
                for (int i = 0; i < inodeArray.Length; i++)
                {
                    inodeArray[i] = *(ptr + i);
                }

                // Write data to memory stream
                outfile.Write(inodeArray, 0, inodeArray.Length);
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrEmpty(ex.Message))
                    Debug.Write(ex.Message);
            }
            // The stream is closed here even when the copy failed, so the caller must not write to
            // outfile after SaveFile returns.
            outfile.Close();
        }

        /// <summary>
        /// To write the data
        /// </summary>
        /// <param name="outfile">Output file</param>
        /// <param name="sindblock">Index</param>
        /// <param name="secondIndexbuf">Second index buffer</param>
        /// <param name="shouldReturn">When it should return</param>
        private void WriteBlockDataExtracted(Stream outfile, ref ushort sindblock, ref byte[] secondIndexbuf, out bool shouldReturn)
        {
            shouldReturn = false;
            Sindirect sindobj = new Sindirect(secondIndexbuf);
            // The value Size / 4 put in sindblock here later limits the triple indirect loop to
            // the pointer count of one block, so every entry is visited.
            sindblock = (ushort)(Size / 4);
            for (ushort i = 0; i < secondIndexbuf.Length / 4; i++)
            {
                try
                {
                    // Pointers beyond the partition's block count are skipped and write nothing,
                    // so the output gets shorter by that block rather than being zero-padded.
                    if (sindobj.Add[i] > NumberOfBlockInPartition) continue;

                    if (sindobj.Add[i] != 0)
                    {
                        _isSparse = false;
                        // The block number is turned into a sector by multiplying by Size / 512.
                        // For example, block 100 with 4 KiB blocks is sector 800.
                        CopyExt2Block((uint)(Size / 512 * sindobj.Add[i]), outfile, ref _fileSize);
                        if (_isComplete)
                        {
                            shouldReturn = true;
                            return;
                        }
                    }
                    else
                    {
                        _isSparse = true;
                        // With _isSparse set, CopyExt2Block ignores the address and writes a
                        // zero-filled block. This keeps later data at the right file offset.
                        CopyExt2Block((uint)(Size / 512 * sindobj.Add[i]), outfile, ref _fileSize);
                        if (_isComplete)
                        {
                            shouldReturn = true;
                            return;
                        }
                    }
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Write the doubly indirect data.
        /// </summary>
        /// <param name="outfile">Output file</param>
        /// <param name="sindblock">Index</param>
        /// <param name="secondIndexbuf">Second buffer index</param>
        /// <param name="doublyIndirectbuf">Doubly indirect buffer</param>
        /// <param name="shouldReturn">Should return</param>
        private void WriteDoublyIndirectExtracted(Stream outfile, ref ushort sindblock, ref byte[] secondIndexbuf, byte[] doublyIndirectbuf, out bool shouldReturn)
        {
            shouldReturn = false;
            Dindirect dindobj = new Dindirect(doublyIndirectbuf);
            for (ushort i = 0; i < dindobj.Add.Length; i++)
            {
                if (dindobj.Add[i] != 0)
                {
                    // Each nonzero entry in the double indirect block points to a single indirect
                    // block, which is read as a whole block of Size / 512 sectors.
                    secondIndexbuf = objSReader.ReadSector(Size / 512 * dindobj.Add[i], Size / 512);
                    if (secondIndexbuf == null)
                        continue;
                    WriteBlockDataExtracted(outfile, ref sindblock, ref secondIndexbuf, out shouldReturn);
                    if (shouldReturn)
                    {
                        shouldReturn = true;
                        return;
                    }
                    continue;
                }

                // A zero double indirect entry stands for Size / 4 missing data blocks. Each one
                // is written as zeros so the file offset stays correct.
                for (int k = 0; (k < Size / 4); k++)
                {
                    _isSparse = true;
                    CopyExt2Block(0, outfile, ref _fileSize);
                    if (_isComplete)
                    {
                        shouldReturn = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// To fill the remaining area
        /// </summary>
        /// <param name="outfile">Output file</param>
        /// <param name="shouldReturn">Should return bool</param>
        private void FillRemainArea(Stream outfile, out bool shouldReturn)
        {
            shouldReturn = false;
            // This runs only when bytes are still owed after all pointers are used up. The rest of
            // the file is padded with zeros to the size recorded in the inode.
            if (_fileSize != 0)
            {
                byte[] empty = new byte[Size];
                for (Int64 i = _fileSize; i > 0; )
                {
                    if (i > Size)
                    {
                        outfile.Write(empty, 0, empty.Length);
                        i -= Size;
                        // i counts down from _fileSize, but _fileSize itself is not reduced here.
                        // The final partial chunk ends the file and closes the stream.
                        CurrentFileDataRecover += Size;
                    }
                    else
                    {
                        byte[] tempFinal = new byte[i];
                        Buffer.BlockCopy(ZeroArray, 0, tempFinal, 0, (int)i);
                        outfile.Write(tempFinal, 0, tempFinal.Length);
                        i -= i;
                        CurrentFileDataRecover += tempFinal.Length;
                        _isComplete = true;
                        outfile.Close();
                        shouldReturn = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// To write the block data
        /// </summary>
        /// <param name="intab"></param>
        /// <param name="outfile"></param>
        /// <param name="sindblock">Sindirect or Dindirect or Tindirect</param>
        private void WriteBlockData(Ext2Inode intab, Stream outfile, ref ushort sindblock)
        {
            byte[] secondIndexbuf = new byte[0];
            _fileSize = intab.Size;
            // _isComplete is shared across all the helpers and must be reset for each file, or a
            // new file would stop after its first block.
            _isComplete = false;
            //1st 12 iterations for direct blocks/data.
            for (int i = 0; i < 12; i++)
            {
                try
                {
                    if (intab.BlockPointers[i] != 0)
                    {
                        _isSparse = false;
                        CopyExt2Block(Size / 512 * intab.BlockPointers[i], outfile, ref _fileSize);
                        if (_isComplete)
                        {
                            return;
                        }
                    }
                    else
                    {
                        _isSparse = true;
                        CopyExt2Block(Size / 512 * intab.BlockPointers[i], outfile, ref _fileSize);
                        if (_isComplete)
                        {
                            return;
                        }
                    }
                }
                catch
                {
                }
            }
           
            bool shouldReturn;
            
            //Single indirect blocks containing block pointers.
            if (intab.BlockPointers[12] != 0)
            {
                // For 4 KiB blocks, Size / 4 = 1024 pointers per indirect block. The helper then
                // sets sindblock to the same value.
                sindblock = (ushort)(Size / 4);
                secondIndexbuf = objSReader.ReadSector(Size / 512 * intab.BlockPointers[12], Size / 512);
                if (secondIndexbuf != null)
                {
                    WriteBlockDataExtracted(outfile, ref sindblock, ref secondIndexbuf, out shouldReturn);
                    if (shouldReturn) return;
                }
            }
            
            //Doubly Indirect blocks containing array of Singly indirect block pointers i.e.
            //each element is of 4 byte.
            byte[] doublyIndirectbuf;
            if (intab.BlockPointers[13] != 0)
            {
                doublyIndirectbuf = objSReader.ReadSector(Size / 512 * intab.BlockPointers[13], Size / 512);
                // An unreadable double indirect block ends the file without padding or closing the
                // stream.
                if (doublyIndirectbuf == null) return;
                WriteDoublyIndirectExtracted(outfile, ref sindblock, ref secondIndexbuf, doublyIndirectbuf, out shouldReturn);
                if (shouldReturn) return;
            }

            /*Triply Indirect blocks containing array of Doubly indirect blocks pointers.
            *That means it contains same array as we've in doubly indirect block inside each of its block pointer.
            *So, twice iterations needed. */

            if (intab.BlockPointers[14] != 0)
            {
                byte[] triplyIndirect = objSReader.ReadSector(Size / 512 * intab.BlockPointers[14], Size / 512);
                if (triplyIndirect == null) return;
                Dindirect triObj = new Dindirect(triplyIndirect);
                // sindblock keeps the last value set above, which is 0 when no single or double
                // indirect block was seen. In that case this loop does nothing.
                for (uint k = 0; k < sindblock; k++)
                {
                    // A zero triple indirect entry covers (Size/4)^2 blocks, and each is written
                    // as zeros until the file size is reached. The entry is then skipped.
                    if (triObj.Add[k] == 0)
                    {
                        for (int l = 0; l < (Size / 4); l++)
                        {
                            for (int p = 0; p < (Size / 4); p++)
                            {
                                _isSparse = true;
                                CopyExt2Block(0, outfile, ref _fileSize);
                                if (_isComplete)
                                {
                                    return;
                                }
                            }
                        }
                        continue;
                    }

                    doublyIndirectbuf = objSReader.ReadSector(Size / 512 * triObj.Add[k], Size / 512);
                    if (doublyIndirectbuf == null)
                        continue;
                    WriteDoublyIndirectExtracted(outfile, ref sindblock, ref secondIndexbuf, doublyIndirectbuf,
                        out shouldReturn);
                    if (shouldReturn) return;

                }
            }
            
            bool shouldReturnnew;
            FillRemainArea(outfile, out shouldReturnnew);
            if (shouldReturnnew) return;
            
                outfile.Close();
        }
        
        /// <summary>
        /// To copy the each block of EXT2
        /// </summary>
        /// <param name="blockAddress">Block address</param>
        /// <param name="outfile"></param>
        /// <param name="fileSize">out file</param>
        private void CopyExt2Block(uint blockAddress, Stream outfile, ref Int64 fileSize)
        {
            try
            {
                byte[] ext2Block;
                byte[] final;
                if (!_isSparse)
                {
                    // Reading the full block/cluster of block size defined for the Partition.
                    ext2Block = objSReader.ReadSector(blockAddress, Size / 512);
                    if (ext2Block == null)
                    {
                        // A failed read writes nothing and leaves fileSize as it is, so the file
                        // gets shorter instead of failing.
                        return;
                    }
                    // Only full blocks are written while more than one block's worth of bytes
                    // remains. The last block is cut to the bytes left, so the output matches the
                    // inode size. For example, 5000 bytes with 4 KiB blocks gives 4096 + 904.
                    if (fileSize > Size) //not for last block
                    {
                        outfile.Write(ext2Block, 0, ext2Block.Length);
                        fileSize = fileSize - Size;
                        CurrentFileDataRecover += Size;
                    }
                    else //for the last block
                    {
                        final = new byte[fileSize];
                        Buffer.BlockCopy(ext2Block, 0, final, 0, (int)fileSize);
                        outfile.Write(final, 0, final.Length);
                        fileSize = fileSize - fileSize;
                        CurrentFileDataRecover += final.Length;
                        _isComplete = true;
                        // The stream is closed as soon as the last byte is written. Callers check
                        // _isComplete right after each call and stop without touching outfile.
                        outfile.Close();
                        return;
                    }
                }

                if (_isSparse)
                {
                    if (fileSize > Size) //not for last block
                    {
                        // The zero block is used in place of reading the disk, because pointer 0
                        // does not name real data.
                        outfile.Write(ZeroArray, 0, ZeroArray.Length);
                        fileSize = fileSize - Size;
                        CurrentFileDataRecover += Size;
                    }
                    else //for the last block
                    {
                        final = new byte[fileSize];
                        Buffer.BlockCopy(ZeroArray, 0, final, 0, (int)fileSize);
                        outfile.Write(final, 0, final.Length);
                        fileSize = fileSize - fileSize;
                        CurrentFileDataRecover += final.Length;
                        _isComplete = true;
                        outfile.Close();
                        return;
                    }
                }
            }
            catch
            {
                // A failed write ends the copy, and RestoreFile then gives -1
                _isComplete = true;
                CurrentFileDataRecover = -1;
            }
        }
    }
}
