using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using OutlookRecovery.BinaryReader;
using OutlookRecovery.DBX;
using OutlookRecovery.PST;

namespace OutlookRecovery
{
    /// <summary>
    /// Makes the files list of the viewer: from the files chosen in the open dialog, or from the
    /// mail files that a file-system scan found (read through that file system). PST and DBX files
    /// are indexed here, the others when they are shown. Progress is polled from the fields.
    /// </summary>
    public class ManualFilesController
    {
        public List<FileStructure> filesList = new List<FileStructure>();
        public List<RecoveredFile> _RecoverdFilesList = new List<RecoveredFile>();
        public string[] fileNames = new string[0];
        public int filesCounter;
        public int totalFiles;
        public int advanceFilesCounter;
        public bool finished;
        public bool bln_cancel;
        private object objFS;

        /// <summary>Asks for the files to open; bln_cancel tells that none was chosen.</summary>
        public ManualFilesController()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Filter = "Outlook files (*.pst;*.dbx;*.wab;*.eml;*.vcf)|*.pst;*.dbx;*.wab;*.eml;*.vcf|All files (*.*)|*.*";
            bln_cancel = dialog.ShowDialog() != DialogResult.OK;
            if (!bln_cancel)
                fileNames = dialog.FileNames;
        }

        /// <summary>The files that a scan of the file system objFS found.</summary>
        public ManualFilesController(int unused, object objFS, List<RecoveredFile> recoveredFiles)
        {
            this.objFS = objFS;
            if (recoveredFiles != null)
                _RecoverdFilesList = recoveredFiles;
        }

        public void GetFilesFromOpenFileDialog()
        {
            if (objFS == null)
            {
                totalFiles = fileNames.Length;
                for (; filesCounter < fileNames.Length && !bln_cancel; filesCounter++)
                {
                    FileInfo info = new FileInfo(fileNames[filesCounter]);
                    AddFile(info.Name, info.FullName, info.Length, null, () => new FileReader(File.Open(info.FullName, FileMode.Open, FileAccess.Read, FileShare.Read)));
                }
            }
            else
            {
                totalFiles = _RecoverdFilesList.Count;
                for (; filesCounter < _RecoverdFilesList.Count && !bln_cancel; filesCounter++)
                {
                    RecoveredFile found = _RecoverdFilesList[filesCounter];
                    AddFile(found.name, found.path, (long)found.size, found.entry, () => new FileReader(objFS, found.entry));
                }
            }
            finished = true;
        }

        private void AddFile(string name, string location, long size, object entry, Func<FileReader> open)
        {
            OutlookFileTypes type;
            if (!Enum.TryParse(Path.GetExtension(name).TrimStart('.'), true, out type) || type > OutlookFileTypes.VCF)
                return;
            FileStructure file = new FileStructure(type);
            file.filename = name;
            file.extension = Path.GetExtension(name).ToLower();
            file.filesize = size.ToString();
            file.location = location;
            file.fileentry = entry;
            try
            {
                if (type == OutlookFileTypes.PST)
                {
                    file.reader = open();
                    file.pstFile.pstObj = new PSTReader(file.reader);
                }
                else if (type == OutlookFileTypes.DBX)
                {
                    file.reader = open();
                    file.dbxFile.dbxObj = new DBXReader(file.reader);
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
                return;
            }
            filesList.Add(file);
        }

        public int GetNormalScanProgress()
        {
            return _RecoverdFilesList.Count == 0 ? 100 : filesCounter * 100 / _RecoverdFilesList.Count;
        }

        public int GetAdvanceScanProgress()
        {
            return totalFiles == 0 ? 100 : advanceFilesCounter * 100 / totalFiles;
        }

        public void StopFilesScan()
        {
            bln_cancel = true;
        }
    }
}
