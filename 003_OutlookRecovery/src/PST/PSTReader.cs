using System;
using System.Collections.Generic;

namespace OutlookRecovery.PST
{
    public class PSTReader
    {
        /// <summary>
        /// Fetches the Encryption type of given PST file.
        /// </summary>
        public void SetEncryptionType()
        {
            // Keys are copied first so the lookups below index a fixed list in ascending key
            // order.
            List<long> identifiers = new List<long>(PstTableBlocks.Keys);

            int simple = 0, compressed = 0, highlyCompressed = 0;
            PSTTableBlocks tableblocks = new PSTTableBlocks();
            for (int i = 0; i < PstTableBlocks.Count; i++)
            {
                PstTableBlocks.TryGetValue(identifiers[i], out tableblocks);
                if (tableblocks.encType == EncryptionType.Simple)
                    simple++;
                else if (tableblocks.encType == EncryptionType.Compressed)
                    compressed++;
                else if (tableblocks.encType == EncryptionType.HighlyCompressed)
                    highlyCompressed++;
            }

            // A type wins only with a strict majority over both others. Ties fall back to None, as
            // does an empty table set. For example, counts 5, 5, 2 give None.
            if (simple > compressed && simple > highlyCompressed)
                EncryptionType = EncryptionType.Simple;
            else if (compressed > simple && compressed > highlyCompressed)
                EncryptionType = EncryptionType.Compressed;
            else if (highlyCompressed > simple && highlyCompressed > compressed)
                EncryptionType = EncryptionType.HighlyCompressed;
            else
                EncryptionType = EncryptionType.None;
        }
        /// <summary>
        /// Binary Reader object to read outlook binary data
        /// </summary>
        public static BinaryReader.FileReader Reader = null;

        /// <summary>
        /// Shared by all instances; the last file loaded or type check decides it.
        /// </summary>
        public static PSTType PstType;

        /// <summary>
        /// It indicates whether the PST data is compressed or encrypted.
        /// </summary>
        public static EncryptionType EncryptionType;

        /// <summary>
        /// Contains all the 64 bit descriptor items
        /// </summary>
        public SortedDictionary<long, SortedDictionary<long, _64Bit_DescriptorItem>> _64Bit_DescriptorItems = null;

        /// <summary>
        /// Contains all the 32 bit descriptor items
        /// </summary>
        public SortedDictionary<int, SortedDictionary<int, _32Bit_DescriptorItem>> _32Bit_DescriptorItems = null;
        /// <summary>
        /// Stores the last offset found from last descriptor.
        /// </summary>
        public long LastOffsetFound;
        /// <summary>
        /// Contains all the PST local descriptor items
        /// </summary>
        public SortedDictionary<long, PSTLocalDescriptors> pstLocalDescriptors = null;
        /// <summary>
        /// Contains all the PST array block items
        /// </summary>
        public SortedDictionary<long, PSTArrayBlocks> PstArrayBlocks = null;
        /// <summary>
        /// Contains all the PST Table block items
        /// </summary>
        public SortedDictionary<long, PSTTableBlocks> PstTableBlocks = null;
        /// <summary>
        /// Contains all the PST other block items
        /// </summary>
        public SortedDictionary<long, PSTOtherBlocks> PstOtherBlocks = null;

        /// <summary>
        /// Contains all the lost 64 bit descriptor items
        /// </summary>
        public SortedDictionary<long, SortedDictionary<long, _64Bit_DescriptorItem>> _64Bit_LostDescriptorItems = null;

