/*
 * Discovers partitions on a local disk, a disk image, or a remote machine reached over a socket or
 * serial link. It keeps them in the static MasterPartitionTable, one sorted list per physical
 * drive, holding LogicalDrive values keyed by generated names such as PART003:. Constructors
 * choose a SectorReader for the source, then load partitions from Windows volume data, image
 * metadata or the logical-drive loader. DeepScan and AdvanceScan instead read raw sectors for FAT
 * and NTFS boot records and the ReiserFs and ext finders. Most loaders publish PartitionTable
 * through AddPartitionTable, but LoadWindowsPartitions writes into the master list directly. The
 * master table, reserved names, DrvLetter, cached WMI lists and FileSystem.SecPerBuffHit are
 * static, so all instances share them.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Runtime.InteropServices;

using System.Management;
using Microsoft.Win32;

using Recovery.FileSystems;
using Recovery.FileSystems.Defs;
using Recovery.ReadDisk;
using Recovery.PhysicalMedia;


using DralaNo.FindPartition;

using GeekInitiate;
using GeekPerCloning;

#pragma warning disable CS3027
#pragma warning disable CS3024
#pragma warning disable CS0108

namespace Recovery.Partitions
{
	public partial class Partition
	{
		/// <summary>
		/// Physical drive name, used as the key into MasterPartitionTable. The WMI loaders compare
		/// it with strings built as PHYSICALDRIVE plus a disk number, so it needs that exact form
		/// for Windows partitions to match.
		/// </summary>
		public string strPhysicalDrive;		
		/// <summary>
		/// Reader chosen by the constructor for the source; every raw scan and boot-sector read
		/// goes through it. The LOGICAL VOLUMES path of the local constructor returns before
		/// setting it.
		/// </summary>
		private SectorReader objSectorReader;	
		//Sorted list for maintaining all partitions, keyed by physical drive
		public static SortedList MasterPartitionTable = new SortedList(Recovery.PhysicalMedia.PhysicalDrive.sorter);		
		/// <summary>
		/// This instance's partitions keyed by generated name. AddPartitionTable stores this very
		/// object in the master table, so later edits, and CleanPreviousPartitionResults clearing
		/// the master entry, affect both.
		/// </summary>
		private SortedList PartitionTable;		
		/// <summary>
		/// Fixed sector size used to turn WMI byte addresses into sectors, to step through scan
		/// buffers and to size partitions. AdvanceScan skips boot sectors that declare any other
		/// size.
		/// </summary>
		private static int BytesPerSector = 512;
		//Last created drive letter for partitions
		public static int DrvLetter = 0;
		public static int PhysicalDriveCount = 0;

		//Private variables
		private float StartOnDisk = 0;
		/// <summary>
		/// Current position of AdvanceScan. PeriodicScanSave reads it from another thread every ten
		/// seconds and writes it plus one to the .cur resume file.
		/// </summary>
		private long AdvanceScanCurrSector = 0;
		/// <summary>
		/// Scan bounds given to the constructors. DeepScan and AdvanceScan loop only while their
		/// position is below EndSector.
		/// </summary>
		private long StartSector;
		private long EndSector;
		/// <summary>
		/// Set only by the network constructor; together with bln_oversock it selects the icon
		/// family in AddPartitionToList.
		/// </summary>
		private bool blnRemoteRecovery = false;
		/// <summary>
		/// True only when the network constructor received a socket; CancelCommunication acts only
		/// then.
		/// </summary>
		private bool bln_oversock = false;
		/// <summary>
		/// Every generated PARTnnn: name, mapped to its physical drive. Names stay reserved until
		/// ReSetDataStructures, so GetValidDriveLetter never issues the same one twice.
		/// </summary>
		public static SortedList PartitionSerials = new SortedList();
		public string MachineAddress;


		//Minimum Partition Size
		private long min_part_size = 0;

		//Logical Volumes
		public static bool bln_LogVolLoaded = false;
		/// <summary>
		/// Maps a Windows volume letter to its PHYSICALDRIVEn name. GetWindowsLogicalVolumes(bool)
		/// fills it and GetParentDiskName reads it; an existing entry is never replaced.
		/// </summary>
		public static SortedList LogcialVolumes_Letter = new SortedList();

		/// <summary>
		/// Label used when none can be read. A partition carrying it is given Low priority, which
		/// changes its list icon.
		/// </summary>
		private string default_part_label = "LOGICAL VOLUME";


		/// <summary>
		/// Sectors where a backup boot sector is expected for partitions already found.
		/// FindPartition and AdvanceScan skip these, so a backup copy is not reported as a second
		/// partition. The values are boxed longs, and Contains matches them by value.
		/// </summary>
		private ArrayList BackupBootSectors;

		/// <summary>
		/// Append writer for the .dat resume file, one GetPartitionFileHeader line per candidate
		/// AdvanceScan finds.
		/// </summary>
		private StreamWriter tempscandata;
		/// <summary>
		/// Writer for the .cur resume file. Each save appends the next sector to scan, and
		/// GetResumeStartSector uses the last line.
		/// </summary>
		private StreamWriter tempcursector;
		/// <summary>
		/// Thread running PeriodicScanSave during AdvanceScan; DestroyTempFileHandle aborts it.
		/// </summary>
		private Thread thrScanStateSave;

		// media type
		private UInt16 media_type = (ushort)0; //By default UNKNOWN	
		//for differentiating the device interface - 
		//IDE,USB,SATA etc(including FireWire)
		private byte interface_type = 0x00;


		//Error Codes
		public PartitionError ErrorStatus = PartitionError.PartitionsFound;
		/// <summary>
		/// Result codes of the loaders. The upper-case names are aliases sharing the values of
		/// earlier members, so a comparison cannot tell an alias from its original.
		/// </summary>
		public enum PartitionError
		{
			DriveLocked,
			DriveInAccessible,
			DriveCorrupt,
			PartitionsNotFound,
			PartitionsFound,
			TooManyBadSectors,
			SecurityEnabled,
			PERMISSION_DENIED = SecurityEnabled,
			DEVICE_INACCESSIBLE = DriveInAccessible,
			FILE_NOT_FOUND = DriveLocked,
			NOT_FOUND = PartitionsNotFound,
		};

		/// <summary>
		/// High has value 0, so a parameterless LogicalDrive starts out High. The scanners lower it
		/// to Low when the label read equals the default one, and AddPartitionToList appends the
		/// number to icon keys.
		/// </summary>
		public enum PartitionPriority
		{
			High, //Initialized
			Normal, //Search initiated
			Low, //Default volume label
		}

		//HDD Types
		private enum PartitionType
		{
			Unknown = 0x00,
			DOS2FAT = 0x01,
			DOS3FAT = 0x04,
			Extended = 0x05,
			DOS4FAT = 0x06,
			NTFS = 0x07,
			DOS32 = 0x0B,
			DOS32x = 0x0C,
			DOSX13 = 0x0E,
			DOSX13X = 0x0F		
		};

		public enum CommInterface
		{
			Local = 0,
			Network = 1,
			Serial = 2
		};

		//Structure of partition table entry
		private struct PartitionEntry
		{
			/// <summary>
			/// The ten fields total 16 bytes, in the same order AddEntryInPartitionTable writes the
			/// bytes of an entry at offset 446 of sector 0.
			/// </summary>
			public System.Byte BootInditcator;
			public System.Byte Head;
			public System.Byte Sector;
			public System.Byte Cylinder;
			public System.Byte Type;
			public System.Byte LastHead;
			public System.Byte LastSector;
			public System.Byte LastCylinder;
			public System.UInt32 RelativeSector;
			public System.UInt32 SectorCount;
		};

		//Structure of logical drive
		public struct LogicalDrive
		{
			//BIOS Paramater block values
			public ushort Cylinder;
			public ushort Head;
			public ushort Sector;

			/// <summary>
			/// Length in sectors; LBA2PartitionSize, GetPartitionSize and AddPartitionToList
			/// multiply it by a sector size to get bytes.
			/// </summary>
			public long SectorCount;
			public ushort Type;
			public long RelativeSector;
			public string DriveLetter;
			//Fields derived from boot sector
			public long StartSector;
			/// <summary>
			/// Set from the boot sector by the scanners. The LogicalDrive(string) constructor gives
			/// 512, but a parameterless new leaves 0.
			/// </summary>
			public int BytesPerSector;
			public string FileSystem;
			public string VolumeLabel;
			/// <summary>
			/// For FAT partitions found through a backup boot sector, holds the backup's offset
			/// from the partition start, not an absolute sector.
			/// </summary>
			public long BackupStartSector;

			/// <summary>
			/// 1 when the OEM field read -FVE-FS-; FileSystem is then also set to Encrypted.
			/// </summary>
			public int Encrypted;

			public PartitionPriority Priority;

			/// <summary>
			/// Filled in later through SetFoundDataSize; the scanners leave it at 0.
			/// </summary>
			public long FoundDataSize;

			//Start of the VBR or BPB (for FAT12,16,32)
			public long SBStartSector;

			public FileSystem.BIOSParam BiosParam;

            public CommInterface comm;
            //for differentiating the device interface - 
            //IDE,USB,SATA etc(including FireWire)
            public byte InterfaceType;
			/// <summary>
			/// Sets explicit defaults, notably 512 bytes per sector and SBStartSector 2. Every
			/// construction in this file uses the parameterless form instead, which leaves numbers
			/// at zero, strings null, Priority High and comm Local.
			/// </summary>
			public LogicalDrive(string str_fs)
			{
                Cylinder = 0;
                Head = 0;
                Sector = 0;

                SectorCount = 0;
                Type = 0;
                RelativeSector = 0;
                DriveLetter = "";

                StartSector = 0;
                BytesPerSector = 512;
                FileSystem = "";
                VolumeLabel = "";
                BackupStartSector = 0;

                Encrypted = 0;

                Priority = PartitionPriority.High;

                FoundDataSize = 0;

                SBStartSector = 2;

                BiosParam = new FileSystem.BIOSParam(0);
                comm = CommInterface.Local;
                InterfaceType = 0;
            }
		};

		private enum LogicalDriveType
		{
			PartitionTable = 0,
			BootRecord = 1,
			ExtendedPartition = 2
		};

		//Contructor for network mode partition discovery
		public Partition(string MachineIp, Object CommSock, 
			string strPhyDrive, bool PartitionRecovery,long StartSector,long EndSector)
		{
			// The reader is picked by the runtime type name of CommSock. Any object whose type is
			// not named Socket is cast to SerialPortDataReader, and the cast throws
			// InvalidCastException if it is not one.
			blnRemoteRecovery = true;
			Type t = CommSock.GetType();
			if(t.Name == "Socket")
			{				
				objSectorReader = new RemoteDriveReader(MachineIp, (System.Net.Sockets.Socket)CommSock, strPhyDrive);
				// SecPerBuffHit is static, so this 2048-sector buffer size applies to every
				// instance until another constructor sets 8192.
				FileSystem.SecPerBuffHit = 2048;
				bln_oversock = true;
			}
			else
			{
				objSectorReader = new SerialDriveReader(MachineIp, (SerialPortDataReader)CommSock, strPhyDrive);
				FileSystem.SecPerBuffHit = 2048;
				bln_oversock = false;
			}
			
			this.strPhysicalDrive = strPhyDrive;

			// Disk type and interface are copied into each partition that the scans and file loads
			// add to the table, replacing the boot-sector type code.
			media_type = PhysicalDrive.GetDiskType( this.strPhysicalDrive );
			interface_type = PhysicalDrive.GetDiskInterface( this.strPhysicalDrive );

			PartitionTable = new SortedList();			

			//If the user wants to recover a file then look for complete
			//logical drive
			if(PartitionRecovery)
			{
				// Gives the partitions of every other non-LOGICAL drive fresh names before
				// loading; see UpdateDriveLetters.
				UpdateDriveLetters();

				ErrorStatus = LoadLogicalDrives();
			}
			else
			{
				//In the case of file recovery or formatted partition recovery
				//Just find out the partition
				//windows partitions
				ErrorStatus = LoadWindowsPartitions();
			}

			// These are stored only after loading, so nothing called above sees the requested scan
			// bounds.
			this.MachineAddress = MachineIp;
			this.StartSector = StartSector;
			this.EndSector = EndSector;
		}

		//Constructor for local mode partition discovery
		public Partition(string strPhyDrive, bool PartitionRecovery,long StartSector,long EndSector)
		{

			this.strPhysicalDrive = strPhyDrive;		
		
			media_type = PhysicalDrive.GetDiskType( this.strPhysicalDrive );
			interface_type = PhysicalDrive.GetDiskInterface( this.strPhysicalDrive );

			// The pseudo-drive LOGICAL VOLUMES lists mounted Windows volumes instead of reading a
			// disk, and only on its first construction. The early return leaves objSectorReader
			// and BackupBootSectors unset.
			if( bln_LogVolLoaded == false &&  this.strPhysicalDrive.Equals( "LOGICAL VOLUMES" ) )
			{
				PartitionTable = GetWindowsLogicalVolumes();
				AddPartitionTable();
				bln_LogVolLoaded = true;
				return;
			}

			// Drives backed by an image file get an ImageFileReader; anything else is opened as a
			// local physical disk.
			if( PhysicalDrive.IsDiskFromImageFile( strPhyDrive ) )
				objSectorReader = new ImageFileReader( strPhyDrive, PhysicalDrive.GetImageDriveObject( strPhyDrive ) );
			else
				objSectorReader = new LocalDriveReader(strPhyDrive);
			
			PartitionTable = new SortedList();
			// Created before loading because FindPartition consults this list.
			BackupBootSectors = new ArrayList();

			//If the user wants to recover a file then look for complete
			//logical drive
			if(PartitionRecovery)
			{
				//Update Windows partitions start sector
				//and their windows corresponding drive letters
				SetWinPartitionsLetters();

				ErrorStatus = LoadLogicalDrives();
			}
			else
			{
				//In the case of file recovery or formatted partition recovery
				//Just find out the partition
				//i.e filter out all non-filesystem partitions and extracts
				//windows partitions
				ErrorStatus = LoadWindowsPartitions();
			}
			// Set after loading, so the loaders above run with whatever value the static field
			// held before.
			FileSystem.SecPerBuffHit = 8192;
			

			this.StartSector = StartSector;
			this.EndSector = EndSector;
		}

		//Constructor for all other functions
		public Partition(string strPhyDrive)
		{
			// Minimal setup for callers that need only sector access and the helpers. No
			// partitions are loaded and BackupBootSectors stays null.
			objSectorReader = new LocalDriveReader(strPhyDrive);
			this.strPhysicalDrive = strPhyDrive;		
		
			media_type = PhysicalDrive.GetDiskType( this.strPhysicalDrive );
			interface_type = PhysicalDrive.GetDiskInterface( this.strPhysicalDrive );

			PartitionTable = new SortedList();			
			FileSystem.SecPerBuffHit = 8192;
		}

		//For Logical Volumes
		//for viewing information of Image generaed for cloning
		public Partition(string strPhyDrive,ImageReaderVolume objRImage,
			long StartSector,long EndSector)
		{
			objSectorReader = new ImageFileReader( strPhyDrive,objRImage);
			this.strPhysicalDrive = strPhyDrive;		
		
			media_type = PhysicalDrive.GetDiskType( this.strPhysicalDrive );
			interface_type = PhysicalDrive.GetDiskInterface( this.strPhysicalDrive );

			PartitionTable = new SortedList();			

			UpdateDriveLetters();

			
			// Empties this drive's previous master list and resets DrvLetter to 0. Names still
			// held in PartitionSerials are skipped by GetValidDriveLetter.
			CleanPreviousPartitionResults();

			
			PartitionInfo[] arr = objRImage.GeekImage.ImageInfo.LogicalDrive;
			// A SectorCount of 0 means no selection, so every valid partition of the image is
			// kept.
			bool blnPartSel = ((objRImage.SectorCount==0)?false:true);
			// End of the selected range. With a selection starting at 2048 and 100000 sectors long
			// this is 102048, so a partition at 2048 with 50000 sectors (ending at 52048) is kept,
			// and one ending at 120000 is not.
			long start_sec_check = objRImage.StartSector + objRImage.SectorCount;
			for(int i=0;i<arr.Length;i++)
			{
				PartitionInfo pinfo = (PartitionInfo)arr.GetValue(i);
				LogicalDrive drive = new LogicalDrive();
				drive.StartSector = pinfo.StartSector;
				drive.SectorCount = pinfo.SectorInPartition;
				drive.BytesPerSector = (int)pinfo.BytesPerSector;
				drive.Type = pinfo.Type;;
				drive.VolumeLabel = default_part_label;//Default Volume Label
				// A name is reserved for every image partition, including those the filters below
				// reject.
				drive.DriveLetter = GetValidDriveLetter();

				string str_fs = pinfo.FileSystem;
				// Drops the first and last characters of the stored name, so the value must be at
				// least two characters long or Substring throws.
				drive.FileSystem = str_fs.Substring( 1, str_fs.Length - 2 );


				long start_sec = drive.StartSector + drive.SectorCount;							

				if( FileSystem.IsValidFileSystem(drive.FileSystem))
				{
					if(blnPartSel)
					{
						if(drive.StartSector >= objRImage.StartSector && start_sec <= start_sec_check)
						{
							// Type switches from the partition code to the disk's media type, as
							// in the other loaders.
							drive.Type = media_type;
							drive.InterfaceType = interface_type;

							PartitionTable.Add(drive.DriveLetter,drive);
						}
					}
					else
					{
						drive.Type = media_type;
						drive.InterfaceType = interface_type;

						PartitionTable.Add(drive.DriveLetter,drive);
					}

				}
			}
			
			// Publishes the table; until then other code cannot see these partitions.
			AddPartitionTable();
			FileSystem.SecPerBuffHit = 8192;
			
			this.StartSector = StartSector;
			this.EndSector = EndSector;
		}

		/// <summary>
		/// Like the local constructor, but reading through an image volume. It does not create
		/// BackupBootSectors.
		/// </summary>
		public Partition(string strPhyDrive, ImageReaderVolume objRImage,bool PartitionRecovery,long StartSector,long EndSector)
		{
			objSectorReader = new ImageFileReader( strPhyDrive,objRImage);
			this.strPhysicalDrive = strPhyDrive;		
		
			media_type = PhysicalDrive.GetDiskType( this.strPhysicalDrive );
			interface_type = PhysicalDrive.GetDiskInterface( this.strPhysicalDrive );

			PartitionTable = new SortedList();
			//If the user wants to recover a file then look for complete
			//logical drive
			if(PartitionRecovery)
			{
				UpdateDriveLetters();
				ErrorStatus = LoadLogicalDrives();
			}
			else
			{
				//In the case of file recovery or formatted partition recovery
				//Just find out the partition
				//i.e filter out all non-filesystem partitions and extracts
				//windows partitions
				ErrorStatus = LoadWindowsPartitions();
			}
			FileSystem.SecPerBuffHit = 8192;
			

			this.StartSector = StartSector;
			this.EndSector = EndSector;
		}


		/// <summary>
		/// Clears all static state shared by instances. Nulling WinPartitions makes the next
		/// SetWinPartitionsLetters query WMI again, and clearing PartitionSerials and DrvLetter
		/// lets names restart at PART000:.
		/// </summary>
		public static void ReSetDataStructures()
		{
			MasterPartitionTable.Clear();
			PartitionSerials.Clear();
            WinPartitions = null;
            SystemPartitions = null;
            LogcialVolumes_Letter.Clear();
			bln_LogVolLoaded = false;
			PhysicalDriveCount = 0; 
            DrvLetter = 0;
		}

		/// <summary>
		/// Minimum size in bytes, compared against LBA2PartitionSize. Scan candidates below it are
		/// dropped.
		/// </summary>
		public long MinimumPartitionSize
		{
			get
			{
				return min_part_size;
			}
			set
			{
				min_part_size = value;
			}
		}

		//Cancel communication with the server
		public void CancelCommunication()
		{
			// Only the socket reader is told to cancel; serial and local readers are left alone.
			if(bln_oversock)				
				objSectorReader.CancelCommunication();
		}

		//Find logical drives and display them in the listview provided
		public void LoadLogicalDrives(ref ListView lvPartitions,Label lblSectorCount,Label lblCurrentSector,Label lblPartitionCount,
			Label lblPercent,PictureBox pbProgress)
		{
			// UI wrapper that clears, renames other drives, loads and lists the partitions. No
			// scanning happens, so the sector labels and the progress disk go straight to the full
			// drive size.
			CleanPreviousPartitionResults();
			
			UpdateDriveLetters();
			

			// Sector count of the whole disk; for example, 500107862016 bytes give 976773168
			// sectors.
			long sect_count  = this.GetDriveSize()/ BytesPerSector;

			lblCurrentSector.Text = sect_count.ToString();

			lblSectorCount.Text = sect_count.ToString();

			lblPercent.Text = "100% done";
			//Cleaning results if there is any drive with name as 
			//reconstructred drive
			SortedList tbl;
			if(MasterPartitionTable.Contains(strPhysicalDrive))
			{
				tbl = (SortedList) MasterPartitionTable[strPhysicalDrive];
				tbl.Clear();
			}

			//Load inforamtion of logical drive
			LoadLogicalDrives();

			LogicalDrive drive = new LogicalDrive();
			
			// A SortedList iterates in key order, so partitions appear sorted by generated name.
			for(int i=0;i<PartitionTable.Count;i++)
			{
				object key = PartitionTable.GetKey(i);
				drive = (LogicalDrive)PartitionTable[key];
				AddPartitionToList(ref lvPartitions,drive);
			}
			
			// Used equals total, so the disk is drawn full.
			UpdateProgressView(sect_count,sect_count,pbProgress.CreateGraphics());
			lblPartitionCount.Text = PartitionTable.Count.ToString();
		}

        //For viewing the logical drives
        public PartitionError LoadLogicalDrives()
        {
            // Clears the old master entry, lets the other overload fill PartitionTable by
            // reference, then publishes it. Results are visible in the master table only after
            // AddPartitionTable.
            CleanPreviousPartitionResults();

            PartitionError rt = LoadLogicalDrives(ref PartitionTable);

            AddPartitionTable();

            return rt;
        }

        /// <summary>
        /// Cache mapping PHYSICALDRIVEn:startSector to a Windows letter, for example
        /// PHYSICALDRIVE0:2048 to C:. SetWinPartitionsLetters builds it once and
        /// GetPartitionWinLetter reads it.
        /// </summary>
        static SortedList<string, string> WinPartitions;
        /// <summary>
        /// Start sector and length for each Windows letter; GetWindowsLogicalVolumes reads the
        /// length here when a volume's size cannot be read.
        /// </summary>
        private static SortedList<string,WindowsPartition> SystemPartitions;
        private struct WindowsPartition
        {
            public string letter;
            public long StartSector;
            public long SectorCount;
        }
        
        /// <summary>
        /// Builds both caches once, or again after ReSetDataStructures; a non-null WinPartitions
        /// means they already exist. It always reports PartitionsFound.
        /// </summary>
        private static PartitionError SetWinPartitionsLetters()
        {
            if (WinPartitions == null)
            {
                WinPartitions = new SortedList<string, string>();
                SystemPartitions = new SortedList<string,WindowsPartition>();
            }
            else
                return PartitionError.PartitionsFound;
            // The caches are created before this check, so on other platforms they exist but stay
            // empty, and later calls return at once.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return PartitionError.PartitionsFound;
            
            ManagementObjectSearcher mos = new
            ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition");

            // One struct is reused for every row. Adding a struct stores a copy of its current
            // values, so the reuse does not alter earlier entries.
            WindowsPartition win_part = new WindowsPartition();
            
            foreach (ManagementObject mo in mos.Get())
            {
                try
                {
                    char[] seps = { ',', '=', '#', '"' };

                    //Antecedent and Dependent are the only keys available
                    string Antecedent = mo["Antecedent"].ToString();
                    string Dependent = mo["Dependent"].ToString();

                    //Splitting the antecedent and dependent for getting drive letter and physical drive
                    string[] data = Antecedent.Split(seps);
                    // For an Antecedent ending in DeviceID="Disk #0, Partition #1", splitting on
                    // these four separators gives [..., "", "Disk ", "0", " Partition ", "1", ""],
                    // so index 3 is the disk number.
                    Antecedent = data[3].Trim();

                    data = Dependent.Split(seps);
                    // A Dependent ending in DeviceID="C:" splits into [..., "", "C:", ""], so
                    // index 2 is the drive letter.
                    Dependent = data[2];

                    long StartingAddr = System.Convert.ToInt64(mo["StartingAddress"]);

                    // WMI gives byte offsets; 1048576 / 512 gives sector 2048.
                    long sect_num = StartingAddr / BytesPerSector;

                    long EndingAddr = System.Convert.ToInt64(mo["EndingAddress"]);

                    win_part.SectorCount = (EndingAddr - StartingAddr) / BytesPerSector;
                    
                    //Disk number
                    int DiskNum = System.Convert.ToInt32(Antecedent);

                    //String representing Partition
                    string strPhysDiskNum = "PHYSICALDRIVE" + DiskNum;

                    // Same key format that GetPartitionWinLetter builds from strPhysicalDrive and
                    // a start sector.
                    string key = strPhysDiskNum + ":" + sect_num;
                    
                    win_part.letter = Dependent;
                    win_part.StartSector = sect_num;
                    
                    // For duplicate keys or letters, the first row seen is kept.
                    if (!WinPartitions.Keys.Contains(key))
                        WinPartitions.Add(key, Dependent);

                    if (!SystemPartitions.Keys.Contains(Dependent))
                        SystemPartitions.Add(Dependent, win_part);
                                       
                }
                catch (Exception ex)
                {
                    // A row that fails to parse or convert is skipped.
                    continue;
                }
            }
            return PartitionError.PartitionsFound;
        }

       

        /// <summary>
        /// Returns the Windows letter as "(C:) " for a partition of this drive starting at
        /// StartSector. It returns an empty string when the cache is unbuilt or has no such key.
        /// </summary>
        private string GetPartitionWinLetter(long StartSector)
        {
            
            if( WinPartitions == null)
                return "";

            string key = strPhysicalDrive + ":" + StartSector;

            if (!WinPartitions.Keys.Contains(key))
            {
                return "";
            }

            string win_letter = "(" + WinPartitions[key] + ") ";
            return win_letter;

        }


        /// <summary>
        /// Probes sectors 63 and 2048, adding hits to PartitionTable through FindPartition; the
        /// scratch ListView is discarded. Returns -1 if either probe throws, else 0.
        /// </summary>
        private int FindSystemLostPartitions()
        {
            long found = 0;
            ListView lvTempList = new ListView();

            try
            {
                FindPartition(63, ref lvTempList, ref found, false);
                FindPartition(2048, ref lvTempList,ref found, false);
            }
            catch
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Rejects only a start beyond the disk's LBA count; a start equal to the count still
        /// passes.
        /// </summary>
        private bool ValidFileSystemParameters(LogicalDrive part)
        {
            long totalsectors = PhysicalDrive.GetPhysicalDriveLBACount(strPhysicalDrive);
           
            if (part.StartSector > totalsectors)
                return false;
         
            return true;
        }

        /// <summary>
        /// Byte size using PhysicalDrive.bytes_per_sector rather than this class's 512 constant;
        /// for example, 204800 sectors of 512 bytes give 104857600.
        /// </summary>
        public static long LBA2PartitionSize(LogicalDrive part)
        {
            return LBA2PartitionSize(part.SectorCount);
        }

        public static long LBA2PartitionSize(long lba_count)
        {
            long bytes_per_sec = PhysicalDrive.bytes_per_sector;
            return lba_count * bytes_per_sec;
        }

		//Load Partitions from user provided files
		public Int32 LoadPartitionsFromFile(string file)
		{
			//Exception handling for I/O
			try
			{
				// Returns 0 after loading, 1 when the user declines a file whose header names
				// another disk, and -1 if anything throws, including a missing file or a malformed
				// line.
				StreamReader reader = new StreamReader(file);
				
				string headerline = reader.ReadLine();

				string[] data = new string[6];

				// The first line must be a disk header that ValidDiskHeader accepts for this
				// drive; the remaining lines are partitions.
				if(PhysicalDrive.ValidDiskHeader(strPhysicalDrive, headerline, ref data))
				{
					ExtractLogicalDrivesFromStream(reader);					
				}
				else
				{
					string msg = "The file you specified is not for the disk " + strPhysicalDrive + "(" +
						PhysicalDrive.GetPhysicalDriveSerial(strPhysicalDrive) + "), please specify the correct disk/drive. " +						
						"Would you like to continue loading this file?";
					msg = msg + "";

					if(DialogResult.Yes == MessageBox.Show(msg,"Error",MessageBoxButtons.YesNo,MessageBoxIcon.Error))
					{
						ExtractLogicalDrivesFromStream(reader);
					}
					else
						return 1;
					
				}
			}
			catch
			{
				return( -1 );
			}
			return( 0 );
		}

		/// <summary>
		/// Each line becomes a partition under a newly generated name, whatever name the file
		/// carried. The table is published when the stream ends.
		/// </summary>
		private void ExtractLogicalDrivesFromStream(StreamReader filereader)
		{
			UpdateDriveLetters();
			while(filereader.Peek() != -1)
			{
				string line = filereader.ReadLine();
				
				LogicalDrive part = GetPartitionFromFile(line);

				part.DriveLetter = GetValidDriveLetter();

				part.Type = media_type;
				part.InterfaceType = interface_type;

				PartitionTable.Add(part.DriveLetter,part);							
			}
			AddPartitionTable();
		}


		/// <summary>
		/// Parses the seven fields written by GetPartitionFileHeader: label, name, file system,
		/// start, count, priority and SBStartSector. For DATA;PART001:;NTFS;2048;204800;High;0 this
		/// gives start 2048, 204800 sectors and High priority.
		/// </summary>
		public static LogicalDrive GetPartitionFromFile(string line)
		{
			LogicalDrive part = new LogicalDrive();

			char[] seps = {';'};
			// A label containing ';' shifts every later field, and a line with fewer than seven
			// fields throws IndexOutOfRangeException.
			string [] partdata = line.Split(seps);

			part.VolumeLabel = partdata[0];
			part.DriveLetter = (partdata[1]);				
			part.FileSystem = partdata[2];
			
			part.StartSector = Int64.Parse(partdata[3]);
			part.SectorCount = Int64.Parse(partdata[4]);

			// Any priority text other than High, including Normal, becomes Low.
			if(partdata[5] == "High")
				part.Priority = Partition.PartitionPriority.High;
			else
				part.Priority = Partition.PartitionPriority.Low;

			// A file system of Encrypted restores the Encrypted flag, which the line does not
			// carry separately.
			if(part.FileSystem == "Encrypted")
				part.Encrypted = 1;

			part.SBStartSector = Int64.Parse(partdata[6]);

			return part;
		}

		/// <summary>
		/// Replaces this drive's master entry with a reference to PartitionTable, so from then on
		/// both names refer to the same list.
		/// </summary>
		public void AddPartitionTable() 
		{
			if( MasterPartitionTable.Contains(strPhysicalDrive) )
				MasterPartitionTable.Remove(strPhysicalDrive);

			//for updating the partition table
			MasterPartitionTable.Add(strPhysicalDrive,PartitionTable);
		}

	
		/// <summary>
		/// Runs LoadLogicalDrives instead of reading sectors itself, lists the result and reports
		/// completion at once. It always returns PartitionsFound.
		/// </summary>
		public PartitionError StandardScan(ref ListView lvPartitions,Label lblSectorCount,Label lblCurrentSector,Label lblPartitionCount,
				Label lblPercent,PictureBox pbProgress)
		{
			CleanPreviousPartitionResults();

			UpdateDriveLetters();

			long totid = this.GetDriveSize()/512;
			int pcount = 1;

			lblSectorCount.Text = totid.ToString();

			LogicalDrive drive = new LogicalDrive();

			LoadLogicalDrives();

			object key = new object();
			for(int i=0;i<PartitionTable.Count;i++)
			{
				key = PartitionTable.GetKey(i);
				drive = (LogicalDrive)PartitionTable[key];
				AddPartitionToList(ref lvPartitions,drive);
				// Shows each listed partition's start while the list fills; the total replaces it
				// at the end.
				lblCurrentSector.Text = drive.StartSector.ToString();
			}
			lblPercent.Text = UpdateProgressView(totid,totid,pbProgress.CreateGraphics()).ToString() + " % done";

			lblPartitionCount.Text = PartitionTable.Count.ToString();
			
			lblCurrentSector.Text = totid.ToString();
			AddPartitionTable();
			return PartitionError.PartitionsFound;
		}

		/// <summary>
		/// Points this instance at the master list of another drive; an unknown drive leaves
		/// PartitionTable null.
		/// </summary>
		public void SetPartition(string strPhysicalDrive)
		{
			PartitionTable = (SortedList) MasterPartitionTable[strPhysicalDrive];			
		}

		//Find all the windows partitions present on the disk
		private PartitionError LoadWindowsPartitions()
		{
			//Get all partitions and filter logical drives
			ManagementObjectSearcher mos = new
			ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition");
			
			// One struct is reused for every row; each Add boxes a copy of its current state.
			LogicalDrive drive = new LogicalDrive();

			//Create All Physical Disks Entries
			CreatePTableEntries();
			//Off Windows no drive letter names a partition: the partition table gives them
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return LoadLogicalDrives();
			// Rows are added to this drive's master list, which CreatePTableEntries created above,
			// not to PartitionTable.
			foreach (ManagementObject mo in mos.Get())
			{
				try
				{
					drive.Encrypted = 0;

					char[] seps = {',','=','#','"'};

					//Antecedent and Dependent are the only keys available
					string Antecedent = mo["Antecedent"].ToString();
					string Dependent = mo["Dependent"].ToString();

					//Splitting the antecedent and dependent for getting drive letter and physical drive
					string [] data = Antecedent.Split( seps );
					// Same split as in SetWinPartitionsLetters: index 3 of Antecedent is the disk
					// number, and index 2 of Dependent is the letter.
					Antecedent = data[3].Trim();

					data = Dependent.Split( seps );
					Dependent = data[2];

					drive.DriveLetter = Dependent;

					long StartingAddr = System.Convert.ToInt64(mo["StartingAddress"]);
					long EndingAddr = System.Convert.ToInt64(mo["EndingAddress"]);

					drive.StartSector = StartingAddr / BytesPerSector;
					drive.SectorCount = (EndingAddr - StartingAddr ) / BytesPerSector;

                    // The OEM field is read at the partition start through this instance's reader.
                    // The value -FVE-FS- marks the volume Encrypted, so DriveInfo's format is not
                    // used for it.
                    if( LoadOemID(drive) == "-FVE-FS-"  )
                    {
                        drive.Encrypted = 1;
                        drive.FileSystem = "Encrypted";
                    }
					
					// DriveInfo supplies format and label. When it throws IOException, the file
					// system becomes Unknown (or stays Encrypted) and the default label is used.
					DriveInfo info = new DriveInfo(Dependent);
										
					try
					{
						if(drive.Encrypted == 0)
							drive.FileSystem = info.DriveFormat;
						drive.VolumeLabel = info.VolumeLabel;
					}
					catch(System.IO.IOException ex)//Thrown only in the case of encrypted volumes
					{
						if(drive.Encrypted == 0)
						{
							drive.FileSystem = "Unknown";							
						}
						else
							drive.FileSystem = "Encrypted";

						drive.VolumeLabel = default_part_label;
					}
					//Disk number
					int DiskNum = System.Convert.ToInt32(Antecedent);
				
					//String representing Partition
					string strPhysDiskNum = "PHYSICALDRIVE" + DiskNum;

					// Only rows on this physical drive are kept.
					if(strPhysDiskNum != strPhysicalDrive)
						continue;

					// A letter already present ends the whole load with DriveLocked; rows added
					// earlier remain.
					SortedList phydrive = (SortedList)MasterPartitionTable[("PHYSICALDRIVE" + DiskNum)];
					//Confirming whether it is already in the list
					if(phydrive.Contains(Dependent)) 
						return PartitionError.DriveLocked;

					//Adding logical drive to the list
					phydrive.Add(Dependent,drive);

				}
				catch(Exception ex)
				{
					// Any other failure, such as an unexpected WMI string, skips only that row.
					continue;
				}
			}
			return PartitionError.PartitionsFound;
		}

		/// <summary>
		/// Returns the PHYSICALDRIVEn recorded for a Windows letter, or an empty string if
		/// GetWindowsLogicalVolumes(bool) has not recorded it.
		/// </summary>
		public static string GetParentDiskName(string part_letter)
		{
			string phydisk = "";

			if(LogcialVolumes_Letter.Contains(part_letter))
				phydisk = (string)LogcialVolumes_Letter[part_letter];

			return phydisk;
		}

        //For View Reconstructed Image
		public SortedList GetWindowsLogicalVolumes()
		{
            // Each mounted volume becomes an entry keyed by the first two characters of its name,
            // for example C: from C:\. StartSector is 0 because reads go through a reader opened
            // on the volume itself.
            System.IO.DriveInfo[] arr = System.IO.DriveInfo.GetDrives();
            LogicalDrive drive = new LogicalDrive();

            SortedList seltable = new SortedList();
            foreach (System.IO.DriveInfo info in arr)
            {
                try
                {
                    drive.Encrypted = 0;
                    drive.DriveLetter = info.Name.Substring(0, 2);
                    drive.StartSector = 0;
                    try
                    {
                        // TotalSize throws for volumes that are not ready, and the size then comes
                        // from SystemPartitions. That cache exists only after
                        // SetWinPartitionsLetters; if the lookup also fails, the outer catch drops
                        // the volume.
                        drive.SectorCount = info.TotalSize / 512;
                    }
                    catch//Thrown only if the volume is not mounted
                    {
                        drive.SectorCount = SystemPartitions[drive.DriveLetter].SectorCount;
                    }
                    
                    // Reads the file system name from the volume's first sectors.
                    string fs = LoadOemIDLogDrive(drive);
                    if (fs == "-FVE-FS-")
                    {
                        drive.Encrypted = 1;
                        drive.FileSystem = "Encrypted";
                    }
                    try
                    {
                        if (drive.Encrypted == 0)
                            drive.FileSystem = fs;

                        drive.VolumeLabel = info.VolumeLabel;
                    }
                    catch (System.IO.IOException)//Thrown only in the case of encrypted volumes
                    {
                        if (drive.Encrypted == 0)
                        {
                            drive.FileSystem = "Unknown";
                        }
                        else
                            drive.FileSystem = "Encrypted";

                        drive.VolumeLabel = default_part_label;
                    }                    

                    // Type here comes from DriveInfo.DriveType, not from the disk's media type.
                    drive.Type = MediaTypes.GetLogicalVolumeType(info.DriveType);

                    // A volume that throws anywhere above, or whose letter is already present, is
                    // left out without notice.
                    seltable.Add(drive.DriveLetter, drive);
                }
                catch(Exception)
                {
                }
            }

			return seltable;
		}

        /// <summary>
        /// Only this drive's volumes, from the WMI mapping.
        /// </summary>
        public SortedList GetWindowsPartitions() { return GetWindowsLogicalVolumes(false); }

		//Viewing displaying source partitions on reconstructed drive
		private SortedList GetWindowsLogicalVolumes(bool all_volumes)
		{
			//Get all partitions and filter logical drives
			ManagementObjectSearcher mos = new
			ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition");
			
			// Builds the table from WMI rows; with all_volumes false, only rows for
			// strPhysicalDrive are kept. Each kept letter is also recorded in
			// LogcialVolumes_Letter.
			LogicalDrive drive = new LogicalDrive();

			SortedList seltable = new SortedList();

			foreach (ManagementObject mo in mos.Get())
			{
				try
				{
					drive.Encrypted = 0;

					char[] seps = {',','=','#','"'};

					//Antecedent and Dependent are the only keys available
					string Antecedent = mo["Antecedent"].ToString();
					string Dependent = mo["Dependent"].ToString();

					//Splitting the antecedent and dependent for getting drive letter and physical drive
					string[] data = Antecedent.Split( seps );
					Antecedent = data[3].Trim();

					data = Dependent.Split( seps );
					Dependent = data[2];

					drive.DriveLetter = Dependent;

					long StartingAddr = System.Convert.ToInt64(mo["StartingAddress"]);
					long EndingAddr = System.Convert.ToInt64(mo["EndingAddress"]);

					drive.StartSector = StartingAddr / BytesPerSector;
					drive.SectorCount = (EndingAddr - StartingAddr) / BytesPerSector;

					//Disk number
					int DiskNum = System.Convert.ToInt32(Antecedent);
			
					//String representing Partition
					string strPhysDiskNum = "PHYSICALDRIVE" + DiskNum;


					// The file system is read at the partition's real start on the physical disk.
					// StartSector is then reset to 0, so the stored entry is relative to the
					// volume.
					string fs = LoadOemID( strPhysDiskNum, drive);
				
					drive.StartSector = 0;

                    if (fs == "-FVE-FS-")
                    {
                        drive.Encrypted = 1;
                        drive.FileSystem = "Encrypted";
                    }

					DriveInfo info = new DriveInfo(Dependent);
										
					try
					{
						if(drive.Encrypted == 0)
							drive.FileSystem = fs;

						drive.VolumeLabel = info.VolumeLabel;
					}
					catch(System.IO.IOException ex)//Thrown only in the case of encrypted volumes
					{
						if(drive.Encrypted == 0)
						{
							drive.FileSystem = "Unknown";							
						}
						else
							drive.FileSystem = "Encrypted";

						drive.VolumeLabel = default_part_label;
					}

					// The disk filter runs after the probe and the DriveInfo query, so rows for
					// other disks are still read before being skipped.
					if(!all_volumes)
					{
						if(strPhysDiskNum != strPhysicalDrive)
							continue;
					}
					//Adding logical drives to the list
					if( !LogcialVolumes_Letter.Contains(Dependent) )
						LogcialVolumes_Letter.Add(Dependent,strPhysDiskNum);

					seltable.Add(Dependent,drive);
				}
				catch(Exception ex)
				{
					// Unlike the other WMI loops, a failure here ends the enumeration and returns
					// the entries gathered so far.
					return seltable;
				}
			}

			return seltable;
		}

        private void CheckUnallocatedSpace(SortedList partitions)
        {
        }

		//Full Disk Deep Scan
		public PartitionError DeepScan(ref ListView list, Label lblSectorCount,Label lblCurrentSector,Label lblPartitionCount, 
				Label lblPercent,PictureBox pbProgress)
		{
			// Probes single sectors at a few likely boot-sector positions per stride instead of
			// reading every sector as AdvanceScan does. It always returns PartitionsFound.
			UpdateDriveLetters();
						
			//If the start sector is not set
			//for device raw created image
			//then we will validate for logical
			//drives
			if(StartSector < 16065)
				StartSector = 0;
	
			//Allign to the round number 
            //16065 = (255 * 63)
			int BadBoot = (int)(StartSector % 16065);
			// Rounds StartSector down to a multiple of 16065: 40000 % 16065 = 7870, so the scan
			// begins at 32130. Starts below 16065 were already set to 0.
			if(BadBoot > 0)
				StartSector -= BadBoot;
			// try_from follows the main stride, while try_to separately walks the multiples of
			// 2048 from sector 2048.
			long try_from = StartSector;			
			long try_to = 2048;
			uint prt_count = 0;

			byte[] buff = objSectorReader.ReadSector(0,1);
			if(buff == null)
			{
				buff = objSectorReader.ReadBadSectorChunk(0,1,new Label());
			}

			// Fresh list of expected backup positions for this scan.
			BackupBootSectors = new ArrayList();
			
			// This total is shown to the user; the loop itself stops at EndSector.
			long totid  = (this.GetDriveSize()/ BytesPerSector);

			lblSectorCount.Text = totid.ToString();

			// a partition can not be less than a cylinder. 16065 = (255 * 63)
			int max_constraint = 16065;
			int loop_count = 1;
			long found_at = 0;

			// First probe, at the aligned start.
			prt_count += this.FindPartition(try_from,ref list, ref found_at, false);

			// A hit there sets try_from to 16065, which is not below 16065, so the fine search is
			// skipped.
			if(prt_count == 1)
				try_from = 16065;

			// Fine search, reached only from a start below 16065 without a hit. Each sector up to
			// 2056 is probed until one hits, and that partition's start becomes the base.
			if(try_from < 16065)
			{
				while(try_from < 2056)
				{ 
					try_from++;

					prt_count += this.FindPartition(try_from,ref list, ref found_at, false);

					if(prt_count >= 1)
					{
						//Setting the base address
						//for searching remaining partitions
						try_from = found_at;
						break;
					}
				}
				//Maintaining the offset of the partition from 16065
				int mod = (int)(max_constraint - try_from) ;
				// A first partition at 63 gives try_from = 63 + (16065 - 63) = 16065 and keeps the
				// stride at 16065. Any other start becomes the stride itself: a partition at 2048
				// gives stride 2048 and next probe 4096.
				if(try_from == 63)
					try_from += mod;
				else
				{
					max_constraint = (int)try_from;
					try_from += max_constraint;
				}


				// With nothing found, try_from reached 2056 and was doubled to 4112, so both the
				// base and the stride fall back to 16065.
				if(try_from > 2056 && prt_count < 1)
				{
					try_from = max_constraint = 16065;
				}
			}
			// Each stride probes its base, base + 6 and base + 63, then the next multiple of 2048.
			// Finally it probes the sector just before the next base as a possible backup at a
			// volume's end. The true flag matters only for NTFS, because the FAT branch of
			// FindPartition decides backup status itself.
			while(try_from < this.EndSector)
			{
				prt_count += this.FindPartition(try_from,ref list, ref found_at, false);

				prt_count += this.FindPartition(try_from + 6,ref list, ref found_at, true);

				prt_count += this.FindPartition(try_from + 63,ref list, ref found_at, false);

				prt_count += this.FindPartition(try_to, ref list, ref found_at, false);
				try_to += 2048;
				
				try_from += max_constraint;
				prt_count += this.FindPartition(try_from - 1, ref list, ref found_at, true);

				//Show progress
				lblPercent.Text = UpdateProgressView(try_from,this.EndSector,pbProgress.CreateGraphics()).ToString()+ " % done";
				lblCurrentSector.Text = try_from.ToString();
				// prt_count counts every hit FindPartition reports, backups and duplicates
				// included.
				lblPartitionCount.Text = prt_count.ToString();

				loop_count ++;
			}

			// Publishes the table; FindPartition filled the list view as hits came in.
			AddPartitionTable();
			return PartitionError.PartitionsFound;
		}

		//Auto Resume Partition Discovery
		private long GetResumeStartSector()
		{

			// Resume files live under temp in the application folder and are named by the drive
			// serial. The last line of the .cur file wins, and a missing file makes StreamReader
			// throw.
			string PhyDriveSerial = PhysicalDrive.GetPhysicalDriveSerial(strPhysicalDrive);
			//Open the file for reading
			StreamReader tmpreader = new StreamReader(Path.Combine(System.Windows.Forms.Application.StartupPath, "temp", "spart(" + PhyDriveSerial + ").cur"));
			long StartSector = 0;
			//validate the file with physical drive
			while(tmpreader.Peek() != -1)
			{
				StartSector = Int64.Parse(tmpreader.ReadLine());
			}
			tmpreader.Close();

			return StartSector;
		}

		/// <summary>
		/// Restores a scan: StartSector becomes the saved position, and each saved candidate with a
		/// label is added under a new name unless an identical partition is present. Returns 0 for
		/// an empty file or a header for another disk, else 1. The table is not published here.
		/// </summary>
		public uint ResumeScanFromTempFile(ref ListView list)
		{
			StartSector = GetResumeStartSector();

			string PhyDriveSerial = PhysicalDrive.GetPhysicalDriveSerial(strPhysicalDrive);

			string tempfile = Path.Combine(System.Windows.Forms.Application.StartupPath, "temp", "spart(" + PhyDriveSerial + ").dat");

			//Verify whether the file is there
			//and has the same disk manufacturer and serial
			StreamReader tmpreader = new StreamReader(tempfile);					
			
			string headerline = tmpreader.ReadLine();
			string[] data = new string[6];
			
			if(headerline == null)
			{
				tmpreader.Close();
				return 0;
			}

			if(! PhysicalDrive.ValidDiskHeader(strPhysicalDrive, headerline, ref data))
			{
				tmpreader.Close();
				return 0;
			}

			while(tmpreader.Peek() != -1)
			{
				string line = tmpreader.ReadLine();

				LogicalDrive part ;

				part = GetPartitionFromFile(line);

				// Lines with an empty label are skipped.
				if(part.VolumeLabel != "")				
				{
					part.DriveLetter = GetValidDriveLetter();

					//Makesure that duplicate entires are not 
					//getting into datastructure
					if(!IsPartitionExist(part))
					{
                        part.Type = media_type;
                        part.InterfaceType = interface_type;

						PartitionTable.Add(part.DriveLetter,part);
						AddPartitionToList(ref list,part);				
					}
				}
			}
			//Closing the file handle
			tmpreader.Close();

			return 1;
		}

		//Auto Save Partition State
		public int CreateResumeFiles()
		{
			// Opens both resume writers. The .dat file is appended to and gets the disk header
			// only when new; the .cur file is recreated empty. Returns -1 if either cannot be
			// opened.
			try
			{
				//Get the physical disk header line
				string PhyDriveSerial = PhysicalDrive.GetPhysicalDriveSerial(strPhysicalDrive);

				string tempfile = Path.Combine(System.Windows.Forms.Application.StartupPath, "temp", "spart(" + PhyDriveSerial + ").dat");

				//Append data instead of overwriting it..
				Directory.CreateDirectory(Path.GetDirectoryName(tempfile));
				// Existence is checked before opening, because opening in append mode creates the
				// file.
				bool fileexist = File.Exists(tempfile);

				//Partitions
				tempscandata = new StreamWriter(tempfile, true);
				
				if( !fileexist)
					tempscandata.WriteLine(PhysicalDrive.GetDiskFileHeader(strPhysicalDrive));

				//Start Sector
				string tempCurSectorFile = Path.Combine(System.Windows.Forms.Application.StartupPath, "temp", "spart(" + PhyDriveSerial + ").cur");

				tempcursector = new StreamWriter(tempCurSectorFile);
			}
			catch
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Truncates the .dat file and writes only the header back, discarding saved candidates;
		/// returns 0.
		/// </summary>
		private int CleanLastTempPartitionsResult(string tempfile,string header)
		{
			FileStream temp = new FileStream(tempfile,FileMode.Create,FileAccess.Write);

			temp.Close();

			StreamWriter tempwriter = new StreamWriter(tempfile);

			tempwriter.WriteLine(header);

			tempwriter.Close();
			return 0;
		}

		//Closing File Handle
		public int DestroyTempFileHandle()
		{
			// Closes both writers, then stops the saver thread. SaveLBAToFile swallows write
			// errors, so a save landing between the close and the abort does no harm.
			if(tempscandata != null)
				tempscandata.Close();
			
			if(tempcursector != null)
				tempcursector.Close();

			if(thrScanStateSave != null)
			{
				if(thrScanStateSave.IsAlive)
					thrScanStateSave.Abort();
			}

			return 0;
		}

		//Advance Scan which stands as a base for all searching on a disk
		//Partitions may be currupt whose boot sector is not there
		public unsafe Partition.PartitionError AdvanceScan(ref ListView list, Label lblSectorCount, 
			Label lblCurrentSector, Label lblPartitionCount, Label lblPercent, Label lblBadSector, PictureBox pbProgress)
		{
            // Reads buffers of SecPerBuffHit sectors between StartSector and EndSector. Each
            // buffer first goes to the ReiserFs and ext finders; otherwise every 512-byte sector
            // ending in 0x55 0xAA is parsed as a FAT or NTFS boot sector. Candidates go to the
            // table, the list and the .dat resume file.
            ushort BytesPerSec = 512;
            byte spc = 0;
            ushort resvsec = 0;
            byte fatcount = 0;
            ushort dirent = 0;
            string ftype = "";
            uint rootclus = 0;
            uint sectsize = 0;
            byte part_type = 0;

            long sect64 = 0;
            ushort dircount = 0;


			// The cursor is a field so the saver thread can record it.
			AdvanceScanCurrSector = StartSector;

            lblSectorCount.Text = EndSector.ToString();
						
			LogicalDrive part = new LogicalDrive();

			int stdcount =0;

			// oldsector marks the buffer start for the whole-buffer finders. It moves by
			// SecPerBuffHit per pass, as does the cursor, since each inner step advances it by
			// exactly one.
			long oldsector = StartSector;

			UpdateDriveLetters();

			//Populate all search results..
			//ONLY ONCE
			BackupBootSectors = new ArrayList();

			//Creating Some files for resuming scans
			CreateResumeFiles();

			// The saver thread writes through the writers opened just above.
			StartScanStateSaveThread();

			FindPartitionReiserFs ReiserFsObj = new FindPartitionReiserFs(objSectorReader);
			FindPartition_EXT ExtObj = new FindPartition_EXT();

			while(AdvanceScanCurrSector < this.EndSector)
			{
				bool bolIsbackupBootSect = false ;

				// A failed read is retried through ReadBadSectorChunk, with the bad-sector label
				// passed along.
				byte[] secbuff = objSectorReader.ReadSector(AdvanceScanCurrSector,FileSystem.SecPerBuffHit);

				if(secbuff == null)
				{
					secbuff = objSectorReader.ReadBadSectorChunk(AdvanceScanCurrSector,FileSystem.SecPerBuffHit,lblBadSector);
				}

				fixed(byte *ptr = secbuff)
				{
					byte *buffptr = ptr;

					// The ext finder runs only when ReiserFs finds nothing. A hit from either
					// skips the rest of the buffer, so later boot sectors in the same buffer are
					// not examined.
					if( ReiserFsObj.FindPartition(oldsector, ref part, buffptr) ==1 || ExtObj.FindPartition(oldsector, ref part, buffptr) == 1 )
                    {
						part.DriveLetter = GetValidDriveLetter();
						part.Type = part_type;
						part.InterfaceType = this.interface_type;

						AddFoundPartitionToDS(ref stdcount,ref lblPartitionCount,ref part,ref list);

                        buffptr += BytesPerSector;
                        AdvanceScanCurrSector += (int)FileSystem.SecPerBuffHit;
					}
					else
					{
						//search ntfs and fat's here
						for(int i=0;i < FileSystem.SecPerBuffHit;i++)
						{
							// A sector without 0x55 0xAA in its last two bytes cannot be a boot
							// sector and is stepped over.
							if(!(*(buffptr+510) == 0x55 && *(buffptr+511) == 0xAA ))
							{
								buffptr += BytesPerSector;
								AdvanceScanCurrSector++;
							}
							else if(BackupBootSectors.Contains(AdvanceScanCurrSector))
							{
								// Positions recorded as backups of partitions already found are
								// skipped, so each partition is reported once.
								buffptr += BytesPerSector;
								AdvanceScanCurrSector++;
							}
							else
							{						
								// FAT is recognised by the OEM name or by the type strings at 0x52
								// (FAT32 layout) and 0x36 (FAT12/16 layout).
								string fsname = FileSystem.ToString(buffptr + 0x52,5);//This is FAT 32 relevant
								string fatname = FileSystem.ToString(buffptr+ 0x36,5);//This is FAT 16 relevant
								string oemname = FileSystem.ToString(buffptr + 3,8).Trim();

								byte *bootptr = buffptr;
                                // The hidden-sectors field at 0x1C; a multiple of 63 is treated
                                // below as a primary boot sector.
                                uint BytesToskipAndHiddenSect = *(uint*)(buffptr + 0x1c);
                                bootptr += 3;

								if(oemname == "MSDOS5.0" || oemname == "MSDOS4.1" ||oemname == "MSDOS4.0" || oemname == "MSWIN4.1" ||oemname == "MSWIN4.0"||
									fsname == "FAT32" || fatname == "FAT16" || fatname == "FAT12")
								{
									sect64 = 0;

                                    // The BPB is read in order: bytes per sector at 11, sectors
                                    // per cluster at 13, reserved sectors at 14, FAT count at 16,
                                    // root entries at 17, 16-bit total at 19 and 16-bit FAT size
                                    // at 22.
                                    bootptr += 8;

                                    BytesPerSec = *(ushort*)bootptr;
                                    bootptr += 2;

									// Only 512-byte sectors are accepted, matching the 512-byte
									// steps through the buffer.
									if(BytesPerSec != BytesPerSector)
									{
										buffptr += BytesPerSector;
										AdvanceScanCurrSector++;
										continue;
									}

									spc = *bootptr++;

									resvsec = *(ushort*)bootptr;
									bootptr += 2;

									fatcount = *bootptr++;
									dirent = *(ushort*)bootptr;

                                    // Zero root directory entries identifies FAT32.
                                    if (dirent == 0)
                                        ftype = "FAT32";
                                    else
                                        ftype = fatname;

									bootptr += 2;

									sect64 = *(ushort*)bootptr;
									bootptr += 3;

									sectsize = *(ushort*)bootptr;


									// A zero 16-bit total means the 32-bit total at offset 32 is
									// used, and a zero 16-bit FAT size means the 32-bit size at
									// 36. Every path leaves bootptr at offset 44.
									if(sect64 == 0)
									{
										bootptr += 10;
										sect64 = *(uint*)bootptr;

										if(sectsize == 0)
										{
											bootptr += 4;
											sectsize = *(uint*)bootptr;
											bootptr += 8;
										}
										else
										{
											bootptr += 12;
										}
									}
									else
										bootptr += 22;


									dircount = 0;
									// For FAT32, offset 44 holds the root cluster and offset 50
									// the backup boot sector position, taken as 6 when zero.
									if(dirent == 0)
									{
										rootclus = *(uint*)bootptr;
										bootptr += 6;
										dircount = *(ushort*)bootptr;

										if(dircount == 0)
											dircount = 6;
									}
									else
										rootclus = 0;

									// A zero total sector count rejects the candidate.
									if(sect64 == 0)
									{
										buffptr += BytesPerSector;
										AdvanceScanCurrSector++;
										continue;
									}

                                    // Where this partition's backup would be if the current sector
                                    // is the primary.
                                    long BackupStartSector = AdvanceScanCurrSector + dircount;

                                    // A hidden-sectors value divisible by 63 marks a primary.
                                    // Otherwise the sector is treated as a backup unless a valid
                                    // FAT boot sector lies dircount sectors further on; a backup
                                    // at 2054 with dircount 6 gives start 2048.
                                    if (BytesToskipAndHiddenSect % 63 == 0)
                                        bolIsbackupBootSect = false;
                                    else
                                        bolIsbackupBootSect = !IsValidFATBootSector(BackupStartSector);

                                    part = new LogicalDrive();

                                    part.BytesPerSector = BytesPerSec;
									part.FileSystem = ftype;

									if(bolIsbackupBootSect)
									{
										part.StartSector  = AdvanceScanCurrSector - dircount;
										part.BackupStartSector = dircount;
									}
									else
										part.StartSector = AdvanceScanCurrSector;

									// First sector after the reserved area and all FATs, where the
									// label entry is sought. Start 2048, 32 reserved sectors and 2
									// FATs of 1000 sectors give 4080.
									long labelsector = part.StartSector + resvsec + fatcount * sectsize;

									string anadata = GetVolumeLabel(labelsector);
								
									if(anadata == default_part_label)
										part.Priority = PartitionPriority.Low;

									// The stored count is one less than the boot sector's total.
									part.SectorCount = --sect64;

									part.VolumeLabel = anadata;

                                    // Recorded for backups too, in which case the position lies
                                    // dircount past the backup itself.
                                    BackupBootSectors.Add(BackupStartSector);

									//Add this partition details to the table....

									part.DriveLetter = GetValidDriveLetter();

									part.Type = part_type;
									//Min Partition Check
									if(Partition.LBA2PartitionSize(part) < min_part_size)
									{
										// An undersized candidate is dropped before it is saved or
										// listed, though its name stays reserved. A size equal to
										// the minimum passes.
										buffptr += BytesPerSector;
										AdvanceScanCurrSector ++;
										continue;
									}


                                    // stdcount counts valid candidates, duplicates included, and
                                    // is what the label shows.
                                    if(Recovery.FileSystems.FileSystem.IsValidFileSystem(part.FileSystem))
									{
										stdcount++;
                                        if(!IsPartitionExist(part))
                                        {
											part.Type = media_type;
											part.InterfaceType = interface_type;

                                            PartitionTable.Add(part.DriveLetter, part);
                                            lblPartitionCount.Text = stdcount.ToString();
                                        }

									}
							
									// Every candidate reaching here is saved and listed, even one
									// whose file system was rejected or that duplicates an
									// existing partition; only the table is filtered.
									tempscandata.WriteLine(Partition.GetPartitionFileHeader(part));
									AddPartitionToList(ref list,part);				

									SaveLBAToFile();
								}
								else if(oemname == "NTFS" || oemname == "-FVE-FS-")
								{
									// NTFS fields: bytes per sector at 11, sectors per cluster at
									// 13, 64-bit total sectors at 40, MFT start cluster at 48.
									bootptr += 8;

									BytesPerSec = *(ushort*)bootptr;
									bootptr += 2;

									if(BytesPerSec != BytesPerSector)
									{
										buffptr += BytesPerSector;
										AdvanceScanCurrSector++;
										continue;
									}
								
									spc = *bootptr;

									bootptr += 27;

									sect64 = *(long*)bootptr;
									bootptr += 8;

									ulong MFTStartSect = (ulong)(*(long*)bootptr);
									bootptr += 16;
		
									int ClustToByteFact = *(sbyte*)bootptr;
									bootptr += 1;

									if(ClustToByteFact < 0)
									{
										ClustToByteFact = (int)Math.Pow(2,Math.Abs(ClustToByteFact));
									}
									else
										ClustToByteFact = spc * BytesPerSec;

									if(sect64 == 0)
									{
										buffptr += BytesPerSector;
										AdvanceScanCurrSector ++;
										continue;
									}

									// MFT location if the current sector is the partition start;
									// cluster 786432 with 8 sectors per cluster puts it 6291456
									// sectors in.
									long MFTSector = AdvanceScanCurrSector + (long)MFTStartSect * spc;

									// An NTFS sector counts as a backup when no FILE record is
									// found where its MFT would be. An encrypted one counts as a
									// primary only at a multiple of 63 or 2048.
									if(oemname == "NTFS")
										bolIsbackupBootSect = IsBackupBootSector(MFTSector);
									else if(oemname == "-FVE-FS-")
									{
										if(AdvanceScanCurrSector % 63 == 0 || AdvanceScanCurrSector % 2048 == 0)
											bolIsbackupBootSect = false;
										else
											bolIsbackupBootSect = true;
									}

									part = new LogicalDrive();


									part.BytesPerSector = BytesPerSec;

									if(oemname == "-FVE-FS-")
                                    {
										part.FileSystem = "Encrypted";
                                        part.Encrypted = 1;
                                    }
									else
										part.FileSystem = oemname;

                                    if(!bolIsbackupBootSect)
										part.StartSector = AdvanceScanCurrSector;
									else
									{
										// A backup's start is the current sector minus the total.
										// When that would not be positive, the sector is skipped.
										if(sect64 >= AdvanceScanCurrSector)
                                        {
											buffptr += BytesPerSector;
											AdvanceScanCurrSector++;
											continue;
                                        }
										part.StartSector = AdvanceScanCurrSector - sect64;
									}



									part.SectorCount = sect64;

									// Six 512-byte sectors past the MFT start is the fourth
									// 1024-byte record, where the volume name attribute is sought.
									long olpcsboffset = part.StartSector + (long)(MFTStartSect * (ulong)spc + 6);

									part.VolumeLabel = GetNTFSVolumeLabel(olpcsboffset);
								
									if(part.VolumeLabel == default_part_label)
										part.Priority = PartitionPriority.Low;

									// For a primary this is the position of its backup copy, which
									// is therefore skipped later.
									BackupBootSectors.Add(AdvanceScanCurrSector + sect64);

									//Add this partition details to the table....

									part.DriveLetter = GetValidDriveLetter();

									// Partitions added to the table get the disk media type below
									// in place of 7.
									part.Type = 0x07; //NTFS File System
									//Min Partition Check
									if(Partition.LBA2PartitionSize(part) < min_part_size)
									{
										buffptr += BytesPerSector;
										AdvanceScanCurrSector ++;
										continue;
									}


                                    if(Recovery.FileSystems.FileSystem.IsValidFileSystem(part.FileSystem))
									{
										stdcount++;
                                        if(!IsPartitionExist(part))
                                        {
											part.Type = media_type;
											part.InterfaceType = interface_type;

                                            PartitionTable.Add(part.DriveLetter, part);
											lblPartitionCount.Text = stdcount.ToString();
                                        }

									}
							
									tempscandata.WriteLine(Partition.GetPartitionFileHeader(part));
									AddPartitionToList(ref list,part);				

									SaveLBAToFile();
								}
								buffptr += BytesPerSector;
								AdvanceScanCurrSector ++;

							}
						}
					}
					
				}

				oldsector += FileSystem.SecPerBuffHit;

				// Progress is measured against EndSector alone, so a scan from 500 to 1000 starts
				// at 50%.
				lblPercent.Text = UpdateProgressView(AdvanceScanCurrSector,this.EndSector,pbProgress.CreateGraphics()).ToString()+ " % done";
				
				lblCurrentSector.Text = AdvanceScanCurrSector.ToString();
			}

			// Closes the resume files and stops the saver before publishing results.
			DestroyTempFileHandle();

			//Display Progress as 100% when search ends
			lblCurrentSector.Text = this.EndSector.ToString();

			AddPartitionTable();
			return PartitionError.PartitionsFound;
		}

		/// <summary>
		/// Handles hits from the whole-buffer finders. A valid, new partition strictly larger than
		/// the minimum size is added, counted and listed, and every hit, kept or not, is saved to
		/// the resume files. Unlike the boot-sector path, Type is not replaced by the media type.
		/// </summary>
		private void AddFoundPartitionToDS(ref int PartCount, ref Label lblPartitionCount,ref LogicalDrive drive, ref ListView list)
		{

			if(Partition.LBA2PartitionSize(drive) > min_part_size)
			{
				if(FileSystem.IsValidFileSystem(drive.FileSystem))
				{
					//not to add partition more than once..
					if(! IsPartitionExist(drive))
					{
						PartCount ++;
						
						PartitionTable.Add(drive.DriveLetter,drive);
						lblPartitionCount.Text = PartCount.ToString();

						AddPartitionToList(ref list,drive);
					}
				}
			}
			tempscandata.WriteLine(GetPartitionFileHeader(drive));
			SaveLBAToFile();
		}

		private void StartScanStateSaveThread()
		{
			// A new Thread is a foreground thread by default, so this one keeps running until
			// DestroyTempFileHandle stops it.
			thrScanStateSave = new Thread(new ThreadStart(PeriodicScanSave));
			thrScanStateSave.Start();
		}

		//Saves the current scan position every 10 seconds
		private void PeriodicScanSave()
		{
			// SaveLBAToFile catches its own errors, so the loop ends only when Sleep is
			// interrupted, for example by Abort.
			while(true)
			{
				try
				{
					SaveLBAToFile();
					Thread.Sleep(10000);
				}
				catch
				{
					return;
				}
			}
		}

		/// <summary>
		/// Appends the next sector to scan (4097 while at 4096), which GetResumeStartSector later
		/// reads back as StartSector. Write errors, including on a closed writer, are ignored.
		/// </summary>
		private void SaveLBAToFile()
		{
			try
			{
				if(tempcursector != null)
					tempcursector.WriteLine((AdvanceScanCurrSector + 1).ToString());
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes the seven-field line GetPartitionFromFile parses, such as
		/// DATA;PART001:;NTFS;2048;204800;High;0, with the priority written by enum name.
		/// </summary>
		public static string GetPartitionFileHeader(LogicalDrive part)
		{
			string header = part.VolumeLabel + ";" + part.DriveLetter + ";" + part.FileSystem + ";" +
				part.StartSector + ";" + part.SectorCount + ";" + part.Priority + ";" + part.SBStartSector;
			return header;
		}

		/// <summary>
		/// True only when the sector reads, carries FAT identification and ends in 0x55 0xAA; a
		/// failed read counts as not valid.
		/// </summary>
		private unsafe bool IsValidFATBootSector(long LBA)
		{
			byte[] secbuff = objSectorReader.ReadSector(LBA,1);
			if(secbuff == null)
				return false;

			fixed(byte *ptr = secbuff)
			{
				string oemname = FileSystem.ToString(ptr + 3,8).Trim();
				string fsname = FileSystem.ToString(ptr + 0x52,5);//This is FAT 32 relevant
				string fatname = FileSystem.ToString(ptr + 0x36,5);//This is FAT 16 relevant

				if((oemname == "MSDOS5.0" || oemname == "MSDOS4.1" || oemname == "MSDOS4.0" || oemname == "MSWIN4.1" || oemname == "MSWIN4.0" ||
					fsname == "FAT32" || fatname == "FAT16" || fatname == "FAT12") &&
					(*(ptr + 510) == 0x55 && *(ptr + 511) == 0xAA))
				{
					return true;
				}
			}
			return false;
		}

		//A boot sector is taken as a backup when no MFT record is found where the MFT should start
		private unsafe bool IsBackupBootSector(long MFTStartCluster)
		{
			// Reads SecPerBuffHit sectors from the expected MFT position and checks each 1024-byte
			// step for a FILE signature; finding none marks the boot sector as a backup. With 8192
			// sectors, 4096 positions are checked.
			bool is_backup = true;
			int sec_count = (int)FileSystem.SecPerBuffHit;

			byte[] secbuff = objSectorReader.ReadSector(MFTStartCluster,(uint)sec_count);
			if(secbuff == null)
			{
				secbuff = objSectorReader.ReadBadSectorChunk(MFTStartCluster,(uint)sec_count,new Label());
			}

			fixed(byte *ptr = secbuff)
			{
				byte *recptr = ptr;
				int records = sec_count / 2;
				for(int i=0;i<records;i++)
				{
					string signature = new string((sbyte*)recptr, 0, 4);
					if(signature == "FILE")
					{
						is_backup = false;
						break;
					}
					recptr += 1024;
				}
			}
			return is_backup;
		}

		//Draws the progress disk and returns the percentage done
		private int UpdateProgressView(long SpaceUsed, long TotalSpace, Graphics graphics)
		{
			// Draws a 130 by 53 ellipse with 12-pixel sides and a lower arc, then fills a pie from
			// 180 degrees through ratio times 360. 500 of 2000 gives 25 and a 90-degree slice.
			// Each call draws over the previous picture.
			float left = 1f;
			float top = 1f;
			float width = 130f;
			float height = 53f;
			float depth = 12f;

			Pen pen = new Pen(Color.Black);

			int percent = (int)(((float)SpaceUsed / (float)TotalSpace) * 100f);
			float ratio = (float)SpaceUsed / (float)TotalSpace;

			graphics.DrawEllipse(pen, left, top, width, height);

			float leftside = left - 0.2f;
			float middle = height / 2f + top;
			float bottom = middle + depth;
			graphics.DrawLine(pen, leftside, middle, leftside, bottom);

			float rightside = left + width + 0.5f;
			graphics.DrawLine(pen, rightside, middle, rightside, bottom);

			graphics.DrawArc(pen, left, top + (bottom - middle), width, height, 0f, 180f);

			SolidBrush brush = new SolidBrush(Color.DarkOliveGreen);
			graphics.FillPie(brush, left, top, width, height, 180f, ratio * 360f);

			return percent;
		}

		//Looks for a FAT or NTFS boot sector at the given sector
		private unsafe uint FindPartition(long LogicalBlockAddress, ref ListView list, ref long foundat, bool IsBackupBootSector)
		{
			// Probes one sector for a FAT or NTFS boot sector and stores the computed partition
			// start in foundat. It returns 1 on a hit, even a duplicate or backup. It returns 0
			// for no hit, an unreadable sector, a known backup position or an undersized
			// partition.
			if(BackupBootSectors.Contains(LogicalBlockAddress))
				return 0;

			ushort BytesPerSec = 512;
			byte spc = 0;
			ushort resvsec = 0;
			byte fatcount = 0;
			ushort dirent = 0;
			string ftype = "";
			uint rootclus = 0;
			uint sectsize = 0;
			byte part_type = 0;
			long sect64 = 0;
			ushort dircount = 0;
			LogicalDrive part = new LogicalDrive();

			byte[] secbuff = objSectorReader.ReadSector(LogicalBlockAddress,1);
			if(secbuff == null)
				return 0;

			bool exists = false;

			fixed(byte *ptr = secbuff)
			{
				byte *buffptr = ptr;

				// Hidden sectors at 0x1C decide primary versus backup for FAT, as in AdvanceScan.
				uint hiddensec = *(uint*)(buffptr + 0x1c);
				string oemname = FileSystem.ToString(buffptr + 3,8).Trim();
				string fsname = FileSystem.ToString(buffptr + 0x52,5);//This is FAT 32 relevant
				string fatname = FileSystem.ToString(buffptr + 0x36,5);//This is FAT 16 relevant

				if(oemname == "MSDOS5.0" || oemname == "MSDOS4.1" || oemname == "MSDOS4.0" || oemname == "MSWIN4.1" || oemname == "MSWIN4.0" ||
					fsname == "FAT32" || fatname == "FAT16" || fatname == "FAT12")
				{
					// Same BPB walk as in AdvanceScan, ending at offset 44 and then 50.
					buffptr += 11;
					BytesPerSec = *(ushort*)buffptr;
					buffptr += 2;

					spc = *buffptr++;

					resvsec = *(ushort*)buffptr;
					buffptr += 2;

					fatcount = *buffptr++;

					dirent = *(ushort*)buffptr;
					if(dirent == 0)
						ftype = "FAT32";
					else
						ftype = fatname;
					buffptr += 2;

					sect64 = *(ushort*)buffptr;
					buffptr += 3;

					sectsize = *(ushort*)buffptr;

					if(sect64 == 0)
					{
						buffptr += 10;
						sect64 = *(uint*)buffptr;

						if(sectsize == 0)
						{
							buffptr += 4;
							sectsize = *(uint*)buffptr;
							buffptr += 8;
						}
						else
							buffptr += 12;
					}
					else
						buffptr += 22;

					dircount = 0;
					if(dirent == 0)
					{
						rootclus = *(uint*)buffptr;
						buffptr += 6;
						dircount = *(ushort*)buffptr;

						if(dircount == 0)
							dircount = 6;
					}
					else
						rootclus = 0;

					// Total sectors minus one becomes the stored count, as in AdvanceScan.
					sect64--;

					long BackupStartSector = LogicalBlockAddress + dircount;

					// The caller's flag is overwritten here, so for FAT only the boot sector
					// itself decides.
					if(hiddensec % 63 == 0)
						IsBackupBootSector = false;
					else
						IsBackupBootSector = !IsValidFATBootSector(BackupStartSector);

					part = new LogicalDrive();
					part.BytesPerSector = BytesPerSec;
					part.FileSystem = ftype;

					if(IsBackupBootSector)
					{
						part.StartSector = LogicalBlockAddress - dircount;
						part.BackupStartSector = dircount;
					}
					else
					{
						part.StartSector = LogicalBlockAddress;
						// Only a primary records its backup position here; AdvanceScan records it
						// in both cases.
						BackupBootSectors.Add(LogicalBlockAddress + dircount);
					}

					foundat = part.StartSector;

					string label = GetVolumeLabel(part.StartSector + resvsec + fatcount * sectsize);

					if(label == default_part_label)
						part.Priority = PartitionPriority.Low;

					part.SectorCount = sect64;
					part.VolumeLabel = label;

					part.DriveLetter = GetValidDriveLetter();
					part.Type = part_type;

					//Min Partition Check
					if(Partition.LBA2PartitionSize(part) < min_part_size)
						return 0;

					if(FileSystem.IsValidFileSystem(part.FileSystem))
					{
						exists = IsPartitionExist(part);
						if(!exists)
						{
							part.Type = media_type;
							part.InterfaceType = interface_type;

							PartitionTable.Add(part.DriveLetter, part);
						}
					}

					// A primary is listed even when an identical partition is already in the
					// table; a backup is listed only when it is new.
					if(!IsBackupBootSector)
						AddPartitionToList(ref list, part);
					if(IsBackupBootSector && !exists)
						AddPartitionToList(ref list, part);

					return 1;
				}

				if(oemname == "NTFS" || oemname == "-FVE-FS-")
				{
					buffptr += 11;
					BytesPerSec = *(ushort*)buffptr;
					buffptr += 2;

					spc = *buffptr;
					buffptr += 27;

					sect64 = *(long*)buffptr;
					buffptr += 8;

					ulong MFTStartSect = (ulong)(*(long*)buffptr);
					buffptr += 16;

					part = new LogicalDrive();
					part.BytesPerSector = BytesPerSec;

					if(oemname == "-FVE-FS-")
					{
						part.FileSystem = "Encrypted";
						part.Encrypted = 1;
					}
					else
						part.FileSystem = oemname;

					// For NTFS the caller's flag is used as given. A backup at 206848 with 204800
					// total sectors gives start 2048.
					if(IsBackupBootSector)
						part.StartSector = LogicalBlockAddress - sect64;
					else
						part.StartSector = LogicalBlockAddress;

					foundat = part.StartSector;

					part.SectorCount = sect64;

					part.VolumeLabel = GetNTFSVolumeLabel(part.StartSector + (long)MFTStartSect * spc + 6);

					if(part.VolumeLabel == default_part_label)
						part.Priority = PartitionPriority.Low;

					part.DriveLetter = GetValidDriveLetter();
					part.Type = 0x07; //NTFS File System

					//Min Partition Check
					if(Partition.LBA2PartitionSize(part) < min_part_size)
						return 0;

					if(FileSystem.IsValidFileSystem(part.FileSystem))
					{
						exists = IsPartitionExist(part);
						if(!exists)
						{
							part.Type = media_type;
							part.InterfaceType = interface_type;

							PartitionTable.Add(part.DriveLetter, part);
						}
					}

					if(!IsBackupBootSector)
						AddPartitionToList(ref list, part);
					if(IsBackupBootSector && !exists)
						AddPartitionToList(ref list, part);

					return 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Identity is start, length and file system. Names are ignored, since each candidate gets
		/// a new one, and the search is linear in table size.
		/// </summary>
		private bool IsPartitionExist(LogicalDrive drive)
		{
			for(int i=0;i<PartitionTable.Count;i++)
			{
				LogicalDrive existing = (LogicalDrive)PartitionTable.GetByIndex(i);
				if(existing.StartSector == drive.StartSector && existing.SectorCount == drive.SectorCount && existing.FileSystem == drive.FileSystem)
					return true;
			}
			return false;
		}

		//Reads the volume name attribute from the MFT record
		private unsafe string GetNTFSVolumeLabel(long StartLogicalSector)
		{
			// Reads one sector of the record, requires the FILE signature, then steps 8 bytes at a
			// time to the first byte equal to 0x60. The 32-bit length sits 16 bytes past that byte
			// and the UTF-16 text 24 bytes past it. A length over 128 or beyond the buffer gives
			// the default label.
			string label = "";
			byte[] secbuff = objSectorReader.ReadSector(StartLogicalSector,1);
			if(secbuff == null)
				return default_part_label;

			if(secbuff[0] != 'F' || secbuff[1] != 'I' || secbuff[2] != 'L' || secbuff[3] != 'E')
				return default_part_label;

			int offset = 0;
			fixed(byte *ptr = secbuff)
			{
				byte *buffptr = ptr;
				while(offset < secbuff.Length && *buffptr != 0x60)
				{
					buffptr += 8;
					offset += 8;
				}
				// No matching byte in the sector returns an empty string rather than the default
				// label.
				if(offset >= secbuff.Length)
					return "";

				if(offset + 24 > secbuff.Length)
					return default_part_label;

				buffptr += 16;
				uint length = *(uint*)buffptr;
				buffptr += 8;

				if(length > 128 || offset + 24 + (long)length > secbuff.Length)
					return default_part_label;

				// length counts bytes, so a 10-byte value gives five characters.
				for(int i=0;i<length / 2;i++)
				{
					char ch = (char)(*(ushort*)buffptr);
					label = label + ch;
					buffptr += 2;
				}
			}

			label = label.Trim();
			if(label == "")
				return default_part_label;
			return label;
		}

		//Reads the volume label entry from the FAT root directory
		private unsafe string GetVolumeLabel(long StartLogicalSector)
		{
			// Reads only the first 32-byte directory entry of the sector. Its attribute byte at 11
			// must be 0x08 for the first 11 bytes to be taken as the label.
			string label = "";
			byte[] secbuff = objSectorReader.ReadSector(StartLogicalSector,1);
			if(secbuff == null)
				return default_part_label;

			if(secbuff[11] != 0x08)
				return default_part_label;

			fixed(byte *ptr = secbuff)
			{
				label = new string((sbyte*)ptr, 0, 11);
				label = label.Trim();
			}

			if(label == "")
				label = default_part_label;
			return label;
		}


        /// <summary>
        /// Adds a row of label, size, file system, start and sector count. The icon key joins a
        /// family prefix with the priority number, for example Fixed2.png for a Low local
        /// partition; encrypted local partitions get their own icon.
        /// </summary>
        private void AddPartitionToList(ref ListView list, LogicalDrive drive)
        {
            // Size uses the fixed 512-byte constant: 204800 sectors give 104857600 bytes, shown as
            // 100 MB.
            long tsize = drive.SectorCount * BytesPerSector;

            ListViewItem witem = new ListViewItem(drive.VolumeLabel);
            witem.SubItems.Add(GetDrivePrefixFormatSize((ulong)tsize));
            witem.SubItems.Add(drive.FileSystem);
            witem.SubItems.Add(drive.StartSector.ToString());
            witem.SubItems.Add(drive.SectorCount.ToString());

            if (blnRemoteRecovery)
            {
                if (bln_oversock)
                    witem.ImageKey = "RFixed" + (int)drive.Priority + ".png";
                else
                    witem.ImageKey = "SFixed" + (int)drive.Priority + ".png";
            }
            else
            {
                if (drive.FileSystem == "Encrypted")
                    witem.ImageKey = "Fixedbl.png";//BL = BITLOCKER
                else
                    witem.ImageKey = "Fixed" + (int)drive.Priority + ".png";
            }

            list.Items.Add(witem);
        }


		//Accessors
		public SortedList Partitions
		{
			get
			{
				return PartitionTable;
			}
		}

		/// <summary>
		/// Byte size from the PhysicalDrive list of drives; GetDriveSectors divides it by 512.
		/// </summary>
		public static long GetDriveSize(string strPhysicalDrive)
		{
			long drive_size = 0;
			drive_size = System.Convert.ToInt64(((PhysicalDrive.DriveInfo)PhysicalDrive.PhysicalDrives[strPhysicalDrive]).Size);
			

			return drive_size;
		}

		public static long GetDriveSectors(string strPhysicalDrive)
		{
			long dsize = 0;
			int sec_size = 512;
			
			dsize = GetDriveSize(strPhysicalDrive);

			return ( dsize/sec_size );
		}
		
		/// <summary>
		/// Clearing the master list also clears PartitionTable whenever both refer to the same
		/// list. DrvLetter is reset only if this drive has an entry.
		/// </summary>
		private void CleanPreviousPartitionResults()
        {
            if (MasterPartitionTable.Contains(this.strPhysicalDrive))
            {
                SortedList seltable = (SortedList)MasterPartitionTable[strPhysicalDrive];
                DrvLetter = 0;
                seltable.Clear();
            }
        }

		//Making valid drive letters for reconstructing
		private void UpdateDriveLetters()
		{
			// Re-keys the partitions of every other drive under newly generated names, leaving
			// keys that start with LOGICAL alone. Removing and re-adding the same key keeps its
			// sorted position, so the index loop is unaffected. The old names stay reserved.
			string DriveKey = "";
			int counter = MasterPartitionTable.Count;
			for(int i=0;i<counter;i++)
			{
				DriveKey = MasterPartitionTable.GetKey(i).ToString();
				if(DriveKey == strPhysicalDrive)
					continue;
				if(DriveKey.IndexOf("LOGICAL") == 0)
					continue;

				SortedList phydrive = (SortedList)MasterPartitionTable[DriveKey];
				SortedList UnitedPartitionTable = new SortedList();
				LogicalDrive part = new LogicalDrive();

				string key = "";
				for(int j=0;j<phydrive.Count;j++)
				{
					key = phydrive.GetKey(j).ToString();
					part = (LogicalDrive)phydrive[key];
					part.DriveLetter = GetValidDriveLetter();
					UnitedPartitionTable.Add(part.DriveLetter,part);
					// Incrementing after each call makes the next search start one past the name
					// just issued.
					DrvLetter ++;
				}
				MasterPartitionTable.Remove(DriveKey);
				MasterPartitionTable.Add(DriveKey,UnitedPartitionTable);
			}
		}

		public long GetDriveSize()
		{
			long drive_size = 0;
			drive_size = System.Convert.ToInt64(((PhysicalDrive.DriveInfo)PhysicalDrive.PhysicalDrives[strPhysicalDrive]).Size);
			
			return drive_size;
		}
				
		/// <summary>
		/// Size in bytes of a named partition on a disk, for example 204800 sectors give 104857600.
		/// It returns 0 for null or empty arguments, an unknown disk or an unknown name.
		/// </summary>
		public static long GetPartitionSize(string disk,string part)
		{            
			if(disk == null || part == null)
				return 0;
			if(disk == string.Empty || part == string.Empty)
				return 0;

			if(!MasterPartitionTable.Contains(disk))
				return 0;

			SortedList driveletters = (SortedList) MasterPartitionTable[disk];

			if(driveletters == null)
				return 0;

			object obj = driveletters[part];
			if(obj == null)
				return 0;

			LogicalDrive logical = (LogicalDrive)obj;

			long psize = logical.SectorCount * BytesPerSector;
			return psize;
		}
		
		//Generate Valid Drive Letter
		private string GetValidDriveLetter()
		{
			// Issues three-digit PARTnnn: names starting from DrvLetter, skips reserved ones and
			// reserves the result for this drive. With PART000: to PART002: taken and DrvLetter 0,
			// three steps lead to PART003:. Count steps always suffice, since Count consecutive
			// hits use up every reserved name.
			string drive_letter = "";
			int setCount = PartitionSerials.Count;
			for(int i=0;i<setCount;i++)
			{
				if(PartitionSerials.Contains("PART" + string.Format("{0:000}",DrvLetter) + ":"))
					DrvLetter++;
				else
					break;
			}
			drive_letter = "PART" + string.Format("{0:000}",DrvLetter) + ":";
			PartitionSerials.Add(drive_letter,strPhysicalDrive);

			return drive_letter;
		}

		//Create partition table entries for available physical drives
		public void CreatePTableEntries()
		{
			// Gives every known physical drive a master list so loaders can add to it directly;
			// existing lists are kept.
			int count = PhysicalDrive.PhysicalDrives.Count;
			for(int i=0;i<count;i++)
			{
				string ObjKey = (string)PhysicalDrive.PhysicalDrives.GetKey(i);
				if(!MasterPartitionTable.Contains(ObjKey))
					MasterPartitionTable.Add(ObjKey,new SortedList());
			}
		}

		/// <summary>
		/// Finds the named partition on any disk and sets disk_name to that disk. An unknown name
		/// returns null and leaves disk_name unchanged.
		/// </summary>
		public static string GetFileSystem(string LogicalDrive, ref string disk_name)
		{
			return GetLogicalDrive(LogicalDrive, ref disk_name).FileSystem;
		}

		/// <summary>
		/// First name in the first non-empty disk list, in the master table's sort order, or an
		/// empty string when all lists are empty.
		/// </summary>
		public static string GetFirstPartitionLetter()
		{
			string str = "";
			int i =0;
			int setCount = MasterPartitionTable.Count;
			for(i=0;i<setCount;i++)
			{
				string key = MasterPartitionTable.GetKey(i).ToString();								

				SortedList Local = (SortedList)MasterPartitionTable[key];

				if(Local.Count > 0)
				{
					str = Local.GetKey(0).ToString();
					return str;
				}
			}
			return str;
		}

		//Get Logical Drive
		public static LogicalDrive GetLogicalDrive(string LogicalDrive, string strPhysicalDrive)
		{
			// Searches every disk in master order and returns the first match. With no match, a
			// zeroed LogicalDrive comes back, with StartSector and SectorCount both 0.
			LogicalDrive str = new LogicalDrive();

			int setCount = MasterPartitionTable.Count;
			for(int i=0;i<setCount;i++)
			{
				string key = MasterPartitionTable.GetKey(i).ToString();
								
				SortedList Local = (SortedList)MasterPartitionTable[key];

				if(Local.Contains(LogicalDrive))
				{
					 str = (LogicalDrive)Local[LogicalDrive];
					return str;
				}
			}
			return str;
		}

		public static LogicalDrive GetLogicalDrive(string LogicalDrive, ref string strPhysicalDrive)
		{
			LogicalDrive str = new LogicalDrive();

			int setCount = MasterPartitionTable.Count;
			for(int i=0;i<setCount;i++)
			{
				string key = MasterPartitionTable.GetKey(i).ToString();
								
				SortedList Local = (SortedList)MasterPartitionTable[key];

				if(Local.Contains(LogicalDrive))
				{
					 str = (LogicalDrive)Local[LogicalDrive];
					 strPhysicalDrive = key;
					return str;
				}
			}
			return str;
		}

		//Currently only for network mode
		public static SortedList GetLogicalDrives(string strPhysicalDrive)
		{
			// Returns the stored list itself, so a caller's changes show in the master table; an
			// unknown drive gives null.
			SortedList Partitions = (SortedList)MasterPartitionTable[strPhysicalDrive];
			
			return Partitions;
		}

		public static int RemovePartitionsForMachine(string machine_name)
		{
			ArrayList removables = new ArrayList();
			int count = MasterPartitionTable.Count;
			for(int i=0;i<count;i++)
			{
				string key = MasterPartitionTable.GetKey(i).ToString();
								
				if(key.IndexOf(machine_name) == 0)
				{
					removables.Add(key);
				}
			}
			foreach(object trem in removables)
			{
				MasterPartitionTable.Remove(trem);
			}
			return 0;
		}

		/// <summary>
		/// LogicalDrive is a struct, so editing the unboxed copy changes nothing stored; removing
		/// and re-adding the key stores the updated value. Re-adding the same list under the drive
		/// key leaves the master table's contents as they were.
		/// </summary>
		public static void SetFoundDataSize(string LogicalDrive, string strPhysicalDrive, long founddatasize)
		{
			SortedList Partitions = (SortedList)MasterPartitionTable[strPhysicalDrive];

			LogicalDrive logdrv = (LogicalDrive)Partitions[LogicalDrive];

			logdrv.FoundDataSize = founddatasize;

			Partitions.Remove(LogicalDrive);
			Partitions.Add(LogicalDrive,logdrv);


			MasterPartitionTable.Remove(strPhysicalDrive);
			MasterPartitionTable.Add(strPhysicalDrive,Partitions);

		}

		/// <summary>
		/// Stores the edited copy with SetByIndex at the key's index. An unknown partition name
		/// gives index -1, and SetByIndex throws.
		/// </summary>
		public static void UpdateLogicalDrive(string LogicalDrive, string strPhysicalDrive, string filesystem)
		{
			SortedList Partitions = (SortedList)MasterPartitionTable[strPhysicalDrive];

			LogicalDrive logdrv = (LogicalDrive)Partitions[LogicalDrive];

            int try_index = (int)Partitions.IndexOfKey(LogicalDrive);
			
			logdrv.FileSystem = filesystem;

			
			Partitions.SetByIndex(try_index, logdrv);

			//Removes and add the new Partition Table to memory location
			try_index = (int)MasterPartitionTable.IndexOfKey(strPhysicalDrive);
			MasterPartitionTable.SetByIndex(try_index,Partitions);
		}

		public static void UpdateLogicalDrive(LogicalDrive partition, string LogicalDrive, string strPhysicalDrive)
		{
			SortedList Partitions = (SortedList)MasterPartitionTable[strPhysicalDrive];

			int try_index = (int)Partitions.IndexOfKey(LogicalDrive);

			Partitions.SetByIndex(try_index, partition);
			try_index = (int)MasterPartitionTable.IndexOfKey(strPhysicalDrive);
			MasterPartitionTable.SetByIndex(try_index,Partitions);
		}

		/// <summary>
		/// Reads the file system name at the partition start through this instance's reader.
		/// </summary>
		public string LoadOemID(LogicalDrive drive)
		{
			return LoadOemID_subfunc(objSectorReader, drive);
		}

		/// <summary>
		/// Opens a separate reader on the named physical disk, so any disk can be probed, not only
		/// this instance's.
		/// </summary>
		private string LoadOemID(string Phy_Disk,LogicalDrive drive)
		{
			SectorReader disk_reader = new LocalDriveReader( Phy_Disk);
			return LoadOemID_subfunc(disk_reader, drive);
		}

		/// <summary>
		/// Opens a reader on the drive letter itself. GetWindowsLogicalVolumes sets StartSector to
		/// 0 first, so the volume's own first sectors are read.
		/// </summary>
		private string LoadOemIDLogDrive(LogicalDrive drive)
		{
			SectorReader disk_reader = new LocalDriveReader( drive.DriveLetter );
			return LoadOemID_subfunc(disk_reader, drive);
		}

		/// <summary>
		/// Tries, in order: the OEM name at offset 3 (NTFS or -FVE-FS-), FAT32 text at 0x52, any
		/// FAT text at 0x36, then the Ext2, JFS and ReiserFs probes. Four sectors are read so that
		/// offset 1080, tested before the Ext2 probe, lies inside the buffer. When nothing matches,
		/// the text last stored in fsname is returned.
		/// </summary>
		private unsafe string LoadOemID_subfunc(SectorReader disk_reader, LogicalDrive drive)
		{

			byte[] secbuff = disk_reader.ReadSector(drive.StartSector,4);
			if(secbuff == null)
				return "";

			string fsname = "";

			fixed(byte* ptr = secbuff)
			{
				byte *buffptr = ptr;

                fsname = FileSystem.ToString(buffptr + 0x3, 8);
				fsname = fsname.Trim();

				if(fsname == "NTFS" || fsname == "-FVE-FS-")
					return fsname;
	
				//F A T
				string fsname32 = FileSystem.ToString(buffptr + 0x52,5);//This is FAT 32 relevant
				fsname = fsname32;

				if(fsname32 == "FAT32")
					return fsname;

				string fsname16 = FileSystem.ToString(buffptr+0x36,5);//This is FAT 16 relevant
				fsname = fsname16;
				if(fsname16.Contains("FAT"))
					return  fsname;

				//Ext2 E X T
                if (buffptr[1080] == 83 && buffptr[1081] == 239)
                {
                    Ext2 ext = new Ext2(disk_reader, 0, drive.StartSector);
                    fsname = ext.ExtType;
                    if (ext.FindFileSystem)
                        return fsname.ToUpper();
                }
				
				//J F S
				if(!fsname.Contains("EXT"))
				{
					// Reached unless the ext probe left a name containing EXT; ReiserFs below runs
					// unless this probe named JFS.
					JFS jfs = new JFS( disk_reader,   1, drive.StartSector, PhysicalDrive.GetSizeFromSectorCount(drive.SectorCount));
					fsname = jfs._FileSystemName;
					if(jfs.FindFileSystem)
						return fsname.ToUpper();
				}

				//R E I S E R F S
				if(fsname != "JFS")
				{
					ReiserFs reiserfs = new ReiserFs(disk_reader, 1, drive.StartSector, PhysicalDrive.GetSizeFromSectorCount(drive.SectorCount));
					fsname = reiserfs._FileSystemName;
					if(reiserfs.FindFileSystem)
						return fsname.ToUpper();				
				}
				return fsname;
			}
		}

        /// <summary>
        /// Binary units: 1 KB is 1024 bytes, 1 MB 1048576 bytes and 1 GB 1073741824 bytes.
        /// </summary>
        private string GetDrivePrefixFormatSize(ulong size)
        {

            double KBSize = 1024d;

            double MBSize = KBSize * 1024;

            double GBSize = MBSize * 1024;

            return CalculatePrefixFormatSize(size, KBSize, MBSize, GBSize);
        }



		/// <summary>
		/// Returns the Windows letter of a WMI partition on physicaldrive whose start sector equals
		/// partition.StartSector. It returns an empty string off Windows NT or when none matches.
		/// </summary>
		public string GetWindowsDriveLetter(LogicalDrive partition, string physicaldrive)
		{
			//Get all partitions and filter logical drives
			ManagementObjectSearcher mos = new
			ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition");
			
			LogicalDrive drive = new LogicalDrive();

			string drvletter = "";
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return drvletter;

			foreach (ManagementObject mo in mos.Get())
			{
				try
				{
					drive.Encrypted = 0;

					char[] seps = {',','=','#','"'};

					//Antecedent and Dependent are the only keys available
					string Antecedent = mo["Antecedent"].ToString();
					string Dependent = mo["Dependent"].ToString();

					//Splitting the antecedent and dependent for getting drive letter and physical drive
					string[] data = Antecedent.Split( seps );
					Antecedent = data[3].Trim();

					data = Dependent.Split( seps );
					Dependent = data[2];

					drive.DriveLetter = Dependent;

					long StartingAddr = System.Convert.ToInt64(mo["StartingAddress"]);
					long EndingAddr = System.Convert.ToInt64(mo["EndingAddress"]);

					drive.StartSector = StartingAddr / BytesPerSector;
					drive.SectorCount = (EndingAddr - StartingAddr) / BytesPerSector;

					//Disk number
					int DiskNum = System.Convert.ToInt32(Antecedent);
			
					//String representing Partition
					string strPhysDiskNum = "PHYSICALDRIVE" + DiskNum;

					if(strPhysDiskNum != physicaldrive)
						continue;

					if( drive.StartSector == partition.StartSector && drive.SectorCount==drive.SectorCount)
					{
						drvletter = Dependent;
						break;
					}
				}
				catch(Exception ex)
				{
					continue;
				}
			}

			return drvletter;
		}

		//Add An Entry In Master Boot Record
		public int AddEntryInPartitionTable(LogicalDrive drive)
		{
			// Writes a type 7 entry for the drive into the first slot, at offset 446 of sector 0,
			// replacing whatever that slot held. CHS comes from the disk geometry: cylinder is LBA
			// / sectors per track / heads, head is LBA / sectors per track mod heads, and sector
			// is LBA mod sectors per track + 1.
			ushort start_cyl;
			byte start_cyl_low, end_cyl_low;
			byte start_sec = 0;
			byte start_head = 0;
			byte sys_type = 0;
			byte boot_ind = 0;
			ushort end_cyl = 0;
			byte end_sec = 0;
			byte end_head = 0;
			long rel_sector = 0;
			long total_sectors = 0;

			int rem = 0;

			byte[] boot = new byte[16];

			ushort t16 = 0;
			PhysicalDrive.DriveInfo phy_disk = PhysicalDrive.GetPhysicalDrive(strPhysicalDrive);

			// With 63 sectors per track and 255 heads, start 2048 gives cylinder 0, sector 2048
			// mod 63 + 1 = 33 and head 32 mod 255 = 32.
			rem = (int)(drive.StartSector / phy_disk.SecPerTrack / phy_disk.Heads);
			start_cyl = (ushort)rem;

			rem = (int)(drive.StartSector % phy_disk.SecPerTrack) + 1;
			start_sec = (byte)rem;

			//High bits of the cylinder go to the upper bits of the sector byte
			t16 = (ushort)(start_cyl & 0x300);
			// Cylinder bits 8 and 9, shifted right by 2, become bits 6 and 7 of the sector byte.
			// Cylinder 800 (0x320) contributes 0xC0, so sector 33 becomes 0xE1, and its low byte
			// 0x20 goes in the cylinder field.
			t16 >>= 2;
			start_sec = (byte)(start_sec | t16);

			start_cyl_low = (byte)start_cyl;

			rem = (int)(drive.StartSector / phy_disk.SecPerTrack % phy_disk.Heads);
			start_head = (byte)rem;

			//The last sector of the partition
			long end_lba = drive.SectorCount + drive.StartSector - 1;

			rem = (int)(end_lba / phy_disk.SecPerTrack / phy_disk.Heads);
			end_cyl = (ushort)rem;

			rem = (int)(end_lba % phy_disk.SecPerTrack) + 1;
			end_sec = (byte)rem;

			t16 = (ushort)(end_cyl & 0x300);
			t16 >>= 2;
			end_sec = (byte)(end_sec | t16);

			end_cyl_low = (byte)end_cyl;

			rem = (int)(end_lba / phy_disk.SecPerTrack % phy_disk.Heads);
			end_head = (byte)rem;

			rel_sector = drive.StartSector;
			total_sectors = drive.SectorCount;

			boot_ind = 0;
			sys_type = 7;

			Buffer.BlockCopy(BitConverter.GetBytes((short)boot_ind),0,boot,0,1);
			Buffer.BlockCopy(BitConverter.GetBytes((short)start_head),0,boot,1,1);
			Buffer.BlockCopy(BitConverter.GetBytes((short)start_sec),0,boot,2,1);
			Buffer.BlockCopy(BitConverter.GetBytes((short)start_cyl_low),0,boot,3,1);
			Buffer.BlockCopy(BitConverter.GetBytes((short)sys_type),0,boot,4,1);
			Buffer.BlockCopy(BitConverter.GetBytes((short)end_head),0,boot,5,1);
			Buffer.BlockCopy(BitConverter.GetBytes((short)end_sec),0,boot,6,1);
			Buffer.BlockCopy(BitConverter.GetBytes((short)end_cyl_low),0,boot,7,2);
			// BitConverter gives eight bytes for a long; only the first four are copied, which on
			// a little-endian machine are the low 32 bits.
			Buffer.BlockCopy(BitConverter.GetBytes(rel_sector),0,boot,8,4);
			Buffer.BlockCopy(BitConverter.GetBytes(total_sectors),0,boot,12,4);

			byte[] MasterSec = new byte[512];
			// Sector 0 is read again so the other slots and the boot code are kept.
			MasterSec = objSectorReader.ReadSector(0,1);
			Buffer.BlockCopy(boot,0,MasterSec,446,16);

			objSectorReader.WriteSector(0,MasterSec);
			return 0;
		}
		

		//Unmount Partition
		public int UnmountPartition(string DriveLetter)
		{

			// A name that is not two characters long, such as PART003:, is first mapped to its
			// Windows letter; with no mapping the method returns -1.
			if(DriveLetter.Length != 2)
				DriveLetter = GetWindowsDriveLetter(GetLogicalDrive(DriveLetter,strPhysicalDrive),strPhysicalDrive);

			if(DriveLetter == "")
				return -1;


			// This local reader hides the field of the same name, so the instance's own reader is
			// left untouched.
			SectorReader objSectorReader = new SectorReader(DriveLetter);

			objSectorReader.UnmountDevice();
			objSectorReader = null;
			return 0;
		}


		/// <summary>
		/// Zeroes all four 16-byte entries (offsets 446 to 509) of sector 0 and writes the 0x55
		/// 0xAA signature at 510 and 511, keeping the boot code. Always returns 0.
		/// </summary>
		public int CleanPartitionTable()
		{
			byte[] MasterSec = new byte[512];
			MasterSec = objSectorReader.ReadSector(0,1);
			byte[] data = new byte[66];
			data[65] = 0xAA;
			data[64] = 0x55;
			Buffer.BlockCopy(data,0,MasterSec,446,data.Length);

			objSectorReader.WriteSector(0,MasterSec);
			return 0;
		}



		/// <summary>
		/// Sets the current user's Explorer NoDrives value to the single bit of the letter, with A
		/// as bit 0, so D: gives 2^3 = 8. The value replaces any earlier mask rather than adding to
		/// it, and Explorer is restarted afterwards.
		/// </summary>
		public void HidePartition(string DriveLetter)
		{
			char[] driveletters = DriveLetter.ToCharArray();

			char dl = driveletters[0];

			int num = dl - 65; //+65 for ascii of A
			
			int powval = (int)Math.Pow(2.0,(double)num);

			
			RegistryKey ckey = Registry.CurrentUser;
			string subkey = "Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\";

			RegistryKey mykey = ckey.OpenSubKey(subkey,true);//Write subkey 

			string fuc = ckey.Name + "\\" + subkey;
			
			Registry.SetValue(fuc,"NoDrives",powval,RegistryValueKind.DWord);

			ckey.Close();
                     

			RefreshExplorer();
		}

		/// <summary>
		/// Sets NoDrives to the letters no mounted drive uses. With only C and D present the sum is
		/// 4 + 8 = 12, and 67108863 (2^26 - 1, one bit per letter A to Z) minus 12 leaves every
		/// other letter set. NoDriveAutorun is set to 0.
		/// </summary>
		public void HidePartitions()
		{
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();

			int powval = 0;
            foreach (System.IO.DriveInfo info in drives)
			{
				char cletter = info.Name[0];
				int num = cletter - 65; //+65 for ascii of A
			
				powval += (int)Math.Pow(2.0,(double)num);
			}
			
			powval = 67108863 - powval;

			RegistryKey ckey = Registry.CurrentUser;
			string subkey = "Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\";

			ckey.OpenSubKey(subkey,true);

                                
			string fuc = ckey.Name + "\\" + subkey;
			
			// Registry.SetValue takes a full key path beginning with the hive name and creates the
			// key if it is missing.
			Registry.SetValue(fuc,"NoDrives",powval,RegistryValueKind.DWord);
			Registry.SetValue(fuc,"NoDriveAutorun",0,RegistryValueKind.DWord);
			ckey.Close();

			RefreshExplorer();
		}

		/// <summary>
		/// Restarts Explorer on Windows NT so policy changes take effect.
		/// </summary>
		public void RefreshExplorer()
		{
			//Explorer is Windows's shell: elsewhere there is none to restart
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return;
			KillExplorer();
			StartExplorer();
		}

		private void KillExplorer()
		{
			Process[] procs2 =  Process.GetProcessesByName("explorer");
			Process proc2 = procs2[0];
			if(procs2.Length >= 1)
				proc2.Kill();
		}

		private void StartExplorer()
		{
			System.Diagnostics.ProcessStartInfo info = new ProcessStartInfo();

			string explorerpath = Environment.SystemDirectory;
			explorerpath = explorerpath.Substring(0,explorerpath.Length - explorerpath.LastIndexOf('\\')+1);

			info.FileName = explorerpath + @"\explorer.exe";
			info.UseShellExecute = true;
			info.RedirectStandardOutput = false;
			Process proc1 = Process.Start(info);
		}

        /// <summary>
        /// Uses KB for sizes strictly between 1 KB and 1 MB, MB for sizes strictly between 1 MB and
        /// 1 GB, and GB for everything else, with up to two decimals. 1536 bytes gives 1.5 KB, and
        /// 3145728 gives 3 MB.
        /// </summary>
        private string CalculatePrefixFormatSize(ulong size, double KBSize, double MBSize, double GBSize)
        {
            double value = 0;
            string count = " byte(s)";
            if ((size > KBSize) && (size < MBSize))
            {
                value = (double)(size / KBSize);
                count = "KB";
            }
            else if ((size > MBSize) && (size < GBSize))
            {
                value = (double)(size / MBSize);
                count = "MB";
            }
            else
            {
                value = (double)(size / GBSize);
                count = "GB";
            }

            string prefix = ((value == 0) ? "0" : value.ToString("#.##"));

            string output = (prefix + " " + count);
            return output;
        }

	}

}
