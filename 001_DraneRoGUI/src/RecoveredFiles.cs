/*
 * Collects the file entries found during a scan, keyed by file id, and decides which extensions
 * count as recoverable. A shared static extension list is filled with five mail and address-book
 * types the first time any instance is built. ValidFileType reads from that list, while
 * IsAddressBookFile checks two fixed values. Callers add entries through AddFile and read them
 * back either by id or as a freshly copied list of OutlookRecovery.RecoveredFile objects.
 */
#region Using DiretiveS
using System;
using System.Collections;
using System.Collections.Generic;

using DraneRo;
using Recovery.FileSystems;
#endregion Using DiretiveS

namespace DraneRo.GUI
{
    public class RecoveredFiles
    {
        #region Member Variables
        /// <summary>
        /// Static, so every instance shares one list; it stays null until the first constructor
        /// call fills it.
        /// </summary>
        public static ArrayList _File_Types; //File Filters mean Which types of file to Recover
        #endregion Member Variables
        #region Properties
        private SortedList<uint, RecoveredFile> _FilesFound;
        public SortedList<uint, RecoveredFile> FilesFound
        {
            get { return _FilesFound; }
        }
        /// <summary>
        /// Builds a new list on every read, copying five fields from each entry in ascending
        /// file-id order, since SortedList keeps its values sorted by key.
        /// </summary>
        public List<OutlookRecovery.RecoveredFile> FilesList
        {
            get
            {
                List<OutlookRecovery.RecoveredFile> lst = new List<OutlookRecovery.RecoveredFile>();
                for (int i = 0; i < this.FilesFound.Count; i++)
                {
                    OutlookRecovery.RecoveredFile oRecFile = new OutlookRecovery.RecoveredFile();
                    oRecFile.entry = _FilesFound.Values[i].entry;
                    oRecFile.extension = _FilesFound.Values[i].extension;
                    oRecFile.name = _FilesFound.Values[i].name;
                    oRecFile.path = _FilesFound.Values[i].path;
                    oRecFile.size = _FilesFound.Values[i].size;
                    lst.Add(oRecFile);
                }
                return lst;
            }
        }
        #endregion Properties
        #region Constructor
        public RecoveredFiles()
        {
            Initialize();
        }
        #endregion Constructor
        #region Private Function
        //it initial the SortedList and file Extensions you wanna recover..
        private void Initialize()
        {
            _FilesFound = new SortedList<uint, RecoveredFile>();
            if (_File_Types == null)
            {
                _File_Types = new ArrayList();
                _File_Types.Add("pst");
                _File_Types.Add("vcf");
                _File_Types.Add("wab");
                _File_Types.Add("dbx");
                _File_Types.Add("eml");
                
            }
        }
        #endregion Private Function
        #region Pubilc Function
        //Add a file in the sorted list
        public void AddFile(FileSystem.FileEntry f_entry, string path)
        {
            // SortedList.Add throws on a duplicate key, so each file id can be added only once per
            // instance.
            _FilesFound.Add(f_entry.FileId, new RecoveredFile(f_entry, path));
        }
        //Get a file from sorted list
        public RecoveredFile GetFile(uint fileid)
        {
            // An id that is not present gives index -1, so the lookup throws rather than returning
            // null.
            RecoveredFile rfile = _FilesFound.Values[this.FilesFound.IndexOfKey(fileid)];
            return rfile;
        }
        //The file types which have to recovered ....
        public static bool ValidFileType(string extension)
        {
            // Lower-casing first means "PST" and "pst" both match; the static list exists only
            // once an instance has been constructed.
            if (_File_Types.Contains(extension.ToLower()))
                return true;
            else
                return false;
        }
        public static bool IsAddressBookFile(string extension)
        {
            extension = extension.ToLower();
            if (extension == "wab" || extension == "vcf")
                return true;
            else
                return false;
        }
               
              
        #endregion Pubilc Function
    }
}
