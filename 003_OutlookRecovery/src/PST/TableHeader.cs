/*
 * Two eight-byte header layouts are decoded from the start of a byte array, and each constructor
 * copies its fields out by fixed offset without checking length or values.
 */
using System;

namespace OutlookRecovery.PST
{ public struct TableHeader
    {
        #region Properties

        public short tableSize;
        public byte[] tableType;
        public Int32 tableValueReference;

        #endregion
        #region Constructors
        public TableHeader(Byte[] array)
        {
            // An array shorter than eight bytes makes one of these reads throw, and BitConverter
            // reads in the machine's byte order.
            tableSize = BitConverter.ToInt16(array, 0);
            tableType = new byte[2];
            tableType[0] = array[2];
            tableType[1] = array[3];

            tableValueReference = BitConverter.ToInt32(array, 4);
        }

        #endregion
    }

    public struct _B5_TableHeader
    {
        #region Properties

        public byte tableHeaderType;
        public byte tableEntryIdentifierSize;
        public byte tableEntryValueSize;
        public byte tabelEntriesLevel;
        public Int32 tableEntriesReference;

        #endregion
        #region Constructors
        public _B5_TableHeader(Byte[] array)
        {
            tableHeaderType = array[0];
            tableEntryIdentifierSize = array[1];
            tableEntryValueSize = array[2];
            tabelEntriesLevel = array[3];

            // Here bytes 0 to 3 are single-byte fields, unlike TableHeader's two-byte size, but
            // both layouts keep the four-byte value at offset 4.
            tableEntriesReference = BitConverter.ToInt32(array, 4);
        }
        #endregion
    }
}
