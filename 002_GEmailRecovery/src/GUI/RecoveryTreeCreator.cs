/*
 * Walks a file system's directories depth-first from the root and adds each file that passes
 * RecoveredFiles.ValidFileType to a RecoveredFiles collection, along with its folder path.
 * PopulateTree() first reads the total entry count and starts a timer. The recursive overload then
 * adds objFEM.ProcessedEntries to a running count after each non-empty directory listing. Every
 * 500 ms the timer turns that count into a percentage in progress. StartPopulatTreeThread runs the
 * walk on a new thread.
 */
using System;
using System.Windows.Forms;
using Recovery.FileSystems;
using System.Collections;
using System.Threading;

namespace GEmailRecovery.GUI
{ 
    // Class Name which will populate the tree
    public class RecoveryTreeCreator
    {
         FileSystem _ObjFS;

        // Count of no. of files
        private int file_count = 0;
        private int folder_count = 0;
        private long data_size = 0;

        System.Windows.Forms.Timer tmr_progress;

        int total_fs_entries = 0;
        int total_fs_entries_processed = 0;


        public int progress = 0;

        private string _Part_Name;
        private Thread thrTreeCreator;

        public string _Current_File;
        RecoveredFiles _ObjRFs;
        public RecoveryTreeCreator(FileSystem fs, RecoveredFiles rfs, string drive_name)
        {
          
            _ObjFS = fs;
            _ObjRFs = rfs;
            _Part_Name = drive_name;
            
             Initialize();
        }

        private void Initialize()
        {
            tmr_progress = new System.Windows.Forms.Timer();
            tmr_progress.Tick += new EventHandler(tmr_progress_Tick);
            tmr_progress.Interval = 500;            
        }

        void tmr_progress_Tick(object sender, EventArgs e)
        {
            // Example: 250 of 1000 entries processed gives (250 / 1000) * 100 = 25.
            progress = (int)(((float)total_fs_entries_processed / (float)total_fs_entries) * 100);            
        }

        private void StartPopulatTreeThread()
        {
            tmr_progress.Start();
            thrTreeCreator = new Thread(new ThreadStart(PopulateTree));
            thrTreeCreator.Start();
            
        }
        // Function will populate tree on the basis of the file system object provided
        public void PopulateTree()
        {

            // The total is read before the walk so that the progress ratio has its denominator.
            total_fs_entries = _ObjFS.GetMaxEntriesCount() ;

            tmr_progress.Start();


            PopulateTree(_ObjFS.RootEntry, true,_Part_Name);
            
        }
        // Overloaded Populate Tree
        public void PopulateTree(uint DirClusterNumber,bool bln_valid_dir,string _dir)
        {
            string temp_dir;
            string A1;
            string A2;

            // The processed count grows only when this listing returns entries.
            ArrayList ar_list = _ObjFS.objFEM.GetFilesnFolders(DirClusterNumber, bln_valid_dir);

            if (ar_list.Count > 0)
            {
                int n = ar_list.Count;

                total_fs_entries_processed += _ObjFS.objFEM.ProcessedEntries;

                for (int i = 0; i < n; i++)
                {
                    FileSystem.FileEntry _objFe = (FileSystem.FileEntry)ar_list[i];

                    // Carriage returns (13) in the entry's own Name are replaced with spaces (32),
                    // so "a\rb" becomes "a b" before the entry is stored.
                    A1 = Convert.ToString(Convert.ToChar(13));
                    A2 = Convert.ToString(Convert.ToChar(32));

                    _objFe.Name = _objFe.Name.Replace(A1, A2);

                    if (_objFe.Extension == "Folder")
                    {


                        // Paths are joined with a backslash: _dir "C:" and folder "Docs" give
                        // "C:\Docs". The folder's FileId is used as the next directory's cluster
                        // number.
                        temp_dir = _dir + "\\" + _objFe.Name;
                         PopulateTree(_objFe.FileId, true, temp_dir);
                        
                        

                    }
                    else
                    {

                        // Files are stored with their parent folder path _dir, not with their own
                        // name appended.
                        if (RecoveredFiles.ValidFileType(_objFe.Extension)) _ObjRFs.AddFile(_objFe, _dir);

                    }
                 }
            }


        }
       
    }
}
