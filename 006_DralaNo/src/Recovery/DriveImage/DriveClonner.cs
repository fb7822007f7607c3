using System;
using System.Text;
using Recovery.ReadDisk;
using Recovery.PhysicalMedia;
using Recovery.Partitions;
using System.Windows.Forms;
using Recovery.FileSystems;

using System.Collections;

namespace Recovery.DriveImage
{
    /// <summary>
    /// Clones one physical drive onto another in chunks of BufferSize sectors, and keeps demo clone
    /// state in a config file next to the executable.
    /// </summary>
    public class DriveClonner
    {
        public struct ClonDrive
        {
            public string SystemId;
            public string Name;
            public string Serial;
            public long Size;
        }
        /// <summary>
        /// One pending demo clone as it is stored on a single line of the config file;
        /// SectorClonned is the last sector copied.
        /// </summary>
        public struct ClonningState
        {
            public ClonDrive SourceDrive;
            public ClonDrive DestinationDrive;
            public long SectorClonned;
        }
        /// <summary>
        /// Sector number checked for the four-byte "GNDR" tag by IsValidImageDrive.
        /// </summary>
        public static int SignatureSector = 31;

        private string SourceDriveName;
        private string DestinationDriveName;
        private SectorReader objReader;
        private SectorReader objWriter;
        private PhysicalDrive.DriveInfo SourceDrive;
        private PhysicalDrive.DriveInfo DestDrive;
        private string configfile = @"\imgconfig.cnfg";

        private Label lblPercent;

        public DriveClonner() { }


        public DriveClonner(string ImageDrive)
        {
            SourceDriveName = ImageDrive;
            objReader = new LocalDriveReader(SourceDriveName);

            SourceDrive = PhysicalDrive.GetPhysicalDrive(SourceDriveName);
        }

        /// <summary>
        /// Opens both drives for raw access and unmounts every volume on the destination before any
        /// sector is written to it.
        /// </summary>
        public DriveClonner(string Source, string Dest, Label PercentLabel)
        {
            SourceDriveName = Source;
            DestinationDriveName = Dest;

            objReader = new LocalDriveReader(SourceDriveName);
            objWriter = new LocalDriveReader(DestinationDriveName);

            lblPercent = PercentLabel;

            SourceDrive = PhysicalDrive.GetPhysicalDrive(SourceDriveName);
            DestDrive = PhysicalDrive.GetPhysicalDrive(DestinationDriveName);


            // Destination volumes are unmounted here so that Windows does not hold them mounted
            // while their sectors are overwritten.
            UnmountVolumes(DestinationDriveName);
        }

        /// <summary>
        /// Sectors per read or write. The demo limit is rounded down to a multiple of this value.
        /// </summary>
        private int BufferSize = 8192;

