/*
 * Serves directory listings for a recovery scan from entries kept in memory. The filesystem's
 * lookup table maps a parent id to indices into its shared entry list, and each listing method
 * walks those indices, keeps the entries whose parent id matches and splits them into folders and
 * files. Folders go through SetValidItemName into a sorted list and are placed at the front of the
 * result, while files are filtered by the scan type. With a detailed scan and a valid directory,
 * the table's list for that parent is rewritten to hold only the file indices found. The entry
 * methods read and write the shared entry list directly by position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Collections;

namespace Recovery.FileSystems
{
    /// <summary>
    /// Entries are kept only in the filesystem object's DirEntries list, so every index used here
    /// is a position in that list.
    /// </summary>
    public sealed class RAMFileEntriesManager : FileEntriesManager
    {
        /// <summary>
        /// Constructor for initializing the in-memory entries manager
        /// </summary>
        /// <param name="fs">filesystem object</param>
        public RAMFileEntriesManager(FileSystem fs) : base(fs)
        {
        }

        public override ArrayList GetFolders(uint Parent, bool bln_valid_directory)
        {
            ArrayList alFolders = new ArrayList();
            SortedList slstrFolders = new SortedList();
            SortedList slstrValidFolders = new SortedList();

            try
            {
                // Any exception in the walk is caught below, and the folder list is returned as
                // built so far.
                List<int> li = obj_fs.LookupTable[Parent];
                // Records how many candidate indices this listing examined.
                int_processed_entries = li.Count;
                if (li == null)
                    return alFolders;

                List<int> li_detailedscan = new List<int>();
                for (int i = 0; i < li.Count; i++)
                {
                    int index = li[i];
                    FileSystem.FileEntry fileentry = obj_fs.DirEntries[index];

                    if ((fileentry.Name == "." && fileentry.FileId == 5))//root
                        continue;
                    // Skips the entry for the parent itself, so a folder never appears in its own
                    // listing.
                    if (fileentry.FileId == Parent)
                        continue;

                    // Only entries whose ParentId equals Parent are kept, even when the lookup
                    // list holds other indices.
                    if (fileentry.ParentId == Parent)
                    {
                        if (fileentry.Extension == "Folder")
                        {
                            SetValidItemName(ref slstrValidFolders, ref fileentry);
                        }
                        else
                        {
                            // Non-folder indices are gathered so the lookup list for this parent
                            // can be rebuilt after the walk.
                            if (obj_fs.IsDetailedScan())
                                li_detailedscan.Add(index);
                        }
                    }
                }

                if (bln_valid_directory)
                {
                    // Walking from the last sorted entry and inserting at position 0 keeps sorted
                    // order at the front: for keys A, B, C, inserting C, then B, then A gives A,
                    // B, C.
                    for (int i = slstrValidFolders.Count - 1; i >= 0; i--)
                    {
                        FileSystem.FileEntry entry = (FileSystem.FileEntry)slstrValidFolders.GetByIndex(i);
                        alFolders.Insert(0, entry);
                    }

                    if (obj_fs.IsDetailedScan())
                    {
                        // Remove followed by Add replaces the parent's list, so later lookups for
                        // this parent see only its file indices and no folders.
                        obj_fs.LookupTable.Remove(Parent);
                        obj_fs.LookupTable.Add(Parent, li_detailedscan);
                    }
                }
            }
            catch (Exception)
            {

            }
            return alFolders;
        }

        public override ArrayList GetFiles(uint Parent, bool bln_valid_directory)
        {
            ArrayList alFiles = new ArrayList();
            SortedList slstrFolders = new SortedList();
            SortedList slstrValidFolders = new SortedList();

            try
            {
                List<int> li = obj_fs.LookupTable[Parent];
                if (li == null)
                    return alFiles;

                for (int i = 0; i < li.Count; i++)
                {
                    int index = li[i];
                    FileSystem.FileEntry fileentry = obj_fs.DirEntries[index];

                    if (fileentry.ParentId == Parent)
                    {
                        // Folders are left out here even when bln_valid_directory is true.
                        if (fileentry.Extension != "Folder")
                        {
                            // A Deleted scan lists only entries flagged as deleted; other scan
                            // types list every matching file.
                            if (obj_fs.FileSystemScanAlgo == FileSystem.ScanTypes.Deleted)
                            {
                                if (fileentry.Deleted)
                                {
                                    alFiles.Add(fileentry);
                                }
                            }
                            else
                            {
                                alFiles.Add(fileentry);
                            }
                        }
                    }
                }

                // Only Advanced scans pass the file list through RemoveFileRepition, and the list
                // it returns replaces the one built above.
                if (obj_fs.FileSystemScanAlgo == FileSystem.ScanTypes.Advanced)
                    alFiles = RemoveFileRepition(ref alFiles);
            }
            catch (Exception) { }
            return alFiles;
        }

        public override ArrayList GetFilesnFolders(uint Parent, bool bln_valid_directory)
        {
            ArrayList alFilesnFolders = new ArrayList();
            SortedList slstrFolders = new SortedList();
            SortedList slstrValidFolders = new SortedList();

            try
            {
                List<int> li = obj_fs.LookupTable[Parent];
                int_processed_entries = li.Count;
                if (li == null)
                    return alFilesnFolders;

                List<int> li_detailedscan = new List<int>();
                for (int i = 0; i < li.Count; i++)
                {
                    int index = li[i];
                    FileSystem.FileEntry fileentry = obj_fs.DirEntries[index];

                    if ((fileentry.Name == "." && fileentry.FileId == 5))//root
                        continue;
                    if (fileentry.FileId == Parent)
                        continue;

                    if (fileentry.ParentId == Parent)
                    {
                        if (fileentry.Extension == "Folder")
                        {
                            SetValidItemName(ref slstrValidFolders, ref fileentry);
                        }
                        else
                        {
                            // Files are added directly to the result while folders wait in the
                            // sorted list, so files and folders are gathered apart.
                            if (obj_fs.FileSystemScanAlgo == FileSystem.ScanTypes.Deleted)
                            {
                                if (fileentry.Deleted)
                                {
                                    alFilesnFolders.Add(fileentry);
                                }
                            }
                            else
                            {
                                alFilesnFolders.Add(fileentry);
                            }

                            if (obj_fs.IsDetailedScan())
                                li_detailedscan.Add(index);
                        }
                    }
                }

                // RemoveFileRepition sees only the files here, because folders are prepended
                // afterwards.
                if (obj_fs.FileSystemScanAlgo == FileSystem.ScanTypes.Advanced)
                    alFilesnFolders = RemoveFileRepition(ref alFilesnFolders);

                // Folders are inserted ahead of the files, so a listing reads as all folders in
                // sorted order, then files in lookup order.
                if (bln_valid_directory)
                {
                    for (int i = slstrValidFolders.Count - 1; i >= 0; i--)
                    {
                        FileSystem.FileEntry entry = (FileSystem.FileEntry)slstrValidFolders.GetByIndex(i);
                        alFilesnFolders.Insert(0, entry);
                    }

                    if (obj_fs.IsDetailedScan())
                    {
                        // The rebuilt list holds the non-folder indices from the walk, whichever
                        // of them the Deleted filter kept out of the result.
                        obj_fs.LookupTable.Remove(Parent);
                        obj_fs.LookupTable.Add(Parent, li_detailedscan);
                    }
                }
            }
            catch (Exception)
            {

            }

            return alFilesnFolders;
        }


        /// <summary>
        /// The index argument is not used; the entry is always appended at the end of the list.
        /// </summary>
        public override void AddEntry(ref FileSystem.FileEntry entry, int index)
        {
            obj_fs.DirEntries.Add(entry);
        }

        public override void GetEntry(ref FileSystem.FileEntry entry, int index)
        {
            // Copies the stored entry at the given position into the caller's variable.
            entry = obj_fs.DirEntries[index];
        }

        public override void UpdateFileEntry(ref FileSystem.FileEntry entry, int index)
        {
            // Removing and then inserting at the same index keeps every other entry at its
            // position, and the index must already exist in the list.
            obj_fs.DirEntries.RemoveAt(index);
            obj_fs.DirEntries.Insert(index, entry);
        }
    }
}
