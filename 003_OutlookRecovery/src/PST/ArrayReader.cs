/*
 * Assembles the bytes of a PST data array from the blocks its entries point to. An 8-byte header,
 * parsed by ArrayStructure, gives the entry count, level and total size. The entries that follow
 * are 4-byte offsets in a 32-bit file and 8-byte ones in a 64-bit file, chosen from the static
 * PSTReader.PstType. The constructor resolves each entry through the PSTReader offset tables and
 * reads its bytes from the shared PSTReader.Reader into dataArray. The ReadArrayData overloads
 * instead return the bytes, fetching nested or leaf blocks and passing them through
 * CompressedPST.ReturnUnEncryptedArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OutlookRecovery.BinaryReader;
using System.Windows.Forms;

namespace OutlookRecovery.PST
{
    public class ArrayReader
    {
        /// <summary>
        /// Raw entry offsets in the order they follow the header; the 64-bit reader appends to the
        /// list made in the constructor, while the 32-bit one replaces it.
        /// </summary>
        private List<Int64> offsetIndexes;
        /// <summary>
        /// Result of the constructor path; stays null when PstType is neither ThirtyTwo nor
        /// SixtyFour.
        /// </summary>
        public byte[] dataArray = null;
        /// <summary>
        /// Set to true when a ReadArrayData call finds a header of level 2.
        /// </summary>
        private bool longArray = false;

        // read array data
        public ArrayReader(PSTReader pstObj, ArrayManipulation arrayObj)
        {
            offsetIndexes = new List<Int64>();
            // The header and entries are read from arrayObj's current position, so it must already
            // sit at the array header.
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                Read64BitArrayStructure(PSTReader.Reader, arrayObj, ref pstObj);
            }
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                Read32BitArrayStructure(PSTReader.Reader, arrayObj, ref pstObj);
            }
        }

        /// <summary>
        /// Builds an instance without reading anything, so dataArray stays null; the ReadArrayData
        /// overloads return their bytes and do not use it.
        /// </summary>
        public ArrayReader(){}

        // use to read array for compressed pst file, because data are read from disk instead of reading from memory
        public byte[] ReadArrayData(PSTReader _pstObj, PSTArrayBlocks _arrayBlock)
        {
            // Starts at the block's recorded arraySize and grows if the entries hold more; bytes
            // past _cnt stay zero when the entries hold less.
            byte[] _data = new byte[_arrayBlock.arraySize];
            int _cnt = 0;

            // decompress and decrypt block data
            for (int i = 0; i < _arrayBlock.arrayItems.Count; i++)
            {
                PSTArrayBlocks _arrayListObj = new PSTArrayBlocks();
                PSTOtherBlocks _otherBlockObj = new PSTOtherBlocks();
                long _offset = _arrayBlock.arrayItems[i];

                // An odd offset is looked up under the even value just below it, so an offset with
                // its low bit set still finds the block stored under the even key, e.g. 501 is
                // looked up as 500.
                if (_offset % 2 != 0)
                {
                    _offset--;
                }

                // An entry may point to another array block, which is assembled by a recursive
                // call first; entries found in neither table add no bytes.
                if (_pstObj.PstArrayBlocks.TryGetValue(_offset, out _arrayListObj))
                {
                    byte[] data = ReadArrayData(_pstObj, _arrayListObj);

                    // The assembled child bytes are passed through ReturnUnEncryptedArray with
                    // this entry's even offset before being appended.
                    data = CompressedPST.ReturnUnEncryptedArray(data, _offset);

                    //set new length of array
                    if (_cnt + data.Length > _data.Length)
                        Array.Resize<byte>(ref _data, _cnt + data.Length);

                    // Example: arraySize 100 with blocks of 60 and 50 bytes; the second copy needs
                    // 110, so the buffer is resized to 110 and that block lands at offset 60.
                    Buffer.BlockCopy(data, 0, _data, _cnt, data.Length);

                    _cnt += data.Length;
                }
                else if (_pstObj.PstOtherBlocks.TryGetValue(_offset, out _otherBlockObj))
                {

                    byte[] data = new byte[_otherBlockObj.dataSize];

                    // Leaf blocks are read straight from the file at their recorded start offset
                    // and size, then decrypted using the lookup offset.
                    PSTReader.Reader.Read(ref data, _otherBlockObj.startOffset, _otherBlockObj.dataSize);

                    data = CompressedPST.ReturnUnEncryptedArray(data, _offset);

                    //set new length of array
                    if (_cnt + data.Length > _data.Length)
                        Array.Resize<byte>(ref _data, _cnt + data.Length);

                    Buffer.BlockCopy(data, 0, _data, _cnt, data.Length);

                    _cnt += data.Length;
                }
            }
            return _data;
        }

         //read array items address
        public void Read32BitArrayStructure(FileReader reader, ArrayManipulation arrayObj, ref PSTReader pstObj)
        {
            // Consumes the 8-byte header, leaving arrayObj at the first entry.
            byte[] header = arrayObj.ReadBytes(8);

            ArrayStructure _arrayStructObj = ReadArrayHeader(header);

            // get 32 bit offset index data

            offsetIndexes = new List<Int64>();

            for (int i = 0; i < _arrayStructObj.arrayEntries; i++)
            {
                // Each entry is a 4-byte value read with BitConverter and widened to Int64 so the
                // list type matches the 64-bit path.
                offsetIndexes.Add((Int32)BitConverter.ToInt32(arrayObj.ReadBytes(4), 0));
            }

            List<_32Bit_OffsetItem> _32BitItems = new List<_32Bit_OffsetItem>();

            for (int i = 0; i < offsetIndexes.Count; i++)
            {
                _32Bit_OffsetItem item = pstObj.Get32BitOffsetItem((Int32)offsetIndexes[i]);

                // Entries whose lookup yields an identifier of 0 or less are dropped, so they
                // contribute no bytes.
                if (item.identifier > 0)
                {
                    _32BitItems.Add(item);
                }
            }

            // Presized from the header's totalSize. Example: totalSize 100 with items of 60 and 50
            // bytes grows to 110 on the second copy, while items summing to 80 leave 20 trailing
            // zero bytes.
            dataArray = new byte[_arrayStructObj.totalSize];

            int count = 0;

            for (int i = 0; i < _32BitItems.Count; i++)
            {
                // Items are read raw from the file in entry order; this path does no decryption.
                byte[] _arrayData = ReadOffsetItemData(ref reader, _32BitItems[i].dataOffset, _32BitItems[i].size);

                //set new length of array
                if (count + _arrayData.Length > dataArray.Length)
                    Array.Resize<byte>(ref dataArray, count + _arrayData.Length);

                Buffer.BlockCopy(_arrayData, 0, dataArray, count, _arrayData.Length);

                count += _arrayData.Length;
            }
        }

        // read offset data
        public byte[] ReadOffsetItemData(ref FileReader reader, long offset, long size)
        {
            // Moves the reader passed in, which from the constructor is the shared
            // PSTReader.Reader, so later reads through it start after this item.
            reader.Position = offset;

            byte[] offsetData = reader.ReadBytes((int)size);

            return offsetData;
        }

        // read array items address
        public void Read64BitArrayStructure(FileReader reader, ArrayManipulation arrayObj, ref PSTReader pstObj)
        {
            // Same flow as the 32-bit reader, but with 8-byte entries resolved as 64-bit offset
            // items.
            byte[] header = arrayObj.ReadBytes(8);

            ArrayStructure _arrayStructObj = ReadArrayHeader(header);

            // get 64 bit offset index data

            for (int i = 0; i < _arrayStructObj.arrayEntries; i++)
            {
                offsetIndexes.Add((Int64)BitConverter.ToInt64(arrayObj.ReadBytes(8), 0));
            }

            List<_64Bit_OffsetItem> _64BitItems = new List<_64Bit_OffsetItem>();

            for (int i = 0; i < offsetIndexes.Count; i++)
            {
                _64Bit_OffsetItem item = pstObj.Get64BitOffsetItem((Int64)offsetIndexes[i]);

                if (item.identifier > 0)
                {
                    _64BitItems.Add(item);
                }
            }

            dataArray = new byte[_arrayStructObj.totalSize];

            int count = 0;

            for (int i = 0; i < _64BitItems.Count; i++)
            {
                byte[] _arrayData = ReadOffsetItemData(ref reader, _64BitItems[i].dataOffset, _64BitItems[i].size);

                //set new length of array
                if (count + _arrayData.Length > dataArray.Length)
                    Array.Resize<byte>(ref dataArray, count + _arrayData.Length);

                Buffer.BlockCopy(_arrayData, 0, dataArray, count, _arrayData.Length);

                count += _arrayData.Length;
            }
        }

        //get array header
        public ArrayStructure ReadArrayHeader(byte[] array)
        {
            // Only wraps the ArrayStructure constructor, which parses the 8 header bytes.
            ArrayStructure _structureObj = new ArrayStructure(array);

            return _structureObj;
        }

        public byte[] ReadArrayData(ArrayManipulation arrayReader, PSTReader pstObj)
        {
            byte[] dataArray = null;

            List<Int64> arrayItems = null;

            // Tries the level-2 layout first. If the header is level 2, each entry names a block
            // fetched whole by GetPSTData; otherwise the long-array reader rewinds arrayReader to
            // 0 and ReadSmallArray parses the header again.
            if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                arrayItems = Read32BitLongArray(arrayReader, pstObj);
            }
            else if (PSTReader.PstType == PSTType.SixtyFour)
            {
                arrayItems = Read64BitLongArray(arrayReader, pstObj);
            }


            // read array items
            if (arrayItems != null)
            {
                // An empty list, from a header that is not level 2 or from zero entries, falls
                // through to ReadSmallArray.
                if (arrayItems.Count > 0)
                {
                    long _cnt = 0;
                    for (int i = 0; i < arrayItems.Count; i++)
                    {
                        // Blocks are joined in entry order: the first array is used directly, and
                        // each later one is appended after a resize. Example: blocks of 8 and 5
                        // bytes give a 13-byte result with the second block at offset 8.
                        byte[] arrayData = pstObj.GetPSTData(arrayItems[i]);

                        if (dataArray != null)
                        {
                            Array.Resize<byte>(ref dataArray, arrayData.Length + dataArray.Length);
                            arrayData.CopyTo(dataArray, _cnt);
                        }
                        else
                        {
                            dataArray = arrayData;
                        }

                        _cnt += (long)arrayData.Length;
                    }

                    return dataArray;
                }
            }

            //read small array
            return ReadSmallArray(arrayReader, pstObj);
        }

        //read 32 bit long array items
        private List<Int64> Read32BitLongArray(ArrayManipulation arrayReader, PSTReader pstObj)
        {
            byte[] header = new byte[8];

            header = arrayReader.ReadBytes(8);

            ArrayStructure _arrayStructObj = new ArrayStructure(header);

            List<Int64> longArrayItems = new List<Int64>();

            // Only a level-2 header marks an array of block references. Any other level rewinds to
            // position 0, which ReadSmallArray relies on to reread the same header.
            if (_arrayStructObj.level == 2)
            {
                longArray = true;
            }
            else
            {
                arrayReader.Position = 0;
                return longArrayItems;
            }

            byte[] _array = new byte[4];

            for (int i = 0; i < _arrayStructObj.arrayEntries; i++)
            {
                _array = arrayReader.ReadBytes(_array.Length);

                Int32 index = BitConverter.ToInt32(_array, 0);

                longArrayItems.Add(index);
            }

            return longArrayItems;
        }

        //read 64 bit long array items
        private List<Int64> Read64BitLongArray(ArrayManipulation arrayReader, PSTReader pstObj)
        {
            byte[] header = new byte[8];

            header = arrayReader.ReadBytes(8);

            ArrayStructure _arrayStructObj = new ArrayStructure(header);

            List<Int64> longArrayItems = new List<Int64>();

            // Same level test as the 32-bit reader.
            if (_arrayStructObj.level == 2)
            {
                longArray = true;
            }
            else
            {
                arrayReader.Position = 0;
                return longArrayItems;
            }

            byte[] _array = new byte[8];

            for (int i = 0; i < _arrayStructObj.arrayEntries; i++)
            {
                _array = arrayReader.ReadBytes(_array.Length);

                Int64 index = BitConverter.ToInt64(_array, 0);

                longArrayItems.Add(index);
            }

            return longArrayItems;
        }


        private byte[] ReadSmallArray(ArrayManipulation arrayReader, PSTReader pstObj)
        {
            byte[] dataArray = null;

            byte[] header = new byte[8];

            header = arrayReader.ReadBytes(8);

            ArrayStructure _arrayStructObj = new ArrayStructure(header);

            // Sized from the header and grown if the blocks exceed it.
            dataArray = new byte[_arrayStructObj.totalSize];

            int _cnt = 0;

            // Any exception is shown to the user, and the bytes gathered so far are still
            // returned.
            try
            {

                if (PSTReader.PstType == PSTType.ThirtyTwo)
                {
                    byte[] _array = new byte[4];

                    for (int i = 0; i < _arrayStructObj.arrayEntries; i++)
                    {
                        _array = arrayReader.ReadBytes(_array.Length);

                        Int32 index = BitConverter.ToInt32(_array, 0);
                        PSTOtherBlocks _otherBlocks = new PSTOtherBlocks();
                        // Odd offsets are looked up under the even value below them, e.g. 37
                        // becomes 36; entries missing from PstOtherBlocks are skipped.
                        if (index % 2 != 0)
                        {
                            index--;
                        }
                        if (pstObj.PstOtherBlocks.TryGetValue(index, out _otherBlocks))
                        {
                            byte[] data = new byte[_otherBlocks.dataSize];

                            // FileRead seeks the shared reader and reads; DiskRead fills data in
                            // place. Any other read type leaves data as dataSize zero bytes.
                            if (PSTReader.Reader.readType == ReadTypes.FileRead)
                            {
                                PSTReader.Reader.Position = _otherBlocks.startOffset;
                                data = PSTReader.Reader.ReadBytes(_otherBlocks.dataSize);
                            }
                            else if (PSTReader.Reader.readType == ReadTypes.DiskRead)
                            {
                                PSTReader.Reader.Read(ref data, _otherBlocks.startOffset, _otherBlocks.dataSize);
                            }

                            //set new length of array
                            if (_cnt + data.Length > dataArray.Length)
                                Array.Resize<byte>(ref dataArray, _cnt + data.Length);

                            // Decrypted with the even offset used for the lookup, then copied at
                            // the current fill position.
                            data = CompressedPST.ReturnUnEncryptedArray(data, index);

                            data.CopyTo(dataArray, _cnt);
                            // The fill position advances by the recorded dataSize.
                            _cnt += (Int32)_otherBlocks.dataSize;
                        }
                    }
                }
                else if (PSTReader.PstType == PSTType.SixtyFour)
                {
                    byte[] _array = new byte[8];

                    for (int i = 0; i < _arrayStructObj.arrayEntries; i++)
                    {
                        _array = arrayReader.ReadBytes(_array.Length);

                        Int64 index = BitConverter.ToInt64(_array, 0);
                        PSTOtherBlocks _otherBlocks = new PSTOtherBlocks();
                        if (index % 2 != 0)
                        {
                            index--;
                        }
                        if (pstObj.PstOtherBlocks.TryGetValue(index, out _otherBlocks))
                        {
                            byte[] data = new byte[_otherBlocks.dataSize];
                            
                            if (PSTReader.Reader.readType == ReadTypes.FileRead)
                            {
                                PSTReader.Reader.Position = _otherBlocks.startOffset;
                                data = PSTReader.Reader.ReadBytes(_otherBlocks.dataSize);
                            }
                            else if (PSTReader.Reader.readType == ReadTypes.DiskRead)
                            {
                                PSTReader.Reader.Read(ref data, _otherBlocks.startOffset,_otherBlocks.dataSize);
                            }
                           
                            //set new length of array
                            if (_cnt + data.Length > dataArray.Length)
                                Array.Resize<byte>(ref dataArray, _cnt + data.Length);

                            data = CompressedPST.ReturnUnEncryptedArray(data, index);

                            data.CopyTo(dataArray, _cnt);
                            _cnt += _otherBlocks.dataSize;
                        }
                    }
                } 
            }
           catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return dataArray;
        }

        /// <summary>
        /// True only for a non-null array of at least two bytes whose first byte is 1 and whose
        /// second is 1 or 2. For example, {1, 2, ...} passes, but {1, 3} and {1} do not.
        /// </summary>
        public static bool IsArrayData(byte[] array)
        {
            if (array != null)
            {
                if (array.Length > 1)
                {
                    if (array[0] == (byte)1 && (array[1] == (byte)1 || array[1] == (byte)2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