        /// <summary>
        /// Copies sectors from StartSector up to the drive size. Returns 1 when a demo clone is
        /// refused, -1 when the user stops at a bad sector or the destination cannot be written,
        /// and 0 otherwise.
        /// </summary>
        public int CloneDisk(Label lblTotalSectors, 
                             TextBox CurrentSectors, 
                             ProgressBar pbStatus,
                             bool blnDemo,
                             long StartSector,
                             ListBox lbBadSectors)
        {
            if (blnDemo)
            {
                if(!IsValidDemoClonning())
                    return 1;
            }

            // Sector 0 is always copied first, even when the clone resumes at a later StartSector.
            CloneMasterBootRecord();

            // Sector 0 was already written by CloneMasterBootRecord, so the main copy never starts
            // below 1.
            if (StartSector == 0)
                StartSector = 1;
            long i = StartSector;

            long TotalSectors = SourceDrive.Size/512;            
            lblTotalSectors.Text = TotalSectors.ToString();

            // A demo copies 20% of the drive. For example, 1,000,000 sectors gives 200,000, and
            // 200,000 % 8192 = 3,392, so the limit becomes 196,608.
            double frame = 0.2;
            long LastSectorForDemo = (long)(TotalSectors * frame);
            
            int offset = (int)(LastSectorForDemo%BufferSize);
            if (offset > 0)
                LastSectorForDemo -= offset;

            byte[] Read = new byte[512];


            int Percent = 0;

            do
            {
                // A null buffer means the whole chunk could not be read, so it is copied again one
                // sector at a time. The last chunk ends at the end of the disk.
                Read = objReader.ReadSector(i, (uint)Math.Min(BufferSize, TotalSectors - i));
                if (Read == null)
                {
                    int v = CloneBadSectorArea(i, lbBadSectors);
                    
                    // -1 means the user cancelled or a write failed. Otherwise the chunk is
                    // finished and the loop moves on by a full buffer.
                    if (v == -1)
                        return -1;
                    else
                        i += BufferSize;
                }
                else
                {
                    int r = objWriter.WriteSector(i, Read);
                    if (r != 0)
                        return -1;

                    // The progress bar is only updated when i - 1 is a multiple of BufferSize*512.
                    // For example, with a start of 1 this happens at i = 1 and again at i =
                    // 4,194,305.
                    if ((i - 1) % (BufferSize*512) == 0)
                    {
                        Percent = (int)(((float)i / TotalSectors) * 100);
                        pbStatus.Value = Percent;
                        lblPercent.Text = Percent.ToString() + "% Done";

                    }

                    i = i + BufferSize;
                    CurrentSectors.Text = i.ToString();

                    // The demo stops at the first chunk boundary past the limit and saves the
                    // limit, so a later demo call is refused while this record exists.
                    if (blnDemo && i > LastSectorForDemo)
                    {
                        SaveClonningStatus((uint)LastSectorForDemo);
                        return 0;
                    }
                }
            }
            while (i < TotalSectors);

            // After a full clone the demo record is erased, which lets a demo run again.
            CleanDemoClonnings();
            return 0;
        }

        /// <summary>
        /// Writes the source sector 0 to the destination but keeps the destination's own 4 bytes at
        /// offset 0x1B8, which is the MBR disk signature field.
        /// </summary>
        private int CloneMasterBootRecord()
        {
            byte[] sagePBR = objReader.ReadSector(0, 1);
            byte[] destPBR = objWriter.ReadSector(0, 1);

            
            Buffer.BlockCopy(destPBR, 0x1b8, sagePBR, 0x1b8, 4);

            objWriter.WriteSector(0, sagePBR);
            


            return 0;
        }

        /// <summary>
        /// Copies one buffer's worth of sectors one at a time and asks the user at each unreadable
        /// sector. Returns -1 if the user answers No or a sector cannot be written, or otherwise
        /// the number of bad sectors.
        /// </summary>
        private int CloneBadSectorArea(long StartSector,ListBox lbBadSectors)
        {
            int BadSectors = 0;
            for (int x = 0; x < BufferSize; x++)
            {
                byte[] Sector = objReader.ReadSector(StartSector, 1);

                if (Sector == null)
                {
                    BadSectors++;
                    if (DialogResult.No == MessageBox.Show("Read error while reading the information from " + StartSector + ". Your drive may contains bad sectors and need some specialized clonning tool to clone your drive to other healthy drive. If the process would contine your drive may get damaged and all of data would be lost. Want to continue with clonning?",
                                    "Bad Sector Detected",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Stop))
                        return -1;

                    lbBadSectors.Items.Add("BadSector@ " + StartSector + " Offset@ " + StartSector);
                    // An unreadable sector is skipped, so the destination sector keeps whatever
                    // data it already had.
                    StartSector++;
                    continue;
                }

                int a = objWriter.WriteSector(StartSector, Sector);
                if (a != 0)
                    return -1;
                StartSector++;
            }
            
            return BadSectors;
        }

        public int UnmountVolumes(string PhysicalDrive)
        {
            ArrayList arr = GetWindowsDriveLetter(PhysicalDrive);

            foreach (object o in arr)
            {
                SectorReader s = new LocalDriveReader(o.ToString());
                s.UnmountDevice();
            }

            return 0;
        }

