using System.Collections.Generic;

namespace OutlookRecovery.PST
{
    /// <summary>A message read from a PST: its property table and the sub-nodes (attachments, recipients) of its node.</summary>
    public class EmailStructure
    {
        public SortedDictionary<int, _BC_LeafTableEntries> bcTableItems;
        public LocalDescriptorsReader localDescriptors;
        public long localDescIdentifier;
    }

    /// <summary>
    /// The messages of a folder (or those found lost, by their data blocks), and the message
    /// store's name.
    /// </summary>
    public class MessageItems
    {
        //Node of the message store, and where messages start among node identifiers
        private const int MessageStoreIdentifier = 0x21;
        private const long FirstMessageIdentifier = 1048576;

        public PSTReader PstObj;
        public List<EmailStructure> EmailItems = new List<EmailStructure>();
        private PSTTreeItem folderItem;

        public MessageItems(ref PSTReader pstObj)
        {
            PstObj = pstObj;
        }

        public MessageItems(ref PSTReader pstObj, PSTTreeItem folderItem) : this(ref pstObj)
        {
            this.folderItem = folderItem;
        }

        /// <summary>How many messages the folder holds (its child nodes that are messages).</summary>
        public int NumberofMessages(int folderIdentifier)
        {
            int count = 0;
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                SortedDictionary<long, _64Bit_DescriptorItem> children;
                if (PstObj._64Bit_DescriptorItems.TryGetValue(folderIdentifier, out children))
                    foreach (long identifier in children.Keys)
                        if (identifier >= FirstMessageIdentifier) count++;
            }
            else
            {
                SortedDictionary<int, _32Bit_DescriptorItem> children;
                if (PstObj._32Bit_DescriptorItems.TryGetValue(folderIdentifier, out children))
                    foreach (int identifier in children.Keys)
                        if (identifier >= FirstMessageIdentifier) count++;
            }
            return count;
        }

        /// <summary>The display name of the message store ("" when the store is not found).</summary>
        public string GetMessageItemName()
        {
            SortedDictionary<int, _BC_LeafTableEntries> store = new PSTTreeItem(ref PstObj).GetFolderItems(ref PstObj, MessageStoreIdentifier);
            _BC_LeafTableEntries name;
            if (store == null || !store.TryGetValue((int)pst_property_Enumeration.PR_DISPLAY_NAME_W, out name))
                return "";
            return TableItemName.GetTableItemName(name.tableData, name.itemDataType) ?? "";
        }

        /// <summary>Reads the messages whose parent node is the folder.</summary>
        public void ReadEmailItems(int folderIdentifier)
        {
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                SortedDictionary<long, _64Bit_DescriptorItem> children;
                if (PstObj._64Bit_DescriptorItems.TryGetValue(folderIdentifier, out children))
                    foreach (_64Bit_DescriptorItem item in children.Values)
                        if (item.identifier >= FirstMessageIdentifier)
                            AddMessage(item.offsetItemIdentifier, item.localDescriptorsOffsetIndex);
            }
            else
            {
                SortedDictionary<int, _32Bit_DescriptorItem> children;
                if (PstObj._32Bit_DescriptorItems.TryGetValue(folderIdentifier, out children))
                    foreach (_32Bit_DescriptorItem item in children.Values)
                        if (item.identifier >= FirstMessageIdentifier)
                            AddMessage(item.offsetItemIdentifier, item.localDescriptorsOffsetIndex);
            }
        }

        /// <summary>Reads the messages held by the given data blocks (messages no folder reaches).</summary>
        public void ReadEmailItems(List<long> blockIdentifiers)
        {
            foreach (long block in blockIdentifiers)
                AddMessage(block, 0);
        }

        private void AddMessage(long block, long subNodeBlock)
        {
            SortedDictionary<int, _BC_LeafTableEntries> table = null;
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                _64Bit_OffsetItem offset = PstObj.Get64BitOffsetItem(block);
                if (offset.identifier > 0)
                    table = new AllTablesItemsList(ref PstObj, offset).Get_BC_ItemsList();
            }
            else
            {
                _32Bit_OffsetItem offset = PstObj.Get32BitOffsetItem(block);
                if (offset.identifier > 0)
                    table = new AllTablesItemsList(PstObj, offset).Get_BC_ItemsList();
            }
            if (table == null || table.Count == 0)
                return;

            EmailStructure message = new EmailStructure();
            message.bcTableItems = table;
            message.localDescIdentifier = subNodeBlock;
            EmailItems.Add(message);
        }

        /// <summary>What the folder holds, by the message class of its first message.</summary>
        public PSTItemType GetPSTAllObjectType()
        {
            foreach (EmailStructure message in EmailItems)
            {
                _BC_LeafTableEntries entry;
                if (!message.bcTableItems.TryGetValue((int)pst_property_Enumeration.PR_MESSAGE_CLASS_W, out entry))
                    continue;
                string messageClass = TableItemName.GetTableItemName(entry.tableData, entry.itemDataType) ?? "";
                if (messageClass.StartsWith("IPM.Contact")) return PSTItemType.Contact;
                if (messageClass.StartsWith("IPM.Appointment")) return PSTItemType.Appointment;
                if (messageClass.StartsWith("IPM.Task")) return PSTItemType.Task;
                if (messageClass.StartsWith("IPM.Activity")) return PSTItemType.Activity;
                return PSTItemType.Email;
            }
            return PSTItemType.None;
        }
    }
}
