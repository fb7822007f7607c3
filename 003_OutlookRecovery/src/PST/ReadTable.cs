using System;
using System.Collections.Generic;
using System.Linq;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// This ReadTable class is used to read Table from PST file. Tables are used to relate 
    /// property type fields to their corresponding data type, size, and value. 
    /// Tables are used to define the structure and organization of the data.
    /// </summary>
    public class ReadTable
    {
        // This one is used to store table items from the PST file
        public List<int> tableItems;

        // Stores the table header info 
        public TableHeader tableHeader;

        // stores the properties and their index positions
        public long tablePropertiesStart;
        public long tablePropertiesEnd;

        // a storage object for the table header
        public _B5_TableHeader b5Header;

        // an enum for storing table type
        TableType tableType;
        public ArrayManipulation arrayObj;


        /// <summary>
        /// This constructor initializes for 64bit PST files
        /// </summary>
        /// <param name="pstObj">PST file reader object</param>
        /// <param name="offsetItem">OffsetItems are used to store item location.</param>
        public ReadTable(ref PSTReader pstObj, _64Bit_OffsetItem offsetItem)
        {
            try
            {
                PSTTableBlocks pstTableBlocks = new PSTTableBlocks();

                // This one is used to store the table pointers with their id
                pstObj.PstTableBlocks.TryGetValue(offsetItem.identifier, out pstTableBlocks);


                // initialize the table items list
                tableItems = new List<int>();
                // TryGetValue gives the out variable its default value on a miss, replacing the
                // object created above. Only a positive start offset leads to any read; otherwise
                // tableItems stays empty.
                if (pstTableBlocks.startOffset > 0)
                {

                    // create an object for reading PST file in Read/Write mode
                    if (PSTReader.Reader.readType == ReadTypes.FileRead)
                    {
                        // position the file reader
                        // used for FileRead
                        PSTReader.Reader.Position = (long)pstTableBlocks.startOffset;
                        arrayObj =
                            new ArrayManipulation(CompressedPST.ReturnUnEncryptedArray(PSTReader.Reader.ReadBytes(offsetItem.size), offsetItem.identifier, (int)(byte)pstTableBlocks.encType));
                    }
                    // create an object for reading PST file in Read/Memory mappedFile mode
                    if (PSTReader.Reader.readType == ReadTypes.DiskRead)
                    {
                        byte[] data = new byte[(int)offsetItem.size];
                        // used for DiskRead
                        PSTReader.Reader.Read(ref data, pstTableBlocks.startOffset, pstTableBlocks.dataSize);
                        arrayObj =
                            new ArrayManipulation(CompressedPST.ReturnUnEncryptedArray(data, offsetItem.identifier, (int)(byte)pstTableBlocks.encType));
                    }

                    if (arrayObj.array != null)
                    {
                        ArrayReader arrayReader;
                        // check if the stream is array stream or use it as normal array
                        if (ArrayReader.IsArrayData(arrayObj.array))
                        {
                            arrayReader = new ArrayReader(pstObj, arrayObj);
                            // The assembled data replaces arrayObj, so every offset read below is
                            // relative to it.
                            arrayObj =
                                new ArrayManipulation(CompressedPST.ReturnUnEncryptedArray(arrayReader.dataArray, offsetItem.identifier));
                        }

                        // read Table Header
                        tableHeader = ReadTableHeader(arrayObj.ReadBytes(12));

                        // blockOffsetValue is used to position the readers
                        int blockOffsetValue = tableHeader.tableValueReference >> 4;

                        // get the table type
                        tableType = GetTableType(tableHeader.tableType);

                        // read the Table items
                        if (tableType != TableType.none)
                        {

                            arrayObj.Position = tableHeader.tableSize;
                            // The stored count is followed by count + 2 int16 offsets, all read
                            // into tableItems. Example: a count of 3 reads 5 values.
                            int itemAmmount = BitConverter.ToInt16(arrayObj.ReadBytes(2), 0) + 2;
                            ReadTableItems(arrayObj, itemAmmount);

                            // read table header part for generic usage
                            arrayObj.Position = 12;
                            b5Header = GetB5TableHeaderObject(arrayObj);



                            // now read the properties
                            int tablePosition = b5Header.tableEntriesReference >> 4;
                            tablePosition += tableHeader.tableSize;
                            if (tableType == TableType._BC)
                            {
                                tablePosition += 2;
                            }

                            arrayObj.Position = tablePosition;
                            // The value is read as signed int16, so offsets above 0x7FFF come out
                            // negative.
                            tablePropertiesStart = BitConverter.ToInt16(arrayObj.ReadBytes(2), 0);

                            // get the table END
                            for (int i = 0; i < tableItems.Count; i++)
                            {
                                // The end is the first table item above the start, which assumes
                                // ascending order. If none is larger, tablePropertiesEnd stays 0.
                                if (tableItems[i] > tablePropertiesStart)
                                {
                                    tablePropertiesEnd = tableItems[i];
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
               // The exception is reported and not rethrown, so the object may be left with null
               // or zero fields. The getters only check that arrayObj is not null.
               Constants.ShowExceptionMessage(ex);
            }
        }


        /// <summary>
        /// This constructor initializes for 32Bit PST files
        /// </summary>
        /// <param name="pstObj">PST file reader object</param>
        /// <param name="offsetItem">OffsetItems are used to store item location.</param>
        public ReadTable(PSTReader pstObj, _32Bit_OffsetItem offsetItem)
        {
            try
            {
                PSTTableBlocks pstTableBlocks = new PSTTableBlocks();

                // This one is used to store the description nodes with their id
                pstObj.PstTableBlocks.TryGetValue(offsetItem.identifier, out pstTableBlocks);

                // initialize the table items list
                tableItems = new List<int>();
                if (pstTableBlocks.startOffset > 0)
                {

                    // create an object for reading PST file in Read/Write mode
                    if (PSTReader.Reader.readType == ReadTypes.FileRead)
                    {
                        // position the file reader
                        // used for FileRead                        
                        PSTReader.Reader.Position = (long)pstTableBlocks.startOffset;
                        arrayObj =
                            new ArrayManipulation(CompressedPST.ReturnUnEncryptedArray(PSTReader.Reader.ReadBytes(offsetItem.size), offsetItem.identifier, (int)(byte)pstTableBlocks.encType));
                    }
                    // create an object for reading PST file in Read/Memory mappedFile mode
                    if (PSTReader.Reader.readType == ReadTypes.DiskRead)
                    {
                        byte[] data = new byte[(int)offsetItem.size];
                        // used for DiskRead                        
                        PSTReader.Reader.Read(ref data, pstTableBlocks.startOffset, pstTableBlocks.dataSize);
                        arrayObj =
                            new ArrayManipulation(CompressedPST.ReturnUnEncryptedArray(data, offsetItem.identifier, (int)(byte)pstTableBlocks.encType));
                    }

                    if (arrayObj.array != null)
                    {
                        ArrayReader arrayReader;
                        // check if the stream is array stream or use it as normal array
                        if (ArrayReader.IsArrayData(arrayObj.array))
                        {
                            arrayReader = new ArrayReader(pstObj, arrayObj);
                            arrayObj =
                                new ArrayManipulation(CompressedPST.ReturnUnEncryptedArray(arrayReader.dataArray, offsetItem.identifier));
                        }



                        // read PC Header
                        tableHeader = ReadTableHeader(arrayObj.array);

                        // blockOffsetValue is used to position the readers
                        int blockOffsetValue = tableHeader.tableValueReference >> 4;

                        // get the table type
                        tableType = GetTableType(tableHeader.tableType);

                        // read the Table items
                        if (tableType != TableType.none)
                        {

                            arrayObj.Position = tableHeader.tableSize;
                            int itemAmmount = BitConverter.ToInt16(arrayObj.ReadBytes(2), 0) + 2;
                            ReadTableItems(arrayObj, itemAmmount);
                        }


                        // read table header part for generic usage
                        arrayObj.Position = 12;
                        // Unlike the 64-bit constructor, this part runs even when the table type
                        // is none. tableItems is then empty, so tablePropertiesEnd stays 0.
                        b5Header = GetB5TableHeaderObject(arrayObj);



                        // now read the properties
                        int tablePosition = b5Header.tableEntriesReference >> 4; // Right shift removes the type bits
                        tablePosition += tableHeader.tableSize;

                        // add extra two bytes due to 'size' bytes in the tabletype beginning
                        if (tableType == TableType._BC)
                        {
                            tablePosition += 2;
                        }

                        arrayObj.Position = tablePosition;
                        tablePropertiesStart = BitConverter.ToInt16(arrayObj.ReadBytes(2), 0);

                        // get the table END
                        for (int i = 0; i < tableItems.Count; i++)
                        {
                            if (tableItems[i] > tablePropertiesStart)
                            {
                                tablePropertiesEnd = tableItems[i];
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }


        }




        /// <summary>
        /// This method reads the ItemsAmmount from the current position of the reader.
        /// </summary>
        /// <param name="arrayObj">ArrayManipulation object stores the bytes</param>
        /// <param name="itemsAmmount">Ammount of items to be read</param>
        private void ReadTableItems(ArrayManipulation arrayObj, int itemsAmmount)
        {
            for (int i = 0; i < itemsAmmount; i++)
            {
                // read int16 type data
                tableItems.Add(BitConverter.ToInt16(arrayObj.ReadBytes(2), 0));
            }
        }


        /// <summary>
        /// Thie function reads the PC HEADER from the specified bytes
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        private TableHeader ReadTableHeader(byte[] array)
        {
            TableHeader tableHeader = new TableHeader(array);
            return tableHeader;
        }



        /// <summary>
        /// This function gets the table type
        /// </summary>
        /// <param name="array">byte data</param>
        /// <returns>TableType Enum object</returns>
        private TableType GetTableType(byte[] array)
        {
            TableType tableType = TableType.none;

            byte b = array[0];
            byte c = array[1];

            // Only a first byte of 0xEC with one of these second bytes is recognised; anything
            // else gives none, and no table items are read.
            if (b == 0xEC)
            {
                if (c == 0x6C) { tableType = TableType._6C; }
                else if (c == 0x7C) { tableType = TableType._7C; }
                else if (c == 0x8C) { tableType = TableType._8C; }
                else if (c == 0x9C) { tableType = TableType._9C; }
                else if (c == 0xA5) { tableType = TableType._A5; }
                else if (c == 0xAC) { tableType = TableType._AC; }
                else if (c == 0xBC) { tableType = TableType._BC; }
            }

            return tableType;
        }


        /// <summary>
        /// This function creates the B5TableHeader object from the next eight bytes
        /// </summary>
        /// <param name="arrayObj">ArrayManipulation object stores the bytes</param>
        /// <returns>B5TableHeader object</returns>
        private _B5_TableHeader GetB5TableHeaderObject(ArrayManipulation arrayObj)
        {
            byte[] arr = arrayObj.ReadBytes(8);
            _B5_TableHeader tableHeader = new _B5_TableHeader(arr);
            return tableHeader;
        }

    }





     /// <summary>
     /// This class reads the list of first eight bytes items
     /// </summary>
    public class AllTablesItemsList : ReadTable
    {
        /// <summary>
        /// Only the offset item matching the constructor used is set; the other keeps its default
        /// value.
        /// </summary>
        _32Bit_OffsetItem _32offsetItem;
        _64Bit_OffsetItem _64offsetItem;
        PSTReader pstObj;


        public AllTablesItemsList(PSTReader pstObj, _32Bit_OffsetItem _32offsetItem)
            : base(pstObj, _32offsetItem)
        {
            this.pstObj = pstObj;
            this._32offsetItem = _32offsetItem;
        }


        public AllTablesItemsList(ref PSTReader pstObj, _64Bit_OffsetItem _64offsetItem)
            : base(ref pstObj, _64offsetItem)
        {
            this.pstObj = pstObj;
            this._64offsetItem = _64offsetItem;
        }

        /// <summary>
        /// This function returns the _BC_LeafTableEntries type of list entry items
        /// e.g properties
        /// </summary>
        /// <returns>BC_LeafTableEntries</returns>
        public SortedDictionary<int, _BC_LeafTableEntries> Get_BC_ItemsList()
        {
            SortedDictionary<int, _BC_LeafTableEntries> itemsList = new SortedDictionary<int, _BC_LeafTableEntries>();
            if (arrayObj != null)
            {
                try
                {
                    long totalItems = 0;
                    if (b5Header.tableEntryValueSize + b5Header.tableEntryIdentifierSize != 0)
                    {
                        // Entry count is the span divided by the declared entry size, but
                        // ReadBCItemValues always reads 8 bytes per entry. Example: a span of 64
                        // with sizes 2 + 6 gives 8 entries. If tablePropertiesEnd stayed zero the
                        // count is negative and the loop does not run.
                        totalItems = (tablePropertiesEnd - tablePropertiesStart) / (b5Header.tableEntryValueSize + b5Header.tableEntryIdentifierSize);
                    }
                    arrayObj.Position = tablePropertiesStart;





                    for (int i = 0; i < totalItems; i++)
                    {
                        _BC_LeafTableEntries item = new _BC_LeafTableEntries();
                        int end = 0;
                        int start = 0;

                        ReadBCItemValues(ref item, arrayObj);

                        // Entries with a zero or negative value are skipped entirely and never
                        // added to the list.
                        if (item.itemEntryValue > 0)
                        {
                            // A value whose low four bits are zero is treated as a reference into
                            // this block. Its upper bits, shifted right by 4, select an int16
                            // start offset after the item count.
                            if ((item.itemEntryValue & 15) == 0)
                            {
                                // Example: value 0x40 and tableSize 100 give 100 + 4 + 2 = 106,
                                // where the start offset is read.
                                long ItemLength = tableHeader.tableSize + (item.itemEntryValue >> 4) + 2;
                                if (ItemLength + 2 <= arrayObj.array.Length)
                                {
                                    start = ReadItemPositionValue(arrayObj, ItemLength);
                                    if (start >= 0)
                                    {
                                        for (int itemIndex = 0; itemIndex < tableItems.Count; itemIndex++)
                                        {
                                            // The data runs up to the first table item larger than
                                            // its start. This assumes tableItems is ascending. If
                                            // none is larger, end stays 0 and tableData stays
                                            // unset.
                                            if (start < tableItems[itemIndex])
                                            {
                                                end = tableItems[itemIndex];
                                                break;
                                            }
                                        }

                                        if (end > 0)
                                        {
                                            item.tableData = new byte[end - start];
                                            Buffer.BlockCopy(arrayObj.array, start, item.tableData, 0, item.tableData.Length);

                                        }
                                    }
                                }
                            }
                            // Values beyond the block length are only flagged as external here; no
                            // data is read for them.
                            if (item.itemEntryValue > arrayObj.array.Length)
                            {
                                item.externalFlag = true;
                            }
                            // On a duplicate identifier the first entry is kept and later ones are
                            // dropped.
                            if (!itemsList.ContainsKey(item.itemIdentifier))
                            {
                                itemsList.Add(item.itemIdentifier, item);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Constants.ShowExceptionMessage(ex);
                }


            }
            return itemsList;
        }




        /// <summary>
        /// Each 2-byte field is copied into the low half of a zeroed 4-byte buffer, so identifier
        /// and data type come out unsigned in 0..65535, unlike the signed ToInt16 reads elsewhere.
        /// The second copy overwrites only the low two bytes, so the high two stay zero.
        /// </summary>
        private void ReadBCItemValues(ref _BC_LeafTableEntries item, ArrayManipulation arrayObj)
        {
            byte[] data = new byte[4];
            byte[] internalData = arrayObj.ReadBytes(2);
            internalData.CopyTo(data, 0);
            item.itemIdentifier = BitConverter.ToInt32(data, 0);


            internalData = arrayObj.ReadBytes(2);
            internalData.CopyTo(data, 0);
            item.itemDataType = BitConverter.ToInt32(data, 0);


            item.itemEntryValue = Convert.ToInt32(BitConverter.ToInt32(arrayObj.ReadBytes(4), 0));
        }



        private int ReadItemPositionValue(ArrayManipulation arrayObj, long offset)
        {
            long currentPosition = arrayObj.Position;
            arrayObj.Position = offset;
            int value = BitConverter.ToInt16(arrayObj.ReadBytes(2), 0);

            // return reader to previous position
            arrayObj.Position = currentPosition;
            return value;
        }


        /// <summary>
        /// This function returns the _7C_EntryDefinition type of list entry items
        /// e.g recipients
        /// </summary>
        /// <returns>7C_EntryDefinition items grouped by row</returns>
        public SortedDictionary<int, SortedDictionary<int, _7C_EntryDefinition>> Get_7C_ItemsList()
        {
            SortedDictionary<int, SortedDictionary<int, _7C_EntryDefinition>> outerItemsList = new SortedDictionary<int, SortedDictionary<int, _7C_EntryDefinition>>();
            if (arrayObj != null)
            {
                try
                {
                    int itemLength = b5Header.tableEntryIdentifierSize + b5Header.tableEntryValueSize;

                    // jump to start offset of actual data ignore the header
                    tablePropertiesStart += 22;
                    arrayObj.Position = tablePropertiesStart;

                    if (b5Header.tableEntryIdentifierSize + b5Header.tableEntryValueSize != 0)
                    {
                        // get total items
                        int totalItems = (int)(tablePropertiesEnd - tablePropertiesStart) / 8;

                        // column definitions are read from inside the block
                        totalItems = Math.Min(totalItems, (int)((arrayObj.array.Length - tablePropertiesStart) / 8));

                        // measure total blocks
                        int startOfset = tableHeader.tableSize + (b5Header.tableEntriesReference >> 4) + 2;
                        // Two int16 values sit at startOfset: the first is where row data begins
                        // and the second where it ends. Example: 300 and 372 with itemLength 24
                        // give 3 rows.
                        int dataStart = BitConverter.ToInt16(arrayObj.ReadBytes(2, startOfset), 0);
                        int dataEnds = BitConverter.ToInt16(arrayObj.ReadBytes(2, startOfset+2), 0);

                        int totalBlocks = (dataEnds - dataStart) / itemLength;

                        // rows are read from inside the block
                        if (itemLength > 0)
                        {
                            // This caps the row count so the last row still starts inside the
                            // block. The division on the line above relies on the non-zero size
                            // check made earlier.
                            totalBlocks = Math.Min(totalBlocks, (arrayObj.array.Length - dataStart) / itemLength);
                        }



                        // MAJOR LOOP
                        for (int outerLoop = 0; outerLoop < totalBlocks; outerLoop++)
                        {
                            // jump to start position
                            arrayObj.Position = tablePropertiesStart;

                            // MINOR LOOP
                            SortedDictionary<int, _7C_EntryDefinition> itemsList = new SortedDictionary<int, _7C_EntryDefinition>();
                            for (int innerLoop = 0; innerLoop < totalItems; innerLoop++)
                            {
                                _7C_EntryDefinition item = new _7C_EntryDefinition();
                                int end = 0;
                                int start = 0;

                                Read7CItemValues(ref item, arrayObj);

                                int startPoint = item.valuesArrayEntryOffset;
                                item.tableData = new byte[item.valuesArrayEntrySize];


                                int type = 0;
                                if (item.valuesArrayEntryOffset >= 16)
                                {
                                    type = item.valuesArrayEntryOffset >> 4;
                                }

                                // A row starts at dataStart + row * itemLength, and the column
                                // offset is added to that. Example: dataStart 300, itemLength 24,
                                // row 2, offset 8 gives byte 356.
                                int givenPosition = dataStart + outerLoop * itemLength + item.valuesArrayEntryOffset;
                                item.tableData = arrayObj.ReadBytes(item.valuesArrayEntrySize, givenPosition);
                                int FileLength = 0;
                                if (PSTReader.PstType == PSTType.SixtyFour)
                                {
                                    FileLength = ((_64Bit_OffsetItem)_64offsetItem).size;
                                }
                                else if (PSTReader.PstType == PSTType.ThirtyTwo)
                                {
                                    FileLength = _32offsetItem.size;
                                }

                                // With at least 4 bytes of cell data, startPoint becomes its first
                                // int32. Otherwise it keeps the column offset.
                                if(item.tableData!=null && item.tableData.Length >= 4)
                                    startPoint = BitConverter.ToInt32(item.tableData, 0);

                                if (startPoint > arrayObj.array.Length)
                                {
                                    item.externalFlag = true;
                                }

                                // On a duplicate entry type within one row the first column is
                                // kept. Row keys are row indexes, so they never collide.
                                if (!itemsList.ContainsKey(item.itemEntryType))
                                {
                                    itemsList.Add(item.itemEntryType, item);
                                }
                            }
                            outerItemsList.Add(outerLoop, itemsList);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Constants.ShowExceptionMessage(ex);

                }
            }
            return outerItemsList;


        }




        private void Read7CItemValues(ref _7C_EntryDefinition item, ArrayManipulation arrayObj)
        {
            // Column definition layout: value type, entry type, value offset, value size, then one
            // more byte.
            item.itemEntryValueType = BitConverter.ToInt16(arrayObj.ReadBytes(2), 0);
            item.itemEntryType = BitConverter.ToInt16(arrayObj.ReadBytes(2), 0);
            item.valuesArrayEntryOffset = BitConverter.ToInt16(arrayObj.ReadBytes(2), 0);
            item.valuesArrayEntrySize = arrayObj.ReadByte(true);
            item.valuesArrayEntryNumber = arrayObj.ReadByte(true);
        }
    }
}
