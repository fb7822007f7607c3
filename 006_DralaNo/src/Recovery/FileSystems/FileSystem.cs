using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;
using Recovery.Partitions;
using Recovery.PhysicalMedia;
using Recovery.ReadDisk;
using Recovery.Raw;

namespace Recovery.FileSystems
{
	/// <summary>
	/// The base of every file system of the engine. It opens the volume (partition-relative
	/// sectors), keeps the entries a scan finds (DirEntries, with LookupTable from a parent id
	/// to the indexes of its children) and the progress that the scan forms poll.
	/// </summary>
	public class FileSystem
	{
		/// <summary>Sectors read at one hit of the disk.</summary>
		public static uint SecPerBuffHit = 8192;

		/// <summary>The file-system names that the suite lists and scans.</summary>
		public static List<string> SupportedFileSystems = new List<string>();

		public static bool IsDebug = false;

		//File flags of FileEntry.FileFlags
		public const short Flag_ReadOnly = 0x01;
		public const short Flag_Hidden = 0x02;
		public const short Flag_System = 0x04;
		public const short Flag_Archive = 0x08;
		public const short Flag_Compress = 0x10;
		public const short Flag_Deleted = 0x20;
		public const short Flag_Broken = 0x40;
		public const short Flag_Z = 0x80;
		//Directory attribute of a FAT entry
		public const byte Flag_Folder = 0x10;

		/// <summary>The boot-sector parameters of a volume: the FAT BPB and the NTFS boot sector.</summary>
		public struct BIOSParam
		{
			public string JumpInstruction;
			public string OEMName;
			public uint intBytesPerSector;
			public byte intSectorPerCluster;
			public uint intResSectorCount;
			public uint intFATCount;
			public uint intMaxRootEntries;
			public byte MediaDescriptor;
			public uint intSectorPerFat;
			public long intTotalSectors;
			public uint intRootDirectory;
			public string VolumeLabel;
			public string strFATtype;
			public string strDriveName;
			public uint intBytesPerCluster;
			//NTFS
			public ulong MFTClusterNumber;
			public ulong MirrMFTClusterNumber;
			public sbyte ClusterPerMFT;
			public uint intClusterPerMFT;
			public byte ClusterPerIndexBuffer;
			public ulong VolumeSerilaNumber;
			public bool blnValid;

			public BIOSParam(int init)
			{
				this = new BIOSParam();
				JumpInstruction = OEMName = VolumeLabel = strFATtype = strDriveName = "";
			}
		}

		/// <summary>A file or folder that a scan found.</summary>
		public struct FileEntry
		{
			public string Name;
			public string Extension;	//"Folder" for a folder
			public uint FileId;
			public uint ParentId;
			public ulong Length;
			public bool Deleted;
			public short FileFlags;
			public byte Attribute;
			public byte FileType;
			//Where RestoreFile finds the file: its record's sector, or its first cluster
			public long StartSector;
			public DateTime CreateDateTime;
			public DateTime AccessDateTime;
			public DateTime UpdateDateTime;
		}

		/// <summary>A directory entry as a FAT directory listing reads it.</summary>
		public struct ShortFileEntry
		{
			public string Name;
			public string Extension;
			public byte Attribute;
			public uint FileId;
			public bool Deleted;
		}

		/// <summary>A run of clusters: the first one and how many follow it.</summary>
		public struct DataNibble
		{
			public int LogicalClusterNumber;
			public int ClusterCount;

			public override string ToString()
			{
				return "LCN " + LogicalClusterNumber + ", " + ClusterCount + " cluster(s)";
			}
		}

		public enum RecoverOption
		{
			NormalRecover = 0,
			ValidatedRecover = 1
		}

		/// <summary>
		/// The scans. The scan forms set ST_EXHAUSTED (the partition scan: every sector is searched,
		/// as Advanced), DUAL (the file-system scan of live and deleted entries, as Deep) and
		/// FileScan (as Formatted).
		/// </summary>
		public enum ScanTypes
		{
			Deleted,
			Deep,
			Formatted,
			Advanced,
			Standard,
			Complete,
			ST_EXHAUSTED = Advanced,
			DUAL = Deep,
			FileScan = Formatted
		}

		//Readers of the volume
		public SectorReader objSReader;
		public SectorReader RawSectorReader;

