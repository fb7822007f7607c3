using System;
using System.IO;
using System.Collections;
using GeekPerCloning;

namespace Recovery.PhysicalMedia
{
    /// <summary>
    /// The physical disks of this machine. A disk is a raw image file or a block device named by
    /// the RECOVERY_DISKS setting (paths split by the platform's path separator); they become
    /// PHYSICALDRIVE0, PHYSICALDRIVE1, ... in that order, read in 512-byte sectors.
    /// </summary>
    public class PhysicalDrive
    {
        public struct DriveInfo
        {
            public byte DriveType;
            public string SerialNumber;
            public string Model;
            public string FirmWare;
            public int Cylinders;
            public int Heads;
            public int SecPerTrack;
            public int BytesPerSector;
            public int BytesPerTrack;
            public byte NumberAttributes;
            public long Size;
            public long SectorCount;
        }

        /// <summary>Orders disk names by their number, so PHYSICALDRIVE10 follows PHYSICALDRIVE9.</summary>
        private class DriveNameComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                string a = x.ToString(), b = y.ToString();
                string pa = a.TrimEnd("0123456789".ToCharArray()), pb = b.TrimEnd("0123456789".ToCharArray());
                if (pa == pb && pa.Length < a.Length && pb.Length < b.Length)
                    return long.Parse(a.Substring(pa.Length)).CompareTo(long.Parse(b.Substring(pb.Length)));
                return string.CompareOrdinal(a, b);
            }
        }

        public static IComparer sorter = new DriveNameComparer();
        public static SortedList PhysicalDrives = new SortedList(sorter);
        public static int bytes_per_sector = 512;
        internal static SortedList DiskFiles = new SortedList(sorter);

        private const int Heads = 255, SecPerTrack = 63;
        private string disk_name;

        public PhysicalDrive()
        {
            PhysicalDrives.Clear();
            DiskFiles.Clear();
            string setting = Environment.GetEnvironmentVariable("RECOVERY_DISKS") ?? "";
            foreach (string path in setting.Split(new char[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                string key = "PHYSICALDRIVE" + DiskFiles.Count;
                DiskFiles.Add(key, path);
                PhysicalDrives.Add(key, ReadDriveInfo(path));
            }
        }

        public PhysicalDrive(bool reload) : this()
        {
        }

        public PhysicalDrive(string disk)
        {
            disk_name = disk;
            if (PhysicalDrives.Count == 0)
                new PhysicalDrive();
        }

        /// <summary>Reads the disk's size and identity again, as after a change of media.</summary>
        public void ReloadDrive()
        {
            if (DiskFiles.Contains(disk_name))
                PhysicalDrives[disk_name] = ReadDriveInfo((string)DiskFiles[disk_name]);
        }

        private static DriveInfo ReadDriveInfo(string path)
        {
            DriveInfo info = new DriveInfo();
            info.Model = Path.GetFileName(path);
            info.SerialNumber = "";
            info.FirmWare = "";
            info.DriveType = (byte)MediaTypes.FixedMedia;
            info.Heads = Heads;
            info.SecPerTrack = SecPerTrack;
            info.BytesPerSector = bytes_per_sector;
            info.BytesPerTrack = SecPerTrack * bytes_per_sector;
            try
            {
                using (FileStream disk = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    info.Size = disk.Seek(0, SeekOrigin.End);
                    byte[] mbr = new byte[bytes_per_sector];
                    disk.Seek(0, SeekOrigin.Begin);
                    if (disk.Read(mbr, 0, mbr.Length) == mbr.Length)
                        info.SerialNumber = BitConverter.ToUInt32(mbr, 440).ToString("X8");
                }
            }
            catch (Exception)
            {
                info.Size = 0;
            }
            info.SectorCount = info.Size / bytes_per_sector;
            info.Cylinders = (int)(info.SectorCount / (Heads * SecPerTrack));
            return info;
        }

        public static DriveInfo GetPhysicalDrive(string DriveName)
        {
            if (DriveName == null || !PhysicalDrives.Contains(DriveName))
                return new DriveInfo();
            return (DriveInfo)PhysicalDrives[DriveName];
        }

        public static long GetPhysicalDriveSize(string DriveName)
        {
            return GetPhysicalDrive(DriveName).Size;
        }

        public static long GetPhysicalDriveLBACount(string DriveName)
        {
            return GetPhysicalDrive(DriveName).SectorCount;
        }

        /// <summary>The first sector a reader can read: sector 0 of every disk of this machine.</summary>
        public static long GetFirstReadableLBA(string DriveName)
        {
            return 0;
        }

        public static long GetSizeFromSectorCount(long SectorCount)
        {
            return SectorCount * bytes_per_sector;
        }

        public static bool ContainsPhysicalDrive(string DriveName)
        {
            return PhysicalDrives.Contains(DriveName);
        }

        /// <summary>Clone images carry "img" in their names, as the drive lists read them.</summary>
        public static bool IsDiskFromImageFile(string DriveName)
        {
            return DriveName.Contains("img");
        }

        /// <summary>A remote disk's name starts with its machine's name.</summary>
        public static bool IsRemoteDisk(string DriveName)
        {
            return !DriveName.StartsWith("PHYSICALDRIVE") && !DriveName.StartsWith("LOGICAL") && !IsDiskFromImageFile(DriveName)
                && PhysicalDrives.Contains(DriveName);
        }

        public static bool IsDiskOverSerial(string DriveName)
        {
            return IsRemoteDisk(DriveName) && Recovery.FileSystems.Machine.GetCommunicationObject(DriveName.Split('\\')[0]) is Recovery.ReadDisk.SerialPortDataReader;
        }

        public static string GetPhysicalDriveSerial(string DriveName)
        {
            return GetPhysicalDrive(DriveName).SerialNumber;
        }

        public static string GetDriveDisplayLabel(string DriveName)
        {
            return DriveName + ": " + GetDiskDisplayString(GetPhysicalDrive(DriveName));
        }

        public static string GetDiskDisplayString(DriveInfo info)
        {
            return info.Model + "(" + info.SerialNumber + ") " + CalculatePrefixFormatSize(info.Size, 1000);
        }

        public static string GetFirstDriveId()
        {
            return PhysicalDrives.Count > 0 ? PhysicalDrives.GetKey(0).ToString() : "";
        }

        public static string GetFirstDefaultDisk()
        {
            foreach (object key in PhysicalDrives.Keys)
                if (!IsRemoteDisk(key.ToString()))
                    return key.ToString();
            return "";
        }

        public static string CalculatePrefixFormatSize(long size, double KBSize)
        {
            string[] units = { " byte(s)", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            while (value >= KBSize && unit < units.Length - 1)
            {
                value /= KBSize;
                unit++;
            }
            return ((value == 0) ? "0" : value.ToString("#.##")) + " " + units[unit];
        }

        /// <summary>The volume of a clone image: the whole image.</summary>
        public static ImageReaderVolume GetImageDriveObject(string DriveName)
        {
            ImageReaderVolume volume = new ImageReaderVolume();
            volume.SectorCount = GetPhysicalDriveLBACount(DriveName);
            return volume;
        }

        public static ushort GetDiskType(string DriveName)
        {
            return GetPhysicalDrive(DriveName).DriveType;
        }

        /// <summary>The bus of the disk (IDE, USB, SATA...): unknown (0) for a disk read from a file.</summary>
        public static byte GetDiskInterface(string DriveName)
        {
            return 0;
        }

        /// <summary>The first line of a saved partition list: the disk's name and identity.</summary>
        public static string GetDiskFileHeader(string DriveName)
        {
            DriveInfo info = GetPhysicalDrive(DriveName);
            return DriveName + ";" + info.Model + ";" + info.SerialNumber + ";" + info.FirmWare + ";" + info.Size + ";" + info.SectorCount;
        }

        /// <summary>Splits a header of GetDiskFileHeader into its six fields and tells whether it is this disk's.</summary>
        public static bool ValidDiskHeader(string DriveName, string header, ref string[] data)
        {
            if (header == null)
                return false;
            string[] fields = header.Split(';');
            if (fields.Length != 6)
                return false;
            data = fields;
            string[] own = GetDiskFileHeader(DriveName).Split(';');
            return fields[1] == own[1] && fields[2] == own[2] && fields[4] == own[4];
        }
    }

    public static class MediaTypes
    {
        public const ushort Unknown = 0, RemovableMedia = 11, FixedMedia = 12;

        public static ushort GetLogicalVolumeType(System.IO.DriveType type)
        {
            if (type == System.IO.DriveType.Removable) return RemovableMedia;
            if (type == System.IO.DriveType.Fixed) return FixedMedia;
            return Unknown;
        }
    }
}
