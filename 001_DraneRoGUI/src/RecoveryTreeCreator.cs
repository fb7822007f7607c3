#region Using DiretiveS

using System;
using System.Windows.Forms;
using System.Threading;
using System.Collections;

using DraneRo;
using Recovery.FileSystems;

using DraneRo.GUI;

#endregion Using DiretiveS

namespace DraneRo.GUI
{
    /// <summary>
    /// Walks the directory entries from the root, descending into each folder and passing matching
    /// files to the shared RecoveredFiles.
    /// </summary>
    public class RecoveryTreeCreator
    {
        #region Member Variables
        private FileSystem _ObjFS;
        private int file_count; //total no of file in device(before Recovered)
        int folder_count; //toalt no of folder in device(befroe Recovered)
        long data_size; //total Size of device whoule be recovered..
        private System.Windows.Forms.Timer tmr_progress;
        private int total_fs_entries;
        private int total_fs_entries_processed;
        public int progress;
        private string _Part_Name;
        private Thread thrTreeCreator; //thread to create a tree of the device's files and folders
        public string _Current_File;
        private RecoveredFiles _ObjRFs;
        #endregion Member Variables
        #region Constructor
        public RecoveryTreeCreator(FileSystem fs, RecoveredFiles rfs, string drive_name)
        {
            _ObjFS = fs;
            _ObjRFs = rfs;
            _Part_Name = drive_name;
            Initialize();
        }
        #endregion Constructor
        #region Private Fucntions
        private void Initialize()
        {
            //Timer for progressBar
            tmr_progress = new System.Windows.Forms.Timer();
            tmr_progress.Tick += new EventHandler(tmr_progress_Tick);
            tmr_progress.Interval = 500;
        }
        //call every 0.5 second to set progress bar percentage ...
        private void tmr_progress_Tick(object sender, EventArgs e)
        {
            // Worked example: 250 of 1000 entries processed gives 25. Float division keeps the
            // fraction until the final scale to a percentage.
            progress = (int)(((float)total_fs_entries_processed / (float)total_fs_entries) * 100);
        }       
        #endregion Private Fucntions

        #region Public Function
        private void StartPopulatTreeThread()
        {
            //Start Progress Bar Updating..
            tmr_progress.Start();
            //Starting tree creating thread
            thrTreeCreator = new Thread(new ThreadStart(PopulateTree));
            thrTreeCreator.Start();
        }

        //takes the files & folders starting from the root entry of the file system
        public void PopulateTree()
        {
            // Read before the walk starts so the timer's ratio has its denominator from the first
            // tick.
            total_fs_entries = _ObjFS.GetMaxEntriesCount();
            tmr_progress.Start();            
            PopulateTree(_ObjFS.RootEntry, true, _Part_Name);
        }
        //While tree is creating only the file types to be recovered are included..
        public void PopulateTree(uint DirClusterNumber, bool bln_valid_dir, string _dir)
        {
            String _nameFolder;
            //list of the files & folders in the directory cluster
            ArrayList list_FilesnFolders = _ObjFS.objFEM.GetFilesnFolders(DirClusterNumber, bln_valid_dir);
            if (list_FilesnFolders.Count > 0)
            {
                int count = list_FilesnFolders.Count;
                // Counted per directory after its listing is read, so progress moves in
                // directory-sized steps; empty directories add nothing.
                total_fs_entries_processed += _ObjFS.objFEM.ProcessedEntries;
                for (int j = 0; j < count; j++)
                {
                    FileSystem.FileEntry entry = (FileSystem.FileEntry)list_FilesnFolders[j];

                    // Carriage returns in recovered names become spaces before the name goes into
                    // a path or is stored.
                    char c13 = Convert.ToChar(13);
                    char cspace = Convert.ToChar(32);
                    entry.Name = entry.Name.Replace(c13, cspace);
                    //Is a folder
                    if (entry.Extension == "Folder")
                    {
                        // Paths start at the drive name and are joined with backslashes, e.g. "C:"
                        // then "C:\Mail".
                        _nameFolder = _dir + "\\" + entry.Name;
                        //recursive call for the sub folder
                        PopulateTree(entry.FileId, true, _nameFolder);
                    }
                    else
                    {
                        //Only files of the types to be recovered are added to the sorted list
                        if (RecoveredFiles.ValidFileType(entry.Extension))
                            _ObjRFs.AddFile(entry, _dir);
                    }
                }

            }
        }
        #endregion Public Function
    }
}