		public BIOSParam BiosParam = new BIOSParam(0);
		public Partition.LogicalDrive LogDrive;
		public PhysicalDrive.DriveInfo Disk;
		//Name of the volume (drive letter or PARTnnn:) and of its disk
		public string ah = "";
		public string PhysicalDriveName = "";
		public int BytesPerSector = 512;
		public string type = "";
		public uint RootEntry = 0;
		public bool bln_network_recovery = false;
		public bool ImageDrive = false;

		//Scan state
		public ScanTypes FileSystemScanAlgo = ScanTypes.Deep;
		public long CurrentSectorNumber = 0;
		public long max_sector = 0;
		public int crnt_percent = 0;
		public long CurrentFileDataRecover = 0;
		public long data_size = 0;
		public int int_dir_entries_count = 0;
		public bool RawFileScan = false;
		public RawRecovery objRawRecovery = new RawRecovery();

		//What the scan found
		public FileEntriesManager objFEM;
		public List<FileEntry> DirEntries = new List<FileEntry>();
		public Dictionary<uint, List<int>> LookupTable = new Dictionary<uint, List<int>>();
		public ArrayList DelEntries = new ArrayList();
		public Dictionary<uint, int> AddedFolderIds = new Dictionary<uint, int>();
		public Hashtable FoldersFromIndexBuffers = new Hashtable();

		//Where the scan shows its progress
		public TextBox lblStatus, lblFolders, lblFiles, lblCurrentSector, lblBadSectors, lblPercent;
		public Label lblTitle;
		public ProgressBar pbStatus;

		//What a Linux file-system scan is doing, the size of the file it restores, and its inode count
		protected CurrentProcess ObjCurrentProcess = CurrentProcess.None;
		protected long CurrentRecoveryFileSize = 0;
		protected long TotalNumberOfInode = 0;
		protected int NumberofFolders = 0, NumberofFiles = 0;
		protected long TotalScanSize = 0, OverallRecoverySize = 0;
		protected string CurretnFileName = "";
		//The inodes a Linux scan found, and the sector of the volume's superblock
		protected FragList ag;
		protected long StartSector;

		private int folder_count = 0, file_count = 0;
		private string current_entry_name = "";
		private bool ram_mode = true;
		private string ram_folder = "";

		public FileSystem()
		{
			objFEM = new RAMFileEntriesManager(this);
		}

		public FileSystem(string LogicalDriveName, bool DoFormattedScan)
		{
			string disk = "";
			Open(null, null, LogicalDriveName, Partition.GetLogicalDrive(LogicalDriveName, ref disk), disk, DoFormattedScan);
		}

