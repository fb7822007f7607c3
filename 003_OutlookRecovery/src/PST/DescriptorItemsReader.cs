/*
 * Reads leaf descriptor-index nodes of a PST and files their records into grouped, sorted
 * dictionaries held by the PSTReader. The public 32-bit and 64-bit entry points forward to private
 * readers that act only on level-0 nodes whose records have the fixed width (16 or 32 bytes),
 * slice nodeItemsData into records and build a descriptor item from each. Every item is stored
 * under its parentIndexIdentifier, in an inner SortedDictionary keyed by its own identifier, so a
 * parent's children come out in identifier order. The first item with a given parent and
 * identifier is kept and later duplicates are dropped. Exceptions are shown through
 * Constants.ShowExceptionMessage instead of reaching the caller.
 */
using OutlookRecovery;
using OutlookRecovery.PST;
using System;
using System.Collections.Generic;

namespace OutlookRecovery.PST
{
    public class DescriptorItemsReader
    {
        // Read 32bit descriptor items data from node bytes array.
        public static void Read32BitItems(ref PSTReader pstObj,
                    _32Bit_IndexNode headerData)
        {
           // Only forwards; no checks are made here beyond those in the private reader.
           Read_32Bit_DescriptorItems(ref pstObj, headerData);
        }

        // Read 64bit descriptor items data from node bytes array.
        public static void Read64BitItems(ref PSTReader pstObj,
                    _64Bit_IndexNode headerData)
        {
           Read_64Bit_DescriptorItems(ref pstObj, headerData);
        }

        // Read 32bit descriptor items data from node bytes array.
        private static void Read_32Bit_DescriptorItems(ref PSTReader pstObj,
                    _32Bit_IndexNode headerData)
        {
            try
            {
                // Only leaf nodes (level 0) with exactly 16-byte records are read; any other node
                // is passed over with no message and adds nothing.
                if (headerData.nodeLevel == 0 && headerData.itemSize == 16)
                {
                    // A single 16-byte buffer is refilled for every record.
                    byte[] itemsArray = new byte[16];

                    for (int i = 0; i < headerData.numberOfItems; i++)
                    {
                        // Descriptor node
                        Buffer.BlockCopy(headerData.nodeItemsData, i * 16, itemsArray, 0, itemsArray.Length);
                        // Record i starts at byte i*16: with numberOfItems 3 the records come from
                        // offsets 0, 16 and 32. If nodeItemsData holds fewer than numberOfItems*16
                        // bytes, BlockCopy throws, the catch shows the message, and items added
                        // before that point stay in the dictionaries.
                        _32Bit_DescriptorItem item = new _32Bit_DescriptorItem(itemsArray);

                        if (i < headerData.numberOfItems)
                        {
                            Add_32Bit_ItemToList(ref pstObj, item);
                        }
                        else
                        {
                            Add_32Bit_LostItemToList(ref pstObj, item);
                        }

                    }
                }
            }
            catch (Exception exp)
            {
                // The exception stops here, so the caller cannot tell a partial read from a full
                // one.
                Constants.ShowExceptionMessage(exp);
            }
        }