        /// <summary>
        /// Returns the drive letters of the logical disks whose partition belongs to the given
        /// PHYSICALDRIVE name. The name must be upper case to match.
        /// </summary>
        private ArrayList GetWindowsDriveLetter(string PhysicalDrive)
        {
            // WMI is Windows's: elsewhere no drive letter names a volume
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return new ArrayList();
            System.Management.ManagementObjectSearcher objMOS =
            new System.Management.ManagementObjectSearcher(@"SELECT * FROM Win32_LogicalDiskToPartition");

            ArrayList WinDrive = new ArrayList();

            foreach (System.Management.ManagementObject disk_partition in objMOS.Get())
            {
                string equality_condition = "Antecedent";
                string target_partition = "Dependent";
                char[] trimPhysicalDrive = new char[] { ',', '=', '#', '"' };
                try
                {
                    equality_condition = disk_partition[equality_condition].ToString();
                    target_partition = disk_partition[target_partition].ToString();

                    // Splitting the Antecedent WMI path on , = # and " leaves the disk number in
                    // part 3. Splitting the Dependent path leaves the drive letter in part 2.
                    string[] strParts = equality_condition.Split(trimPhysicalDrive);

                    equality_condition = strParts[3].Trim();
                    strParts = target_partition.Split(trimPhysicalDrive);
                    target_partition = strParts[2];
                    int PhysicalDriveNo = Convert.ToInt32(equality_condition);

                    string x = "PHYSICALDRIVE" + PhysicalDriveNo;
                    if (x != PhysicalDrive)
                        continue;

                    WinDrive.Add(target_partition);
                }
                catch { }
            }

            return WinDrive;
        }

        /// <summary>
        /// True only when the first four bytes of SignatureSector on the given drive read "GNDR".
        /// Any read failure or exception gives false.
        /// </summary>
        public bool IsValidImageDrive( String PhysicalDrive)
        {
            bool isImageDrive = false;
            try
            {
                SectorReader objReader = new LocalDriveReader(PhysicalDrive);

                byte[] Sector = objReader.ReadSector(SignatureSector, 1);

                if (Sector == null)
                    return false;

                string st = System.Text.ASCIIEncoding.ASCII.GetString(Sector, 0, 4);

                if (st == "GNDR")
                    isImageDrive = true;
                else
                    isImageDrive = false;

                objReader = null;
            }
            catch { return false; }

            return isImageDrive;
        }

        public bool IsValidImageDrive()
        {
            bool isImageDrive = false;

             byte[] Sector = objReader.ReadSector(SignatureSector, 1);

             if (Sector == null)
                 return false;

             string st = System.Text.ASCIIEncoding.ASCII.GetString(Sector, 0, 4);

             if (st == "GNDR")
                 isImageDrive = true;
             else
                 isImageDrive = false;
            return isImageDrive;
        }

