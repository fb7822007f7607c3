/*
 * Turns a drive name into the format Windows reports for it and builds the matching
 * Recovery.FileSystems reader. SetFileSystem calls FileSytemfind, checks the format with
 * FileSystem.IsValidFileSystem, then builds Fat32, Fat16 or NTFS, passing _IsFormattedScan to
 * each. An empty name, an unmatched drive, a rejected format or any exception gives null. The last
 * object built is also kept in obj_fs.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Recovery.FileSystems;

namespace GEmailRecovery.GUI
{
    public class FileSystemManipulator
    {
        //Fields
        private FileSystem obj_fs;
        private bool _IsFormattedScan = false;

        //Constructor
        public FileSystemManipulator()
        {
           
        }

        /// <summary>
        /// Returns the DriveFormat of the first drive whose Name contains drvname, so "C:" matches
        /// "C:\". If no drive matches, the result is "". A drvname containing "PART" also gives "",
        /// so SetFileSystem returns null for it.
        /// </summary>
        public string FileSytemfind(string drvname)
        {
            string drive_name;
         string tmp_file_sys="";
            DriveInfo[] available_drives;
            available_drives = DriveInfo.GetDrives();
            foreach (DriveInfo di in available_drives)
            {
                drive_name = di.Name;
                int i = drive_name.IndexOf(drvname);
                if (i >= 0)
                {
                 
                    tmp_file_sys = di.DriveFormat;
                    if ((drvname.IndexOf("PART") >= 0))
                    {
                        tmp_file_sys = "";
                        break;
                    }
                    if (i >= 0)
                    {
                        break;
                    }
                  
                    
                }
               
            }
            return tmp_file_sys;
            

            
        }

        public FileSystem SetFileSystem(string strDriveName,string disk_name)
        {
            try
            {
                if (string.IsNullOrEmpty(strDriveName))
                    return null;

                string FileSystemType = FileSytemfind(strDriveName);
                if (FileSystemType == "")
                    return null;
                if (!FileSystem.IsValidFileSystem(FileSystemType))
                {
                    return null;

                }


                Fat32 obj_fat32 = null;
                Fat16 obj_fat16 = null;
                NTFS obj_ntfs = null;
                obj_fs = null;

                // A format that passes IsValidFileSystem but matches none of the branches below
                // returns this plain FileSystem object.
                obj_fs = new FileSystem();
 


                // FAT32 is tested before the "FAT" prefix, so only other FAT formats such as "FAT"
                // or "FAT16" reach Fat16. A format name shorter than three characters makes
                // Substring throw, and the catch then returns null.
                if (FileSystemType == "FAT32")
                {
                    obj_fat32 = new Fat32(strDriveName,disk_name, _IsFormattedScan);

                        obj_fs = (FileSystem)obj_fat32;


                }

                else if (FileSystemType.Substring(0, 3) == "FAT")
                {
                    obj_fat16 = new Fat16(strDriveName,disk_name, _IsFormattedScan);
                    obj_fs = (FileSystem)obj_fat16;


                }
                else if (FileSystemType == "NTFS")
                {
                    obj_ntfs = new NTFS(strDriveName,disk_name, _IsFormattedScan);
                    obj_fs = (FileSystem)obj_ntfs;


                }
               
       
            }
            catch (Exception )
            {
                // Exceptions from the drive query or from a reader's constructor end up here, and
                // the caller receives null.
                obj_fs = null;
                if (frmBrowser.IsDebug)
                {
                }
            }
        
             return obj_fs;
        }


    }
}
