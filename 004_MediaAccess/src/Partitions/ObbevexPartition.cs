/*
 * Wraps the Recovery.Partitions.Partition engine so that callers receive ObbevexLogicalDrive
 * copies instead of Partition.LogicalDrive values. Both lookup methods call Partition's static
 * methods with the drive names passed to them. They then send each result through ConvertTo, which
 * copies fourteen fields one at a time into the nested struct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Recovery.Partitions;
namespace MediaAccess.Partitions
{
    /// <summary>
    /// Exposes partitions of a physical drive as ObbevexLogicalDrive values.
    /// </summary>
    public class ObbevexPartition
    {
        Recovery.Partitions.Partition objP;
        public ObbevexPartition(string strPhyDrive,bool PartitionRecovery,uint StartSector,uint EndSector)
        {
            objP = new Partition(strPhyDrive, PartitionRecovery, StartSector, EndSector);
        }
        public ObbevexPartition(string strPhyDrive)
        {
            objP = new Partition(strPhyDrive);
        }
        /// <summary>
        /// The result is keyed and sorted by DriveLetter. SortedList.Add throws ArgumentException
        /// if two drives share a letter, and ArgumentNullException if a letter is null.
        /// </summary>
        public SortedList GetLogicalDrives(string strPhysicalDrive)
        {
            SortedList logicaldrives = new SortedList();
            SortedList sorteddrives = new SortedList();

            sorteddrives = Partition.GetLogicalDrives(strPhysicalDrive);
            for (int i = 0; i < sorteddrives.Count; i++)
            {
                // GetByIndex walks the engine's list in its own key order. The unboxing cast
                // throws InvalidCastException if an entry is not a Partition.LogicalDrive.
                Partition.LogicalDrive logical = (Partition.LogicalDrive)sorteddrives.GetByIndex(i);
                logicaldrives.Add(logical.DriveLetter,ConvertTo(logical));
            }
            return logicaldrives;
        }
        public ObbevexLogicalDrive GetLogicalDrive(string LogicalDrive, string strPhysicalDrive)
        {
            // Looks up one drive by its logical and physical names and converts it the same way as
            // each entry of GetLogicalDrives.
            return ConvertTo(Partition.GetLogicalDrive(LogicalDrive, strPhysicalDrive));
        }
        /// <summary>
        /// Explicit casts turn the engine's sector, count and size values into the struct's uint
        /// and ulong fields. The geometry values, strings, Type and Encrypted are assigned as they
        /// are.
        /// </summary>
        private ObbevexLogicalDrive ConvertTo(Partition.LogicalDrive drive)
        {
            return new ObbevexLogicalDrive{BackupStartSector=(uint)drive.BackupStartSector,BytesPerSector=(uint)drive.BytesPerSector,Cylinder=drive.Cylinder,
            DriveLetter=drive.DriveLetter,Encrypted=drive.Encrypted,FileSystem=drive.FileSystem,FoundDataSize=(ulong)drive.FoundDataSize,
            Head=drive.Head,RelativeSector=(uint)drive.RelativeSector,Sector=drive.Sector,SectorCount=(uint)drive.SectorCount,StartSector=(uint)drive.StartSector,Type=drive.Type,
            VolumeLabel=drive.VolumeLabel};
        }

        public enum ObbevexPartitionPriority
        {
            High,
            Normal,
            Low
        }
        public struct ObbevexLogicalDrive
        {
            public ushort Cylinder;
            public ushort Head;
            public ushort Sector;
            public uint SectorCount;
            public ushort Type;
            public uint RelativeSector;
            public string DriveLetter;
            public uint StartSector;
            public uint BytesPerSector;
            public string FileSystem;
            public string VolumeLabel;
            public uint BackupStartSector;
            public int Encrypted;
            public UInt64 FoundDataSize;
        }
        public enum ObbevexPartitionError
        {
            DriveLocked,
            DriveInAccessible,
            DriveCorrupt,
            PartitionsNotFound,
            PartitionsFound,
            TooManyBadSectors,
            SecurityEnabled
        }
    }
}
