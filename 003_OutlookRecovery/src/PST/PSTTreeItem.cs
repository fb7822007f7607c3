/*
 * Represents one folder of a PST file by its descriptor identifier and answers questions about it
 * from the PSTReader's descriptor maps. Most methods branch on the static PSTReader.PstType and
 * run the same logic over the 64-bit or 32-bit types. Any other PstType gives null, an empty list,
 * 0 or unchanged state. Children come from the reader's dictionary for this parent: identifiers
 * below 1048576 are subfolders, and higher ones are added to MessageCount. Folder properties such
 * as the display name are read by resolving the descriptor to an offset item and building an
 * AllTablesItemsList.
 */
using System;
using System.Collections.Generic;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Class to store folder items in a tree structure.
    /// </summary>
    public class PSTTreeItem
    {
        /// <summary>
        /// Set only by the constructor that takes an identifier list. It stays null for every other
        /// constructor.
        /// </summary>
        public List<long> LostEmailIdentifiers;
        /// <summary>
        /// Accumulates. GetChildrenFolders and ProcessEmails both add to it, and nothing resets it,
        /// so calling either twice, or both, on the same item counts children again.
        /// </summary>
        public int MessageCount = 0;
        /// <summary>
        /// Descriptor identifier of the folder. GetFolderItemName treats 0 as the root, whose table
        /// is looked up through the fixed RootFolderIdentifier.
        /// </summary>
        public long Identifier = 0;
        /// <summary>
        /// Filled only from a 64-bit descriptor's localDescriptorsOffsetIndex. The 32-bit
        /// constructor leaves it at 0.
        /// </summary>
        public long localDesIdentifier = 0;

        public PSTTreeItem(ref PSTReader readPSTObj)
        {
        }

        public PSTTreeItem(List<long> emailIdentifiers, ref PSTReader pstObj)
        {
            // Takes MessageCount from the list's length and keeps the list itself. A null list
            // throws here.
            MessageCount = emailIdentifiers.Count;
            LostEmailIdentifiers = emailIdentifiers;
        }

        public PSTTreeItem(ref PSTReader pstObj, long identifier)
        {
            Identifier = identifier;
        }

        public PSTTreeItem(ref PSTReader readPSTObj, _64Bit_DescriptorItem descItem)
        {
            Identifier = descItem.identifier;
            localDesIdentifier = descItem.localDescriptorsOffsetIndex;
        }

        public PSTTreeItem(ref PSTReader readPSTObj, _32Bit_DescriptorItem descItem)
        {
            Identifier = descItem.identifier;
        }


        /// <summary>
        /// Fetching All Root Folder
        /// </summary>
        /// <param name="PstObj"></param>
        /// <returns></returns>
        public PSTTreeItem GetRootFolderItem(ref PSTReader PstObj)
        {
            // Mutates this item: Identifier becomes the identifier of the descriptor found for
            // RootFolderIdentifier, and the same instance is returned. For an unrecognised
            // PstType, Identifier is left as it was.
            Int32 RootFolderIdentifier = 290;

            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                _64Bit_DescriptorItem descItem = new _64Bit_DescriptorItem();
                // The long cast selects the 64-bit overload of SearchDescriptorObject.
                StaticPST.SearchDescriptorObject(ref PstObj, (long)RootFolderIdentifier, out descItem);
                Identifier = descItem.identifier;
            }
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                _32Bit_DescriptorItem descItem = new _32Bit_DescriptorItem();
                StaticPST.SearchDescriptorObject(ref PstObj, RootFolderIdentifier, out descItem);
                Identifier = descItem.identifier;
            }
            return this;
        }

        /// <summary>
        /// Fetching Root Folder Items.
        /// </summary>
        /// <param name="PstObj"></param>
        /// <returns></returns>
        public SortedDictionary<int, _BC_LeafTableEntries> GetFolderItems(ref PSTReader PstObj)
        {
            Int32 RootFolderIdentifier = 290;

            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                _64Bit_DescriptorItem descItem = new _64Bit_DescriptorItem();
                StaticPST.SearchDescriptorObject(ref PstObj, (long)RootFolderIdentifier, out descItem);
                // The descriptor names an offset item. An identifier of 0 or less on that item is
                // treated as not found, and the method returns null instead of building a table.
                _64Bit_OffsetItem Offset = PstObj.Get64BitOffsetItem(descItem.offsetItemIdentifier);

                if (Offset.identifier > 0)
                {
                    AllTablesItemsList allList = new AllTablesItemsList(ref PstObj, Offset);
                    // Returns the folder's property entries keyed by integer property id.
                    // GetFolderItemName reads the display name from this dictionary.
                    return allList.Get_BC_ItemsList();
                }
            }
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                _32Bit_DescriptorItem descItem = new _32Bit_DescriptorItem();
                StaticPST.SearchDescriptorObject(ref PstObj, RootFolderIdentifier, out descItem);
                _32Bit_OffsetItem Offset = PstObj.Get32BitOffsetItem(descItem.offsetItemIdentifier);

                if (Offset.identifier > 0)
                {
                    // The 32-bit AllTablesItemsList constructor takes the reader without ref,
                    // unlike the 64-bit one.
                    AllTablesItemsList allList = new AllTablesItemsList(PstObj, Offset);
                    return allList.Get_BC_ItemsList();
                }
            }
            return null;
        }

        /// <summary>
        /// Fetching Folder Item Based On Identifier.
        /// </summary>
        /// <param name="PstObj"></param>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public SortedDictionary<int, _BC_LeafTableEntries> GetFolderItems(ref PSTReader PstObj, long identifier)
        {
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                _64Bit_DescriptorItem descItem = new _64Bit_DescriptorItem();
                StaticPST.SearchDescriptorObject(ref PstObj, identifier, out descItem);
                _64Bit_OffsetItem Offset = PstObj.Get64BitOffsetItem(descItem.offsetItemIdentifier);

                if (Offset.identifier > 0)
                {
                    AllTablesItemsList allList = new AllTablesItemsList(ref PstObj, Offset);
                    return allList.Get_BC_ItemsList();
                }
            }
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                _32Bit_DescriptorItem descItem = new _32Bit_DescriptorItem();
                // The explicit cast keeps only the low 32 bits in an unchecked context, so an
                // identifier above int.MaxValue looks up a different descriptor.
                int _identifier = (int)identifier;
                StaticPST.SearchDescriptorObject(ref PstObj, _identifier, out descItem);
                _32Bit_OffsetItem Offset = PstObj.Get32BitOffsetItem(descItem.offsetItemIdentifier);

                if (Offset.identifier > 0)
                {
                    AllTablesItemsList allList = new AllTablesItemsList(PstObj, Offset);
                    return allList.Get_BC_ItemsList();
                }
            }
            return null;
        }

        /// <summary>
        /// Fetching Folders of Desired Folder.
        /// </summary>
        /// <param name="PstObj"></param>
        /// <returns></returns>
        public List<PSTTreeItem> GetChildrenFolders(ref PSTReader PstObj)
        {
            List<PSTTreeItem> childFolders = new List<PSTTreeItem>();

            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                List<_64Bit_DescriptorItem> _64Bit_DescriptorFolders = new List<_64Bit_DescriptorItem>();
                SortedDictionary<long, _64Bit_DescriptorItem> _64Bit_DescriptorItems = new SortedDictionary<long, _64Bit_DescriptorItem>();

                long identifier = Identifier;

                // The reader maps a parent identifier to a sorted dictionary of the descriptors
                // beneath it. No entry means no children, and an empty list is returned.
                if (PstObj._64Bit_DescriptorItems.TryGetValue(identifier, out _64Bit_DescriptorItems))
                {
                    List<long> keyList = new List<long>(_64Bit_DescriptorItems.Keys);

                    for (int i = 0; i < keyList.Count; i++)
                    {
                        // The parent's own identifier can appear among its keys. It is skipped so
                        // a folder is not listed as its own child.
                        if (identifier != keyList[i])
                        {
                            _64Bit_DescriptorItem _64Bit_DescriptorItem = new _64Bit_DescriptorItem();
                            _64Bit_DescriptorItems.TryGetValue(keyList[i], out _64Bit_DescriptorItem);

                            // For example, 500000 becomes a child folder, while 1500000 and
                            // 3000000 each add one to MessageCount. Exactly 2097152 matches no
                            // branch and is ignored.
                            if (_64Bit_DescriptorItem.identifier < 1048576)
                                _64Bit_DescriptorFolders.Add(_64Bit_DescriptorItem);
                            else if (_64Bit_DescriptorItem.identifier < 2097152)
                                MessageCount++;
                            else if (_64Bit_DescriptorItem.identifier > 2097152)
                                MessageCount++;
                        }
                    }

                    for (int i = 0; i < _64Bit_DescriptorFolders.Count; i++)
                    {
                        // Children carry only their identifier. Their MessageCount stays 0 until
                        // GetChildrenFolders or GetEmailItems is called on them.
                        PSTTreeItem childItem = new PSTTreeItem(ref PstObj);
                        childItem.Identifier = _64Bit_DescriptorFolders[i].identifier;
                        childFolders.Add(childItem);
                    }
                }
            }
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                List<_32Bit_DescriptorItem> _32Bit_DescriptorFolders = new List<_32Bit_DescriptorItem>();
                SortedDictionary<Int32, _32Bit_DescriptorItem> _32Bit_DescriptorItems = new SortedDictionary<Int32, _32Bit_DescriptorItem>();

                int identifier = (Int32)Identifier;

                if (PstObj._32Bit_DescriptorItems.TryGetValue(identifier, out _32Bit_DescriptorItems))
                {
                    List<int> keyList = new List<int>(_32Bit_DescriptorItems.Keys);

                    for (int i = 0; i < keyList.Count; i++)
                    {
                        // Compares the long Identifier with an int key, which widens the key. The
                        // lookup above used the truncated int value.
                        if (Identifier != keyList[i])
                        {
                            _32Bit_DescriptorItem _32Bit_DescriptorItem = new _32Bit_DescriptorItem();
                            _32Bit_DescriptorItems.TryGetValue(keyList[i], out _32Bit_DescriptorItem);

                            if (_32Bit_DescriptorItem.identifier < 1048576)
                                _32Bit_DescriptorFolders.Add(_32Bit_DescriptorItem);

                            else if (_32Bit_DescriptorItem.identifier < 2097152)
                                MessageCount++;

                            else if (_32Bit_DescriptorItem.identifier > 2097152)
                                MessageCount++;
                        }
                    }

                    for (int i = 0; i < _32Bit_DescriptorFolders.Count; i++)
                    {
                        PSTTreeItem childItem = new PSTTreeItem(ref PstObj);
                        childItem.Identifier = _32Bit_DescriptorFolders[i].identifier;
                        childFolders.Add(childItem);
                    }
                }
            }
            return childFolders;
        }

        /// <summary>
        /// Fetching Sub Folders
        /// </summary>
        /// <param name="PstObj"></param>
        /// <returns></returns>
        public List<_32Bit_DescriptorItem> Get32BitChildItems(ref PSTReader PstObj)
        {
            // Delegates to Get32BitSubFolderItems, so it returns the same list as
            // Get32BitSubFolders.
            return Get32BitSubFolderItems(ref PstObj);
        }

        /// <summary>
        /// Fetching Sub Folders
        /// </summary>
        /// <param name="PstObj"></param>
        /// <returns></returns>
        public List<_64Bit_DescriptorItem> Get64BitChildItems(ref PSTReader PstObj)
        {
            return Get64BitSubFolderItems(ref PstObj);
        }


        /// <summary>
        /// Same child scan as GetChildrenFolders, but returns the raw descriptors below 1048576 and
        /// leaves MessageCount untouched. It does not check PstType, so the caller must pick the
        /// variant for the file's format.
        /// </summary>
        public List<_64Bit_DescriptorItem> Get64BitSubFolderItems(ref PSTReader PstObj)
        {
            List<_64Bit_DescriptorItem> subFolders = new List<_64Bit_DescriptorItem>();
            SortedDictionary<long, _64Bit_DescriptorItem> _64Bit_DescriptorItems = new SortedDictionary<long, _64Bit_DescriptorItem>();

            if (PstObj._64Bit_DescriptorItems.TryGetValue(Identifier, out _64Bit_DescriptorItems))
            {
                List<long> keyList = new List<long>(_64Bit_DescriptorItems.Keys);

                for (int i = 0; i < keyList.Count; i++)
                {
                    if (Identifier != keyList[i])
                    {
                        _64Bit_DescriptorItem sItem = new _64Bit_DescriptorItem();
                        _64Bit_DescriptorItems.TryGetValue(keyList[i], out sItem);

                        if (sItem.identifier < 1048576)
                            subFolders.Add(sItem);
                    }
                }
                return subFolders;
            }
            else
                return subFolders;
        }

        public List<_32Bit_DescriptorItem> Get32BitSubFolderItems(ref PSTReader PstObj)
        {
            List<_32Bit_DescriptorItem> subFolders = new List<_32Bit_DescriptorItem>();
            SortedDictionary<Int32, _32Bit_DescriptorItem> _32Bit_DescriptorItems = new SortedDictionary<Int32, _32Bit_DescriptorItem>();

            // Same truncating cast as the 32-bit lookups elsewhere. The comparison below then uses
            // the full long value.
            if (PstObj._32Bit_DescriptorItems.TryGetValue((Int32)Identifier, out _32Bit_DescriptorItems))
            {
                List<int> keyList = new List<int>(_32Bit_DescriptorItems.Keys);

                for (int i = 0; i < keyList.Count; i++)
                {
                    if (Identifier != keyList[i])
                    {
                        _32Bit_DescriptorItem _32Bit_DescriptorItem = new _32Bit_DescriptorItem();
                        _32Bit_DescriptorItems.TryGetValue(keyList[i], out _32Bit_DescriptorItem);

                        if (_32Bit_DescriptorItem.identifier < 1048576)
                            subFolders.Add(_32Bit_DescriptorItem);
                    }
                }
                return subFolders;
            }
            else
                return subFolders;
        }

        /// <summary>
        /// Fetching Folder Name.
        /// </summary>
        /// <param name="PstObj"></param>
        /// <returns></returns>
        public string GetFolderItemName(ref PSTReader PstObj)
        {
            SortedDictionary<int, _BC_LeafTableEntries> treeItems = null;

            // A negative Identifier matches neither branch, leaves treeItems null and yields Lost
            // Folder.
            if (Identifier == 0)
                treeItems = GetFolderItems(ref PstObj);
            else if (Identifier > 0)
                treeItems = GetFolderItems(ref PstObj, Identifier);

            if (treeItems != null)
            {
                int messageDisplayName = (int)pst_property_Enumeration.PR_DISPLAY_NAME_W;
                _BC_LeafTableEntries _bc_LeafDataObj = new _BC_LeafTableEntries();

                // Looks up the display-name property. The text is decoded by
                // TableItemName.GetTableItemName using the entry's stored data type.
                treeItems.TryGetValue(messageDisplayName, out _bc_LeafDataObj);

                string nameString = TableItemName.GetTableItemName(_bc_LeafDataObj.tableData, _bc_LeafDataObj.itemDataType);

                // Null or empty names, and folders whose table could not be built, are all
                // reported as Lost Folder, so the name alone cannot tell these cases apart.
                if (string.IsNullOrEmpty(nameString))
                    nameString = "Lost Folder";

                return nameString;
            }
            return "Lost Folder";
        }

        public List<_32Bit_DescriptorItem> Get32BitSubFolders(ref PSTReader PstObj)
        {
            return Get32BitSubFolderItems(ref PstObj);
        }

        public List<_64Bit_DescriptorItem> Get64BitSubFolders(ref PSTReader PstObj)
        {
            return Get64BitSubFolderItems(ref PstObj);
        }

        public void GetEmailItems(ref PSTReader PstObj)
        {
            // Adds this folder's message descendants to MessageCount and returns nothing. Read the
            // count from MessageCount afterwards.
            ProcessEmails(ref PstObj);
        }

        /// <summary>
        /// Counting Emails of This Folder
        /// </summary>
        /// <param name="PstObj"></param>
        private void ProcessEmails(ref PSTReader PstObj)
        {
            // Counts only descendants with identifiers above 2097152. Lower identifiers add
            // nothing here, including those between 1048576 and 2097151 that GetChildrenFolders
            // counts.
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                SortedDictionary<long, _64Bit_DescriptorItem> _64Bit_DescriptorItems = new SortedDictionary<long, _64Bit_DescriptorItem>();

                if (PstObj._64Bit_DescriptorItems.TryGetValue(Identifier, out _64Bit_DescriptorItems))
                {
                    // Guards against a null inner dictionary stored for this parent, which would
                    // otherwise fail when its keys are copied.
                    if (_64Bit_DescriptorItems != null)
                    {
                        List<long> keyList = new List<long>(_64Bit_DescriptorItems.Keys);


                        for (int i = 0; i < keyList.Count; i++)
                        {
                            // Skips the folder's own entry, as the other scans do.
                            if (Identifier != keyList[i])
                            {
                                _64Bit_DescriptorItem _64Bit_DescriptorItem = new _64Bit_DescriptorItem();
                                _64Bit_DescriptorItems.TryGetValue(keyList[i], out _64Bit_DescriptorItem);

                                if (_64Bit_DescriptorItem.identifier < 2097152)
                                {

                                }
                                else if (_64Bit_DescriptorItem.identifier > 2097152)
                                    MessageCount++;
                            }
                        }
                    }
                }
            }
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                SortedDictionary<int, _32Bit_DescriptorItem> _32Bit_DescriptorItems = new SortedDictionary<int, _32Bit_DescriptorItem>();

                if (PstObj._32Bit_DescriptorItems.TryGetValue((int)Identifier, out _32Bit_DescriptorItems))
                {
                    if (_32Bit_DescriptorItems != null)
                    {
                        List<int> keyList = new List<int>(_32Bit_DescriptorItems.Keys);

                        for (int i = 0; i < keyList.Count; i++)
                        {
                            if (Identifier != keyList[i])
                            {
                                _32Bit_DescriptorItem _32Bit_DescriptorItem = new _32Bit_DescriptorItem();
                                _32Bit_DescriptorItems.TryGetValue(keyList[i], out _32Bit_DescriptorItem);

                                if (_32Bit_DescriptorItem.identifier < 2097152)
                                {

                                }
                                else if (_32Bit_DescriptorItem.identifier > 2097152)
                                    MessageCount++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single Folder Messages Counter.
        /// </summary>
        /// <param name="PstObj"></param>
        /// <returns></returns>
        public int GetMessageItems1(ref PSTReader PstObj)
        {
            // Both formats build MessageItems with this item and ask for the count under
            // Identifier cast to int. Unlike the other counters, it returns the number instead of
            // changing MessageCount, and returns 0 for an unrecognised PstType.
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                MessageItems messageItems = new MessageItems(ref PstObj, this);
                return messageItems.NumberofMessages((int)Identifier);
            }
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                MessageItems messageItems = new MessageItems(ref PstObj, this);
                return messageItems.NumberofMessages((int)Identifier);
            }

            return 0;
        }
    }
}
