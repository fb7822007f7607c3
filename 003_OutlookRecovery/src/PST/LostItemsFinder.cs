/*
 * Sorts PST table blocks into emails, contacts, tasks and appointments by reading each block's
 * message class and recording the block's identifier in one of four public lists.
 * PSTTableItemCounting walks the reader's table blocks in key order; ReadBCItems builds a 32-bit
 * or 64-bit offset item from each block, chosen by the static PSTReader.PstType, and hands it to
 * AllTablesItemsList to get the block's property entries. UpdateCountValues then matches the
 * string under property 0x001A against fixed class names; blocks with any other class, or without
 * that property, are ignored. The lists and counts keep growing across calls, so one instance
 * accumulates results over several readers.
 */
using System;
using System.Collections.Generic;

namespace OutlookRecovery.PST
{
    public class LostItemsFinder
    {
        // EMAIL
        public List<Int64> emailsIdentifiers = null;
        // CONTACTS
        public List<Int64> contactsIdentifiers = null;
        // TASKS
        public List<Int64> tasksIdentifiers = null;
        // APPONTMENTS
        public List<Int64> appointmentIdentifiers = null;

        // Count Items
        private int emailCount = 0;
        private int contactCount = 0;
        private int taskCount = 0;
        private int appointmentCount = 0;
        // Total Count
        private int totalCount = 0;

        /// <summary>
        /// Starts with empty lists and zero counts, so UpdateCountValues can add entries without
        /// null checks.
        /// </summary>
        public LostItemsFinder()
        {
            // EMAIL
            this.emailCount = 0;
            // CONTACTS
            this.contactCount = 0;
            // TASKS
            this.taskCount = 0;
            // APPONTMENTS
            this.appointmentCount = 0;
            // TOTAL COUNT
            this.totalCount = 0;

            // EMAIL
            this.emailsIdentifiers = new List<Int64>();
            // CONTACTS
            this.contactsIdentifiers = new List<Int64>();
            // TASKS
            this.tasksIdentifiers = new List<Int64>();
            // APPONTMENTS
            this.appointmentIdentifiers = new List<Int64>();
        }

        /// <summary>
        /// Keys are copied into a list and each one is looked up again to fetch its block, visiting
        /// blocks in ascending key order. If PstTableBlocks is null, as VRAMFile.SaveRecord leaves
        /// it, building the key list throws, so a spilled record must be read back first.
        /// </summary>
        public void PSTTableItemCounting(PSTReader pstObj)
        {
            PSTTableBlocks tableBlock = new PSTTableBlocks();

            List<Int64> blockAddresses = new List<Int64>(pstObj.PstTableBlocks.Keys);
            for (int i = 0; i < pstObj.PstTableBlocks.Count; i++)
            {                
                if (pstObj.PstTableBlocks.TryGetValue(blockAddresses[i], out tableBlock))
                {        
                    // Creates a List of Identifier and Offsets of Emails, Contact, Tasks and Appoinments
                    ReadBCItems(pstObj, tableBlock, blockAddresses[i]);                              
                }
            }
        }

        /// <summary>
        /// Both branches run the same three steps with the layout-specific offset item; for any
        /// other PstType the block is skipped and nothing is counted.
        /// </summary>
        private void ReadBCItems(PSTReader pstObj, PSTTableBlocks tableBlock, Int64 identifier)
        {
            // when the PST file is Large (64-Bit)
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                _64Bit_OffsetItem offsetItem = new _64Bit_OffsetItem();
                ConvertToOffsetItem(tableBlock, ref offsetItem, identifier);

                AllTablesItemsList tablesItemsList = new AllTablesItemsList(ref pstObj, offsetItem);
                SortedDictionary<int, _BC_LeafTableEntries> tableItems = tablesItemsList.Get_BC_ItemsList();

                UpdateCountValues(tableItems, offsetItem.identifier);
            }
            // when the PST file is Small (32-Bit) 
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                _32Bit_OffsetItem offsetItem = new _32Bit_OffsetItem();
                ConvertToOffsetItem(tableBlock, ref offsetItem, identifier);

                AllTablesItemsList tablesItemsList = new AllTablesItemsList(pstObj, offsetItem);
                SortedDictionary<int, _BC_LeafTableEntries> tableItems = tablesItemsList.Get_BC_ItemsList();

                UpdateCountValues(tableItems, offsetItem.identifier);
            }
        }

        // Converts a table block to a _32Bit_OffsetItem structure
        private void ConvertToOffsetItem(PSTTableBlocks tableBlock, ref _32Bit_OffsetItem offsetItem, Int64 identifier)
        {
            // The 32-bit layout keeps offset, identifier and size in int, int and Int16 fields, so
            // the block's values are narrowed to fit.
            offsetItem.dataOffset = (int)tableBlock.startOffset;
            offsetItem.identifier = (int)identifier;
            offsetItem.size = (Int16)tableBlock.dataSize;
        }

        // Converts a table block to a _64Bit_OffsetItem structure
        private void ConvertToOffsetItem(PSTTableBlocks tableBlock, ref _64Bit_OffsetItem offsetItem, Int64 identifier)
        {
            // Keeps the full 64-bit offset; identifier and size are narrowed as in the 32-bit overload.
            offsetItem.dataOffset = tableBlock.startOffset;
            offsetItem.identifier = (int)identifier;
            offsetItem.size = (Int16)tableBlock.dataSize;
        }

        // "IPM.Note"				-	EMAIL
        // "Report.IPM.Note.IPNRN"	-	EMAIL
        // "IPM.Contact"			-	CONTACT
        // "IPM.Contact.OlTrans"	-	CONTACT
        // "IPM.Task"				-	TASK
        // "IPM.Appointment"		-	APPOINTMENT
        private void UpdateCountValues(SortedDictionary<int, _BC_LeafTableEntries> tableItems, Int64 offsetIdentifier)
        {
            // Property 0x001A holds the message class string; when a block lacks it, the block is
            // not counted at all.
            _BC_LeafTableEntries item = new _BC_LeafTableEntries();
            if (tableItems.TryGetValue(0x001A, out item))
            {
                TableItemName nameValueObj = new TableItemName();
                string valueString = TableItemName.GetTableItemName(item.tableData, item.itemDataType);
                // Matching is exact and case-sensitive, so a class such as IPM.Note.SMIME or
                // IPM.Task.Accept matches none of these and is left uncounted.
                if (valueString == "IPM.Note" || valueString == "Report.IPM.Note.IPNRN")
                {
                    // The identifier recorded is the block key after the int cast in
                    // ConvertToOffsetItem, not a file offset.
                    emailsIdentifiers.Add(offsetIdentifier);
                    emailCount++;
                    totalCount++;
                }
                else if (valueString == "IPM.Contact" || valueString == "IPM.Contact.OlTrans")
                {
                    contactsIdentifiers.Add(offsetIdentifier);
                    contactCount++;
                    totalCount++;
                }
                else if (valueString == "IPM.Task")
                {
                    tasksIdentifiers.Add(offsetIdentifier);
                    taskCount++;
                    totalCount++;
                }
                else if (valueString == "IPM.Appointment")
                {
                    appointmentIdentifiers.Add(offsetIdentifier);
                    appointmentCount++;
                    totalCount++;
                }
            }
        }
    }
}