        public CustomTreeNode PstTree = null;
        /// <summary>
        /// Contains all the lost 32 bit descriptor items
        /// </summary>
        public SortedDictionary<int, SortedDictionary<int, _32Bit_DescriptorItem>> _32Bit_LostDescriptorItems = null;
        public PSTReader()
        {
            Initialize();
        }
        private void Initialize()
        {
            _64Bit_DescriptorItems = new SortedDictionary<long, SortedDictionary<long, _64Bit_DescriptorItem>>();
            _32Bit_DescriptorItems = new SortedDictionary<int, SortedDictionary<int, _32Bit_DescriptorItem>>();
           
            pstLocalDescriptors = new SortedDictionary<long, PSTLocalDescriptors>();
            PstArrayBlocks = new SortedDictionary<long, PSTArrayBlocks>();
            PstTableBlocks = new SortedDictionary<long, PSTTableBlocks>();
            PstOtherBlocks = new SortedDictionary<long, PSTOtherBlocks>();
            _32Bit_LostDescriptorItems = new SortedDictionary<int, SortedDictionary<int, _32Bit_DescriptorItem>>();
            _64Bit_LostDescriptorItems = new SortedDictionary<long, SortedDictionary<long, _64Bit_DescriptorItem>>();
            // New readers start as 64-bit until SetFileType decides otherwise.
            PstType = PSTType.SixtyFour;
        }
        /// <summary>
        /// Creates a PST Reader object with given binary file reader object.
        /// </summary>
        /// <param name="reader">FileReader object having all the outlook file data</param>
        public PSTReader(BinaryReader.FileReader reader, PSTReader pst, OutlookFileTypes fileType)
        {
            this._64Bit_DescriptorItems = pst._64Bit_DescriptorItems;
            this._32Bit_DescriptorItems = pst._32Bit_DescriptorItems;

            this.pstLocalDescriptors = pst.pstLocalDescriptors;
            this.PstArrayBlocks = pst.PstArrayBlocks;
            this.PstTableBlocks = pst.PstTableBlocks;
            this.PstOtherBlocks = pst.PstOtherBlocks;
            
            this._32Bit_LostDescriptorItems = pst._32Bit_LostDescriptorItems;
            this._64Bit_LostDescriptorItems = pst._64Bit_LostDescriptorItems;

            // This constructor shares the other reader's dictionaries and tree by reference, so
            // changes made through either object show in both.
            this.PstTree = pst.PstTree;
            // File type must be settled before the encryption vote. PstType, EncryptionType and
            // Reader are static, so setting them here affects every PSTReader.
            SetFileType(pst);
            if (!Constants.Vram)
                SetEncryptionType();

            // Replacing the static Reader switches every existing PSTReader to this file and
            // rewinds it to the start.
            Reader = reader;
            Reader.Position = 0;
        }

