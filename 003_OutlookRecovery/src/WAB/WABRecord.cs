/*
 * Scans a file for contact records and turns each into a VCFProperties object. The file is read in
 * 4 MiB blocks through ReadBytes, which reloads a block when a read would run past the buffer and
 * carries the unread tail into the next one. FindVCFRecords slides a 64-byte window over the data
 * looking for patternBytes; ReadRecord jumps past each hit, CollectRecordProperties gathers the
 * run of known 4-byte property markers there, and ReadCollectedProperties reads one value per
 * marker, in that order, through SetVcardProperty. All steps share one cursor, arrayObj.Position,
 * so any helper that only peeks must step back over what it read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OutlookRecovery.BinaryReader;
using OutlookRecovery.PST;

namespace OutlookRecovery.WAB
{
    /// <summary>
    /// All work happens in the constructor; callers read the result afterwards through
    /// GetVCFRecords.
    /// </summary>
    public class WABRecord
    {
        /// <summary>
        /// Size in bytes of every marker, length prefix and count prefix read from the stream.
        /// </summary>
        int propertyLength = 4;
        /// <summary>
        /// Marker that FindVCFRecords searches each 64-byte window for; ReadRecord reads the four
        /// bytes before it as the deleted flag.
        /// </summary>
        byte[] patternBytes = new byte[] { 0x01, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Grows by dataLength for each loaded block.
        /// </summary>
        int currentPos = 0;
        /// <summary>
        /// Reader position right after the latest block load.
        /// </summary>
        long position = 0;
        /// <summary>
        /// File length, set in the constructor; the upper bound for the scan loops and for property
        /// lengths.
        /// </summary>
        long endOffset = 0;
        /// <summary>
        /// Block size, 0x400000 = 4,194,304 bytes; ReadBlock reads this much plus whatever was left
        /// unread in the previous block.
        /// </summary>
        int dataLength = 0x400000;
        /// <summary>
        /// Starts at -1 so the first ReadBlock makes it 0; blockNum * dataLength plus the buffer
        /// position is the offset the loops compare with the file length.
        /// </summary>
        int blockNum = -1;

        /// <summary>
        /// Source stream; ReadBlock moves its Position back to re-read the unread tail of the
        /// current buffer.
        /// </summary>
        FileReader reader;
        List<OutlookRecovery.VCF.VCFProperties> vcfRecordsList;
        /// <summary>
        /// Marker table from MakePropertiesList, kept in the same string form as the bytes read, so
        /// matching is plain string equality.
        /// </summary>
        List<PropertyStruct> arrayList;

        /// <summary>
        /// Replaced by each CollectRecordProperties call and emptied again by
        /// ReadCollectedProperties as values are read.
        /// </summary>
        List<PropertyStruct> propertiesList;

        /// <summary>
        /// patternBytes in string form, built once in the constructor for PatternMatch to search
        /// for.
        /// </summary>
        string patternString;

        /// <summary>
        /// Holds the records added before any exception the constructor caught; records after a
        /// failure are not reached.
        /// </summary>
        public List<OutlookRecovery.VCF.VCFProperties> GetVCFRecords()
        {
            return vcfRecordsList;
        }

        /// <summary>
        /// The marker table and the record list must exist, and endOffset must be set, before
        /// FindVCFRecords runs, since the scan bounds and matching use all three.
        /// </summary>
        public WABRecord(FileReader reader)
        {
            try
            {
                patternString = Constants._ByteArrayToStringConverter(patternBytes);

                this.reader = reader;
                arrayList = MakePropertiesList();

                vcfRecordsList = new List<OutlookRecovery.VCF.VCFProperties>();

                endOffset = reader.Length;
                FindVCFRecords();
            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown, so WABReader receives whatever records were
                // collected up to the failure.
                Constants.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Refills arrayObj from the reader and returns 1, or 0 when the reader gives back null.
        /// Bytes not yet read from the old buffer are read again: with 10 bytes left, the reader
        /// moves back 10 and 0x400000 + 10 bytes are read, so the new buffer starts exactly at the
        /// old cursor.
        /// </summary>
        private int ReadBlock()
        {
            long prev = 0;
            if (arrayObj != null)
            {
                prev = arrayObj.array.Length - arrayObj.Position;
                reader.Position = reader.Position - prev; 
            }

            byte[] data = reader.ReadBytes(dataLength + (int)prev);
            // When the reader returns null, arrayObj and the counters are left as they were.
            if (data != null)
            {
                arrayObj = null;
                arrayObj = new ArrayManipulation(data);
                position = reader.Position;
                currentPos += dataLength;
                blockNum++;
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Reads length bytes from the current buffer, loading the first block, or a fresh one when
        /// the request would run past the buffer's end. Any exception is swallowed and null is
        /// returned, so callers see null for a failed read.
        /// </summary>
        private byte[] ReadBytes(int length)
        {
            byte[] data = null;

            try
            {
                if (arrayObj == null)
                {
                    ReadBlock();
                }
                else if (arrayObj.Position + length > arrayObj.array.Length)
                {
                    ReadBlock();
                }

                // Any exception raised here, including after a failed reload, is turned into a
                // null result by the catch below.
                data = arrayObj.ReadBytes(length);
            }
            catch (Exception ex)
            {

            }

            return data;        
        }

        /// <summary>
        /// Drives the scan from the first block to the end of the file, one 64-byte window at a
        /// time.
        /// </summary>
        private void FindVCFRecords()
        {
            byte[] element = new byte[64];

            ReadBlock();

            // The loop stops once fewer than 10 bytes remain past the combined block-and-cursor
            // offset.
            while ((blockNum * dataLength + arrayObj.Position + 9) < endOffset)
            {
                // Each window is 64 bytes; a hit is reported as its index inside this array.
                element = ReadBytes(64);
                List<int> list = IsBlockFound(element);

                if (list.Count > 0)
                {
                    // ReadRecord either moves the cursor past a parsed record or puts it back just
                    // after this window, so no overlap step is taken after it.
                    ReadRecord(list, element);
                }
                else
                {
                    // Stepping back 9 makes consecutive windows overlap by 9 bytes, the next one
                    // starting 55 bytes on. A pattern starting at byte 61 to 63, cut off by this
                    // window, then sits at index 6 to 8 of the next one, with its four flag bytes
                    // still inside it.
                    arrayObj.Position = arrayObj.Position - 9;
                }      
            }

        }

        /// <summary>
        /// Tries each pattern hit in the window as the start of a record and adds a VCFProperties
        /// for each hit whose marker run holds more than three markers.
        /// </summary>
        private void ReadRecord(List<int> indexList, byte[] block)
        {
            try
            {
                // Cursor just after the 64-byte window; each attempt starts from here, and
                // oldPosition - 64 is the window's first byte.
                long oldPosition = arrayObj.Position;

                bool isRecordAdded = false;

                // One attempt per hit, each with a fresh record and the cursor reset.
                for (int iter = 0; iter < indexList.Count; iter++)
                {
                    arrayObj.Position = oldPosition;

                    OutlookRecovery.VCF.VCFProperties vcfRecord = new OutlookRecovery.VCF.VCFProperties();

                    int index = (int)indexList[iter];

                    // Hits before index 4 are skipped because the flag is read from the four bytes
                    // before the pattern.
                    if (index >= 4)
                    {
                        // Zero marks the record as deleted; any other value marks it as present.
                        int deletedFlagValue = BitConverter.ToInt32(block, index - 4);

                        if (deletedFlagValue == 0)
                        {
                            vcfRecord.DeletedFlag = true;
                        }
                        else if (deletedFlagValue != 0)
                        {
                            vcfRecord.DeletedFlag = false;
                        }

                        // Jumps to the pattern start plus 28, which is 24 bytes past the pattern's
                        // end: for a hit at index 10 the cursor lands on window byte 38.
                        arrayObj.Position = ((arrayObj.Position - 64) + index + 28);

                        // The marker run must begin exactly at the jump target.
                        List<PropertyStruct> list = CollectRecordProperties();

                        // Four or more markers count as a record; fewer are treated as a false hit
                        // and nothing is added.
                        if (list.Count > 3)
                        {
                            // Reads the values and adds vcfRecord; isRecordAdded then keeps the
                            // cursor where parsing ended.
                            ReadCollectedProperties(list, vcfRecord);
                            isRecordAdded = true;
                        }
                    }
                }

                // With no record added, the cursor goes back to just after the window; otherwise
                // it stays where the last attempt stopped.
                if (!isRecordAdded)
                {
                    arrayObj.Position = oldPosition;
                }
                return;

            }
            catch (Exception ex)
            {
                // An exception, e.g. a FormatException from ReadPropertyLength, ends this attempt
                // and all remaining hits; the record being filled is not added, because the add
                // happens only after all its values.
                Constants.ShowExceptionMessage(ex);
            }
            return ;
        }

        /// <summary>
        /// Returns the window offsets of the pattern; an empty list means no hit.
        /// </summary>
        private List<int> IsBlockFound(byte[] block)
        {
            List<int> list = PatternMatch(block);
            return list;
        }

        /// <summary>
        /// Finds non-overlapping occurrences of patternString in the window and returns their byte
        /// offsets in order. Code page 1252 decodes one byte to one character, so a string index
        /// equals a byte offset. A match at index 0 is never added, and each search resumes 4 past
        /// the last one: hits at 0, 10 and 30 give [10, 30].
        /// </summary>
        private List<int> PatternMatch(byte[] input)
        {
            string inputString;
            List<int> indexList = new List<int>();

            int index = 0;

            unsafe
            {
                fixed (byte* ptr = input)
                {
                    inputString = new string((sbyte*)ptr, 0, input.Length, System.Text.Encoding.GetEncoding(1252));
                }
            }

            // Matches only if Constants._ByteArrayToStringConverter maps bytes to characters the
            // same way as the decoding above.
            index = inputString.IndexOf(patternString, 0, StringComparison.Ordinal);

            if (index > 0)
            {
                indexList.Add(index);
            }

            while (index != -1 && (index + 4) < inputString.Length)
            {
                index = inputString.IndexOf(patternString, index + 4, StringComparison.Ordinal);

                if (index > 0)
                {
                    indexList.Add(index);
                }
            }

            return indexList;
        }

        /// <summary>
        /// Collects the run of consecutive known markers at the cursor. A marker is accepted only
        /// when another known marker follows it, so for markers M1 M2 M3 followed by other bytes
        /// the list is [M1, M2] and the cursor rests on M3.
        /// </summary>
        private List<PropertyStruct> CollectRecordProperties()
        {
            propertiesList = new List<PropertyStruct>();

            PropertyStruct str = null;

            do
            {
                str = CheckPropertyValuesOrder();

                if (str != null)
                {
                    propertiesList.Add(str);   
                }
                else
                {
                    break;
                }

            }while (arrayObj.Position + 13 < endOffset);
      
            return propertiesList;
        }

        /// <summary>
        /// Reads one 4-byte marker and returns its table entry when it is known and a known marker
        /// follows; otherwise steps back over the 4 bytes and returns null. For duplicate markers
        /// the earliest table entry that passes wins.
        /// </summary>
        private PropertyStruct CheckPropertyValuesOrder()
        {            
            byte[] array = new byte[propertyLength];
            
            // Compared in string form, through the same converter as the table entries.
            array = ReadBytes(array.Length);

            string readString = Constants._ByteArrayToStringConverter(array);

            for (int iter = 0; iter < arrayList.Count; iter++)
            {
                if (CompareTwoArrays(arrayList[iter].array, readString))
                {
                    // IsNextPropertyFound steps back itself, so on success the cursor sits right
                    // after this marker.
                    if (IsNextPropertyFound())
                    {
                        return arrayList[iter];
                    }
                }
            }

            arrayObj.Position = arrayObj.Position - array.Length;

            return null;
        }

        /// <summary>
        /// Peeks at the next 4 bytes and reports whether they equal any table marker; the cursor is
        /// restored in both outcomes.
        /// </summary>
        public bool IsNextPropertyFound()
        {
            byte[] array = new byte[propertyLength];

            array = ReadBytes(array.Length);

            string readString = Constants._ByteArrayToStringConverter(array);

            for (int iter = 0; iter < arrayList.Count; iter++)
            {
                if (CompareTwoArrays(arrayList[iter].array, readString))
                {
                    arrayObj.Position = arrayObj.Position - array.Length;
                    return true;
                }
            }

            arrayObj.Position = arrayObj.Position - array.Length;

            return false;
        }

        /// <summary>
        /// Reads one value per collected marker, in order, stopping at the first marker not found
        /// where expected. The record is added even when not all values were read: if the second of
        /// five markers does not match, only the first value is set.
        /// </summary>
        private void ReadCollectedProperties(List<PropertyStruct> list, OutlookRecovery.VCF.VCFProperties vcfRecord)
        {
            while (list.Count != 0) 
            {
                if (!CompareCollectedProperties(list, vcfRecord))
                {
                    break;
                }
            }

            vcfRecordsList.Add(vcfRecord);
        }
    
        /// <summary>
        /// Expects list[0]'s marker at the cursor; when it is there, the value after it is read
        /// into vcfRecord and the entry removed. The loop body runs at most once, so the while acts
        /// as a bounds check: false when fewer than 14 bytes remain by the combined offset, or when
        /// the bytes differ, after stepping back.
        /// </summary>
        private bool CompareCollectedProperties(List<PropertyStruct> list, OutlookRecovery.VCF.VCFProperties vcfRecord)
        {
            byte[] array = new byte[propertyLength];

            while (blockNum * dataLength + arrayObj.Position + 13 < reader.Length)
            {
                array = ReadBytes(array.Length);

                if (CompareTwoArrays(list[0].array, Constants._ByteArrayToStringConverter(array)))
                {
                    SetVcardProperty(list[0].propName, vcfRecord);
                    // Removing the head makes the next call expect the following marker.
                    list.Remove(list[0]);
                    return true;
                }

                arrayObj.Position = arrayObj.Position - array.Length;
                return false;
            }

            return false;
        }
        
        /// <summary>
        /// Ordinal string equality of two converted markers.
        /// </summary>
        private bool CompareTwoArrays(string array, string copiedBlock)
        {
            if (array == copiedBlock)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Current block with its read cursor; null until the first ReadBlock and replaced by a new
        /// object on each reload.
        /// </summary>
        ArrayManipulation arrayObj;

        /// <summary>
        /// Reads the value after a matched marker and stores it in the field for propName. The
        /// cursor must end past the value for the next marker to line up, which is why values that
        /// are not kept, such as smtp and the unusedN entries, are still read and dropped. Strings
        /// and dates carry a 4-byte length prefix; lists carry a 4-byte count and then a length.
        /// </summary>
        private void SetVcardProperty(PropertyName propName, OutlookRecovery.VCF.VCFProperties vcfRecord)
        {
            if (propName == PropertyName.nameFirstName)
            {
                vcfRecord.nameFirstName = GetStringFromArray();
            }
            else if (propName == PropertyName.nameMiddleName)
            {
               vcfRecord.nameMiddleName = GetStringFromArray();
            }
            else if (propName == PropertyName.nameLastName)
            {
                vcfRecord.nameLastName = GetStringFromArray();
            }
            else if (propName == PropertyName.nameTitleName)
            {
                vcfRecord.nameTitleName = GetStringFromArray();
            }
            else if (propName == PropertyName.nameDisplayName)
            {
                // Only the first display name value found in a record is kept.
                if (vcfRecord.nameDisplayName == null) 
                {
                    vcfRecord.nameDisplayName = GetStringFromArray();
                }
            }
            else if (propName == PropertyName.nameNickName)
            {
                vcfRecord.nameNickName = GetStringFromArray();
            }
            else if (propName == PropertyName.nameEmail)
            {
                // The first address gets the default-email label from GetNameEmail.
                vcfRecord.nameEmail = GetNameEmail(GetListFromArray());
            }
            else if (propName == PropertyName.summaryEmail)
            {
                vcfRecord.summaryEmail = GetStringFromArray();
            }
            else if (propName == PropertyName.homeAddress)
            {
                vcfRecord.homeAddress = GetStringFromArray();
            }
            else if (propName == PropertyName.homeCity)
            {
                vcfRecord.homeCity = GetStringFromArray();
            }
            else if (propName == PropertyName.homeCountry)
            {
                vcfRecord.homeCountry = GetStringFromArray();
            }
            else if (propName == PropertyName.homeFax)
            {
               vcfRecord.homeFax = GetStringFromArray();
            }
            else if (propName == PropertyName.homeMobile)
            {
               vcfRecord.homeMobile = GetStringFromArray();
            }
            else if (propName == PropertyName.homePhone)
            {
                vcfRecord.homePhone = GetStringFromArray();
            }
            else if (propName == PropertyName.homeProvince)
            {
                vcfRecord.homeProvince = GetStringFromArray();
            }
            else if (propName == PropertyName.homeURL)
            {
                vcfRecord.homeWebPage = GetStringFromArray();
            }
            else if (propName == PropertyName.homeZipCode)
            {
                vcfRecord.homeZipCode = GetStringFromArray();
            }
            else if (propName == PropertyName.businessCity)
            {
                vcfRecord.businessCity = GetStringFromArray();
            }
            else if (propName == PropertyName.businessCompany)
            {
               vcfRecord.businessCompany = GetStringFromArray();
            }
            else if (propName == PropertyName.businessCountry)
            {
                vcfRecord.businessCountry = GetStringFromArray();
            }
            else if (propName == PropertyName.businessDepartment)
            {
                vcfRecord.businessDepartment = GetStringFromArray();
            }
            else if (propName == PropertyName.businessFax)
            {
               vcfRecord.businessFax = GetStringFromArray();
            }
            else if (propName == PropertyName.businessIpPhone)
            {
                vcfRecord.businessIpPhone = GetStringFromArray();
            }
            else if (propName == PropertyName.businessJobTitle)
            {
               vcfRecord.businessJobTitle = GetStringFromArray();
            }
            else if (propName == PropertyName.businessOffice)
            {
               vcfRecord.businessOffice = GetStringFromArray();
            }
            else if (propName == PropertyName.businessPager)
            {
                vcfRecord.businessPager = GetStringFromArray();
            }
            else if (propName == PropertyName.businessPhone)
            {
                vcfRecord.businessPhone = GetStringFromArray();
            }
            else if (propName == PropertyName.businessProfession)
            {
                vcfRecord.businessProfession = GetStringFromArray();
            }
            else if (propName == PropertyName.businessProvince)
            {
                vcfRecord.businessProvince = GetStringFromArray();
            }
            else if (propName == PropertyName.businessStreetAddress)
            {
                vcfRecord.businessStreetAddress = GetStringFromArray();
            }
            else if (propName == PropertyName.businessURL)
            {
                vcfRecord.businessWebPage = GetStringFromArray();
            }
            else if (propName == PropertyName.businessZipCode)
            {
                vcfRecord.businessZipCode = GetStringFromArray();
            }
            else if (propName == PropertyName.personalAnniversary)
            {
                vcfRecord.personalAnniversary = GetDateTimeFromArray();
            }
            else if (propName == PropertyName.personalBirthDay)
            {
                vcfRecord.personalBirthDay = GetDateTimeFromArray();
            }
            else if (propName == PropertyName.personalChildern)
            {
                vcfRecord.personalChildren = GetListFromArray();
            }
            else if (propName == PropertyName.personalGender)
            {
                // The 4 bytes after the marker are skipped, then a 2-byte value is read: 1 sets
                // Female, 2 sets Male, and any other value leaves personalGender unset.
                ReadBytes(4);
                int gender = BitConverter.ToInt16(ReadBytes(2), 0);

                if (gender == 1)
                {
                    vcfRecord.personalGender = "Female";
                }
                else if (gender == 2)
                {
                    vcfRecord.personalGender = "Male";
                }
            }
            else if (propName == PropertyName.personalSpouse)
            {
                vcfRecord.personalSpouse = GetStringFromArray();
            }
            else if (propName == PropertyName.othersFolderLocation)
            {
                vcfRecord.othersFolderLocation = GetStringFromArray();
            }
            else if (propName == PropertyName.othersGroupMemebership)
            {
                vcfRecord.othersGroupMemebership = GetStringFromArray();
            }
            else if (propName == PropertyName.othersNotes)
            {
               vcfRecord.othersNotes = GetStringFromArray();
            }
            else if (propName == PropertyName.lastModificationTime)
            {
                vcfRecord.lastModificationTime = GetDateTimeFromArray();
            }
            else if (propName == PropertyName.creationTime)
            {
               vcfRecord.creationTime = GetDateTimeFromArray();
            }
            else if (propName == PropertyName.smtp)
            {
                // Read only to move the cursor past the value.
                GetListFromArray();
            }
            else if (propName == PropertyName.conferencingAddresses)
            {
                vcfRecord.conferencingAddresses = GetListFromArray();
            }
            else if (propName == PropertyName.unused1)
            {
                GetListFromArray();
            }
            else if (propName == PropertyName.unused2)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused3)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused4)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused5)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused6)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused7)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused8)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused9)
            {
                GetListFromArray();
            }
            else if (propName == PropertyName.unused10)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused11)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused12)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused13)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused14)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused15)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused16)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused17)
            {
                GetListFromArray();
            }
            else if (propName == PropertyName.unused18)
            {
                GetListFromArray();
            }
            else if (propName == PropertyName.unused19)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused20)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused21)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused22)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused23)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused24)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused25)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused26)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused27)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused28)
            {
                GetListFromArray();
            }
            else if (propName == PropertyName.unused29)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused30)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused31)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused32)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused33)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused34)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused35)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused36)
            {
                GetStringFromArray();
            }
            else if (propName == PropertyName.unused37)
            {
                GetStringFromArray();
            }           
        }

        /// <summary>
        /// Appends the default-email label to the first entry in place; an empty list comes back
        /// unchanged.
        /// </summary>
        private List<string> GetNameEmail(List<string> emails)
        {

            if (emails.Count > 0) 
            {
                emails[0] = emails[0] + " ( Default Email ) ";
            }

            return emails;
        }

        /// <summary>
        /// Reads a length-prefixed value, decodes it with code page 1252 and drops NUL characters.
        /// For UTF-16LE text in the ASCII range this gives plain text: bytes 41 00 42 00 decode to
        /// "A\0B\0" and become "AB". On any exception the message is shown and null returned, with
        /// the cursor left where the failed read stopped.
        /// </summary>
        private string GetStringFromArray()
        {
            string str;

            try
            {
                int readingLength = ReadPropertyLength();

                byte[] readingBytes = ReadBytes(readingLength);

                str = ByteArrayToStringConversion(readingBytes).Replace("\0", "");
                return str;
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }

            return null;
        }

        /// <summary>
        /// Reads a 4-byte count, then a length-prefixed block, splits the decoded text on triple
        /// NULs and keeps every second token starting at index 1: tokens [t0, t1, t2, t3] give [t1,
        /// t3], each with NULs stripped. Entries come from the split, not from the count. A bad
        /// length throws FormatException, which is not caught here.
        /// </summary>
        private List<String> GetListFromArray()
        {
            int numberOfRecords = BitConverter.ToInt32(this.ReadBytes(propertyLength), 0);
            int lengthOfEmailID = ReadPropertyLength();
            
            byte[] readBytes = ReadBytes(lengthOfEmailID);

            List<String> list = new List<string>();

            // A failed read yields an empty list.
            if (readBytes != null)
            {
                string strBytes = ByteArrayToStringConversion(readBytes);

                // RemoveEmptyEntries drops empty pieces, so token indices count only non-empty
                // pieces.
                string[] tokens = strBytes.Split(new string[] { "\0\0\0" }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < tokens.Length; i++) 
                {
                    if (i % 2 == 1)
                    {
                        list.Add(tokens[i].Replace("\0",""));
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Reads a 4-byte Int32 length; negatives and anything above the file length throw
        /// FormatException, while zero is accepted.
        /// </summary>
        private int ReadPropertyLength()
        {
            int length = BitConverter.ToInt32(this.ReadBytes(propertyLength), 0);

            // Bounding by the file length makes a corrupt prefix fail here rather than request an
            // impossible read.
            if (length < 0 || length > endOffset)
            {
                throw new FormatException("Invalid property length: " + length);
            }

            return length;
        }

        /// <summary>
        /// Reads a length-prefixed value, reverses its bytes and parses them as a hex count of
        /// DateTime ticks. Bytes 10 20 become "2010", i.e. 8,208 ticks. AddYears(1600) moves the
        /// zero point from 1 January 0001 to 1 January 1601, and the text uses the current culture.
        /// More than 8 bytes overflows Int64; no exception is caught here.
        /// </summary>
        private string GetDateTimeFromArray()
        {
            int readingLength = ReadPropertyLength();

            byte[] readingBytes = ReadBytes(readingLength);

            byte[] convertBytes = new byte[readingBytes.Length];
            int toInt = 0;

            // Elements in reverse order
            for (int fromInt = readingBytes.Length - 1; fromInt >= 0; fromInt--)
            {
                convertBytes[toInt++] = readingBytes[fromInt];
            }

            // BitConverter.ToString gives "20-10"; removing the dashes gives "2010".
            string timeHex = BitConverter.ToString(convertBytes).Replace("-", "");

            Int64 ticks = Convert.ToInt64(timeHex, 16);

            DateTime time = new DateTime(ticks).AddYears(1600);

            return new DateTime(ticks).AddYears(1600).ToString();
        }

        /// <summary>
        /// Builds the marker table, pairing each marker field with its PropertyName. Order matters:
        /// when two entries share a marker, CheckPropertyValuesOrder returns the earlier one, so
        /// othersFolderLocation, whose bytes equal nameDisplayName's, resolves to nameDisplayName.
        /// </summary>
        private List<PropertyStruct> MakePropertiesList()
        {
            List<PropertyStruct> list = new List<PropertyStruct>();

            list.Add(AddStructureValue(PropertyName.nameFirstName, nameFirstName));
            list.Add(AddStructureValue(PropertyName.nameMiddleName, nameMiddleName));
            list.Add(AddStructureValue(PropertyName.nameLastName, nameLastName));
            list.Add(AddStructureValue(PropertyName.nameTitleName, nameTitleName));
            list.Add(AddStructureValue(PropertyName.nameDisplayName, nameDisplayName));
            list.Add(AddStructureValue(PropertyName.nameNickName, nameNickName));
            list.Add(AddStructureValue(PropertyName.nameEmail, nameEmail));
            list.Add(AddStructureValue(PropertyName.summaryEmail, summaryEmail));
            list.Add(AddStructureValue(PropertyName.homeAddress, homeAddress));
            list.Add(AddStructureValue(PropertyName.homeCity, homeCity));
            list.Add(AddStructureValue(PropertyName.homeProvince, homeProvince));
            list.Add(AddStructureValue(PropertyName.homeZipCode, homeZipCode));
            list.Add(AddStructureValue(PropertyName.homeCountry, homeCountry));
            list.Add(AddStructureValue(PropertyName.homePhone, homePhone));
            list.Add(AddStructureValue(PropertyName.homeFax, homeFax));
            list.Add(AddStructureValue(PropertyName.homeMobile, homeMobile));
            list.Add(AddStructureValue(PropertyName.homeURL, homeURL));
            list.Add(AddStructureValue(PropertyName.businessCompany, businessCompany));
            list.Add(AddStructureValue(PropertyName.businessStreetAddress, businessStreetAddress));
            list.Add(AddStructureValue(PropertyName.businessCity, businessCity));
            list.Add(AddStructureValue(PropertyName.businessProvince, businessProvince));
            list.Add(AddStructureValue(PropertyName.businessZipCode, businessZipCode));
            list.Add(AddStructureValue(PropertyName.businessCountry, businessCountry));
            list.Add(AddStructureValue(PropertyName.businessJobTitle, businessJobTitle));
            list.Add(AddStructureValue(PropertyName.businessDepartment, businessDepartment));
            list.Add(AddStructureValue(PropertyName.businessOffice, businessOffice));
            list.Add(AddStructureValue(PropertyName.businessPhone, businessPhone));
            list.Add(AddStructureValue(PropertyName.businessFax, businessFax));
            list.Add(AddStructureValue(PropertyName.businessPager, businessPager));
            list.Add(AddStructureValue(PropertyName.businessIpPhone, businessIpPhone));
            list.Add(AddStructureValue(PropertyName.businessURL, businessURL));
            list.Add(AddStructureValue(PropertyName.personalSpouse, personalSpouse));
            list.Add(AddStructureValue(PropertyName.personalChildern, personalChildern));
            list.Add(AddStructureValue(PropertyName.personalGender, personalGender));
            list.Add(AddStructureValue(PropertyName.personalBirthDay, personalBirthDay));
            list.Add(AddStructureValue(PropertyName.personalAnniversary, personalAnniversary));
            list.Add(AddStructureValue(PropertyName.othersNotes, othersNotes));
            list.Add(AddStructureValue(PropertyName.othersFolderLocation, othersFolderLocation));
            list.Add(AddStructureValue(PropertyName.lastModificationTime, lastModificationTime));
            list.Add(AddStructureValue(PropertyName.creationTime, creationTime));
            list.Add(AddStructureValue(PropertyName.smtp, smtp));
            list.Add(AddStructureValue(PropertyName.conferencingAddresses, conferencingAddresses));
            list.Add(AddStructureValue(PropertyName.unused1, unused1));
            list.Add(AddStructureValue(PropertyName.unused2, unused2));
            list.Add(AddStructureValue(PropertyName.unused3, unused3));
            list.Add(AddStructureValue(PropertyName.unused4, unused4));
            list.Add(AddStructureValue(PropertyName.unused5, unused5));
            list.Add(AddStructureValue(PropertyName.unused6, unused6));
            list.Add(AddStructureValue(PropertyName.unused7, unused7));
            list.Add(AddStructureValue(PropertyName.unused8, unused8));
            list.Add(AddStructureValue(PropertyName.unused9, unused9));
            list.Add(AddStructureValue(PropertyName.unused10, unused10));
            list.Add(AddStructureValue(PropertyName.unused11, unused11));
            list.Add(AddStructureValue(PropertyName.unused12, unused12));
            list.Add(AddStructureValue(PropertyName.unused13, unused13));
            list.Add(AddStructureValue(PropertyName.unused14, unused14));
            list.Add(AddStructureValue(PropertyName.unused15, unused15));
            list.Add(AddStructureValue(PropertyName.unused16, unused16));
            list.Add(AddStructureValue(PropertyName.unused17, unused17));
            list.Add(AddStructureValue(PropertyName.unused18, unused18));
            list.Add(AddStructureValue(PropertyName.unused19, unused19));
            list.Add(AddStructureValue(PropertyName.unused20, unused20));
            list.Add(AddStructureValue(PropertyName.unused21, unused21));
            list.Add(AddStructureValue(PropertyName.unused22, unused22));
            list.Add(AddStructureValue(PropertyName.unused23, unused23));
            list.Add(AddStructureValue(PropertyName.unused24, unused24));
            list.Add(AddStructureValue(PropertyName.unused25, unused25));
            list.Add(AddStructureValue(PropertyName.unused26, unused26));
            list.Add(AddStructureValue(PropertyName.unused27, unused27));
            list.Add(AddStructureValue(PropertyName.unused28, unused28));
            list.Add(AddStructureValue(PropertyName.unused29, unused29));
            list.Add(AddStructureValue(PropertyName.unused30, unused30));
            list.Add(AddStructureValue(PropertyName.unused31, unused31));
            list.Add(AddStructureValue(PropertyName.unused32, unused32));
            list.Add(AddStructureValue(PropertyName.unused33, unused33));
            list.Add(AddStructureValue(PropertyName.unused34, unused34));
            list.Add(AddStructureValue(PropertyName.unused35, unused35));
            list.Add(AddStructureValue(PropertyName.unused36, unused36));
            list.Add(AddStructureValue(PropertyName.unused37, unused37));

            return list;            
        }

        /// <summary>
        /// Stores the marker in the same string form used for bytes read in
        /// CheckPropertyValuesOrder, so both sides compare as strings.
        /// </summary>
        private PropertyStruct AddStructureValue(PropertyName propName, byte[] array)
        {
            PropertyStruct str = new PropertyStruct();

            str.array = Constants._ByteArrayToStringConverter(array);
            str.propName = propName;
            return str;
        }

        /// <summary>
        /// Decodes with code page 1252; on an exception, e.g. a null array, the message is shown
        /// and null is returned.
        /// </summary>
        private string ByteArrayToStringConversion(byte[] array)
        {
            string str;

            try
            {
                str = Encoding.GetEncoding(1252).GetString(array);
                return str;
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }

            return null;
        }

        /// <summary>
        /// 4-byte markers that precede values in the stream, one per MakePropertiesList entry; how
        /// each value is decoded is chosen in SetVcardProperty.
        /// </summary>
        private byte[] nameFirstName = {0x1F, 0x00, 0x06, 0x3A};
        private byte[] nameMiddleName = { 0x1F, 0x00, 0x44, 0x3A };
        private byte[] nameLastName = { 0x1F, 0x00, 0x11, 0x3A };
        private byte[] nameTitleName = { 0x1F, 0x00, 0x45, 0x3A };
        private byte[] nameDisplayName = { 0x1F, 0x00, 0x01, 0x30 };
        private byte[] nameNickName = { 0x1F, 0x00, 0x4F, 0x3A };
        private byte[] summaryEmail = { 0x1F, 0x00, 0x03, 0x30 };        
        private byte[] nameEmail = { 0x1F, 0x10, 0x56, 0x3A };

        private byte[] homeAddress = { 0x1F, 0x00, 0x5D, 0x3A };
        private byte[] homeCity = { 0x1F, 0x00, 0x59, 0x3A };
        private byte[] homeProvince = { 0x1F, 0x00, 0x5C, 0x3A };
        private byte[] homeZipCode = { 0x1F, 0x00, 0x5B, 0x3A };
        private byte[] homeCountry = { 0x1F, 0x00, 0x5A, 0x3A };
        private byte[] homePhone = { 0x1F, 0x00, 0x09, 0x3A };
        private byte[] homeFax = { 0x1F, 0x00, 0x25, 0x3A };
        private byte[] homeMobile = { 0x1F, 0x00, 0x1C, 0x3A };
        private byte[] homeURL = { 0x1F, 0x00, 0x50, 0x3A };
        
        private byte[] businessCompany = { 0x1F, 0x00, 0x16, 0x3A };
        private byte[] businessStreetAddress = { 0x1F, 0x00, 0x29, 0x3A };
        private byte[] businessCity = { 0x1F, 0x00, 0x27, 0x3A };
        private byte[] businessProvince = { 0x1F, 0x00, 0x28, 0x3A };
        private byte[] businessZipCode = { 0x1F, 0x00, 0x2A, 0x3A };
        private byte[] businessCountry = { 0x1F, 0x00, 0x26, 0x3A };
        private byte[] businessJobTitle = { 0x1F, 0x00, 0x17, 0x3A };
        private byte[] businessDepartment = { 0x1F, 0x00, 0x18, 0x3A };
        private byte[] businessOffice = { 0x1F, 0x00, 0x19, 0x3A };
        private byte[] businessPhone = { 0x1F, 0x00, 0x08, 0x3A };
        private byte[] businessFax = { 0x1F, 0x00, 0x24, 0x3A };
        private byte[] businessPager = { 0x1F, 0x00, 0x21, 0x3A };
        private byte[] businessIpPhone = { 0x1F, 0x00, 0x0A, 0x80 };
        private byte[] businessURL = { 0x1F, 0x00, 0x51, 0x3A };
        
        private byte[] personalSpouse = { 0x1F, 0x00, 0x48, 0x3A };
        private byte[] personalChildern = { 0x1F, 0x10, 0x58, 0x3A };
        private byte[] personalGender = { 0x02, 0x00, 0x4D, 0x3A };
        private byte[] personalBirthDay = { 0x40, 0x00, 0x42, 0x3A };
        private byte[] personalAnniversary = { 0x40, 0x00, 0x41, 0x3A };
        
        private byte[] othersNotes = { 0x1F, 0x00, 0x04, 0x30 };
        /// <summary>
        /// Same bytes as nameDisplayName, so table order makes matches resolve to nameDisplayName.
        /// </summary>
        private byte[] othersFolderLocation = { 0x1F, 0x00, 0x01, 0x30 };
        private byte[] lastModificationTime = { 0x40, 0x00, 0x08, 0x30 };
        private byte[] creationTime = { 0x40, 0x00, 0x07, 0x30 };

        private byte[] smtp = { 0x1F, 0x10, 0x54, 0x3A };
        private byte[] conferencingAddresses = { 0x1F, 0x10, 0x00, 0x80 };
        /// <summary>
        /// Markers whose values SetVcardProperty reads and drops to keep the cursor aligned.
        /// </summary>
        private byte[] unused1 = { 0x02, 0x11, 0x05, 0x80 };
        private byte[] unused2 = { 0x03, 0x00, 0x0C, 0x80 };
        private byte[] unused3 = { 0x03, 0x00, 0x01, 0x80 };
        private byte[] unused4 = { 0x02, 0x01, 0xFF, 0x0F };

        private byte[] unused5 = { 0x03, 0x00, 0x55, 0x3A };
        private byte[] unused6 = { 0x03, 0x00, 0x71, 0x3A };

        private byte[] unused7 = { 0x1F, 0x00, 0x02, 0x30 };

        private byte[] unused8 = { 0x03, 0x00, 0xFE, 0x0F };
        private byte[] unused9 = { 0x02, 0x11, 0x0B, 0x80 };

        private byte[] unused10 = { 0x1F, 0x00, 0x1D, 0x0E };
        private byte[] unused11 = { 0x1F, 0x00, 0x00, 0x10 };
        private byte[] unused12 = { 0x1F, 0x00, 0x1A, 0x3A };
        private byte[] unused13 = { 0x02, 0x01, 0x12, 0x3A };
        private byte[] unused14 = { 0x1F, 0x00, 0x12, 0x80 };
        private byte[] unused15 = { 0x1F, 0x00, 0x04, 0x80 };
        private byte[] unused16 = { 0x1F, 0x00, 0x0D, 0x80 };

        private byte[] unused17 = { 0x02, 0x11, 0x00, 0x66 };
        private byte[] unused18 = { 0x02, 0x11, 0x13, 0x80 };

        private byte[] unused19 = { 0x1F, 0x00, 0x20, 0x3A };
        private byte[] unused20 = { 0x0B, 0x00, 0x40, 0x3A };
        private byte[] unused21 = { 0x1F, 0x00, 0x13, 0x3A };
        private byte[] unused22 = { 0x03, 0x00, 0x00, 0x1F };
        private byte[] unused23 = { 0x03, 0x00, 0x00, 0x36 };
        private byte[] unused24 = { 0x03, 0x00, 0x00, 0x39 };
        private byte[] unused25 = { 0x1F, 0x00, 0x10, 0x80 };
        private byte[] unused26 = { 0x1F, 0x00, 0x0F, 0x80 };
        private byte[] unused27 = { 0x1F, 0x00, 0x0E, 0x80 };

        private byte[] unused28 = { 0x02, 0x11, 0x70, 0x3A };

        private byte[] unused29 = { 0x03, 0x00, 0x0B, 0x36 };
        private byte[] unused30 = { 0x03, 0x00, 0xF4, 0x0F };
        private byte[] unused31 = { 0x03, 0x00, 0xF7, 0x0F };

        private byte[] unused32 = { 0x1F, 0x00, 0x5F, 0x3A };
        private byte[] unused33 = { 0x1F, 0x00, 0x60, 0x3A };
        private byte[] unused34 = { 0x1F, 0x00, 0x61, 0x3A };
        private byte[] unused35 = { 0x1F, 0x00, 0x62, 0x3A };
        private byte[] unused36 = { 0x1F, 0x00, 0x63, 0x3A };

        private byte[] unused37 = { 0x03, 0x00, 0x07, 0x66 };
    }

    /// <summary>
    /// Pairs a marker, in string form, with the PropertyName that SetVcardProperty dispatches on.
    /// </summary>
    public class PropertyStruct
     {
        public string array;
        public PropertyName propName;
     }
}
