/*
 * Turns a list of found files into ListView rows and opens a FileReader for a chosen entry. Each
 * row's Name holds that entry's list index, which is the index GetBinaryReaderFromFile expects.
 * Entries with a fileentry are read through the object passed to the constructor; the others are
 * read straight from disk.
 */
using System.Collections.Generic;
using OutlookRecovery;
using System.Windows.Forms;
using System.IO;
using OutlookRecovery.BinaryReader;

namespace OutlookRecovery
{
    public class ParentFormSubController
    {
       /// <summary>
       /// Handed unchanged to FileReader for entries that carry a fileentry.
       /// </summary>
       private object _ObjFS;
        public ParentFormSubController(object obj_fs)
        {
            _ObjFS = obj_fs;
        }
        public List<ListViewItem> AddFilesInTreeView(List<FileStructure> filesList)
        {
            List<ListViewItem> arrListViewItem = new List<ListViewItem>();            
            if (filesList != null)
            {
                for (int i = 0; i < filesList.Count; i++)
                {
                    if (filesList[i] != null)
                    {
                        ListViewItem item = new ListViewItem(filesList[i].filename);
                        // Stores the list index, not a running row count, so the index stays
                        // correct even when null entries are skipped.
                        item.Name = i.ToString();
                        item.Tag = filesList[i].extension;
                        item.ToolTipText = filesList[i].location;
                        arrListViewItem.Add(item);
                    }
                }
            }            
            return arrListViewItem;
        }

        /// <summary>
        /// The index is not range-checked. The caller owns the returned reader and the file handle
        /// it holds.
        /// </summary>
        public FileReader GetBinaryReaderFromFile(List<FileStructure> filesList, int index)
        {
            FileStructure file = filesList[index];
            if (file.fileentry == null)
            {
                // Entries without a fileentry are plain disk files, opened read-only by their
                // location.
                FileStream fs = File.Open(file.location, FileMode.Open, FileAccess.Read);
                FileReader reader = new FileReader(fs);
                return reader;
            }
            else
            {                
                FileReader reader=new FileReader(_ObjFS,file.fileentry);
                return reader;
            }
        }
    }
}