		public FileSystem(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
		{
			Open(null, null, LogicalDriveName, Partition.GetLogicalDrive(LogicalDriveName, PhysicalDriveName), PhysicalDriveName, DoFormattedScan);
		}

		public FileSystem(string MachineAddress, object CommSocket, string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
		{
			Open(MachineAddress, CommSocket, LogicalDriveName, Partition.GetLogicalDrive(LogicalDriveName, PhysicalDriveName), PhysicalDriveName, DoFormattedScan);
		}

		//Opens the volume with the reader that suits its disk, as PartitionReader does
		private void Open(string machine, object comm, string logical, Partition.LogicalDrive drive, string disk, bool formatted)
		{
			ah = logical;
			PhysicalDriveName = disk;
			LogDrive = drive;
			Disk = PhysicalDrive.GetPhysicalDrive(disk);
			type = drive.FileSystem ?? "";
			BytesPerSector = drive.BytesPerSector > 0 ? drive.BytesPerSector : 512;
			if (formatted)
				FileSystemScanAlgo = ScanTypes.Formatted;

			if (comm is Socket)
			{
				bln_network_recovery = true;
				objSReader = new RemoteDriveReader(machine, (Socket)comm, disk, drive);
			}
			else if (comm is SerialPortDataReader)
			{
				bln_network_recovery = true;
				objSReader = new SerialDriveReader(machine, (SerialPortDataReader)comm, disk, drive);
			}
			else if (PhysicalDrive.IsDiskFromImageFile(disk))
				objSReader = new ImageFileReader(disk, PhysicalDrive.GetImageDriveObject(disk), drive);
			else
				objSReader = new LocalDriveReader(disk, drive);
			RawSectorReader = objSReader;

			BiosParam = drive.BiosParam;
			if (BiosParam.intBytesPerSector == 0)
				ReadBootSector();
			objFEM = new RAMFileEntriesManager(this);
			LoadBIOSParameters(logical);
			Initialize();
		}

		//Fills BiosParam from a FAT boot sector (BPB); other volumes read theirs themselves
		private unsafe void ReadBootSector()
		{
			BiosParam = new BIOSParam(0);
			byte[] boot = objSReader.ReadSector(0, 1);
			if (boot == null || !type.StartsWith("FAT"))
				return;
			fixed (byte* pb = boot)
			{
				BiosParam.JumpInstruction = ToString(pb, 3);
				BiosParam.OEMName = ToString(pb + 3, 8);
				BiosParam.intBytesPerSector = *(ushort*)(pb + 0x0B);
				BiosParam.intSectorPerCluster = pb[0x0D];
				BiosParam.intResSectorCount = *(ushort*)(pb + 0x0E);
				BiosParam.intFATCount = pb[0x10];
				BiosParam.intMaxRootEntries = *(ushort*)(pb + 0x11);
				BiosParam.intTotalSectors = *(ushort*)(pb + 0x13);
				BiosParam.MediaDescriptor = pb[0x15];
				BiosParam.intSectorPerFat = *(ushort*)(pb + 0x16);
				if (BiosParam.intTotalSectors == 0)
					BiosParam.intTotalSectors = *(uint*)(pb + 0x20);
				if (BiosParam.intSectorPerFat == 0)
				{
					//FAT32: its FAT size, root cluster and label follow the common BPB
					BiosParam.intSectorPerFat = *(uint*)(pb + 0x24);
					BiosParam.intRootDirectory = *(uint*)(pb + 0x2C);
					BiosParam.VolumeLabel = ToString(pb + 0x47, 11).Trim();
					BiosParam.strFATtype = ToString(pb + 0x52, 8).Trim();
				}
				else
				{
					BiosParam.VolumeLabel = ToString(pb + 0x2B, 11).Trim();
					BiosParam.strFATtype = ToString(pb + 0x36, 8).Trim();
				}
				BiosParam.intBytesPerCluster = BiosParam.intBytesPerSector * BiosParam.intSectorPerCluster;
				BiosParam.strDriveName = ah;
				BiosParam.blnValid = BiosParam.intBytesPerSector != 0 && BiosParam.intSectorPerCluster != 0;
			}
			if (BiosParam.intBytesPerSector != 0)
				BytesPerSector = (int)BiosParam.intBytesPerSector;
		}

		#region what the scan forms poll
		public int ProgFolderCount { get { return folder_count; } }
		public int ProgFileCount { get { return file_count; } }
		public int ProgDirEntriesCount { get { return int_dir_entries_count; } }
		public string ProgCurrentEntryName { get { return current_entry_name; } }
		public long ProgCurrentSector { get { return CurrentSectorNumber; } }
		public int ProgCurrentPercent { get { return crnt_percent; } }
		#endregion

		#region entries
		/// <summary>Keeps a found entry and files it under its parent.</summary>
		public void AddEntry(ref FileEntry entry)
		{
			int index = int_dir_entries_count;
			objFEM.AddEntry(ref entry, index);
			List<int> children;
			if (!LookupTable.TryGetValue(entry.ParentId, out children))
			{
				children = new List<int>();
				LookupTable.Add(entry.ParentId, children);
			}
			children.Add(index);

			if (entry.Extension == "Folder")
			{
				folder_count++;
				if (!AddedFolderIds.ContainsKey(entry.FileId))
					AddedFolderIds.Add(entry.FileId, index);
			}
			else
			{
				file_count++;
				data_size += (long)entry.Length;
			}
			current_entry_name = entry.Name;
			int_dir_entries_count++;
		}

		/// <summary>Makes the root folder's list, so that its children can be looked up.</summary>
		public void AddRootEntry(uint Root)
		{
			if (!LookupTable.ContainsKey(Root))
				LookupTable.Add(Root, new List<int>());
		}

		/// <summary>
		/// Files each entry whose parent folder was not found (a deleted or overwritten
		/// folder) under the root, so that a walk from the root reaches it.
		/// </summary>
		public void AdjustForTreeStructure()
		{
			AddRootEntry(RootEntry);
			List<uint> parents = new List<uint>(LookupTable.Keys);
			foreach (uint parent in parents)
			{
				if (parent == RootEntry || AddedFolderIds.ContainsKey(parent))
					continue;
				List<int> root = LookupTable[RootEntry];
				foreach (int index in LookupTable[parent])
				{
					FileEntry entry = DirEntries[index];
					if (entry.FileId == RootEntry)
						continue;
					entry.ParentId = RootEntry;
					objFEM.UpdateFileEntry(ref entry, index);
					root.Add(index);
				}
				LookupTable.Remove(parent);
			}
		}

		/// <summary>A detailed scan is the deep one, that lists deleted entries beside the live ones.</summary>
		public bool IsDetailedScan()
		{
			return FileSystemScanAlgo == ScanTypes.Deep;
		}

		public int GetMaxEntriesCount()
		{
			return int_dir_entries_count;
		}

		/// <summary>Whether the entries stay in memory, or go to the folder given.</summary>
		public void SetRAMMode(bool blnRAM, string folder)
		{
			ram_mode = blnRAM;
			ram_folder = folder;
		}
		#endregion

		#region helpers
		protected byte[] ReadSector(long StartSector, uint Count)
		{
			return objSReader.ReadSector(StartSector, Count);
		}

		protected byte[] ReadBadSector(long StartSector, uint Count, Control lblBadSectors)
		{
			return objSReader.ReadBadSectorChunk(StartSector, Count, lblBadSectors);
		}

		/// <summary>Shows the scan's sector and percent on the controls ScanDrive was given.</summary>
		protected void UpdateProgressGUI()
		{
			OnGuiThread(lblCurrentSector, () => lblCurrentSector.Text = CurrentSectorNumber.ToString());
			OnGuiThread(lblPercent, () => lblPercent.Text = crnt_percent + "%");
		}

		//Scans run on worker threads: a control is updated on the thread that owns it
		protected static void OnGuiThread(Control control, MethodInvoker update)
		{
			if (control == null)
				return;
			if (control.InvokeRequired)
				control.BeginInvoke(update);
			else
				update();
		}

		public uint CalculateBytesPerSector(int bytes)
		{
			if (bytes == 512 || bytes == 1024 || bytes == 2048 || bytes == 4096)
				return (uint)bytes;
			return 512;
		}

		/// <summary>Reads the bytes as single-byte characters.</summary>
		public string ToString(byte[] buffer)
		{
			char[] text = new char[buffer.Length];
			for (int i = 0; i < buffer.Length; i++)
				text[i] = (char)buffer[i];
			return new string(text);
		}

		/// <summary>Reads count bytes as single-byte characters.</summary>
		public static unsafe string ToString(byte* buffer, int count)
		{
			char[] text = new char[count];
			for (int i = 0; i < count; i++)
				text[i] = (char)buffer[i];
			return new string(text);
		}

		/// <summary>A name that a file on this machine may carry: characters a file name cannot hold become '_'.</summary>
		public string ValidateFileName(string name)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return name;
		}

		/// <summary>A Linux name may hold what a Windows name cannot: those characters become '_'; NULs go.</summary>
		public static string ValidateLinuxFileName(string name)
		{
			name = name.Replace("\0", "");
			foreach (char c in "\\/:*?\"<>|")
				name = name.Replace(c, '_');
			return name;
		}

		/// <summary>The part of the name after its last dot, or "" when it has none.</summary>
		public static string GetFileExtension(string name)
		{
			int dot = name.LastIndexOf('.');
			return dot < 0 ? "" : name.Substring(dot + 1);
		}

		public static bool IsValidFileSystem(string name)
		{
			return SupportedFileSystems.Contains(name);
		}

		private const char MetaSeparator = '|';

		private static string EntryToString(FileEntry entry)
		{
			return string.Join(MetaSeparator.ToString(), new string[] {
				entry.Name.Replace(MetaSeparator, '_'), entry.Extension, entry.FileId.ToString(), entry.ParentId.ToString(),
				entry.Length.ToString(), entry.Deleted.ToString(), entry.FileFlags.ToString(), entry.Attribute.ToString(),
				entry.FileType.ToString(), entry.StartSector.ToString(), entry.CreateDateTime.Ticks.ToString(),
				entry.AccessDateTime.Ticks.ToString(), entry.UpdateDateTime.Ticks.ToString() });
		}

		/// <summary>An entry written by WriteFileSystemMeta.</summary>
		protected static FileEntry StringToEntry(string line)
		{
			string[] f = line.Split(MetaSeparator);
			FileEntry entry = new FileEntry();
			entry.Name = f[0];
			entry.Extension = f[1];
			entry.FileId = uint.Parse(f[2]);
			entry.ParentId = uint.Parse(f[3]);
			entry.Length = ulong.Parse(f[4]);
			entry.Deleted = bool.Parse(f[5]);
			entry.FileFlags = short.Parse(f[6]);
			entry.Attribute = byte.Parse(f[7]);
			entry.FileType = byte.Parse(f[8]);
			entry.StartSector = long.Parse(f[9]);
			entry.CreateDateTime = new DateTime(long.Parse(f[10]));
			entry.AccessDateTime = new DateTime(long.Parse(f[11]));
			entry.UpdateDateTime = new DateTime(long.Parse(f[12]));
			return entry;
		}
		#endregion

		#region what each file system does its own way
		public virtual int IsValidBootSector() { return 0; }
		public virtual void LoadBIOSParameters(string DriveLetter) { }
		protected virtual void Initialize() { }
		public virtual ArrayList GetFiles(uint StartCluster) { return new ArrayList(); }
		public virtual ArrayList GetDirectoryNames(uint StartCluster) { return new ArrayList(); }
		public virtual ArrayList GetDirectoryNames(uint StartCluster, uint ParentId, bool IsDeleted) { return new ArrayList(); }
		public virtual ArrayList GetDirectoryNames(uint StartCluster, uint ParentId, uint StartLogicalSector, bool IsDeleted) { return new ArrayList(); }
		public virtual ArrayList GetDirectories(ref uint StartCluster, uint ParentId, bool IsDeleted) { return new ArrayList(); }
		public virtual int ScanDrive(TextBox lblStatus, TextBox lblFolders, TextBox lblFiles, TextBox lblCurrentSector, TextBox lblBadSectors, TextBox lblPercent, Label lblTitle, ProgressBar pbStatus) { return -1; }
		public virtual void PostConfigureScan() { AdjustForTreeStructure(); }
		protected virtual void StanderScanPartition() { }
		public virtual uint GetParentCluster(uint ChildCluster) { return 0; }
		public virtual long GetEquivalentSector(uint ClusterNumber) { return ClusterNumber; }
		public virtual uint GetEquivalentCluster(long SectorNumber) { return (uint)SectorNumber; }
		public virtual byte[] RawContents(uint StartCluster) { return GetClusterData(StartCluster); }
		public virtual byte[] GetClusterData(uint StartCluster) { return null; }
		public virtual ArrayList GetFileClustersList(long FileStart, uint FileId, ref int FragmentsCount, int FunctionOption) { return new ArrayList(); }
		public virtual ArrayList GetFileClustersList(long FileStart, uint FileId, ref int FragmentsCount, int FunctionOption, ulong Offset)
		{
			return GetFileClustersList(FileStart, FileId, ref FragmentsCount, FunctionOption);
		}
		public virtual void ConfigureReocver() { }
		public virtual int ConfigureForRecovery() { ConfigureReocver(); return 0; }
		public virtual long RestoreFile(long StartSector, uint FileId, ulong FileLength, string FileFlags, ref FileStream stream, ref ProgressBar pbar, bool blnValidated) { return -1; }
		public virtual void SaveFile(string fileName, ulong FileId) { }

		/// <summary>Writes the entries found, one a line, then FINISH.</summary>
		public virtual int WriteFileSystemMeta(StreamWriter writer)
		{
			foreach (FileEntry entry in DirEntries)
				writer.WriteLine(EntryToString(entry));
			writer.WriteLine("FINISH");
			return 0;
		}

		/// <summary>Reads back the entries of WriteFileSystemMeta, up to FINISH.</summary>
		public virtual int LoadFileSystemMeta(StreamReader reader)
		{
			string line;
			while ((line = reader.ReadLine()) != null && line != "FINISH")
			{
				FileEntry entry = StringToEntry(line);
				AddEntry(ref entry);
			}
			return line == null ? -1 : 0;
		}
		#endregion
	}
}