        /// <summary>
        /// A demo is allowed only while the config file holds no pending record.
        /// </summary>
        public bool IsValidDemoClonning()
        {
            if (GetPendingClonnings() > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Overwrites the config file with one empty line, which GetPendingClonnings reads as zero
        /// pending clones.
        /// </summary>
        public int CleanDemoClonnings()
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(Application.StartupPath + configfile);
            sw.WriteLine("");
            sw.Close();
            return 0;
        }

        /// <summary>
        /// Replaces the whole config file with one colon-separated record of nine fields: source
        /// id, model, serial, size, then the same four for the destination, then the last sector.
        /// </summary>
        public int SaveClonningStatus(uint LastClonnedSector)
        {
            string filename = Application.StartupPath + configfile;
            System.IO.StreamWriter sw = new System.IO.StreamWriter(filename);

            // Fields are split on ':' when read back, so a model or serial that contains ':' would
            // move every later field.
            string info = SourceDriveName + ":" + SourceDrive.Model + ":" + SourceDrive.SerialNumber + ":" + SourceDrive.Size + ":";
            string data = info +
                            DestinationDriveName + ":" + DestDrive.Model + ":" + DestDrive.SerialNumber + ":" + DestDrive.Size + ":" +
                            LastClonnedSector;

            sw.WriteLine(data);
            sw.Close();

            GetClonningStates();
            return 0;
        }

        /// <summary>
        /// Counts the lines in the config file, but returns 0 as soon as an empty line is found,
        /// even if records came before it.
        /// </summary>
        public int GetPendingClonnings()
        {
            int PendingClonnings = 0;

            if (!System.IO.File.Exists(Application.StartupPath + configfile))
                return 0;

            System.IO.StreamReader sr = new System.IO.StreamReader(Application.StartupPath + configfile);
            string temp = "";

            while (sr.Peek() != -1)
            {

                temp = sr.ReadLine();
                if (temp == "")
                {
                    sr.Close();
                    return 0;
                }

                PendingClonnings++;
            }

            sr.Close();
            return PendingClonnings;
        }


        /// <summary>
        /// Parses each config line into a ClonningState. Returns null when nothing is pending. A
        /// line with fewer than nine fields throws.
        /// </summary>
        public ClonningState[] GetClonningStates()
        {
            int States = GetPendingClonnings();

            if (States < 1)
                return null;

            ClonningState[] returnStates = new ClonningState[States];

            System.IO.StreamReader sr = new System.IO.StreamReader(Application.StartupPath + configfile);
            int i=0;

            while (sr.Peek() != -1)
            {
                string temp = sr.ReadLine();

                char[] trimPhysicalDrive = new char[] { ':' };
                string[] strParts = temp.Split(trimPhysicalDrive);

                ClonningState state = new ClonningState();
                state.SourceDrive = new ClonDrive() { SystemId = strParts[0], Name = strParts[1], 
                                                      Serial = strParts[2],
                                                      Size = Convert.ToInt64(strParts[3])
                                                    };
                state.DestinationDrive = new ClonDrive() { SystemId = strParts[4], Name = strParts[5], 
                                                           Serial = strParts[6],
                                                           Size = Convert.ToInt64(strParts[7])
                                                        };
                state.SectorClonned = Convert.ToInt64(strParts[8]);

                returnStates[i] = state;
                i++;

            }

            sr.Close();
            return returnStates;
        }


        /// <summary>
        /// Returns 0 only when both recorded drives are present now with the same model, serial and
        /// size. A lookup miss or an exception gives -1.
        /// </summary>
        public int ValidateClonningStates(ClonningState state)
        {
            try
            {
                bool sourceValidity = false;
                bool destValidity = false;

                PhysicalDrive.DriveInfo info = new PhysicalDrive.DriveInfo();

                info = (PhysicalDrive.DriveInfo)PhysicalDrive.PhysicalDrives[state.SourceDrive.SystemId];

                // A drive with zero size or no model is treated as absent.
                if (info.Size == 0 || String.IsNullOrEmpty(info.Model))
                    return -1;

                sourceValidity = IsEqualDrives(state.SourceDrive,info);

                info = (PhysicalDrive.DriveInfo)PhysicalDrive.PhysicalDrives[state.DestinationDrive.SystemId];
                if (info.Size == 0 || String.IsNullOrEmpty(info.Model))
                    return -1;

                destValidity = IsEqualDrives(state.DestinationDrive,info);

                if(sourceValidity && destValidity)
                    return 0;
                
                return -1;

            }
            catch(Exception x)
            {
                return -1;
            }

            
            
           
        }

        private bool IsEqualDrives(ClonDrive cdrive,PhysicalDrive.DriveInfo dinfo)
        {
            if (cdrive.Name == dinfo.Model &&
                cdrive.Serial == dinfo.SerialNumber &&
                cdrive.Size == dinfo.Size)
                return true;

            return false;
        }
    }
}
