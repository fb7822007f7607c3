using System;
using System.Collections.Generic;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Parses one local-descriptor block and registers its items in the reader's shared dictionary,
    /// keyed by the offset item identifier.
    /// </summary>
    public class LocalDescriptorsReader
    {
        public PSTLocalDescriptors pstLocalDescObj;
        public long offsetItemIdentifier;
        bool addNewList = true;

        #region CONSTRUCTORS
        public LocalDescriptorsReader()
        {
        }

        public LocalDescriptorsReader(PSTReader pstObj, byte[] array, long offsetItemIdentifier)
        {
            try
            {
                this.offsetItemIdentifier = offsetItemIdentifier;

                // The static file type picks the record layout: 12-byte items after a 4-byte
                // header for 32-bit files, 24-byte items after an 8-byte header for 64-bit files.
                if (PSTReader.PstType == PSTType.ThirtyTwo)
                {
                    pstLocalDescObj = new PSTLocalDescriptors(PSTReader.PstType);

                    Read_32Bit_LocalDescriptors(pstObj, array);

                    // When the items were merged into an existing entry, addNewList is false and
                    // no new entry is registered, so each offset identifier maps to at most one
                    // descriptor set.
                    if (addNewList)
                        if (!pstObj.pstLocalDescriptors.ContainsKey(offsetItemIdentifier))
                            pstObj.pstLocalDescriptors.Add(offsetItemIdentifier, pstLocalDescObj);
                    // Items that could not be merged join the set registered for this offset
                    foreach (KeyValuePair<int, _32Bit_LocalDescriptorItem> pair in pstLocalDescObj._32_LocalDescriptors)
                        if (!pstObj.pstLocalDescriptors[offsetItemIdentifier]._32_LocalDescriptors.ContainsKey(pair.Key))
                            pstObj.pstLocalDescriptors[offsetItemIdentifier]._32_LocalDescriptors.Add(pair.Key, pair.Value);
                }
                else if (PSTReader.PstType == PSTType.SixtyFour)
                {
                    pstLocalDescObj = new PSTLocalDescriptors(PSTReader.PstType);

                    Read_64Bit_LocalDescriptors(pstObj, array);

                    if (addNewList)
                        if (!pstObj.pstLocalDescriptors.ContainsKey(offsetItemIdentifier))
                            pstObj.pstLocalDescriptors.Add(offsetItemIdentifier, pstLocalDescObj);
                    // Items that could not be merged join the set registered for this offset
                    foreach (KeyValuePair<long, _64Bit_LocalDescriptorItem> pair in pstLocalDescObj._64_LocalDescriptors)
                        if (!pstObj.pstLocalDescriptors[offsetItemIdentifier]._64_LocalDescriptors.ContainsKey(pair.Key))
                            pstObj.pstLocalDescriptors[offsetItemIdentifier]._64_LocalDescriptors.Add(pair.Key, pair.Value);
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
        }
        #endregion


        #region FUNCTIONS (32 Bit)
        /// <summary>
        /// Only leaf blocks (node level 0) are read; a block at any other level yields no items.
        /// </summary>
        private void Read_32Bit_LocalDescriptors(PSTReader pstObj, byte[] array)
        {
            _32Bit_LocalDescriptors_Header header = new _32Bit_LocalDescriptors_Header(array);

            if (header.nodeLevel == 0)
            {
                byte[] item_array = new byte[12];

                for (int itemIterator = 0; itemIterator < header.itemsAmount; itemIterator++)
                {
                    // Item n starts at byte 4 + n*12; for example, item 2 covers bytes 28 to 39 of
                    // the block.
                    Buffer.BlockCopy(array, (itemIterator * 12) + 4, item_array, 0, 12);

                    _32Bit_LocalDescriptorItem item = new _32Bit_LocalDescriptorItem(item_array);

                    // The first four bytes of each item are its descriptor identifier, which is
                    // the dictionary key.
                    int descriptorIdentifier = BitConverter.ToInt32(item_array, 0);

                    // Dictionary.Add throws on a repeated identifier, and the constructor's catch
                    // then ends the whole read.
                    if (!Is32BitLocalDescriptorItemAdded(pstObj, offsetItemIdentifier, item, descriptorIdentifier))
                        pstLocalDescObj._32_LocalDescriptors.Add(descriptorIdentifier, item);
                }
            }
        }
        #endregion


        #region FUNCTIONS (64 Bit)
        private void Read_64Bit_LocalDescriptors(PSTReader pstObj, byte[] array)
        {
            _64Bit_LocalDescriptors_Header header = new _64Bit_LocalDescriptors_Header(array);

            if (header.nodeLevel == 0)
            {
                byte[] item_array = new byte[24];

                for (int itemIterator = 0; itemIterator < header.itemsAmount; itemIterator++)
                {
                    // Item n starts at byte 8 + n*24; for example, item 2 covers bytes 56 to 79 of
                    // the block.
                    Buffer.BlockCopy(array, (itemIterator * 24) + 8, item_array, 0, 24);

                    _64Bit_LocalDescriptorItem item = new _64Bit_LocalDescriptorItem(item_array);

                    int descriptorIdentifier = BitConverter.ToInt32(item_array, 0);

                    if (!Is64BitLocalDescriptorItemAdded(pstObj, offsetItemIdentifier, item, descriptorIdentifier))
                        pstLocalDescObj._64_LocalDescriptors.Add(descriptorIdentifier, item);
                }
            }
        }

        #endregion

        #region FUNCTIONS (64 Bit)
        /// <summary>
        /// Returns true and sets addNewList to false once the item has been stored in an already
        /// registered set for this offset whose inner item has this offset as its sub-item
        /// identifier. Returns false otherwise, and the caller then stores it in the new set.
        /// </summary>
        bool Is64BitLocalDescriptorItemAdded(PSTReader pstObj, long offsetItemIdentifier, _64Bit_LocalDescriptorItem item, int descriptorIdentifier)
        {
            // The keys are copied into a list first, so the dictionaries can be changed without
            // breaking the enumeration.
            List<long> iterator = new List<long>(pstObj.pstLocalDescriptors.Keys);

            for (int listIterator = 0; listIterator < iterator.Count; listIterator++)
            {
                if (offsetItemIdentifier == iterator[listIterator])
                {
                    PSTLocalDescriptors local_descriptors = new PSTLocalDescriptors(PSTReader.PstType);

                    if (pstObj.pstLocalDescriptors.TryGetValue(iterator[listIterator], out local_descriptors))
                    {
                        List<long> innerIterator = new List<long>(local_descriptors._64_LocalDescriptors.Keys);

                        for (int innerListIterator = 0; innerListIterator < innerIterator.Count; innerListIterator++)
                        {
                            _64Bit_LocalDescriptorItem innerDescriptorItem = new _64Bit_LocalDescriptorItem();

                            if (local_descriptors._64_LocalDescriptors.TryGetValue(innerIterator[innerListIterator], out innerDescriptorItem))
                            {
                                if (innerDescriptorItem.subItemIdentifier == offsetItemIdentifier)
                                {
                                    // An identifier that is already present is not replaced, and
                                    // the search moves on to the next inner item.
                                    if (!local_descriptors._64_LocalDescriptors.ContainsKey(descriptorIdentifier))
                                    {
                                        local_descriptors._64_LocalDescriptors.Add(descriptorIdentifier, item);

                                        addNewList = false;

                                        return true;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            return false;
        }
        #endregion

        #region FUNCTIONS (32 Bit)
        /// <summary>
        /// This is the 32-bit counterpart of Is64BitLocalDescriptorItemAdded, with the same rules.
        /// </summary>
        bool Is32BitLocalDescriptorItemAdded(PSTReader pstObj, long offsetItemIdentifier, _32Bit_LocalDescriptorItem item, int descriptorIdentifier)
        {
            List<long> iterator = new List<long>(pstObj.pstLocalDescriptors.Keys);

            for (int listIterator = 0; listIterator < iterator.Count; listIterator++)
            {
                if (offsetItemIdentifier == iterator[listIterator])
                {
                    PSTLocalDescriptors local_descriptors = new PSTLocalDescriptors(PSTReader.PstType);

                    if (pstObj.pstLocalDescriptors.TryGetValue(iterator[listIterator], out local_descriptors))
                    {
                        List<int> innerIterator = new List<int>(local_descriptors._32_LocalDescriptors.Keys);

                        for (int innerListIterator = 0; innerListIterator < innerIterator.Count; innerListIterator++)
                        {
                            _32Bit_LocalDescriptorItem innerDescriptorItem = new _32Bit_LocalDescriptorItem();

                            if (local_descriptors._32_LocalDescriptors.TryGetValue(innerIterator[innerListIterator], out innerDescriptorItem))
                            {
                                if (innerDescriptorItem.subItemIdentifier == offsetItemIdentifier)
                                {
                                    if (!local_descriptors._32_LocalDescriptors.ContainsKey(descriptorIdentifier))
                                    {
                                        local_descriptors._32_LocalDescriptors.Add(descriptorIdentifier, item);

                                        addNewList = false;

                                        return true;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            return false;
        }
        #endregion
    }
}
