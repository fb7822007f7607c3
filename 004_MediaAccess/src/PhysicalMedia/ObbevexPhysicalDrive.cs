/*
 * Presents the engine's PhysicalDrive catalogue to callers as ObbevexDriveInfo copies. Each
 * constructor first builds a PhysicalDrive in one of three forms. LoadPhysicalDisks then copies
 * the engine's static PhysicalDrives list into this instance's own PhysicalDrives, keeping the
 * same keys. The remaining methods pass a drive name straight to PhysicalDrive's static methods
 * and return the result unchanged, except GetPhysicalDrive, which converts its result through
 * ConvertTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Recovery.PhysicalMedia;
namespace MediaAccess.PhysicalMedia
{
    /// <summary>
    /// Exposes the physical drive list and drive details as ObbevexDriveInfo copies.
    /// </summary>
    public class ObbevexPhysicalDrive
    {
        PhysicalDrive objPD;
        /// <summary>
        /// Filled once, during construction. It is a separate SortedList of converted copies, so
        /// later changes to the engine's list do not appear here.
        /// </summary>
        public SortedList PhysicalDrives = new SortedList();

        /// <summary>
        /// Holds the twelve values that ConvertTo copies from a PhysicalDrive.DriveInfo. Size and
        /// SectorCount are long, and the geometry values are int.
        /// </summary>
        public struct ObbevexDriveInfo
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
        public ObbevexPhysicalDrive(string phydrive)
        {
            objPD = new PhysicalDrive(phydrive);
            LoadPhysicalDisks();
        }
        public ObbevexPhysicalDrive(bool test)
        {
            objPD = new PhysicalDrive(test);
            LoadPhysicalDisks();
        }
        public ObbevexPhysicalDrive()
        {
            objPD = new PhysicalDrive();
            LoadPhysicalDisks();
        }
        /// <summary>
        /// Static, so it needs neither an instance nor the list that LoadPhysicalDisks builds.
        /// </summary>
        public static ObbevexDriveInfo GetPhysicalDrive(string DriveName)
        {
            PhysicalDrive.DriveInfo objPD = PhysicalDrive.GetPhysicalDrive(DriveName);

        return ConvertTo(objPD);
        }
        /// <summary>
        /// Iterates by index over the engine's list and looks each value up again by the string
        /// form of its key. SortedList.Add throws ArgumentException if two keys give the same
        /// string.
        /// </summary>
        private void LoadPhysicalDisks()
        {
            for (int pdindex=0;pdindex<PhysicalDrive.PhysicalDrives.Count;pdindex++)
            {
                string key = PhysicalDrive.PhysicalDrives.GetKey(pdindex).ToString();
                PhysicalDrives.Add(key, ConvertTo((PhysicalDrive.DriveInfo)PhysicalDrive.PhysicalDrives[key]));
    
            }
        }
        /// <summary>
        /// Copies every field from the DriveInfo into a ObbevexDriveInfo.
        /// </summary>
        public static ObbevexDriveInfo ConvertTo(PhysicalDrive.DriveInfo divalue)
        {
            return new ObbevexDriveInfo { BytesPerSector = divalue.BytesPerSector, BytesPerTrack = divalue.BytesPerTrack, Cylinders = divalue.Cylinders, DriveType = divalue.DriveType, FirmWare = divalue.FirmWare, Heads = divalue.Heads, Model = divalue.Model, NumberAttributes = divalue.NumberAttributes, SecPerTrack = divalue.SecPerTrack, SectorCount = divalue.SectorCount, SerialNumber = divalue.SerialNumber, Size = divalue.Size };
        }
        public long GetPhysicalDriveSize(string DriveName)
        {
            return
            PhysicalDrive.GetPhysicalDriveSize(DriveName);

        }
        public long GetPhysicalDriveLBACount(string DriveName)
        {
            return PhysicalDrive.GetPhysicalDriveLBACount(DriveName);
        }
        public bool ContainsPhysicalDrive(string DriveName)
        {
            return PhysicalDrive.ContainsPhysicalDrive(DriveName);
        }
        public string GetPhysicalDriveSerial(string DriveName)
        {
            return PhysicalDrive.GetPhysicalDriveSerial(DriveName);
        }
        public string GetDriveDisplayLabel(string DriveName)
        {
            return PhysicalDrive.GetDriveDisplayLabel(DriveName);
        }
        public string GetFirstDriveId()
        {
           return PhysicalDrive.GetFirstDriveId();
        }
        /// <summary>
        /// Converts size to long before calling the engine. Under C#'s default unchecked context, a
        /// value above long.MaxValue arrives as a negative number.
        /// </summary>
        public static string CalculatePrefixFormatSize(UInt64 size, double KBSize)
        {
            return PhysicalDrive.CalculatePrefixFormatSize((long) size, KBSize);
        }
    }
}
