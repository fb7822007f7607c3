/*
 * Reads the fields of one message out of its property table (emailStruct.bcTableItems, keyed by
 * identifier) and turns them into strings, sizes and attachment objects. Header values are decoded
 * straight from each entry's inline tableData by its itemDataType. Bodies may instead be stored
 * outside the table: the entry then names a local descriptor, whose data block is fetched through
 * msgObj.PstObj and LZFU-decoded when compressed. Most paths branch on the static
 * PSTReader.PstType, so it must be set before any call. GetAttachments first fills
 * emailStruct.localDescriptors and then walks the attachment list table to build one
 * EmailAttachments per attachment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OutlookRecovery.PST;

namespace OutlookRecovery
{
    /// <summary>
    /// Keeps no state of its own beyond the two references passed in. GetAttachments and the public
    /// SetEmailLocalDescriptorItems write emailStruct.localDescriptors, so later readers of
    /// emailStruct see that change. Every public member except the constructor catches its own
    /// exceptions, reports them through Constants.ShowExceptionMessage and returns null, 0 or an
    /// empty string.
    /// </summary>
    public class EmailItemsReader
    {
        /// <summary>
        /// Supplies the property table bcTableItems, the descriptor key localDescIdentifier and the
        /// localDescriptors slot that GetAttachments fills in.
        /// </summary>
        public EmailStructure emailStruct;
        /// <summary>
        /// Only its PstObj is used, for local descriptor lookups, block tables and raw data reads.
        /// </summary>
        public MessageItems msgObj;

        /// <summary>
        /// Keys into bcTableItems. FromName has the same value as the identifier GetSenderName
        /// uses, so both return the same string.
        /// </summary>
        private int FromName = 0x0c1a;
        private int FromEmail = 0x65;
        private int ToEmail = 0x76;
        private int ToDisplayName = 0x0e04;
        private int Subject = 0x70;

        /// <summary>
        /// Only the references are stored and nothing is checked. A null emailStruct or msgObj
        /// shows up later as an exception inside a getter, which that getter catches and turns into
        /// a null result. The ref modifier does not keep the field tied to the caller's variable:
        /// reassigning that variable afterwards does not change msgObj.
        /// </summary>
        public EmailItemsReader(ref MessageItems msgObj, EmailStructure emailStruct)
        {
            this.emailStruct = emailStruct;
            this.msgObj = msgObj;
        }

        #region methods

        /// <summary>
        /// Returns the decoded Subject entry, or null when the table has no such entry.
        /// </summary>
        public string GetEmailSubject()
        {
            try
            {
                return GetEmailItem(Subject);
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        public string GetTo()
        {
            try
            {
                // Both parts are read separately and joined. Example: "Ann" and "ann@x" give "Ann
                // <ann@x>". If the name is null and the address is "ann@x", C# concatenation
                // treats the null as empty and gives " <ann@x>".
                string val1 = GetEmailItem(ToDisplayName);
                string val2 = GetEmailItem(ToEmail);
                string result = null;
                if (val2 != null)
                {
                    val2 = "<" + val2 + ">";
                    result = val1 + " " + val2;
                }
                else
                {
                    // Without an address entry only the display name is returned, and it may
                    // itself be null.
                    result = val1;
                }
                return result;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// A single inline entry lookup, like the subject. Returns null when the entry is absent.
        /// </summary>
        public string GetBCC()
        {
            try
            {
                int look;
                look = 0xE02;
                return GetEmailItem(look);
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// Same single-entry lookup with its own identifier. Returns null when the entry is absent.
        /// </summary>
        public string GetCC()
        {
            try
            {
                int look;
                look = 0xE03;
                return GetEmailItem(look);
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// Reads the same identifier as the FromName field and has no other logic.
        /// </summary>
        public string GetSenderName
        {
            get
            {
                try
                {
                    int Displayname = 0xc1a;
                    return GetEmailItem(Displayname);
                }
                catch (Exception exp)
                {
                    Constants.ShowExceptionMessage(exp);
                }
                return null;
            }
        }

        /// <summary>
        /// A plain inline lookup. The value is not combined with the name or the address type.
        /// </summary>
        public string GetSenderEmailAddress
        {
            get
            {
                try
                {
                    int emailAddress = 0xc1f;
                    return GetEmailItem(emailAddress);
                }
                catch (Exception exp)
                {
                    Constants.ShowExceptionMessage(exp);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the inline entry as decoded by its data type, or null.
        /// </summary>
        public string GetSenderEmailType
        {
            get
            {
                try
                {
                    int emailType = 0xc1e;
                    return GetEmailItem(emailType);
                }
                catch (Exception exp)
                {
                    Constants.ShowExceptionMessage(exp);
                }
                return null;
            }
        }

        public string GetTextBody()
        {
            try
            {
                int textBody = 0x1000;
                // The plain body goes through EmailTextBodyParser, so it is HTML-encoded and every
                // "\r\n" in it becomes "<br>". A null body stays null.
                string body = GetEmailBody(textBody, true);
                return Email.EmailTextBodyParser.GetTextFormat(body);
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// The name and the address are formatted as in GetTo, e.g. "Bob &lt;bob@x&gt;". Here
        /// result stays null unless the address entry exists.
        /// </summary>
        public string GetFrom()
        {
            try
            {
                string number = GetEmailItem(FromName);
                string emailAddress = GetEmailItem(FromEmail);
                string result = null;
                if (emailAddress != null)
                {
                    emailAddress = "<" + emailAddress + ">";
                    result = number + " " + emailAddress;
                }
                return result;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// Reads the HTML body directly instead of going through GetEmailBody. An inline entry is
        /// converted by its data type. An external entry is resolved through
        /// msgObj.PstObj.FindLocalDescriptorItem and its data is read from the file. In both cases
        /// the result may be LZFU-decoded text or bytes converted by type.
        /// </summary>
        public string GetHTMLBody()
        {
            try
            {
                int htmlBody = 0x1013;

                //check for html body content
                if (emailStruct.bcTableItems.ContainsKey(htmlBody))
                {
                    //stores the html body content
                    byte[] htmlBodyData;
                    //stores the table item
                    _BC_LeafTableEntries bcLeaf;
                    // Stays 0 when the descriptor lookup fails, and GetPSTData is then called with
                    // 0.
                    long offSetItemIdentifier = 0x00;

                    //gets the item entry referance
                    if (emailStruct.bcTableItems.TryGetValue(htmlBody, out bcLeaf))
                    {
                        //check if the item contents are
                        //stored in a local descriptor item
                        if (bcLeaf.externalFlag)
                        {
                            //find the referance in local descriptor
                            if (PSTReader.PstType == PSTType.SixtyFour)
                            {
                                _64Bit_LocalDescriptorItem localDescItem;
                                if (msgObj.PstObj.FindLocalDescriptorItem(bcLeaf.itemEntryValue, out localDescItem))
                                {
                                    offSetItemIdentifier = localDescItem.offsetItemIdentifier;
                                }

                                //gets the contents of the message body
                                htmlBodyData = msgObj.PstObj.GetPSTData(offSetItemIdentifier);
                                //checks if it is compressed
                                if (LZFUCompression.IsLZFU(new ArrayManipulation(htmlBodyData)))
                                {
                                    return LZFUCompression.DecodeLZFU(new ArrayManipulation(htmlBodyData));
                                }
                                return TableItemName.GetTableItemName(htmlBodyData, bcLeaf.itemDataType);
                            }
                            if (PSTReader.PstType == PSTType.ThirtyTwo)
                            {
                                _32Bit_LocalDescriptorItem localDescItem;
                                if (msgObj.PstObj.FindLocalDescriptorItem(bcLeaf.itemEntryValue, out localDescItem))
                                {
                                    offSetItemIdentifier = localDescItem.offsetItemIdentifier;
                                }

                                //gets the contents of the message body
                                htmlBodyData = msgObj.PstObj.GetPSTData(offSetItemIdentifier);
                                //checks if it is compressed
                                if (LZFUCompression.IsLZFU(new ArrayManipulation(htmlBodyData)))
                                {
                                    return LZFUCompression.DecodeLZFU(new ArrayManipulation(htmlBodyData));
                                }
                                return TableItemName.GetTableItemName(htmlBodyData, 0);
                            }
                            // Any PstType other than the two known kinds gives no body.
                            return null;
                        }
                        //if body message is not external then
                        //use the table item default data

                        return TableItemName.GetTableItemName(bcLeaf.tableData, bcLeaf.itemDataType);
                    }
                }
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// Uses GetEmailBody with textBody false, so NUL characters are kept. In the 32-bit branch
        /// the typed conversion is used instead of the ASCII decode.
        /// </summary>
        public string GetRTFBody()
        {
            try
            {
                int rtfBody = 0x1009;
                return GetEmailBody(rtfBody, false);
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when the entry is missing, has another type, or an exception occurs. These
        /// cases cannot be told apart from a stored size of 0.
        /// </summary>
        public int GetEmailSize()
        {
            try
            {
                int size = 0xe08;
                return GetLongValueItem(size);
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return 0;
        }

        /// <summary>
        /// Shared reader for the plain and RTF bodies. textBody removes NUL characters from the
        /// decoded text; for 32-bit file data it also selects a raw ASCII decode in place of the
        /// typed conversion. Returns null when the entry is
        /// absent or unreadable.
        /// </summary>
        private string GetEmailBody(int identifier, bool textBody)
        {
            try
            {
                // After a failed TryGetValue this holds the dictionary's default value, not the
                // instance created here.
                _BC_LeafTableEntries bcLeaf = new _BC_LeafTableEntries();
                ArrayManipulation array;

                if (PSTReader.PstType == PSTType.SixtyFour)
                {
                    // In the 64-bit layout, externalFlag decides whether the content lives in a
                    // separate data block or inline in tableData.
                    if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaf))
                    {
                        long offSetItemIdentifier = 0;
                        if (bcLeaf.externalFlag)
                        {
                            _64Bit_LocalDescriptorItem localDescItem = new _64Bit_LocalDescriptorItem();
                            // When no descriptor matches, the offset stays 0 and GetPSTData is
                            // still called with it.
                            if (msgObj.PstObj.FindLocalDescriptorItem(bcLeaf.itemEntryValue, out localDescItem))
                            {
                                offSetItemIdentifier = localDescItem.offsetItemIdentifier;
                            }
                            byte[] nameStr = msgObj.PstObj.GetPSTData(offSetItemIdentifier);
                            array = new ArrayManipulation(nameStr);
                            if (LZFUCompression.IsLZFU(array))
                            {
                                // Rewinds to the first byte so DecodeLZFU starts at the header,
                                // whatever IsLZFU read.
                                array.Position = 0;
                                return LZFUCompression.DecodeLZFU(array);
                            }
                            return TableItemName.GetTableItemName(nameStr, bcLeaf.itemDataType);
                        }
                        // Inline data is checked for LZFU compression before the textBody flag is
                        // considered, so compressed inline text never reaches the NUL stripping
                        // below.
                        if (LZFUCompression.IsLZFU(new ArrayManipulation(bcLeaf.tableData)))
                        {
                            return LZFUCompression.DecodeLZFU(new ArrayManipulation(bcLeaf.tableData));
                        }

                        if (textBody)
                        {
                            // Bytes are decoded by the entry's data type, then any "\0" is
                            // stripped.
                            string data = TableItemName.GetTableItemName(bcLeaf.tableData, bcLeaf.itemDataType);
                            data = data.Replace("\0", "");
                            return data;
                        }
                        // Non-text inline entries are converted only when they carry data;
                        // otherwise control falls through to the final null.
                        if (bcLeaf.tableData != null)
                        {
                            return TableItemName.GetTableItemName(bcLeaf.tableData, bcLeaf.itemDataType);
                        }
                    }
                    else
                    {
                        if (bcLeaf.tableData != null)
                        {
                            return TableItemName.GetTableItemName(bcLeaf.tableData, bcLeaf.itemDataType);
                        }

                    }
                }
                else if (PSTReader.PstType == PSTType.ThirtyTwo)
                {
                    // In the 32-bit layout the descriptor lookup runs for every entry found,
                    // whether or not externalFlag is set. The offset stays 0 when no descriptor
                    // matches.
                    long offset = 0;
                    if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaf))
                    {
                        _32Bit_LocalDescriptorItem localDescItem = new _32Bit_LocalDescriptorItem();
                        if (msgObj.PstObj.FindLocalDescriptorItem(bcLeaf.itemEntryValue, out localDescItem))
                        {
                            offset = localDescItem.offsetItemIdentifier;
                        }

                        byte[] nameStr = msgObj.PstObj.GetPSTData(offset);
                        // When the block read gives null, the entry's inline tableData is used
                        // instead.
                        if (nameStr != null)
                        {
                            array = new ArrayManipulation(nameStr);
                            if (LZFUCompression.IsLZFU(array))
                            {
                                array.Position = 0;
                                return LZFUCompression.DecodeLZFU(array);
                            }
                            if (textBody)
                            {
                                // Plain text takes a raw ASCII decode. In .NET, bytes above 0x7F
                                // become '?'. NUL characters are then removed, so UTF-16 text made
                                // only of ASCII characters comes out readable.
                                string data = Encoding.ASCII.GetString(nameStr);
                                data = data.Replace("\0", "");
                                return data;
                            }
                            // Non-text external data is converted with data type 0.
                            return TableItemName.GetTableItemName(nameStr, 0);
                        }
                        else
                        {
                            if (bcLeaf.tableData != null)
                            {
                                return TableItemName.GetTableItemName(bcLeaf.tableData, bcLeaf.itemDataType);
                            }

                        }

                    }
                    else
                    {
                        if (bcLeaf.tableData != null)
                        {
                            return TableItemName.GetTableItemName(bcLeaf.tableData, bcLeaf.itemDataType);
                        }

                    }
                }
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// The common lookup for header fields. It returns null when the table is null or lacks the
        /// identifier. It converts only the inline tableData and never follows externalFlag, so it
        /// does not resolve an externally stored value.
        /// </summary>
        private string GetEmailItem(int identifier)
        {
            try
            {
                _BC_LeafTableEntries bcLeaf = new _BC_LeafTableEntries();
                if (emailStruct.bcTableItems != null)
                {
                    if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaf))
                    {
                        return TableItemName.GetTableItemName(bcLeaf.tableData, bcLeaf.itemDataType);
                    }
                }

            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string, not null, when the entry is absent, because GetDateTimeValue
        /// does.
        /// </summary>
        public string GetSentTime()
        {
            try
            {
                int sentTime = 0xe06;
                return GetDateTimeValue(sentTime);
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// Only entries of data type 0x03 count. Their value is taken from itemEntryValue, not from
        /// tableData. Any other type, a missing entry or an exception gives 0.
        /// </summary>
        public int GetLongValueItem(int identifier)
        {
            try
            {
                _BC_LeafTableEntries bcLeaf = new _BC_LeafTableEntries();
                if (emailStruct.bcTableItems != null)
                {
                    if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaf))
                    {
                        if (bcLeaf.itemDataType == 0x03)
                        {
                            return bcLeaf.itemEntryValue;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return 0;
        }

        /// <summary>
        /// The second null check and the TryGetValue repeat what ContainsKey already established.
        /// StaticPST.GetDateTimeValue converts the inline bytes to text. Absence or failure yields
        /// "".
        /// </summary>
        private string GetDateTimeValue(int identifier)
        {
            try
            {
                if (emailStruct.bcTableItems != null)
                {
                    if (emailStruct.bcTableItems.ContainsKey(identifier))
                    {
                        _BC_LeafTableEntries bcLeaf = new _BC_LeafTableEntries();
                        if (emailStruct.bcTableItems != null)
                        {

                            if (emailStruct.bcTableItems.TryGetValue(identifier, out bcLeaf))
                            {
                                return StaticPST.GetDateTimeValue(bcLeaf.tableData);
                            }
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return "";
        }

        /// <summary>
        /// Returns the attachment list, or null only when an exception escapes. It resolves the
        /// attachment list table through local descriptor 0x671. It reads each row's 0x67F2 entry
        /// as a reference to that attachment's own property table. Rows without that entry, or
        /// whose reference cannot be resolved, are skipped.
        /// </summary>
        public List<EmailAttachments> GetAttachments()
        {
            try
            {
                // The direct lookup by localDescIdentifier sets localDescriptors only on a hit.
                // The best-match scan runs only when the slot is still null, which includes when
                // it was already null before this call and the direct lookup missed.
                SetEmailLocalDescriptorItems(emailStruct.localDescIdentifier);
                if (emailStruct.localDescriptors == null)
                    SetEmailLocalDescriptorItems();

                List<EmailAttachments> attachments = new List<EmailAttachments>();

                //attachments list
                int localDescriptorIdentifier = 0x671;

                if (PSTReader.PstType == PSTType.SixtyFour)
                {

                    if (emailStruct.localDescriptors != null)
                    {
                        _64Bit_LocalDescriptorItem descriptorItem = new _64Bit_LocalDescriptorItem();
                        PSTTableBlocks pstTableBlock = new PSTTableBlocks();
                        if (emailStruct.localDescriptors.pstLocalDescObj._64_LocalDescriptors.TryGetValue(localDescriptorIdentifier, out descriptorItem))
                        {
                            _64Bit_OffsetItem offSetItem1 = new _64Bit_OffsetItem();
                            // If the block is not found, offSetItem1 keeps its default fields and
                            // the table reader is still built from it.
                            if (msgObj.PstObj.PstTableBlocks.TryGetValue(descriptorItem.offsetItemIdentifier, out pstTableBlock))
                            {
                                offSetItem1.dataOffset = pstTableBlock.startOffset;
                                offSetItem1.identifier = descriptorItem.offsetItemIdentifier;
                                offSetItem1.size = (short)pstTableBlock.dataSize;
                            }

                            AllTablesItemsList tables = new AllTablesItemsList(ref msgObj.PstObj, offSetItem1);

                            SortedDictionary<int, SortedDictionary<int, _7C_EntryDefinition>> tables_7C = tables.Get_7C_ItemsList();

                            // Rows are fetched by key i from 0 to Count-1, so row keys must run
                            // from 0 without gaps. A missing key throws KeyNotFoundException, and
                            // the catch then returns null for the whole list.
                            for (int i = 0; i < tables_7C.Count; i++)
                            {
                                SortedDictionary<int, _7C_EntryDefinition> item_7C = tables_7C[i];

                                _7C_EntryDefinition item;
                                if (item_7C.TryGetValue(0x67F2, out item))
                                {
                                    if (item.externalFlag)
                                    {
                                        // The first four bytes of an external entry's tableData
                                        // are read as a descriptor identifier. In this dictionary
                                        // it is widened from int to long.
                                        int reference = BitConverter.ToInt32(item.tableData, 0);

                                        _64Bit_LocalDescriptorItem descItem = new _64Bit_LocalDescriptorItem();
                                        if (emailStruct.localDescriptors.pstLocalDescObj._64_LocalDescriptors.TryGetValue(reference, out descItem))
                                        {
                                            _64Bit_OffsetItem offsetItem2 = new _64Bit_OffsetItem();
                                            PSTTableBlocks block = new PSTTableBlocks();
                                            if (msgObj.PstObj.PstTableBlocks.TryGetValue(descItem.offsetItemIdentifier, out block))
                                            {
                                                offsetItem2.dataOffset = block.startOffset;
                                                offsetItem2.identifier = descItem.offsetItemIdentifier;
                                                offsetItem2.size = (short)block.dataSize;

                                                tables = new AllTablesItemsList(ref msgObj.PstObj, offsetItem2);
                                                SortedDictionary<int, _BC_LeafTableEntries> bcTable = tables.Get_BC_ItemsList();

                                                // Each attachment shares this reader and gets its
                                                // own property table. subItemIdentifier is stored so
                                                // the attachment can reach its own descriptors.
                                                EmailAttachments attachObj = new EmailAttachments(this, bcTable);
                                                attachObj.localDescIdentifier = descItem.subItemIdentifier;
                                                attachments.Add(attachObj);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (PSTReader.PstType == PSTType.ThirtyTwo)
                {
                    if (emailStruct.localDescriptors != null)
                    {
                        _32Bit_LocalDescriptorItem localDesc = new _32Bit_LocalDescriptorItem();
                        PSTTableBlocks tableBlock = new PSTTableBlocks();
                        if (emailStruct.localDescriptors.pstLocalDescObj._32_LocalDescriptors.TryGetValue(localDescriptorIdentifier, out localDesc))
                        {
                            _32Bit_OffsetItem offSetItem1 = new _32Bit_OffsetItem();
                            // Odd identifiers are cleared to even before the block lookup, e.g.
                            // 0x1235 becomes 0x1234, while even ones pass unchanged.
                            if (localDesc.offsetItemIdentifier % 2 != 0)
                            { localDesc.offsetItemIdentifier = localDesc.offsetItemIdentifier - 1; }

                            if (msgObj.PstObj.PstTableBlocks.TryGetValue(localDesc.offsetItemIdentifier, out tableBlock))
                            {
                                offSetItem1.dataOffset = (int)tableBlock.startOffset;
                                offSetItem1.identifier = localDesc.offsetItemIdentifier;
                                offSetItem1.size = (short)tableBlock.dataSize;
                            }

                            AllTablesItemsList tables = new AllTablesItemsList(msgObj.PstObj, offSetItem1);

                            SortedDictionary<int, SortedDictionary<int, _7C_EntryDefinition>> tables_7C = tables.Get_7C_ItemsList();

                            for (int i = 0; i < tables_7C.Count; i++)
                            {
                                SortedDictionary<int, _7C_EntryDefinition> item_7C = tables_7C[i];

                                _7C_EntryDefinition item;
                                if (item_7C.TryGetValue(0x67F2, out item))
                                {
                                    if (item.externalFlag)
                                    {
                                        int reference = BitConverter.ToInt32(item.tableData, 0);
                                        _32Bit_LocalDescriptorItem _32_localdescItem = new _32Bit_LocalDescriptorItem();
                                        if (emailStruct.localDescriptors.pstLocalDescObj._32_LocalDescriptors.TryGetValue(reference, out _32_localdescItem))
                                        {
                                            if (_32_localdescItem.offsetItemIdentifier % 2 != 0)
                                            { _32_localdescItem.offsetItemIdentifier = _32_localdescItem.offsetItemIdentifier - 1; }
                                            // Here the offset item comes from Get32BitOffsetItem,
                                            // and an identifier of 0 is taken to mean no block was
                                            // found.
                                            _32Bit_OffsetItem offsetItem3 = msgObj.PstObj.Get32BitOffsetItem(_32_localdescItem.offsetItemIdentifier);
                                            if (offsetItem3.identifier > 0)
                                            {
                                                tables = new AllTablesItemsList(msgObj.PstObj, offsetItem3);
                                                SortedDictionary<int, _BC_LeafTableEntries> bcTable = tables.Get_BC_ItemsList();

                                                EmailAttachments attachObj = new EmailAttachments(this, bcTable);
                                                attachObj.localDescIdentifier = _32_localdescItem.subItemIdentifier;
                                                attachments.Add(attachObj);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                // Empty when no descriptors, no 0x671 entry or no usable rows were found.
                return attachments;
            }
            catch (Exception exp)
            {
                Constants.ShowExceptionMessage(exp);
            }
            return null;
        }

        /// <summary>
        /// Wraps the descriptor set stored under identifier in a new LocalDescriptorsReader. On a
        /// miss emailStruct.localDescriptors is left as it was.
        /// </summary>
        private void SetEmailLocalDescriptorItems(long identifier)
        {
            PSTLocalDescriptors localDesc;
            if (PSTReader.PstType == PSTType.SixtyFour)
            {
                localDesc = new PSTLocalDescriptors(PSTType.SixtyFour);
            }
            else if (PSTReader.PstType == PSTType.ThirtyTwo)
            {
                localDesc = new PSTLocalDescriptors(PSTType.ThirtyTwo);
            }

            if (msgObj.PstObj.pstLocalDescriptors.TryGetValue(identifier, out localDesc))
            {
                emailStruct.localDescriptors = new LocalDescriptorsReader();
                emailStruct.localDescriptors.pstLocalDescObj = localDesc;
            }
        }

        /// <summary>
        /// Guesses which descriptor set belongs to this message. It gathers itemEntryValue from
        /// every external table entry and picks the set containing the most of them. Example:
        /// references {0x8001, 0x8002}; set A holds one and set B holds both, so B wins. Because
        /// the comparison is strict, a tie keeps the earlier set. If no set holds any reference,
        /// localDescriptors is not touched.
        /// </summary>
        public void SetEmailLocalDescriptorItems()
        {
            try
            {
                int num = 0;

                if (emailStruct.bcTableItems != null)
                {
                    _BC_LeafTableEntries bc7CItem = new _BC_LeafTableEntries();

                    // The keys are copied into a list first so the entries can be visited by
                    // index.
                    List<int> items = new List<int>(emailStruct.bcTableItems.Keys);

                    List<int> bcReferences = new List<int>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (emailStruct.bcTableItems.TryGetValue(items[i], out bc7CItem))
                        {
                            if (bc7CItem.externalFlag)
                                bcReferences.Add(bc7CItem.itemEntryValue);
                        }
                    }

                    if (PSTReader.PstType == PSTType.SixtyFour)
                    {
                        List<long> localDescIdentifierss = new List<long>(msgObj.PstObj.pstLocalDescriptors.Keys);
                        for (int i = 0; i < localDescIdentifierss.Count; i++)
                        {
                            PSTLocalDescriptors pstLocalDesc = new PSTLocalDescriptors(PSTType.SixtyFour);
                            if (msgObj.PstObj.pstLocalDescriptors.TryGetValue(localDescIdentifierss[i], out pstLocalDesc))
                            {
                                int val = CompareTableKeys(pstLocalDesc._64_LocalDescriptors, bcReferences);
                                // num starts at 0, so a set with no matching references is never
                                // chosen.
                                if (val > num)
                                {
                                    emailStruct.localDescriptors = new LocalDescriptorsReader();
                                    emailStruct.localDescriptors.pstLocalDescObj = pstLocalDesc;
                                    num = val;
                                }
                            }
                        }
                    }
                    else if (PSTReader.PstType == PSTType.ThirtyTwo)
                    {
                        List<long> localDescIdentifierss = new List<long>(msgObj.PstObj.pstLocalDescriptors.Keys);
                        for (int i = 0; i < localDescIdentifierss.Count; i++)
                        {
                            PSTLocalDescriptors pstLocalDesc = new PSTLocalDescriptors(PSTType.ThirtyTwo);
                            if (msgObj.PstObj.pstLocalDescriptors.TryGetValue(localDescIdentifierss[i], out pstLocalDesc))
                            {
                                int val = CompareTableKeys(pstLocalDesc._32_LocalDescriptors, bcReferences);
                                if (val > num)
                                {
                                    emailStruct.localDescriptors = new LocalDescriptorsReader();
                                    emailStruct.localDescriptors.pstLocalDescObj = pstLocalDesc;
                                    num = val;
                                }
                            }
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
        /// Counts how many references are keys of the 64-bit descriptor table, with each int
        /// widened to long. A null table counts as 0.
        /// </summary>
        private int CompareTableKeys(SortedDictionary<long, _64Bit_LocalDescriptorItem> localDesItems, List<int> tableEntryItems)
        {
            int num = 0;

            if (localDesItems != null)
            {
                for (int index = 0; index < tableEntryItems.Count; index++)
                {
                    if (localDesItems.ContainsKey(tableEntryItems[index]))
                    {
                        num++;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// The same count for 32-bit descriptor tables, which are keyed by int.
        /// </summary>
        private int CompareTableKeys(SortedDictionary<int, _32Bit_LocalDescriptorItem> localDesItems, List<int> tableEntryItems)
        {
            int num = 0;

            for (int index = 0; index < tableEntryItems.Count; index++)
            {
                if (localDesItems.ContainsKey(tableEntryItems[index]))
                {
                    num++;
                }
            }
            return num;
        }

        #endregion
    }
}
