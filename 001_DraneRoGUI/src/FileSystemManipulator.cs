#region Namespace

using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using WindowsInitiate;
#endregion

namespace DraneRo.GUI
{
    /// <summary>
    /// This class used for defining the Filesystem based on Drive name
    /// </summary>
    public class FileSystemManipulator
    {

        private Recovery.FileSystems.FileSystem obj_fs;
        private bool _IsFormattedScan = false;
        /// <summary>
        /// This function provides the facility to set the file system and return 
        /// filesystem object according to drive name.
        /// </summary>
        /// <param name="strDriveName">Drive name like 'C:\' for format 'C'</param>
        /// <param name="disk_name">Name of the disk holding the drive</param>
        /// <returns></returns>
        public Recovery.FileSystems.FileSystem SetFileSystem(string strDriveName, string disk_name)
        {
            try
            {
                if( string.IsNullOrEmpty( strDriveName ) ) return null;

                string winPartition = Initiate.GetWindowsDrives();
                Recovery.FileSystems.Fat32 objFat32;
                Recovery.FileSystems.Fat16 objFat16;
                Recovery.FileSystems.NTFS objNTFS;
                // disk_name is passed by reference and may be replaced here. The reader below is
                // built with the updated value.
                String fileSystemType = Recovery.Partitions.Partition.GetFileSystem(strDriveName, ref disk_name);
                if (fileSystemType == "") return null;
                if (!Recovery.FileSystems.FileSystem.IsValidFileSystem(fileSystemType))
                {

                    return null;
                }
                objFat32 = null;
                objFat16 = null;
                obj_fs = null;
                obj_fs = new Recovery.FileSystems.FileSystem();
                // FAT32 must be tested before the "FAT" prefix branch, because "FAT32" also starts
                // with "FAT".
                if (fileSystemType == "FAT32")
                {

                    objFat32 = new Recovery.FileSystems.Fat32(strDriveName, disk_name, (this._IsFormattedScan));
                    obj_fs = objFat32;
                }
                else if (fileSystemType.Substring(0, 3) == "FAT")
                {
                    objFat16 = new Recovery.FileSystems.Fat16(strDriveName, disk_name, _IsFormattedScan);
                    obj_fs = objFat16;

                }
                else if( fileSystemType == "NTFS" )
                {
                    objNTFS = new Recovery.FileSystems.NTFS( strDriveName, disk_name, this._IsFormattedScan );
                    obj_fs = objNTFS;
                }
                else if (fileSystemType == "EXT2" || fileSystemType == "EXT3")
                    obj_fs = new DralaNo.Ext.FileSystem_Ext2_3(strDriveName, disk_name, this._IsFormattedScan);
                else if (fileSystemType == "EXT4")
                    obj_fs = new DralaNo.Ext.FileSystem_Ext4(strDriveName, disk_name, this._IsFormattedScan);
                else if (fileSystemType == "JFS")
                    obj_fs = new DralaNo.JFS.FileSystemJfs(strDriveName, disk_name, this._IsFormattedScan);
                else if (fileSystemType == "REISERFS")
                    obj_fs = new DralaNo.ReiserFS.FileSystemReiserFs(strDriveName, disk_name, this._IsFormattedScan);


            }
            catch (Exception)
            {
                obj_fs = null;
                if (frmBrowser.IsDebug)
                {
                }
            }
            // Returns the field, not a local, so the result depends on how far the try block got.
            // A valid type other than FAT or NTFS gets the plain FileSystem made above. An
            // exception leaves it null.
            return obj_fs;
        }

    }


}