        /// <summary>
        /// Sets the File type whether PST is 32-bit or 64-bit.
        /// </summary>
        private bool SetFileType(PSTReader pstObj)
        {
            // 64-bit descriptors take priority, then 32-bit ones, then the local descriptor table.
            // Returning false leaves PstType as it was.
            if (pstObj._64Bit_DescriptorItems != null)
            {
                if (pstObj._64Bit_DescriptorItems.Count > 0)
                {
                    PstType = PSTType.SixtyFour;
                    return true;
                }
            }

            if (pstObj._32Bit_DescriptorItems != null)
            {
                if (pstObj._32Bit_DescriptorItems.Count > 0)
                {
                    PstType = PSTType.ThirtyTwo;
                    return true;
                }
            }

            if (pstObj.pstLocalDescriptors != null)
            {
                if (pstObj.pstLocalDescriptors.Count > 0)
                {
                    PSTLocalDescriptors localDesc = new PSTLocalDescriptors(PstType);
                    // Only the entry with the smallest offset is checked, since the dictionary is
                    // sorted. Its 32-bit list is tested before its 64-bit list.
                    List<long> offsets = new List<long>(pstObj.pstLocalDescriptors.Keys);
                    pstObj.pstLocalDescriptors.TryGetValue(offsets[0], out localDesc);

                    if (localDesc._32_LocalDescriptors != null)
                    {
                        PstType = PSTType.ThirtyTwo;
                        return true;
                    }

                    if (localDesc._64_LocalDescriptors != null)
                    {
                        PstType = PSTType.SixtyFour;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a PST Reader object with given binary file reader object.
        /// </summary>
        /// <param name="reader">FileReader object having all the outlook file data</param>
        public PSTReader(BinaryReader.FileReader reader)
        {
            Initialize();

            Reader = reader;
            Reader.Position = 0;

            // A failed scan is reported, not thrown. The object is then kept with whatever blocks
            // were indexed before the failure.
            try
            {
                StartPSTItemsSearch();
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }
        }
        #region Methods
        public void StartPSTItemsSearch()
        {
            // The full-chunk counter is static and restarts at zero for every scan. It counts only
            // whole 4 MiB chunks, never the tail.
            PSTBlocksFinder._fullBlockCount = 0;
            try
            {
                PSTBlocksFinder pstBlockFinder = new PSTBlocksFinder(this, ReadTypes.FullRead);

                // The chunk buffer and the 512-byte window are static, so only one scan can run at
                // a time. ReadPSTBlocks is handed only the absolute offset; the bytes it inspects
                // are the ones just copied into the window.
                PSTBlocksFinder._FullBlock = new byte[4194304];//4 * 1024 * 1024
                PSTBlocksFinder.buffer = new byte[512];

                long currentPosition = 0;

                while (Reader.Position < Reader.Length)
                {
                    // A full 4 MiB chunk is read only while strictly more than 4 MiB remain past
                    // currentPosition. A remainder of exactly 4 MiB goes through the tail branch
                    // instead.
                    if ((currentPosition + 4 * 1024 * 1024) < Reader.Length)
                    {
                        Reader.Read(ref PSTBlocksFinder._FullBlock, Reader.Position, PSTBlocksFinder._FullBlock.Length);
                        for (int count = 0; count < (4 * 1024 * 1024); count += 512)
                        {
                            Buffer.BlockCopy(PSTBlocksFinder._FullBlock, (int)count, PSTBlocksFinder.buffer, 0, 512);
                            // currentPosition is the absolute file offset of the window being
                            // scanned. It must advance in step with count so block offsets
                            // recorded by the finder match the file.
                            pstBlockFinder.ReadPSTBlocks(currentPosition);
                            currentPosition += 512;
                        }
                        PSTBlocksFinder._fullBlockCount++;
                    }
                    else
                    {
                        // The tail buffer is sized to the bytes left after currentPosition. Each
                        // window is still copied as a full 512 bytes.
                        PSTBlocksFinder._FullBlock = new byte[Reader.Length - currentPosition];
                        Reader.Read(ref PSTBlocksFinder._FullBlock, Reader.Position, PSTBlocksFinder._FullBlock.Length);

                        int counter = 0;
                        // Every whole 512-byte window of the tail is scanned. For example, a
                        // 1300-byte tail scans windows at 0 and 512 and leaves 276 bytes, which
                        // hold no whole block trailer window.
                        while (counter + 512 <= PSTBlocksFinder._FullBlock.Length)
                        {
                            Buffer.BlockCopy(PSTBlocksFinder._FullBlock, counter, PSTBlocksFinder.buffer, 0, 512);
                            pstBlockFinder.ReadPSTBlocks(currentPosition);
                            currentPosition += 512;
                            counter += 512;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }
            finally
            {
                // Releasing the static buffers frees the 4 MiB array even when the scan throws.
                // Any later scan must allocate them again, as this method does.
                PSTBlocksFinder._FullBlock = null;
                PSTBlocksFinder.buffer = null;
            }
        }
        /// <summary>
        /// Finds the Local Descriptor and fills the 32_LocalDescriptorItem object
        /// </summary>
        /// <param name="index">Index of the local descriptor item</param>
        /// <param name="localDescItem">32 bit local descriptor item object to be filled</param>
        /// <param name="table">the item's own descriptor table (its sub-node block), searched first</param>
        /// <returns>true if Local Descriptor item found</returns>
        public bool FindLocalDescriptorItem(int index, out _32Bit_LocalDescriptorItem localDescItem, long table = 0)
        {
            // The item's own table is searched first: sub-node identifiers are local to a node, so
            // another node's table may hold the same index. Then the other tables in ascending
            // offset order, where the first table holding the index wins. On no match,
            // localDescItem may be left at its default value rather than the fresh instance.
            List<long> offsets = new List<long>(pstLocalDescriptors.Keys);
            if (offsets.Remove(table)) offsets.Insert(0, table);

            localDescItem = new _32Bit_LocalDescriptorItem();

            for (int i = 0; i < offsets.Count; i++)
            {
                PSTLocalDescriptors pstLocalDescriptor = new PSTLocalDescriptors(PSTType.ThirtyTwo);
                if (pstLocalDescriptors.TryGetValue(offsets[i], out pstLocalDescriptor))
                {
                    if (pstLocalDescriptor._32_LocalDescriptors != null)
                    {
                        for (int item = 0; item < pstLocalDescriptor._32_LocalDescriptors.Count; item++)
                        {
                            if (pstLocalDescriptor._32_LocalDescriptors.TryGetValue(index, out localDescItem))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Finds the Local Descriptor and fills the 64_LocalDescriptorItem object
        /// </summary>
        /// <param name="index">Index of the local descriptor item</param>
        /// <param name="localDescItem">64 bit local descriptor item object to be filled</param>
        /// <param name="table">the item's own descriptor table (its sub-node block), searched first</param>
        /// <returns>true if Local Descriptor item found</returns>
        public bool FindLocalDescriptorItem(int index, out _64Bit_LocalDescriptorItem localDescItem, long table = 0)
        {
            // Same search order and miss behaviour as the 32-bit overload.
            List<long> offsets = new List<long>(pstLocalDescriptors.Keys);
            if (offsets.Remove(table)) offsets.Insert(0, table);

            localDescItem = new _64Bit_LocalDescriptorItem();

            for (int i = 0; i < offsets.Count; i++)
            {
                PSTLocalDescriptors pstLocalDescriptor = new PSTLocalDescriptors(PSTType.SixtyFour);
                if (pstLocalDescriptors.TryGetValue(offsets[i], out pstLocalDescriptor))
                {
                    if (pstLocalDescriptor._64_LocalDescriptors != null)
                    {
                        for (int item = 0; item < pstLocalDescriptor._64_LocalDescriptors.Count; item++)
                        {
                            if (pstLocalDescriptor._64_LocalDescriptors.TryGetValue(index, out localDescItem))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns bytes of PST data for given identifier
        /// </summary>
        /// <param name="identifier">identifier for data. Used as a key to get offset item.</param>
        /// <returns>Bytes representing pst data.</returns>
        public byte[] GetPSTData(long identifier)
        {
            byte[] result = null;

            // Identifiers are looked up by their even value, so 0x25 and 0x24 fetch the same
            // block.
            if (identifier % 2 != 0)
                identifier = identifier - 1;

            if (Reader.readType == ReadTypes.DiskRead)
            {
                PSTOtherBlocks otherBlock = new PSTOtherBlocks();
                PSTArrayBlocks pstArrayBlock = new PSTArrayBlocks(true);

                // Other blocks are checked before array blocks. An identifier found in neither, or
                // a read type other than these two, yields null.
                if (PstOtherBlocks.TryGetValue(identifier, out otherBlock))
                {
                    result = new byte[otherBlock.dataSize];
                    Reader.Read(ref result, otherBlock.startOffset, otherBlock.dataSize);

                    // Data that starts as an array is expanded through its referenced blocks.
                    // Anything else goes through the encryption-aware decode for this identifier.
                    if (ArrayReader.IsArrayData(result))
                    {
                        ArrayManipulation arrayMan = new ArrayManipulation(result);
                        ArrayReader arrReader = new ArrayReader();
                        result = arrReader.ReadArrayData(arrayMan, this);
                    }
                    else
                    {
                        result = CompressedPST.ReturnUnEncryptedArray(result, identifier);
                    }
                }
                else if (PstArrayBlocks.TryGetValue(identifier, out pstArrayBlock))
                {
                    ArrayReader arrReader = new ArrayReader();
                    result = arrReader.ReadArrayData(this, pstArrayBlock);
                }
            }
            else if (Reader.readType == ReadTypes.FileRead)
            {
                PSTOtherBlocks otherBlock = new PSTOtherBlocks();
                PSTArrayBlocks pstArrayBlock = new PSTArrayBlocks();

                if (PstOtherBlocks.TryGetValue(identifier, out otherBlock))
                {
                    result = new byte[otherBlock.dataSize];
                    Reader.Read(ref result, otherBlock.startOffset, otherBlock.dataSize);

                    if (ArrayReader.IsArrayData(result))
                    {
                        ArrayManipulation arrayMan = new ArrayManipulation(result);
                        ArrayReader arrReader = new ArrayReader();
                        result = arrReader.ReadArrayData(arrayMan, this);
                    }
                    else
                    {
                        result = CompressedPST.ReturnUnEncryptedArray(result, identifier);
                    }
                }
                else if (PstArrayBlocks.TryGetValue(identifier, out pstArrayBlock))
                {
                    ArrayReader arrReader = new ArrayReader();
                    result = arrReader.ReadArrayData(this, pstArrayBlock);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns _32Bit_OffsetItem object for given offset index.
        /// </summary>
        /// <param name="offsetIndex">Key for binary search</param>
        /// <returns>32-Bit Offset Item.</returns>
        public _32Bit_OffsetItem Get32BitOffsetItem(long offsetIndex)
        {
            _32Bit_OffsetItem offsetItem = new _32Bit_OffsetItem();
            PSTTableBlocks tableBlocks = new PSTTableBlocks();
            PSTOtherBlocks otherBlocks = new PSTOtherBlocks();
            // Table blocks take precedence over other blocks for the same key. A key found in
            // neither returns an item with default fields.
            if (PstTableBlocks.TryGetValue(offsetIndex, out tableBlocks))
            {
                offsetItem.dataOffset = tableBlocks.startOffset;
                offsetItem.identifier = (int)offsetIndex;
                // The casts truncate. Identifiers above int range and sizes above 32767 wrap; for
                // example, a dataSize of 40000 becomes -25536.
                offsetItem.size = (short)tableBlocks.dataSize;
            }
            else if (PstOtherBlocks.TryGetValue(offsetIndex, out otherBlocks))
            {
                offsetItem.dataOffset = otherBlocks.startOffset;
                offsetItem.identifier = (int)offsetIndex;
                offsetItem.size = (short)otherBlocks.dataSize;
            }
            return offsetItem;
        }

        /// <summary>
        /// Returns _64Bit_OffsetItem object for given offset index.
        /// </summary>
        /// <param name="offsetIndex">Key for binary search</param>
        /// <returns>64-Bit Offset Item.</returns>
        public _64Bit_OffsetItem Get64BitOffsetItem(long offsetIndex)
        {
            _64Bit_OffsetItem offsetItem = new _64Bit_OffsetItem();
            PSTTableBlocks tableBlocks = new PSTTableBlocks();
            PSTOtherBlocks otherBlocks = new PSTOtherBlocks();
            if (PstTableBlocks.TryGetValue(offsetIndex, out tableBlocks))
            {
                offsetItem.dataOffset = tableBlocks.startOffset;
                offsetItem.identifier = (int)offsetIndex;
                // Size is kept as a short here too, so the same wrap applies as in the 32-bit
                // version.
                offsetItem.size = (short)tableBlocks.dataSize;
            }
            else if (PstOtherBlocks.TryGetValue(offsetIndex, out otherBlocks))
            {
                offsetItem.dataOffset = otherBlocks.startOffset;
                offsetItem.identifier = (int)offsetIndex;
                offsetItem.size = (short)otherBlocks.dataSize;
            }
            return offsetItem;
        }

        public void DisposePSTObject()
        {
            _64Bit_DescriptorItems = null;
            _32Bit_DescriptorItems = null;
            pstLocalDescriptors = null;
            PstArrayBlocks = null;
            PstTableBlocks = null;
            PstOtherBlocks = null;
            _32Bit_LostDescriptorItems = null;
            _64Bit_LostDescriptorItems = null;

            // The static file type is reset to its default for the next file. The static Reader is
            // disposed, which also affects any other PSTReader sharing it.
            PstType = PSTType.SixtyFour;
            Reader.Dispose();
        }
        #endregion
    }
}
