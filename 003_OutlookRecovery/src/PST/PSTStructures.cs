using System;
using System.Text;

namespace OutlookRecovery.PST
{
    /// <summary>An NBT leaf entry of an ANSI (32-bit) file: the node, its data block, its sub-node block and its parent.</summary>
    public struct _32Bit_DescriptorItem
    {
        public int identifier;
        public int offsetItemIdentifier;
        public int localDescriptorsOffsetIndex;
        public int parentIndexIdentifier;

        public _32Bit_DescriptorItem(byte[] array)
        {
            identifier = BitConverter.ToInt32(array, 0);
            offsetItemIdentifier = BitConverter.ToInt32(array, 4);
            localDescriptorsOffsetIndex = BitConverter.ToInt32(array, 8);
            parentIndexIdentifier = BitConverter.ToInt32(array, 12);
        }
    }

    /// <summary>An NBT leaf entry of a Unicode (64-bit) file.</summary>
    public struct _64Bit_DescriptorItem
    {
        public long identifier;
        public long offsetItemIdentifier;
        public long localDescriptorsOffsetIndex;
        public long parentIndexIdentifier;

        public _64Bit_DescriptorItem(byte[] array)
        {
            identifier = BitConverter.ToInt64(array, 0);
            offsetItemIdentifier = BitConverter.ToInt64(array, 8);
            localDescriptorsOffsetIndex = BitConverter.ToInt64(array, 16);
            parentIndexIdentifier = BitConverter.ToInt32(array, 24);
        }
    }

    /// <summary>Where a block lies in an ANSI file: its identifier, offset and size.</summary>
    public struct _32Bit_OffsetItem
    {
        public int identifier;
        public long dataOffset;
        public short size;
    }

    /// <summary>Where a block lies in a Unicode file.</summary>
    public struct _64Bit_OffsetItem
    {
        public long identifier;
        public long dataOffset;
        public short size;
    }

    /// <summary>A sub-node entry of an ANSI SLBLOCK: the sub-node, its data block and its own sub-node block.</summary>
    public struct _32Bit_LocalDescriptorItem
    {
        public int identifier;
        public int offsetItemIdentifier;
        public int subItemIdentifier;

        public _32Bit_LocalDescriptorItem(byte[] array)
        {
            identifier = BitConverter.ToInt32(array, 0);
            offsetItemIdentifier = BitConverter.ToInt32(array, 4);
            subItemIdentifier = BitConverter.ToInt32(array, 8);
        }
    }

    /// <summary>A sub-node entry of a Unicode SLBLOCK.</summary>
    public struct _64Bit_LocalDescriptorItem
    {
        public long identifier;
        public long offsetItemIdentifier;
        public long subItemIdentifier;

        public _64Bit_LocalDescriptorItem(byte[] array)
        {
            identifier = BitConverter.ToInt64(array, 0);
            offsetItemIdentifier = BitConverter.ToInt64(array, 8);
            subItemIdentifier = BitConverter.ToInt64(array, 16);
        }
    }

    /// <summary>The head of an ANSI SLBLOCK: block type (2), level and entry count.</summary>
    public struct _32Bit_LocalDescriptors_Header
    {
        public byte blockType;
        public byte nodeLevel;
        public short itemsAmount;

        public _32Bit_LocalDescriptors_Header(byte[] array)
        {
            blockType = array[0];
            nodeLevel = array[1];
            itemsAmount = BitConverter.ToInt16(array, 2);
        }
    }

    /// <summary>The head of a Unicode SLBLOCK (4 bytes more of padding).</summary>
    public struct _64Bit_LocalDescriptors_Header
    {
        public byte blockType;
        public byte nodeLevel;
        public short itemsAmount;

        public _64Bit_LocalDescriptors_Header(byte[] array)
        {
            blockType = array[0];
            nodeLevel = array[1];
            itemsAmount = BitConverter.ToInt16(array, 2);
        }
    }

    /// <summary>A 512-byte B-tree page of an ANSI file: its entries and, from the page's end, count, entry size and level.</summary>
    public struct _32Bit_IndexNode
    {
        public byte[] nodeItemsData;
        public byte numberOfItems;
        public byte itemSize;
        public byte nodeLevel;

        public _32Bit_IndexNode(byte[] page)
        {
            nodeItemsData = new byte[496];
            Buffer.BlockCopy(page, 0, nodeItemsData, 0, 496);
            numberOfItems = page[496];
            itemSize = page[498];
            nodeLevel = page[499];
        }
    }

    /// <summary>A 512-byte B-tree page of a Unicode file.</summary>
    public struct _64Bit_IndexNode
    {
        public byte[] nodeItemsData;
        public byte numberOfItems;
        public byte itemSize;
        public byte nodeLevel;

        public _64Bit_IndexNode(byte[] page)
        {
            nodeItemsData = new byte[488];
            Buffer.BlockCopy(page, 0, nodeItemsData, 0, 488);
            numberOfItems = page[488];
            itemSize = page[490];
            nodeLevel = page[491];
        }
    }

    /// <summary>The head of an XBLOCK or XXBLOCK: type (1), level, entry count and the size of the data it spans.</summary>
    public struct ArrayStructure
    {
        public byte type;
        public byte level;
        public short arrayEntries;
        public int totalSize;

        public ArrayStructure(byte[] array)
        {
            type = array[0];
            level = array[1];
            arrayEntries = BitConverter.ToInt16(array, 2);
            totalSize = BitConverter.ToInt32(array, 4);
        }
    }

    /// <summary>The 16-byte head of compressed RTF: sizes, "LZFu" or "MELA", and CRC. Reading it moves past it.</summary>
    public struct LZFUHeader
    {
        public int compressedSize;
        public int uncompressedSize;
        public string magic;
        public uint crc;

        public LZFUHeader(ArrayManipulation arrayObj)
        {
            compressedSize = BitConverter.ToInt32(arrayObj.ReadBytes(4), 0);
            uncompressedSize = BitConverter.ToInt32(arrayObj.ReadBytes(4), 0);
            magic = Encoding.ASCII.GetString(arrayObj.ReadBytes(4));
            crc = BitConverter.ToUInt32(arrayObj.ReadBytes(4), 0);
        }
    }
}