        // Read 64bit descriptor items data from node bytes array.
        private static void Read_64Bit_DescriptorItems(ref PSTReader pstObj,
                    _64Bit_IndexNode headerData)
        {
            try
            {
                // Same gate as the 32-bit reader, but the 64-bit layout needs 32-byte records.
                if (headerData.nodeLevel == 0 && headerData.itemSize == 32)
                {
                    byte[] itemsArray = new byte[32];

                    for (int i = 0; i < headerData.numberOfItems; i++)
                    {
                        // Descriptor node

                        Buffer.BlockCopy(headerData.nodeItemsData, i * 32, itemsArray, 0, itemsArray.Length);
                        // Record i starts at byte i*32: with numberOfItems 3 the offsets are 0, 32
                        // and 64.
                        _64Bit_DescriptorItem item = new _64Bit_DescriptorItem(itemsArray);

                        if (i < headerData.numberOfItems)
                        {
                            Add_64Bit_ItemToList(ref pstObj, item);
                        }
                        else
                        {
                            Add_64Bit_LostItemToList(ref pstObj, item);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// Groups the item under its parent; an identifier already present for that parent keeps
        /// its first item and the new one is ignored.
        /// </summary>
        private static void Add_64Bit_ItemToList(ref PSTReader pstObj,
                   _64Bit_DescriptorItem item)
        {
            if (pstObj._64Bit_DescriptorItems.ContainsKey(item.parentIndexIdentifier))
            {
                SortedDictionary<Int64, _64Bit_DescriptorItem> tempSortedList = new SortedDictionary<Int64, _64Bit_DescriptorItem>();

                // TryGetValue replaces the dictionary just made with the stored one; since
                // SortedDictionary is a reference type, adding to it changes the map held by
                // pstObj, so nothing has to be written back.
                if (pstObj._64Bit_DescriptorItems.TryGetValue(item.parentIndexIdentifier, out tempSortedList))
                {
                    if (!tempSortedList.ContainsKey(item.identifier))
                    {
                        tempSortedList.Add(item.identifier, item);
                    }
                }
            }
            else
            {
                // First item seen for this parent: a new inner map is created holding just this
                // item.
                SortedDictionary<Int64, _64Bit_DescriptorItem> tempSortedList = new SortedDictionary<Int64, _64Bit_DescriptorItem>();

                tempSortedList.Add(item.identifier, item);

                pstObj._64Bit_DescriptorItems.Add(item.parentIndexIdentifier, tempSortedList);
            }
        }

        /// <summary>
        /// Same grouping and duplicate rule as Add_64Bit_ItemToList, with int identifiers and the
        /// 32-bit dictionary.
        /// </summary>
        private static void Add_32Bit_ItemToList(ref PSTReader pstObj,
                    _32Bit_DescriptorItem item)
        {
            if (pstObj._32Bit_DescriptorItems.ContainsKey(item.parentIndexIdentifier))
            {
                SortedDictionary<int, _32Bit_DescriptorItem> tempSortedList = new SortedDictionary<int, _32Bit_DescriptorItem>();

                if (pstObj._32Bit_DescriptorItems.TryGetValue(item.parentIndexIdentifier, out tempSortedList))
                {
                    if (!tempSortedList.ContainsKey(item.identifier))
                    {
                        tempSortedList.Add(item.identifier, item);
                    }
                }
            }
            else
            {
                SortedDictionary<int, _32Bit_DescriptorItem> tempSortedList = new SortedDictionary<int, _32Bit_DescriptorItem>();

                tempSortedList.Add(item.identifier, item);

                pstObj._32Bit_DescriptorItems.Add(item.parentIndexIdentifier, tempSortedList);
            }
        }

        /// <summary>
        /// Same grouping and duplicate rule as Add_64Bit_ItemToList, but into the separate
        /// lost-items dictionary, so these entries stay apart from the regular ones for the same
        /// parent.
        /// </summary>
        private static void Add_64Bit_LostItemToList(ref PSTReader pstObj,
                    _64Bit_DescriptorItem item)
        {
            if (pstObj._64Bit_LostDescriptorItems.ContainsKey(item.parentIndexIdentifier))
            {
                SortedDictionary<Int64, _64Bit_DescriptorItem> tempSortedList = new SortedDictionary<Int64, _64Bit_DescriptorItem>();

                if (pstObj._64Bit_LostDescriptorItems.TryGetValue(item.parentIndexIdentifier, out tempSortedList))
                {
                    if (!tempSortedList.ContainsKey(item.identifier))
                    {
                        tempSortedList.Add(item.identifier, item);
                    }
                }
            }
            else
            {
                SortedDictionary<Int64, _64Bit_DescriptorItem> tempSortedList = new SortedDictionary<Int64, _64Bit_DescriptorItem>();

                tempSortedList.Add(item.identifier, item);

                pstObj._64Bit_LostDescriptorItems.Add(item.parentIndexIdentifier, tempSortedList);
            }
        }

        /// <summary>
        /// Same as Add_64Bit_LostItemToList for 32-bit items keyed by int identifiers.
        /// </summary>
        private static void Add_32Bit_LostItemToList(ref PSTReader pstObj,
                    _32Bit_DescriptorItem item)
        {
            if (pstObj._32Bit_LostDescriptorItems.ContainsKey(item.parentIndexIdentifier))
            {
                SortedDictionary<int, _32Bit_DescriptorItem> tempSortedList = new SortedDictionary<int, _32Bit_DescriptorItem>();

                if (pstObj._32Bit_LostDescriptorItems.TryGetValue(item.parentIndexIdentifier, out tempSortedList))
                {
                    if (!tempSortedList.ContainsKey(item.identifier))
                    {
                        tempSortedList.Add(item.identifier, item);
                    }
                }
            }
            else
            {
                SortedDictionary<int, _32Bit_DescriptorItem> tempSortedList = new SortedDictionary<int, _32Bit_DescriptorItem>();

                tempSortedList.Add(item.identifier, item);

                pstObj._32Bit_LostDescriptorItems.Add(item.parentIndexIdentifier, tempSortedList);
            }
        }
    }
}
