using System;
using OutlookRecovery.BinaryReader;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Indexes a PST by what lies in it, 512 bytes at a time: the file header (its format and
    /// encoding), the leaf pages of the node B-tree (the descriptors), and the blocks, known by
    /// their trailers, sorted into table (heap-on-node), array (XBLOCK), local-descriptor
    /// (SLBLOCK) and other blocks. It reads a file (ReadPSTBlocks) or a disk (ReadDiskPSTBlocks).
    /// </summary>
    public class PSTBlocksFinder
    {
        //How many whole chunks were read before the one in _FullBlock
        public static int _fullBlockCount = 0;
        //The chunk read (4 MiB), and the 512 bytes of it being looked at
        public static byte[] _FullBlock;
        public static byte[] buffer;

        public bool isPSTFileFound = false;

        private const int ChunkSize = 4 * 1024 * 1024;
        private const int PageSize = 512;
        private const byte PageTypeNBT = 0x81;
        private const byte HeapSignature = 0xEC;
        private static readonly byte[] TableClientSignatures = { 0x6C, 0x7C, 0x8C, 0x9C, 0xA5, 0xAC, 0xB5, 0xBC };

        private PSTReader pstObj;
        private ReadTypes readType;
        private FileReader reader;
        //Where the PST starts: 0 in a file, its header's place on a disk; and where it ends on a disk
        private long fileStart = 0;
        private long fileEnd = 0;

        public PSTBlocksFinder(PSTReader pstObj, ReadTypes readType) : this(pstObj, readType, PSTReader.Reader)
        {
        }

        public PSTBlocksFinder(PSTReader pstObj, ReadTypes readType, FileReader reader)
        {
            this.pstObj = pstObj;
            this.readType = readType;
            this.reader = reader;
        }

        /// <summary>Looks at the 512 bytes in buffer, which lie at position in the file.</summary>
        public void ReadPSTBlocks(long position)
        {
            if (position == 0)
                ReadHeader(position);
            FindPages(position);
            FindBlocks(position);
        }

        /// <summary>
        /// Looks at the 512 bytes in buffer, which are the disk's sector: a PST header there starts
        /// a file, and isPSTFileFound tells that the scan has reached the end that header gives.
        /// </summary>
        public void ReadDiskPSTBlocks(long sector)
        {
            long position = sector * PageSize;
            if (buffer[0] == '!' && buffer[1] == 'B' && buffer[2] == 'D' && buffer[3] == 'N')
            {
                fileStart = position;
                ReadHeader(position);
            }
            if (position >= fileEnd)
                return;
            FindPages(position);
            FindBlocks(position);
            if (position + PageSize >= fileEnd)
                isPSTFileFound = true;
        }

        //The format (wVer), the size (ibFileEof) and the encoding (bCryptMethod) of the file
        private void ReadHeader(long position)
        {
            if (buffer[0] != '!' || buffer[1] != 'B' || buffer[2] != 'D' || buffer[3] != 'N')
                return;
            ushort version = BitConverter.ToUInt16(buffer, 10);
            PSTReader.PstType = version >= 23 ? PSTType.SixtyFour : PSTType.ThirtyTwo;
            fileEnd = position + (PSTReader.PstType == PSTType.SixtyFour ? BitConverter.ToInt64(buffer, 0xB8) : BitConverter.ToUInt32(buffer, 0xA8));
            byte[] crypt = ReadAt(position + (PSTReader.PstType == PSTType.SixtyFour ? 0x201 : 0x1CD), 1);
            if (crypt != null)
                PSTReader.EncryptionType = crypt[0] <= 2 ? (EncryptionType)crypt[0] : EncryptionType.None;
        }

        //A leaf page of the node B-tree: its entries are the descriptors
        private void FindPages(long position)
        {
            if ((position - fileStart) % PageSize != 0 || buffer[PageSize - 16] != PageTypeNBT && buffer[PageSize - 12] != PageTypeNBT)
                return;
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                if (buffer[496] != PageTypeNBT || buffer[497] != PageTypeNBT)
                    return;
                _64Bit_IndexNode node = new _64Bit_IndexNode(buffer);
                if (node.nodeLevel == 0 && node.itemSize == 32 && node.numberOfItems <= 488 / 32)
                    DescriptorItemsReader.Read64BitItems(ref pstObj, node);
            }
            else
            {
                if (buffer[500] != PageTypeNBT || buffer[501] != PageTypeNBT)
                    return;
                _32Bit_IndexNode node = new _32Bit_IndexNode(buffer);
                if (node.nodeLevel == 0 && node.itemSize == 16 && node.numberOfItems <= 496 / 16)
                    DescriptorItemsReader.Read32BitItems(ref pstObj, node);
            }
        }

        //The blocks whose trailers end in these 512 bytes (blocks are aligned to 64 bytes)
        private void FindBlocks(long position)
        {
            bool unicode = PSTReader.PstType == PSTType.SixtyFour;
            int trailerSize = unicode ? 16 : 12;
            for (int end = 64; end <= PageSize; end += 64)
            {
                int trailer = end - trailerSize;
                int dataSize = BitConverter.ToUInt16(buffer, trailer);
                ushort signature = BitConverter.ToUInt16(buffer, trailer + 2);
                long bid = unicode ? BitConverter.ToInt64(buffer, trailer + 8) : BitConverter.ToUInt32(buffer, trailer + 4);
                if (dataSize == 0 || dataSize > 8192 - trailerSize || bid <= 0)
                    continue;
                long blockStart = position + end - ((dataSize + trailerSize + 63) / 64 * 64);
                if (blockStart < fileStart || signature != ComputeSignature(blockStart - fileStart, bid))
                    continue;
                AddBlock(bid, blockStart, dataSize);
            }
        }

        private void AddBlock(long bid, long blockStart, int dataSize)
        {
            byte[] data = ReadAt(blockStart, dataSize);
            if (data == null)
                return;
            if ((bid & 0x02) != 0)
            {
                //Internal blocks are never encoded: XBLOCKs and SLBLOCKs
                if (data[0] == 0x01 && !pstObj.PstArrayBlocks.ContainsKey(bid))
                    pstObj.PstArrayBlocks.Add(bid, ReadArrayBlock(data));
                else if (data[0] == 0x02)
                    new LocalDescriptorsReader(pstObj, data, bid);
                return;
            }
            //Data may look like a heap-on-node by chance: such a block is kept as data too (the
            //table readers take the table, the data readers the data)
            EncryptionType encoding;
            if (IsHeapOnNode(data, bid, out encoding))
            {
                if (!pstObj.PstTableBlocks.ContainsKey(bid))
                    pstObj.PstTableBlocks.Add(bid, new PSTTableBlocks { startOffset = blockStart, dataSize = dataSize, encType = encoding });
            }
            if (!pstObj.PstOtherBlocks.ContainsKey(bid))
                pstObj.PstOtherBlocks.Add(bid, new PSTOtherBlocks { startOffset = blockStart, dataSize = dataSize });
        }

        //A heap-on-node starts with its page map offset, then 0xEC and the client signature; the
        //block may be plain, permute- or cyclic-encoded
        private static bool IsHeapOnNode(byte[] data, long bid, out EncryptionType encoding)
        {
            encoding = EncryptionType.None;
            if (data.Length < 12)
                return false;
            byte[] head = new byte[4];
            Buffer.BlockCopy(data, 0, head, 0, 4);
            foreach (EncryptionType candidate in new[] { EncryptionType.Simple, EncryptionType.Compressed, EncryptionType.HighlyCompressed })
            {
                byte[] plain = CompressedPST.ReturnUnEncryptedArray(head, bid, (int)candidate);
                if (plain[2] == HeapSignature && Array.IndexOf(TableClientSignatures, plain[3]) >= 0)
                {
                    encoding = candidate;
                    return true;
                }
            }
            return false;
        }

        private static PSTArrayBlocks ReadArrayBlock(byte[] data)
        {
            ArrayStructure head = new ArrayStructure(data);
            PSTArrayBlocks array = new PSTArrayBlocks(true);
            array.arraySize = head.totalSize;
            int size = PSTReader.PstType == PSTType.SixtyFour ? 8 : 4;
            for (int i = 0; i < head.arrayEntries && 8 + (i + 1) * size <= data.Length; i++)
                array.arrayItems.Add(size == 8 ? BitConverter.ToInt64(data, 8 + i * size) : BitConverter.ToUInt32(data, 8 + i * size));
            return array;
        }

        /// <summary>The block signature of MS-PST: the block's offset and identifier folded into 16 bits.</summary>
        public static ushort ComputeSignature(long offset, long bid)
        {
            ulong value = (ulong)offset ^ (ulong)bid;
            return (ushort)((ushort)(value >> 16) ^ (ushort)value);
        }

        //Bytes of the file: from the chunk in memory when they lie in it, else from the reader,
        //whose position is kept
        private byte[] ReadAt(long offset, int count)
        {
            long chunkStart = (long)_fullBlockCount * ChunkSize;
            byte[] data = new byte[count];
            if (_FullBlock != null && offset >= chunkStart && offset + count <= chunkStart + _FullBlock.Length)
            {
                Buffer.BlockCopy(_FullBlock, (int)(offset - chunkStart), data, 0, count);
                return data;
            }
            if (reader == null)
                return null;
            long position = reader.Position;
            reader.Read(ref data, offset, count);
            reader.Position = position;
            return data;
        }
    }
}
