/*
 * Builds the checkable tree of folders and recovered items for a loaded PST file. BuildTree takes
 * the 32-bit or 64-bit path from the static PSTReader.PstType, walks the folders down from the
 * root folder item, counts each folder's items through MessageItems and records each added
 * folder's identifier in folderIdentifiersList. Descriptor groups whose key is not in that list
 * then become "Lost Folder" nodes. The identifier lists from LostItemsFinder, compared against the
 * item identifiers of all descriptors, become the lost email, appointment, contact and task nodes.
 * emailsCount sums the count of every node that shows one, and the whole tree is expanded and
 * checked before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OutlookRecovery.PST
    {
    public class PSTTreeBuilder
        {
        CustomTreeNode _rootNode;
        public PSTReader PstObj;
        /// <summary>
        /// Only ever added to, so it holds the totals of every BuildTree call made on this
        /// instance.
        /// </summary>
        public int emailsCount = 0;
        /// <summary>
        /// Filled by the folder walk and read by the lost-folder builders, which need the walk to
        /// have run first; it is created only when a descriptor table is loaded.
        /// </summary>
        private List<long> folderIdentifiersList;

        /// <summary>
        /// The same reader is passed by ref to every MessageItems and PSTTreeItem built in this
        /// class.
        /// </summary>
        public PSTTreeBuilder(ref PSTReader pstObj)
            {
            this.PstObj = pstObj;
            }

        public CustomTreeNode BuildTree()
            {
            // When neither descriptor table is loaded, no folder tree is built and an empty root
            // node is made below instead.
            if (PstObj._64Bit_DescriptorItems != null || PstObj._32Bit_DescriptorItems != null)
                {
                folderIdentifiersList = new List<long>();
                MessageItems messageItems = new MessageItems(ref PstObj);
                PSTTreeItem folderItem = null;
                // The name read through MessageItems becomes the root node's label.
                string name = messageItems.GetMessageItemName();

                if (PSTReader.PstType == PSTType.SixtyFour)
                    {
                    _rootNode = new CustomTreeNode(name, null, PSTItemType.None);
                    folderItem = new PSTTreeItem(ref PstObj).GetRootFolderItem(ref PstObj);

                    // The folder walk must come first, because the lost-folder pass skips every
                    // descriptor group whose key the walk recorded.
                    Build64BitPSTTree(_rootNode, folderItem);
                    Build64BitLostTreeItems(_rootNode);
                    }
                else if (PSTReader.PstType == PSTType.ThirtyTwo)
                    {
                    _rootNode = new CustomTreeNode(name, null, PSTItemType.None);
                    folderItem = new PSTTreeItem(ref PstObj).GetRootFolderItem(ref PstObj);

                    Build32BitPSTTree(_rootNode, folderItem);
                    Build32BitLostTreeItems(_rootNode);
                    }
                }

            // Reached with a null root when no descriptor table is loaded or PstType matched
            // neither branch; an unnamed root is made so lost-item nodes can still be attached,
            // and BuildTree never returns null.
            if (_rootNode == null)
                _rootNode = new CustomTreeNode("", null, PSTItemType.None);

            // Runs for every file, also when no folder tree was built; the four identifier lists
            // read below come from this object after PSTTableItemCounting.
            LostItemsFinder lostItemsFinderObj = new LostItemsFinder();
            lostItemsFinderObj.PSTTableItemCounting(PstObj);

            // The helper returns a new list in every case, possibly empty, so the null check below
            // always passes.
            List<long> allEmailsList = this.GetDescriptorEmailItemsList();

            if (allEmailsList != null)
                {
                if (lostItemsFinderObj.emailsIdentifiers.Count > 0)
                    {
                    // Each category turns the CompareLists result of its own identifiers and
                    // allEmailsList into a tree item, counts it with SetPSTTreeItemCount, and adds
                    // the node only when that count is above zero.
                    var lostList = SaveByteArrayToFile.CompareLists(lostItemsFinderObj.emailsIdentifiers, allEmailsList);

                    PSTTreeItem treeItem = new PSTTreeItem(lostList, ref PstObj);
                    CustomTreeNode lostNode = new CustomTreeNode("", treeItem, PSTItemType.Email);
                    // The item type returned here is not used; the node's type was fixed to Email
                    // when the node was made.
                    this.SetPSTTreeItemCount(treeItem);

                    if (treeItem.MessageCount > 0)
                        {
                        lostNode.treeItem = treeItem;
                        // Labels follow the folder format; for example, 12 items give "Lost Emails
                        // (12 )".
                        lostNode.Text = "Lost Emails  (" + treeItem.MessageCount + " )";
                        _rootNode.Nodes.Add(lostNode);
                        this.emailsCount += treeItem.MessageCount;
                        }
                    }

                if (lostItemsFinderObj.appointmentIdentifiers.Count > 0)
                    {
                    // Appointments, contacts and tasks are compared with the same allEmailsList,
                    // which holds the item identifiers of all descriptors in the range that
                    // GetDescriptorEmailItemsList selects.
                    var lostList = SaveByteArrayToFile.CompareLists(lostItemsFinderObj.appointmentIdentifiers, allEmailsList);

                    PSTTreeItem treeItem = new PSTTreeItem(lostList, ref PstObj);
                    CustomTreeNode lostNode = new CustomTreeNode("", treeItem, PSTItemType.Appointment);
                    this.SetPSTTreeItemCount(treeItem);

                    if (treeItem.MessageCount > 0)
                        {
                        lostNode.Text = "Lost Appointments  (" + treeItem.MessageCount + " )";
                        _rootNode.Nodes.Add(lostNode);
                        this.emailsCount += treeItem.MessageCount;
                        }
                    }

                if (lostItemsFinderObj.contactsIdentifiers.Count > 0)
                    {
                    var lostList = SaveByteArrayToFile.CompareLists(lostItemsFinderObj.contactsIdentifiers, allEmailsList);

                    PSTTreeItem treeItem = new PSTTreeItem(lostList, ref PstObj);
                    CustomTreeNode lostNode = new CustomTreeNode("", treeItem, PSTItemType.Contact);
                    this.SetPSTTreeItemCount(treeItem);

                    if (treeItem.MessageCount > 0)
                        {
                        lostNode.Text = "Lost Contacts  (" + treeItem.MessageCount + " )";
                        _rootNode.Nodes.Add(lostNode);
                        this.emailsCount += treeItem.MessageCount;
                        }
                    }

                if (lostItemsFinderObj.tasksIdentifiers.Count > 0)
                    {
                    var lostList = SaveByteArrayToFile.CompareLists(lostItemsFinderObj.tasksIdentifiers, allEmailsList);

                    PSTTreeItem treeItem = new PSTTreeItem(lostList, ref PstObj);
                    CustomTreeNode lostNode = new CustomTreeNode("", treeItem, PSTItemType.Task);
                    this.SetPSTTreeItemCount(treeItem);

                    if (treeItem.MessageCount > 0)
                        {
                        lostNode.Text = "Lost Tasks  (" + treeItem.MessageCount + " )";
                        _rootNode.Nodes.Add(lostNode);
                        this.emailsCount += treeItem.MessageCount;
                        }
                    }
                }

            // Expanding and checking happen last, so the nodes for every folder and lost category
            // start shown and selected.
            _rootNode.ExpandAll();
            CheckAllNodes(_rootNode);
            return _rootNode;
            }

        /// <summary>
        /// Recurses depth first through Nodes, so the recursion depth matches the tree depth.
        /// </summary>
        private void CheckAllNodes(CustomTreeNode node)
            {
            node.Checked = true;

            foreach (CustomTreeNode x in node.Nodes)
                {
                x.Checked = true;
                CheckAllNodes(x);
                }
            }

        /// <summary>
        /// For each child folder of folderItem, reads its items, labels the node with their count,
        /// and recurses into it when it has child items. The node is attached under node only when
        /// it has items or children and a non-empty Text. Grandchildren are added under childFolder
        /// before childFolder itself is attached.
        /// </summary>
        private void Build32BitPSTTree(CustomTreeNode node, PSTTreeItem folderItem)
            {
            var subFolders = folderItem.GetChildrenFolders(ref PstObj);

            if (subFolders != null)
                {
                if (subFolders.Count > 0)
                    {
                    for (int x = 0; x < subFolders.Count; x++)
                        {
                        var subItem = subFolders[x];
                        var itemName = subItem.GetFolderItemName(ref PstObj);

                        MessageItems messageItems = new MessageItems(ref PstObj, subItem);

                        // Both type branches make the same call: a non-zero Identifier is read
                        // through its value cast to int, and an Identifier of 0 falls back to the
                        // item's LostEmailIdentifiers list.
                        if (PstObj._32Bit_DescriptorItems != null || PstObj._64Bit_DescriptorItems != null)
                            {
                            if (PSTReader.PstType == PSTType.SixtyFour)
                                {
                                if (subItem.Identifier != 0)
                                    {
                                    messageItems.ReadEmailItems((int)(subItem.Identifier));
                                    }
                                else
                                    {
                                    messageItems.ReadEmailItems(subItem.LostEmailIdentifiers);
                                    }
                                }
                            else if (PSTReader.PstType == PSTType.ThirtyTwo)
                                {
                                if (subItem.Identifier != 0)
                                    {
                                    messageItems.ReadEmailItems((int)(subItem.Identifier));
                                    }
                                else
                                    {
                                    messageItems.ReadEmailItems(subItem.LostEmailIdentifiers);
                                    }
                                }
                            }

                        // The node keeps PSTItemType.None unless at least one item was read;
                        // MessageCount is left unchanged when EmailItems is null.
                        PSTItemType pstItemType = PSTItemType.None;
                        if (messageItems.EmailItems != null)
                            {
                            if (messageItems.EmailItems.Count > 0)
                                pstItemType = messageItems.GetPSTAllObjectType();
                            }

                        if (messageItems.EmailItems != null)
                            {
                            subItem.MessageCount = messageItems.EmailItems.Count;
                            }

                        CustomTreeNode childFolder = new CustomTreeNode(itemName, subItem, pstItemType);
                        List<_32Bit_DescriptorItem> childItemsFolder = subItem.Get32BitSubFolders(ref PstObj);

                        // A folder with items shows its count in the label and adds it to
                        // emailsCount; for example, a folder named A with 5 items becomes "A  (5
                        // )" and adds 5.
                        if (subItem.MessageCount > 0)
                            {
                            childFolder.Text = itemName + "  (" + subItem.MessageCount + " )";
                            this.emailsCount += subItem.MessageCount;
                            }

                        int count = subItem.Get32BitChildItems(ref PstObj).Count;
                        if (count > 0)
                            {
                            Build32BitPSTTree(childFolder, subItem);
                            }

                        // A folder with no items is dropped, together with the subtree just built
                        // under it, when it also has no child items or has an empty name; a folder
                        // with items always has a non-empty Text by this point.
                        if ((subItem.MessageCount > 0 || count > 0) && childFolder.Text != "")
                            {
                            // Only attached folders are recorded, and the lost-folder pass skips
                            // only recorded keys.
                            folderIdentifiersList.Add(subItem.Identifier);
                            node.Nodes.Add(childFolder);
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Follows the same steps as Build32BitPSTTree, except that every child folder is attached
        /// and recorded whatever its count, children or name.
        /// </summary>
        private void Build64BitPSTTree(CustomTreeNode node, PSTTreeItem folderItem)
            {
            var subFolders = folderItem.GetChildrenFolders(ref PstObj);

            if (subFolders != null)
                {
                if (subFolders.Count > 0)
                    {
                    for (int x = 0; x < subFolders.Count; x++)
                        {
                        var subItem = subFolders[x];
                        var itemName = subItem.GetFolderItemName(ref PstObj);

                        PSTItemType pstItemType = PSTItemType.None;

                        MessageItems messageItems = new MessageItems(ref PstObj, subItem);

                        if (PstObj._32Bit_DescriptorItems != null || PstObj._64Bit_DescriptorItems != null)
                            {
                            if (PSTReader.PstType == PSTType.SixtyFour)
                                {
                                if (subItem.Identifier != 0)
                                    {
                                    messageItems.ReadEmailItems((int)(subItem.Identifier));
                                    }
                                else
                                    {
                                    messageItems.ReadEmailItems(subItem.LostEmailIdentifiers);
                                    }
                                }
                            else if (PSTReader.PstType == PSTType.ThirtyTwo)
                                {
                                if (subItem.Identifier != 0)
                                    {
                                    messageItems.ReadEmailItems((int)(subItem.Identifier));
                                    }
                                else
                                    {
                                    messageItems.ReadEmailItems(subItem.LostEmailIdentifiers);
                                    }
                                }
                            }

                        if (messageItems.EmailItems != null)
                            {
                            if (messageItems.EmailItems.Count > 0)
                                pstItemType = messageItems.GetPSTAllObjectType();
                            }

                        if (messageItems.EmailItems != null)
                            {
                            subItem.MessageCount = messageItems.EmailItems.Count;
                            }

                        CustomTreeNode childFolder = new CustomTreeNode(itemName, subItem, pstItemType);
                        List<_64Bit_DescriptorItem> childItemsFolder = subItem.Get64BitSubFolders(ref PstObj);

                        if (subItem.MessageCount > 0)
                            {
                            childFolder.Text = itemName + "  (" + subItem.MessageCount + " )";
                            this.emailsCount += subItem.MessageCount;
                            }

                        // Child items are counted only to decide on recursion; the recursive call
                        // fills childFolder before it is attached below.
                        int count = subItem.Get64BitChildItems(ref PstObj).Count;
                        if (count > 0)
                            {
                            Build64BitPSTTree(childFolder, subItem);
                            }

                        folderIdentifiersList.Add(subItem.Identifier);
                        node.Nodes.Add(childFolder);
                        }
                    }
                }
            }

        /// <summary>
        /// Reads the items of treeItem the same way as the folder walk and stores their number in
        /// MessageCount. Returns the type from GetPSTAllObjectType, or None when no items were
        /// read; MessageCount keeps its old value when EmailItems is null.
        /// </summary>
        private PSTItemType SetPSTTreeItemCount(PSTTreeItem treeItem)
            {
            PSTItemType pstItemType = PSTItemType.None;
            MessageItems messageItems = new MessageItems(ref PstObj, treeItem);

            if (PstObj._32Bit_DescriptorItems != null || PstObj._64Bit_DescriptorItems != null)
                {
                if (PSTReader.PstType == PSTType.SixtyFour)
                    {
                    if (treeItem.Identifier != 0)
                        {
                        messageItems.ReadEmailItems((int)(treeItem.Identifier));
                        }
                    else
                        {
                        messageItems.ReadEmailItems(treeItem.LostEmailIdentifiers);
                        }
                    }
                else if (PSTReader.PstType == PSTType.ThirtyTwo)
                    {
                    if (treeItem.Identifier != 0)
                        {
                        messageItems.ReadEmailItems((int)(treeItem.Identifier));
                        }
                    else
                        {
                        messageItems.ReadEmailItems(treeItem.LostEmailIdentifiers);
                        }
                    }
                }

            if (messageItems.EmailItems != null)
                {
                if (messageItems.EmailItems.Count > 0)
                    pstItemType = messageItems.GetPSTAllObjectType();
                }

            if (messageItems.EmailItems != null)
                {
                treeItem.MessageCount = messageItems.EmailItems.Count;
                }

            return pstItemType;
            }

        /// <summary>
        /// Walks every group and every descriptor of the table that matches PstType, collecting
        /// offsetItemIdentifier from each descriptor whose identifier lies strictly between
        /// 0x100000 and 0x210000. Returns an empty list when that table is not loaded.
        /// </summary>
        private List<long> GetDescriptorEmailItemsList()
            {
            List<long> identifiers = new List<long>();

            if (PSTReader.PstType == PSTType.ThirtyTwo && PstObj._32Bit_DescriptorItems != null)
                {
                List<int> keysList = new List<int>(PstObj._32Bit_DescriptorItems.Keys);

                for (int x = 0; x < keysList.Count; x++)
                    {
                    SortedDictionary<int, _32Bit_DescriptorItem> tempDictObj = new SortedDictionary<int, _32Bit_DescriptorItem>();
                    // The dictionary made on the line above is replaced by the out value; the key
                    // comes from the same table, so the lookup finds it.
                    if (PstObj._32Bit_DescriptorItems.TryGetValue(keysList[x], out tempDictObj))
                        {
                        List<int> SubKeysList = new List<int>(tempDictObj.Keys);

                        for (int z = 0; z < SubKeysList.Count; z++)
                            {
                            _32Bit_DescriptorItem descItem = new _32Bit_DescriptorItem();
                            if (tempDictObj.TryGetValue(SubKeysList[z], out descItem))
                                {
                                // Both bounds are exclusive, so the identifiers 0x100000 and
                                // 0x210000 themselves are left out.
                                if (descItem.identifier < 0x210000 && descItem.identifier > 0x100000)
                                    {
                                    identifiers.Add(descItem.offsetItemIdentifier);
                                    }
                                }
                            }
                        }
                    }
                }
            else if (PSTReader.PstType == PSTType.SixtyFour && PstObj._64Bit_DescriptorItems != null)
                {
                List<long> keysList = new List<long>(PstObj._64Bit_DescriptorItems.Keys);

                for (int x = 0; x < keysList.Count; x++)
                    {
                    SortedDictionary<long, _64Bit_DescriptorItem> tempDictObj = new SortedDictionary<long, _64Bit_DescriptorItem>();
                    if (PstObj._64Bit_DescriptorItems.TryGetValue(keysList[x], out tempDictObj))
                        {
                        List<long> SubKeysList = new List<long>(tempDictObj.Keys);

                        for (int z = 0; z < SubKeysList.Count; z++)
                            {
                            _64Bit_DescriptorItem descItem = new _64Bit_DescriptorItem();
                            if (tempDictObj.TryGetValue(SubKeysList[z], out descItem))
                                {
                                if (descItem.identifier < 0x210000 && descItem.identifier > 0x100000)
                                    {
                                    identifiers.Add(descItem.offsetItemIdentifier);
                                    }
                                }
                            }
                        }
                    }
                }

            return identifiers;
            }

        /// <summary>
        /// Unlike GetDescriptorEmailItemsList, this filters on the dictionary key rather than on
        /// the descriptor's identifier field, with the same exclusive bounds; results come in the
        /// ascending key order of the SortedDictionary.
        /// </summary>
        private List<long> Get64BitEmailItemsIdentifiers(SortedDictionary<long, _64Bit_DescriptorItem> descList)
            {
            List<long> keysList = new List<long>(descList.Keys);
            List<long> identifiers = new List<long>();

            for (int x = 0; x < keysList.Count; x++)
                {
                if (keysList[x] < 0x210000 && keysList[x] > 0x100000)
                    {
                    _64Bit_DescriptorItem descItem = new _64Bit_DescriptorItem();
                    if (descList.TryGetValue(keysList[x], out descItem))
                        {
                        identifiers.Add(descItem.offsetItemIdentifier);
                        }
                    }
                }

            return identifiers;
            }

        /// <summary>
        /// The 32-bit counterpart of Get64BitEmailItemsIdentifiers, with the same key filter; it
        /// collects each passing descriptor's offsetItemIdentifier, not the int key.
        /// </summary>
        private List<long> Get32BitEmailItemsIdentifiers(SortedDictionary<int, _32Bit_DescriptorItem> descList)
            {
            List<int> keysList = new List<int>(descList.Keys);
            List<long> identifiers = new List<long>();

            for (int x = 0; x < keysList.Count; x++)
                {
                if (keysList[x] < 0x210000 && keysList[x] > 0x100000)
                    {
                    _32Bit_DescriptorItem descItem = new _32Bit_DescriptorItem();
                    if (descList.TryGetValue(keysList[x], out descItem))
                        {
                        identifiers.Add(descItem.offsetItemIdentifier);
                        }
                    }
                }

            return identifiers;
            }

        /// <summary>
        /// Each descriptor group whose key was not recorded by the folder walk is searched for item
        /// identifiers. When its items count above zero, it is added under rootNode as a numbered
        /// Lost Folder. Contains searches the list linearly, so the cost grows with the number of
        /// groups times the number of recorded folders.
        /// </summary>
        private void Build64BitLostTreeItems(CustomTreeNode rootNode)
            {
            List<long> PST64BitDescIdentifiers = new List<long>(PstObj._64Bit_DescriptorItems.Keys);
            int labelId = 0;

            for (int x = 0; x < PST64BitDescIdentifiers.Count; x++)
                {
                if (!folderIdentifiersList.Contains(PST64BitDescIdentifiers[x]))
                    {
                    SortedDictionary<long, _64Bit_DescriptorItem> descList = new SortedDictionary<long, _64Bit_DescriptorItem>();

                    if (PstObj._64Bit_DescriptorItems.TryGetValue(PST64BitDescIdentifiers[x], out descList))
                        {
                        var identifiers = this.Get64BitEmailItemsIdentifiers(descList);

                        if (identifiers.Count > 0)
                            {
                            PSTTreeItem treeItem = new PSTTreeItem(identifiers, ref PstObj);
                            PSTItemType pstType = this.SetPSTTreeItemCount(treeItem);
                            CustomTreeNode childFolder = new CustomTreeNode("", treeItem, pstType);

                            if (treeItem.MessageCount > 0)
                                {
                                // labelId grows only for added nodes and starts at 0: if groups
                                // two and four of five yield items, they become Lost Folder 0 and
                                // Lost Folder 1.
                                childFolder.Text = "Lost Folder " + labelId++ + "  (" + treeItem.MessageCount + " )";
                                rootNode.Nodes.Add(childFolder);
                                this.emailsCount += treeItem.MessageCount;
                                }
                            }
                        }
                    }
                }
            }

        private void Build32BitLostTreeItems(CustomTreeNode rootNode)
            {
            List<int> PST32BitDescIdentifiers = new List<int>(PstObj._32Bit_DescriptorItems.Keys);
            int labelId = 0;

            for (int x = 0; x < PST32BitDescIdentifiers.Count; x++)
                {
                // The int key widens to long for the comparison with the recorded folder
                // identifiers.
                if (!folderIdentifiersList.Contains(PST32BitDescIdentifiers[x]))
                    {
                    SortedDictionary<int, _32Bit_DescriptorItem> descList = new SortedDictionary<int, _32Bit_DescriptorItem>();

                    if (PstObj._32Bit_DescriptorItems.TryGetValue(PST32BitDescIdentifiers[x], out descList))
                        {
                        var identifiers = this.Get32BitEmailItemsIdentifiers(descList);

                        if (identifiers.Count > 0)
                            {
                            PSTTreeItem treeItem = new PSTTreeItem(identifiers, ref PstObj);
                            PSTItemType pstType = this.SetPSTTreeItemCount(treeItem);
                            CustomTreeNode childFolder = new CustomTreeNode("", treeItem, pstType);

                            if (treeItem.MessageCount > 0)
                                {
                                childFolder.Text = "Lost Folder " + labelId++ + "  (" + treeItem.MessageCount + " )";
                                rootNode.Nodes.Add(childFolder);
                                this.emailsCount += treeItem.MessageCount;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
