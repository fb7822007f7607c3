using System;
using System.Collections.Generic;

namespace OutlookRecovery.DBX
{
    /// <summary>
    /// Finds the message blocks of an Outlook Express folder file (DBX) in what it is given, 512
    /// bytes at a time. A block is a 16-byte header (its own offset in the file, the body size
    /// 0x200, the bytes used of it, the next block's offset, 0 for the last) and its body. A
    /// block starts a message when no block before named it as its next and its body opens with
    /// an RFC 822 header line. The file header's magic sets isHeaderFound.
    /// </summary>
    public class DBXBlockFinder
    {
        public bool isHeaderFound = false;

        private const int SliceSize = 512;
        private const int BlockHeaderSize = 16;
        private const int BodySize = 0x200;
        //How much of a body is looked at for its first header line
        private const int BodyLookAhead = 64;
        private const int Carry = BlockHeaderSize + BodyLookAhead;
        private static readonly byte[] FileMagic = { 0xCF, 0xAD, 0x12, 0xFE, 0xC5, 0xFD, 0x74, 0x6F };

        private ReadTypes readType;
        //The last bytes of the slice before, then this slice
        private byte[] window = new byte[Carry + SliceSize];
        private long sliceEnd = -1;
        private HashSet<int> nextOffsets = new HashSet<int>();

        public DBXBlockFinder(ReadTypes readType)
        {
            this.readType = readType;
        }

        /// <summary>
        /// The blocks whose header and first body bytes end in these 512 bytes. In a file, pos is
        /// the offset just past them; on a disk or partition, it is their sector.
        /// </summary>
        public List<DBXBlockStruct> SearchDBXBlock(byte[] buffer, long pos)
        {
            List<DBXBlockStruct> blocks = new List<DBXBlockStruct>();
            long start = readType == ReadTypes.DiskRead ? pos * SliceSize : pos - SliceSize;
            if (start == sliceEnd)
                Buffer.BlockCopy(window, SliceSize, window, 0, Carry);
            else
                Array.Clear(window, 0, Carry);
            Buffer.BlockCopy(buffer, 0, window, Carry, SliceSize);
            sliceEnd = start + SliceSize;

            if (StartsWith(buffer, FileMagic))
            {
                isHeaderFound = true;
                nextOffsets.Clear();
            }

            for (int p = 4; p + Carry <= window.Length; p += 4)
            {
                long position = start - Carry + p;
                int self = BitConverter.ToInt32(window, p);
                int used = BitConverter.ToInt32(window, p + 8);
                int next = BitConverter.ToInt32(window, p + 12);
                if (position < 0 || self <= 0 || BitConverter.ToInt32(window, p + 4) != BodySize || used <= 0 || used > BodySize || next < 0 || next == self)
                    continue;
                //In a file a block names its own offset; on a disk the file holding it starts at a sector
                if (readType == ReadTypes.DiskRead ? (position - self < 0 || (position - self) % SliceSize != 0) : position != self)
                    continue;

                DBXNode node = new DBXNode();
                node.previousMarker = self;
                node.blockLength = used;
                node.nextMarker = next;
                node.startingPos = position;
                bool first = !nextOffsets.Contains(self) && IsHeaderLine(window, p + BlockHeaderSize, Math.Min(used, BodyLookAhead));
                if (next != 0)
                    nextOffsets.Add(next);
                blocks.Add(new DBXBlockStruct(node, first));
            }
            return blocks;
        }

        private static bool StartsWith(byte[] data, byte[] prefix)
        {
            for (int i = 0; i < prefix.Length; i++)
                if (data[i] != prefix[i])
                    return false;
            return true;
        }

        //A field name (printable, no space) and a colon
        private static bool IsHeaderLine(byte[] data, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                byte b = data[offset + i];
                if (b == ':')
                    return i > 0;
                if (b <= 32 || b >= 127)
                    return false;
            }
            return false;
        }
    }
}
