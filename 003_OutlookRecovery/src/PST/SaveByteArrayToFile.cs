/*
 * Static helpers that let the user pick a destination in a SaveFileDialog and write bytes, text or
 * lines there, plus diagnostics that dump a property table as comma-separated lines and compare
 * key sets. The dump helpers turn each entry into externalFlag, itemDataType, itemEntryValue,
 * itemIdentifier and a number read from the start of tableData, then hand the lines to
 * SavePropertiesToCSV. When the dialog is cancelled these writers do nothing. When it is
 * confirmed, FileMode.Create truncates any existing file at the chosen path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace OutlookRecovery.PST
{
    public class SaveByteArrayToFile
    {
        /// <summary>
        /// Writes the bytes unchanged; the array must not be null, or the write throws once the
        /// user confirms the dialog.
        /// </summary>
        public static void SaveToFile(byte[] array)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                FileStream stream = System.IO.File.Open(dialog.FileName, FileMode.Create, FileAccess.ReadWrite);
                stream.Write(array, 0, array.Length);
                stream.Flush();
                stream.Close();
            }
        }

        public static void SaveToFile(string emailText)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                TextWriter writer;
                // StreamWriter defaults to UTF-8, so the text is saved in that encoding.
                writer = new StreamWriter(File.Open(dialog.FileName, FileMode.Create, FileAccess.ReadWrite));
                //write text
                writer.Write(emailText);
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Each string becomes its own line. Values are not quoted or escaped, so a string
        /// containing commas spans several CSV columns.
        /// </summary>
        public static void SavePropertiesToCSV(List<string> list)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                TextWriter writer;
                writer = new StreamWriter(File.Open(dialog.FileName, FileMode.Create, FileAccess.ReadWrite));
                //write text
                for (int i = 0; i < list.Count; i++)
                {
                    writer.WriteLine(list[i]);
                }
                writer.Flush();
                writer.Close();
            }
        }

        public static void SaveBCItemsList(EmailStructure emailObj)
        {
            List<string> listStr = new List<string>();
            string delimeter = ",";


            // SortedDictionary yields its keys in ascending order, so the rows come out sorted by
            // identifier.
            List<int> keys = new List<int>(emailObj.bcTableItems.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                _BC_LeafTableEntries entry = new _BC_LeafTableEntries();
                if (emailObj.bcTableItems.TryGetValue(keys[i], out entry))
                {
                    long x = 0;
                    // Numeric column: data of 4 or more bytes gives its first 4 bytes as an Int32,
                    // and exactly 8 bytes replaces that with an Int64, in the machine's byte
                    // order. Example: 6 bytes give the Int32 of bytes 0 to 3; null data or fewer
                    // than 4 bytes give 0.
                    if (entry.tableData != null)
                    {
                        if (entry.tableData.Length >= 4)
                        {
                            x = BitConverter.ToInt32(entry.tableData, 0);
                        }
                        if (entry.tableData.Length == 4)
                        {
                            x = BitConverter.ToInt32(entry.tableData, 0);
                        }
                        if (entry.tableData.Length == 8)
                        {
                            x = BitConverter.ToInt64(entry.tableData, 0);
                        }
                    }
                    string datastr = entry.externalFlag + delimeter + entry.itemDataType + delimeter + entry.itemEntryValue + delimeter + entry.itemIdentifier + delimeter + x;
                    listStr.Add(datastr);
                }
            }
            SavePropertiesToCSV(listStr);
        }


        public static void Save7CItemsList(SortedDictionary<int, _BC_LeafTableEntries> tableItems)
        {
            List<string> listStr = new List<string>();
            string delimeter = ",";


            List<int> keys = new List<int>(tableItems.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                _BC_LeafTableEntries entry = new _BC_LeafTableEntries();
                if (tableItems.TryGetValue(keys[i], out entry))
                {
                    long x = 0;
                    // Here 8 or more bytes give an Int64 from the start and exactly 4 bytes give
                    // an Int32. Lengths 1 to 3 and 5 to 7 leave 0. Example: 16 bytes give the
                    // Int64 of bytes 0 to 7.
                    if (entry.tableData != null)
                    {
                        if (entry.tableData.Length >= 8)
                        {
                            x = BitConverter.ToInt64(entry.tableData, 0);
                        }
                        if (entry.tableData.Length == 4)
                        {
                            x = BitConverter.ToInt32(entry.tableData, 0);
                        }
                        if (entry.tableData.Length == 8)
                        {
                            x = BitConverter.ToInt64(entry.tableData, 0);
                        }
                    }
                    string datastr = entry.externalFlag + delimeter + entry.itemDataType + delimeter + entry.itemEntryValue + delimeter + entry.itemIdentifier + delimeter + x;
                    listStr.Add(datastr);
                }
            }
            SavePropertiesToCSV(listStr);
        }



        /// <summary>
        /// Collects the keys of lostItems that are absent from listItems, then keeps in table those
        /// of them that are also keys of pstTableBlocks. Both passes run linear scans inside a
        /// loop, so the work grows with the product of the list sizes.
        /// </summary>
        public static void CompareSortedDictionarys(SortedDictionary<long, _64Bit_OffsetItem> listItems, SortedDictionary<long, _64Bit_OffsetItem> lostItems, SortedDictionary<long, PSTTableBlocks> pstTableBlocks)
        {
            List<long> list = new List<long>(listItems.Keys);
            List<long> list2 = new List<long>(lostItems.Keys);
            List<long> listX = new List<long>();
            for (int j = 0; j < list2.Count; j++)
            {
                bool found = false;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list2[j] == list[i])
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    listX.Add(list2[j]);
                }
            }

            List<long> table = new List<long>();
            List<long> listTx = new List<long>(pstTableBlocks.Keys);
            for (int j = 0; j < listX.Count; j++)
            {
                for (int i = 0; i < listTx.Count; i++)
                {
                    if (listTx[i] == listX[j])
                    {
                        PSTTableBlocks tableBlock = new PSTTableBlocks();
                        if (pstTableBlocks.TryGetValue(listTx[i], out tableBlock))
                        {
                            table.Add(listX[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the elements of tableList not found in descList, in their original order and
        /// with repeats kept. Example: tableList [5, 7, 5, 9] with descList [7] gives [5, 5, 9].
        /// List.Contains scans descList once for each element.
        /// </summary>
        public static List<long> CompareLists(List<long> tableList, List<long> descList)
        {
            List<long> rootList = new List<long>();
            for (int i = 0; i < tableList.Count; i++)
            {
                if (!descList.Contains(tableList[i]))
                {
                    rootList.Add(tableList[i]);
                }
            }
            return rootList;
        }

    }
}
