/*
 * Spills parsed PST and DBX block tables from memory into one temporary file and loads them back
 * on demand, keyed by a caller-chosen string. InitializeVramWriting must run first: it replaces
 * the shared static stream, temp file and key dictionary, discarding earlier records. Each
 * SaveRecord serializes a reader's dictionaries into one byte buffer, appends it at the current
 * end of the file, remembers its start and end offsets under the key, then sets the reader's
 * dictionaries to null to drop them from memory. The matching ReadRecord seeks to those offsets,
 * reads the bytes back and rebuilds fresh dictionaries on the reader, parsing sections in the
 * order they were written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using OutlookRecovery.PST;
using OutlookRecovery.DBX;

namespace OutlookRecovery.GUI
{
    /// <summary>
    /// All state is static, so every caller in the process shares one temp file and one key
    /// dictionary, and PST and DBX records sit side by side in the same file.
    /// </summary>
    public class VRAMFile
    {
        /// <summary>
        /// Path of the current temp file; null until the first InitializeVramWriting call, where
        /// File.Exists(null) just returns false.
        /// </summary>
        private static string _fileName;

        /// <summary>
        /// Maps each record key to its byte range in the temp file; Add on an existing key throws,
        /// so keys must be unique between initializations.
        /// </summary>
        private static SortedDictionary<string, VramRecord> _vramRecordsList;
        private static long _lineCount;
        private static int _recordCount;
        /// <summary>
        /// Single read-write stream used both to append records and to read them back, so each
        /// method sets Position explicitly before touching it.
        /// </summary>
        private static FileStream _reader;

        /// <summary>
        /// Byte range of one record: StartOffset is its first byte and EndOffset is one past its
        /// last, so EndOffset - StartOffset is the record length.
        /// </summary>
        private struct VramRecord
        {
            public long StartOffset;
            public long EndOffset;
        }

        /// <summary>
        /// Must be called before any SaveRecord or ReadRecord, since until then the stream and
        /// dictionary are null and those methods fail inside their catch-all handlers. Calling it
        /// again closes the old stream, tries to delete the old temp file, ignoring a failed
        /// delete, and starts an empty one, so all earlier keys become unreadable.
        /// </summary>
        public static void InitializeVramWriting()
        {
            if (_reader != null)
            {
                _reader.Close();
                _reader.Dispose();
            }

            if (File.Exists(_fileName))
            {
                try
                {
                    File.Delete(_fileName);
                }
                catch (Exception)
                {

                }
            }

            _fileName = Path.GetTempFileName();
            _reader = File.Open(_fileName, FileMode.Create, FileAccess.ReadWrite);
            _vramRecordsList = new SortedDictionary<string, VramRecord>();
        }

        /// <summary>
        /// Writes the three PST block dictionaries as three sections, each a 4-byte count followed
        /// by its entries in the dictionary's ascending key order, and appends them as one record
        /// under index. Any exception aborts the save silently.
        /// </summary>
        public static void SaveRecord(ref PSTReader pstObj, string index)
        {
            try
            {
                VramRecord vramRecord = new VramRecord();

                // Each record starts at the current end of the file, so earlier records are never
                // overwritten.
                vramRecord.StartOffset = _reader.Length;

                List<long>  tableBlockAddresses = new List<long>(pstObj.PstTableBlocks.Keys);
                List<long> otherBlockAddresses = new List<long>(pstObj.PstOtherBlocks.Keys);
                List<long> arrayBlockAddresses = new List<long>(pstObj.PstArrayBlocks.Keys);
                
                // charSum adds 8 bytes for every array item across all array blocks, the variable
                // part of array-block entries.
                int charSum = 0;
                int index2 = 0;
                for (int counter = 0; counter < arrayBlockAddresses.Count; counter++)
                {
                    charSum += pstObj.PstArrayBlocks[arrayBlockAddresses[counter]].arrayItems.Count * 8;
                }
                
                // Size is 21 per table block, 20 per other block, 16 fixed per array block, the
                // array items' bytes, and 12 for the three 4-byte counts. For example 2 table
                // blocks, 1 other block and 1 array block of 3 items give 42 + 20 + 16 + 24 + 12 =
                // 114 bytes.
                Byte[] buffer = new Byte[tableBlockAddresses.Count * 21 + otherBlockAddresses.Count * 20 + arrayBlockAddresses.Count * 16 + charSum + 12];

                Byte[] cache = null;

                Array.Copy(BitConverter.GetBytes(tableBlockAddresses.Count), 0, buffer, index2, 4);
                index2 += 4;
                for (int counter = 0; counter < tableBlockAddresses.Count; counter++)
                {
                    // Only the first 21 bytes of each conversion are copied; ReadRecord reads them
                    // back as an 8-byte address plus 13 bytes of block data.
                    cache = pstObj.PstTableBlocks[tableBlockAddresses[counter]].ConvertToByteArray(tableBlockAddresses[counter]);
                    Array.Copy(cache, 0, buffer, index2, 21);
                    index2 += 21;
                }
                Array.Copy(BitConverter.GetBytes(otherBlockAddresses.Count), 0, buffer, index2, 4);
                index2 += 4;
                for (int counter = 0; counter < otherBlockAddresses.Count; counter++)
                {
                    // 20 bytes per entry, which ReadRecord splits into an 8-byte address and 12
                    // bytes of block data.
                    cache = pstObj.PstOtherBlocks[otherBlockAddresses[counter]].ConvertToByteArray(otherBlockAddresses[counter]);
                    Array.Copy(cache, 0, buffer, index2, 20);
                    index2 += 20;
                }
                Array.Copy(BitConverter.GetBytes(arrayBlockAddresses.Count), 0, buffer, index2, 4);
                index2 += 4;
                for (int counter = 0; counter < arrayBlockAddresses.Count; counter++)
                {
                    try
                    {
                        // Array entries vary in length, so the whole conversion is copied;
                        // ReadRecord expects a 4-byte item count, an 8-byte address, then count *
                        // 8 + 4 bytes. If one conversion throws, that entry is skipped and index2
                        // stays put, so the unused tail of buffer stays zero.
                        cache = pstObj.PstArrayBlocks[arrayBlockAddresses[counter]].ConvertToByteArray(arrayBlockAddresses[counter]);
                        Array.Copy(cache, 0, buffer, index2, cache.Length);
                        index2 += cache.Length;
                    }
                    catch (Exception)
                    {
                        
                    }
                   
                }

                vramRecord.EndOffset = vramRecord.StartOffset + buffer.Length;

                // The key is added before anything is written, so a duplicate index throws here
                // and leaves both the file and pstObj unchanged.
                _vramRecordsList.Add(index, vramRecord);

                // Position is reset because ReadRecord may have moved it; StartOffset was taken
                // from the stream length, so this writes at the end.
                _reader.Position = vramRecord.StartOffset;
                _reader.Write(buffer, 0, buffer.Length);
                _reader.Flush();

                // Making Old Data NULL
                pstObj.PstTableBlocks = null;
                pstObj.PstOtherBlocks = null;
                pstObj.PstArrayBlocks = null;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Rebuilds pstObj's three block dictionaries from the record saved under index, parsing
        /// the sections in the order SaveRecord wrote them. With an unknown index TryGetValue
        /// leaves both offsets at zero, so zero bytes are read. The dictionaries are replaced with
        /// new empty ones before parsing, so whatever pstObj held is discarded even if parsing then
        /// fails; any exception is swallowed.
        /// </summary>
        public static void ReadRecord(string index, ref PSTReader pstObj)
        {
            try
            {
                VramRecord vramRecord = new VramRecord();
                _vramRecordsList.TryGetValue(index, out vramRecord);

                _reader.Position = vramRecord.StartOffset;
                Byte[] readBuffer = new Byte[vramRecord.EndOffset - vramRecord.StartOffset];
                _reader.Read(readBuffer, 0, readBuffer.Length);


                pstObj.PstTableBlocks = new SortedDictionary<long, PSTTableBlocks>();
                pstObj.PstOtherBlocks = new SortedDictionary<long, PSTOtherBlocks>();
                pstObj.PstArrayBlocks = new SortedDictionary<long, PSTArrayBlocks>();
                // Orginize Data in PST Format in RAM

                ArrayManipulation arrayManipulation = new ArrayManipulation(readBuffer);

                int length;

                // For Table Blocks
                length = BitConverter.ToInt32(arrayManipulation.ReadBytes(4), 0);
                for (int counter = 0; counter < length; counter++)
                {
                    long blockAddress = BitConverter.ToInt64(arrayManipulation.ReadBytes(8), 0);
                    PSTTableBlocks tableBlocksItems = new PSTTableBlocks(arrayManipulation.ReadBytes(13));
                    pstObj.PstTableBlocks.Add(blockAddress, tableBlocksItems);
                }

                // For Other Blocks
                length = BitConverter.ToInt32(arrayManipulation.ReadBytes(4), 0);
                for (int counter = 0; counter < length; counter++)
                {
                    long blockAddress = BitConverter.ToInt64(arrayManipulation.ReadBytes(8), 0);
                    PSTOtherBlocks otherBlocksItems = new PSTOtherBlocks(arrayManipulation.ReadBytes(12));
                    pstObj.PstOtherBlocks.Add(blockAddress, otherBlocksItems);
                }

                // For Array Blocks
                length = BitConverter.ToInt32(arrayManipulation.ReadBytes(4), 0);
                for (int counter = 0; counter < length; counter++)
                {
                    int arraySize = BitConverter.ToInt32(arrayManipulation.ReadBytes(4), 0);
                    long blockAddress = BitConverter.ToInt64(arrayManipulation.ReadBytes(8), 0);
                    // The count is read first because it fixes how many bytes this entry's data
                    // occupies: 3 items mean 3 * 8 + 4 = 28 bytes after the address.
                    PSTArrayBlocks arrayBlocksItems = new PSTArrayBlocks(arrayManipulation.ReadBytes(arraySize * 8 + 4), arraySize);

                    pstObj.PstArrayBlocks.Add(blockAddress, arrayBlocksItems);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Serializes a DBX reader as a 4-byte count and 4 bytes per email index, then a 4-byte
        /// count and 24 bytes per block item, appended like the PST overload. For example 3 indexes
        /// and 2 block items need 12 + 48 + 8 = 68 bytes.
        /// </summary>
        public static void SaveRecord(ref DBXReader dbxObj, string index)
        {
            try
            {
                VramRecord vramRecord = new VramRecord();

                vramRecord.StartOffset = _reader.Length;

                int index2 = 0;              

                Byte[] buffer = new Byte[dbxObj.emailIndexes.Count * 4 + dbxObj.blockItems.Count * (16 + 4 + 4) + 8];

                Byte[] cache = null;



                Array.Copy(BitConverter.GetBytes(dbxObj.emailIndexes.Count), 0, buffer, index2, 4);
                index2 += 4;
                for (int counter = 0; counter < dbxObj.emailIndexes.Count; counter++)
                {
                    cache = BitConverter.GetBytes(dbxObj.emailIndexes[counter]);
                    Array.Copy(cache, 0, buffer, index2, 4);
                    index2 += 4;
                }

                Array.Copy(BitConverter.GetBytes(dbxObj.blockItems.Count), 0, buffer, index2, 4);
                index2 += 4;

                List<int> tableBlockAddresses = new List<int>(dbxObj.blockItems.Keys);
                for (int counter = 0; counter < dbxObj.blockItems.Count; counter++)
                {
                    // Each block item contributes 24 bytes, which ReadRecord reads back as a
                    // 4-byte key and 20 bytes of DBXNode data.
                    cache = dbxObj.blockItems[tableBlockAddresses[counter]].ConvertToByteArray(tableBlockAddresses[counter]);
                    Array.Copy(cache, 0, buffer, index2, 4 + 16 + 4);
                    index2 += 4 + 16 + 4;
                }

                vramRecord.EndOffset = vramRecord.StartOffset + buffer.Length;

                // As in the PST overload, a duplicate key throws here before anything is written,
                // leaving dbxObj intact.
                _vramRecordsList.Add(index, vramRecord);

                _reader.Position = vramRecord.StartOffset;
                _reader.Write(buffer, 0, buffer.Length);
                _reader.Flush();

                // Making Old Data NULL
                dbxObj.emailIndexes = null;
                dbxObj.blockItems = null;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Restores emailIndexes and blockItems from the record under index, in the order the DBX
        /// SaveRecord wrote them. Both collections are replaced by new empty ones before parsing,
        /// and any exception is swallowed.
        /// </summary>
        public static void ReadRecord(string index, ref DBXReader dbxObj)
        {
            try
            {
                VramRecord vramRecord = new VramRecord();
                _vramRecordsList.TryGetValue(index, out vramRecord);

                _reader.Position = vramRecord.StartOffset;
                Byte[] readBuffer = new Byte[vramRecord.EndOffset - vramRecord.StartOffset];
                _reader.Read(readBuffer, 0, readBuffer.Length);

                dbxObj.blockItems = new SortedDictionary<int, DBXNode>();
                dbxObj.emailIndexes = new List<int>();
                // Orginize Data in PST Format in RAM

                ArrayManipulation arrayManipulation = new ArrayManipulation(readBuffer);

                int length;
                

                
                
                    length = BitConverter.ToInt32(arrayManipulation.ReadBytes(4), 0);
                    for (int counter = 0; counter < length; counter++)
                    {
                        int blockAddress = BitConverter.ToInt32(arrayManipulation.ReadBytes(4), 0);
                        dbxObj.emailIndexes.Add(blockAddress);                        
                    }

                    
                    length = BitConverter.ToInt32(arrayManipulation.ReadBytes(4), 0);
                    for (int counter = 0; counter < length; counter++)
                    {
                        int blockAddress = BitConverter.ToInt32(arrayManipulation.ReadBytes(4), 0);
                        
                        DBXNode DBXBlockItems = new DBXNode(arrayManipulation.ReadBytes(16 + 4));

                        dbxObj.blockItems.Add(blockAddress, DBXBlockItems);
                    }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Closes the shared stream and deletes the temp file, reporting errors through
        /// Constants.ShowExceptionMessage. The key dictionary is kept, so InitializeVramWriting
        /// must run again before records are saved or read. It is an instance method, so a VRAMFile
        /// object is needed to reach the shared static state.
        /// </summary>
        public void DeleteFile()
        {
            try
            {
                if (_reader != null)
                {
                    _reader.Close();
                    _reader = null;
                }
                if (File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }
            }
            catch (Exception e)
            {
                Constants.ShowExceptionMessage(e);
            }
        }

        /// <summary>
        /// Reads the record stored under index into a new PSTReader and walks it against pstObj
        /// section by section, pairing entries by position in each dictionary's sorted key order
        /// and comparing offsets, sizes, encoding types and array items; every exception is
        /// swallowed.
        /// </summary>
        private static void CompareVramPSTResults(PSTReader pstObj, int index)
        {
            try
            {
                PSTReader tempPstObj = new PSTReader();

                ReadRecord(index.ToString(), ref tempPstObj);

                List<long> blockAddresses = new List<long>(tempPstObj.PstTableBlocks.Keys);
                List<long> pstObjKeys = new List<long>(pstObj.PstTableBlocks.Keys);
                for (int counter = 0; counter < blockAddresses.Count; counter++)
                {
                    if (pstObj.PstTableBlocks[pstObjKeys[counter]].startOffset != tempPstObj.PstTableBlocks[blockAddresses[counter]].startOffset)
                    {

                    }

                    if (pstObj.PstTableBlocks[pstObjKeys[counter]].dataSize != tempPstObj.PstTableBlocks[blockAddresses[counter]].dataSize)
                    {

                    }

                    if (pstObj.PstTableBlocks[pstObjKeys[counter]].encType != tempPstObj.PstTableBlocks[blockAddresses[counter]].encType)
                    {

                    }
                }

                blockAddresses = new List<long>(tempPstObj.PstOtherBlocks.Keys);
                pstObjKeys = new List<long>(pstObj.PstOtherBlocks.Keys);
                for (int counter = 0; counter < blockAddresses.Count; counter++)
                {
                    if (pstObj.PstOtherBlocks[pstObjKeys[counter]].startOffset != tempPstObj.PstOtherBlocks[blockAddresses[counter]].startOffset)
                    {

                    }
                    if (pstObj.PstOtherBlocks[pstObjKeys[counter]].dataSize != tempPstObj.PstOtherBlocks[blockAddresses[counter]].dataSize)
                    {

                    }
                }

                blockAddresses = new List<long>(tempPstObj.PstArrayBlocks.Keys);
                pstObjKeys = new List<long>(pstObj.PstArrayBlocks.Keys);
                for (int counter = 0; counter < blockAddresses.Count; counter++)
                {
                    if (pstObj.PstArrayBlocks[pstObjKeys[counter]].arraySize != tempPstObj.PstArrayBlocks[blockAddresses[counter]].arraySize)
                    {

                    }

                    List<long> relativeOffsets1 = pstObj.PstArrayBlocks[pstObjKeys[counter]].arrayItems;
                    List<long> relativeOffsets2 = tempPstObj.PstArrayBlocks[blockAddresses[counter]].arrayItems;

                    if (relativeOffsets1.Count != relativeOffsets2.Count)
                    {

                    }

                    for (int j = 0; j < relativeOffsets1.Count; j++)
                    {
                        if (relativeOffsets1[j] != relativeOffsets2[j])
                        {

                        }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
