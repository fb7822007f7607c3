using System;
using System.IO;
using System.Windows.Forms;
using Recovery.FileSystems;

namespace DralaNo.Ext
{
    public abstract partial class FileSystem_Ext
    {
        /// <summary>
        /// Reads an inode and acts on it as the scan's process says: saves the file (SaveFile),
        /// or reads the directory (its entries are added, or saved under dirPath with SaveData).
        /// </summary>
        protected unsafe void GetValue(ulong inode, string dirPath, string fileName)
        {
            byte[] buffer = null;
            int index = GetInode(inode, ref buffer);
            if (index < 0 || buffer == null)
                return;
            fixed (byte* pbuffer = buffer)
            {
                byte* ptr = pbuffer + index * InodeSize;
                if (ObjCurrentProcess == CurrentProcess.SaveFile)
                {
                    using (FileStream outfile = new FileStream(fileName, FileMode.Create))
                        SaveFile(outfile, ptr, fileName);
                }
                else
                    GetValueExtracted(inode, dirPath, fileName, ptr);
            }
        }

        /// <summary>Writes the file of inode FileId into the stream.</summary>
        public override unsafe long RestoreFile(long StartSector, uint FileId, ulong FileLength, string FileFlags, ref FileStream stream, ref ProgressBar pbar, bool blnValidated)
        {
            byte[] buffer = null;
            int index = GetInode(FileId, ref buffer);
            if (index < 0 || buffer == null)
                return -1;
            fixed (byte* pbuffer = buffer)
                SaveFile(stream, pbuffer + index * InodeSize, stream.Name);
            return CurrentFileDataRecover;
        }

        /// <summary>
        /// Reads count sectors of a group's inode table, d sectors into it (the group's first
        /// inode is firstInode), and reads each directory found there. A table past the end of
        /// the volume means the group descriptors were not read right: is64BitRead stops the scan.
        /// </summary>
        protected unsafe void ExtractDataFromBlock(uint firstInode, long sector, int count, int d, out bool is64BitRead)
        {
            is64BitRead = sector + d + count > LogDrive.SectorCount;
            if (is64BitRead || count <= 0)
                return;
            byte[] table = ReadSector(sector + d, (uint)count);
            if (table == null)
                table = ReadBadSector(sector + d, (uint)count, lblBadSectors);
            fixed (byte* ptable = table)
            {
                for (int offset = 0; offset + InodeSize <= table.Length; offset += InodeSize)
                {
                    ulong inode = firstInode + (ulong)((d * 512L + offset) / InodeSize);
                    if ((long)inode > TotalNumberOfInode)
                        break;
                    // Directories only; of the reserved inodes, the root
                    if ((*(ushort*)(ptable + offset) & SIfmt) != SIfdir || (inode < 11 && inode != 2))
                        continue;
                    CurrentSectorNumber = sector + d + offset / 512;
                    ObjCurrentProcess = CurrentProcess.FindData;
                    GetValueExtracted(inode, "", "", ptable + offset);
                }
            }
            crnt_percent = (int)((float)(firstInode + (ulong)(d * 512L / InodeSize)) / TotalNumberOfInode * 100);
            UpdateProgressGUI();
        }

        /// <summary>
        /// Reads the group descriptor table, which starts at sector descriptorSector, and keeps
        /// each group's inode-table block. ext4 volumes with 64-bit numbers have descriptors
        /// of s_desc_size bytes.
        /// </summary>
        protected unsafe void GetInodeTable(uint descriptorSector, uint groups)
        {
            ListofGroupDesc.Clear();
            int size = (ObjExt4SuperBlock.s_feature_incompat & 0x80) != 0 && ObjExt4SuperBlock.s_desc_size >= 64 ? ObjExt4SuperBlock.s_desc_size : 32;
            byte[] table = ReadSector(descriptorSector, (uint)((groups * size + 511) / 512));
            if (table == null)
                return;
            fixed (byte* ptable = table)
                for (uint group = 0; group < groups; group++)
                    ListofGroupDesc.Add(new EXT2_3.Ext2GroupDesc(ptable + group * size).bg_inode_table);
        }

        /// <summary>Reads the root directory (or lost+found), as any directory is read.</summary>
        protected unsafe void ReadingRootData(byte* ptr, ulong inode, string dirPath)
        {
            ReadingData(ptr, inode, dirPath);
        }

        /// <summary>
        /// Fills an entry's details from its inode; when a folder is being saved (SaveData),
        /// saves the entry under DirPath: a file's data, or a folder with its content.
        /// </summary>
        protected unsafe void SetDetailsFromInode(ulong parent, EXT2_3.Ext2DirEntry1* dirEntry, ref EXT2_3.Filedetails details, byte* inode, long size)
        {
            ushort mode = *(ushort*)inode;
            details.ParentInode = parent;
            details.Inode = dirEntry->InodeNumber;
            details.FileType = dirEntry->FileType != 0 ? dirEntry->FileType : (SIsdir(mode) ? (uint)JFS.BlocksFileType.DirectoryType : (uint)JFS.BlocksFileType.RegularFileType);
            details.Isize = size;
            details.Accesstime = UnixTime.DateTimeFromUnixTime(*(uint*)(inode + 8));
            details.Creationtime = UnixTime.DateTimeFromUnixTime(*(uint*)(inode + 12));
            details.Modificationtime = UnixTime.DateTimeFromUnixTime(*(uint*)(inode + 16));

            if (ObjCurrentProcess != CurrentProcess.SaveData || details.Filename == "")
                return;
            string path = Path.Combine(DirPath, ValidateLinuxFileName(details.Filename));
            if (SIsdir(mode))
            {
                string folder = DirPath;
                DirPath = path;
                Directory.CreateDirectory(path);
                GetValue(details.Inode, path, "");
                DirPath = folder;
                ObjCurrentProcess = CurrentProcess.SaveData;
            }
            else
                using (FileStream outfile = new FileStream(path, FileMode.Create))
                    SaveFile(outfile, inode, path);
        }
    }
}
