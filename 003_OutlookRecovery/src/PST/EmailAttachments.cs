/*
 * Reads one attachment's data bytes, their size and its file name out of a property table keyed by
 * property identifier. Data under identifier 0x3701 is either held inline in the entry's tableData
 * or, when externalFlag is set, found in two steps: the entry's itemEntryValue is looked up among
 * the local descriptor items under localDescIdentifier, then the block at that item's
 * offsetItemIdentifier is fetched from the PST reader reached through emailItem. PSTReader.PstType
 * decides whether the 64-bit or 32-bit descriptor struct is used. The constructor does not set
 * localDescIdentifier, so callers assign it before any external data is read. The name comes from
 * three identifiers tried in a fixed fallback order.
 */
using System;
using System.Collections.Generic;

namespace OutlookRecovery.PST
{
    public class EmailAttachments
    {
        /// <summary>
        /// Property entries of this attachment, keyed by identifier; the caller's dictionary is
        /// kept by reference, so later changes the caller makes are seen here.
        /// </summary>
        private SortedDictionary<int, _BC_LeafTableEntries> tableItems;
        /// <summary>
        /// Used only to reach the open PST reader through msgObj.PstObj when a value is stored
        /// outside the table.
        /// </summary>
        private EmailItemsReader emailItem;
        //The attachment's own sub-node block, where its externally kept values are listed
        public long localDescIdentifier;

        public EmailAttachments(EmailItemsReader emailItem, SortedDictionary<int, _BC_LeafTableEntries> tableItems)
        {
            this.tableItems = tableItems;
            this.emailItem = emailItem;
        }
        /// <summary>
        /// Measures the attachment data by the same lookup GetAttachmentData uses; for external
        /// data the whole block is read just to take its length. Any miss gives 0: no entry, no
        /// descriptor item, a zero offset, an unknown PST type, null inline data or a caught
        /// exception.
        /// </summary>
        public long GetAttachmentSize()
        {
            try
            {
                int identifier = 0x3701;

                _BC_LeafTableEntries entry = new _BC_LeafTableEntries();
                if (tableItems.TryGetValue(identifier, out entry))
                {
                    // For external values, itemEntryValue names a local descriptor item rather
                    // than holding the data itself.
                    if (entry.externalFlag)
                    {
                        if (PSTReader.PstType == PSTType.SixtyFour)
                        {
                            _64Bit_LocalDescriptorItem item = new _64Bit_LocalDescriptorItem();
                            if (emailItem.msgObj.PstObj.FindLocalDescriptorItem(entry.itemEntryValue, out item, localDescIdentifier))
                            {
                                // A zero offset is not fetched; control falls through to the final
                                // return of 0.
                                if (item.offsetItemIdentifier != 0)
                                {
                                    byte[] data = emailItem.msgObj.PstObj.GetPSTData(item.offsetItemIdentifier);
                                    return data.Length;
                                }
                            }
                        }
                        else if (PSTReader.PstType == PSTType.ThirtyTwo)
                        {
                            _32Bit_LocalDescriptorItem item = new _32Bit_LocalDescriptorItem();
                            if (emailItem.msgObj.PstObj.FindLocalDescriptorItem(entry.itemEntryValue, out item, localDescIdentifier))
                            {
                                if (item.offsetItemIdentifier != 0)
                                {
                                    byte[] data = emailItem.msgObj.PstObj.GetPSTData(item.offsetItemIdentifier);
                                    return data.Length;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (entry.tableData != null)
                            return entry.tableData.Length;
                    }
                }
            }
            catch(Exception ex)
            {
                // The exception is reported to the user and swallowed, so callers get 0 rather
                // than an exception.
                Constants.ShowExceptionMessage(ex);
            }
            return 0;
        }

        //0x3701 ("PidTagAttachDataBinary"): The attachment file data.
        public byte[] GetAttachmentData()
        {
            // Same path as GetAttachmentSize but returns the bytes, or null when the entry is
            // absent, the lookup fails or an exception is caught. Inline data is returned as the
            // very array held in the entry, so changing the result changes the table entry.
            try
            {
                int identifier = 0x3701;
                byte[] data = null;
                _BC_LeafTableEntries entry = new _BC_LeafTableEntries();
                if (tableItems.TryGetValue(identifier, out entry))
                {
                    if (entry.externalFlag)
                    {
                        if (PSTReader.PstType == PSTType.SixtyFour)
                        {
                            _64Bit_LocalDescriptorItem item = new _64Bit_LocalDescriptorItem();
                            if (emailItem.msgObj.PstObj.FindLocalDescriptorItem(entry.itemEntryValue, out item, localDescIdentifier))
                            {
                                if (item.offsetItemIdentifier != 0)
                                {
                                    data = emailItem.msgObj.PstObj.GetPSTData(item.offsetItemIdentifier);
                                    return data;
                                }
                            }
                        }
                        else if (PSTReader.PstType == PSTType.ThirtyTwo)
                        {
                            _32Bit_LocalDescriptorItem item = new _32Bit_LocalDescriptorItem();
                            if (emailItem.msgObj.PstObj.FindLocalDescriptorItem(entry.itemEntryValue, out item, localDescIdentifier))
                            {
                                if (item.offsetItemIdentifier != 0)
                                {
                                    data = emailItem.msgObj.PstObj.GetPSTData(item.offsetItemIdentifier);
                                    return data;
                                }
                            }
                        }
                    }
                    else if (entry.tableData != null)
                    {
                        return entry.tableData;
                    }
                }
            }
            catch(Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return null;
        }

        /// <summary>
        /// Decodes the entry under identifier with TableItemName according to its itemDataType,
        /// then passes the text through Constants.FormatFileName. A missing entry or a caught
        /// exception still sends the initial empty string through FormatFileName.
        /// </summary>
        public string GetFileName(int identifier)
        {
            string name = "";
            try
            {
                _BC_LeafTableEntries entry = new _BC_LeafTableEntries();
                if (tableItems.TryGetValue(identifier, out entry))
                {
                    name = TableItemName.GetTableItemName(entry.tableData, (int)entry.itemDataType);
                }
            }
            catch(Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            name = Constants.FormatFileName(name);
            return name;
        }

        public string GetAttachmentFileName()
        {
            try
            {
                // Fallback order is 0x3707, then 0x3704, then 0x3001; each later identifier is
                // tried only while the previous result is null or empty.
                string FileName = GetFileName(0x3707);
                if (string.IsNullOrEmpty(FileName))
                {
                    FileName = GetFileName(0x3704);
                }
                if (string.IsNullOrEmpty(FileName))
                {
                    FileName = GetFileName(0x3001);
                }

                // The chosen name goes through FormatFileName again here, after GetFileName has
                // already applied it once.
                FileName = Constants.FormatFileName(FileName);
                return FileName;
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return null;
        }
    }
}
