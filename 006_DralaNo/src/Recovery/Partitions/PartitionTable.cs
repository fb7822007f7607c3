using System;
using System.Collections;
using System.Text;

namespace Recovery.Partitions
{
	public partial class Partition
	{
		//Partition types that hold a chain of extended boot records
		private static readonly byte[] ExtendedTypes = { 0x05, 0x0F, 0x85 };
		private const byte GptProtective = 0xEE;

		//Reads the partition table of the disk: the MBR with its chain of extended
		//boot records, or the GPT behind a protective MBR
		private PartitionError LoadLogicalDrives(ref SortedList table)
		{
			byte[] mbr = objSectorReader.ReadSector(0, 1);
			if (mbr == null)
				return PartitionError.DriveInAccessible;
			if (mbr[510] != 0x55 || mbr[511] != 0xAA)
				return PartitionError.PartitionsNotFound;

			int found = table.Count;
			if (mbr[446 + 4] == GptProtective)
				LoadGptEntries(table);
			else
				for (int i = 0; i < 4; i++)
				{
					int entry = 446 + i * 16;
					byte type = mbr[entry + 4];
					long start = BitConverter.ToUInt32(mbr, entry + 8);
					long count = BitConverter.ToUInt32(mbr, entry + 12);
					if (type == 0 || count == 0)
						continue;
					if (Array.IndexOf(ExtendedTypes, type) >= 0)
						LoadExtendedEntries(table, start);
					else
						AddTableEntry(table, start, count, start);
				}
			return table.Count > found ? PartitionError.PartitionsFound : PartitionError.PartitionsNotFound;
		}

		//Each extended boot record holds one logical drive, relative to itself, and the
		//next record, relative to the first one
		private void LoadExtendedEntries(SortedList table, long first_ebr)
		{
			long ebr = first_ebr;
			for (int guard = 0; guard < 128; guard++)
			{
				byte[] sec = objSectorReader.ReadSector(ebr, 1);
				if (sec == null || sec[510] != 0x55 || sec[511] != 0xAA)
					return;
				long rel = BitConverter.ToUInt32(sec, 446 + 8);
				long count = BitConverter.ToUInt32(sec, 446 + 12);
				if (sec[446 + 4] != 0 && count != 0)
					AddTableEntry(table, ebr + rel, count, rel);
				long next = BitConverter.ToUInt32(sec, 462 + 8);
				if (Array.IndexOf(ExtendedTypes, sec[462 + 4]) < 0 || next == 0)
					return;
				ebr = first_ebr + next;
			}
		}

		private void LoadGptEntries(SortedList table)
		{
			byte[] header = objSectorReader.ReadSector(1, 1);
			if (header == null || Encoding.ASCII.GetString(header, 0, 8) != "EFI PART")
				return;
			long entries_lba = BitConverter.ToInt64(header, 72);
			uint entries = BitConverter.ToUInt32(header, 80);
			uint entry_size = BitConverter.ToUInt32(header, 84);
			if (entry_size < 128 || entries > 1024)
				return;
			byte[] data = objSectorReader.ReadSector(entries_lba, (uint)((entries * entry_size + 511) / 512));
			if (data == null)
				return;
			for (int i = 0; i < entries; i++)
			{
				int entry = (int)(i * entry_size);
				bool used = false;
				for (int b = 0; b < 16; b++)
					used |= data[entry + b] != 0;
				if (!used)
					continue;
				long first = BitConverter.ToInt64(data, entry + 32);
				long last = BitConverter.ToInt64(data, entry + 40);
				AddTableEntry(table, first, last - first + 1, first);
			}
		}

		private void AddTableEntry(SortedList table, long start, long count, long relative)
		{
			LogicalDrive drive = new LogicalDrive("");
			drive.StartSector = start;
			drive.SectorCount = count;
			drive.RelativeSector = relative;
			drive.FileSystem = LoadOemID(drive);
			if (drive.FileSystem == "-FVE-FS-")
			{
				drive.Encrypted = 1;
				drive.FileSystem = "Encrypted";
			}
			drive.SBStartSector = GetSuperBlockSector(drive.FileSystem);
			drive.VolumeLabel = GetPartitionWinLetter(start) + ReadVolumeLabel(drive);
			if (drive.VolumeLabel == default_part_label)
				drive.Priority = PartitionPriority.Low;
			drive.DriveLetter = GetValidDriveLetter();
			drive.Type = media_type;
			drive.InterfaceType = interface_type;
			table.Add(drive.DriveLetter, drive);
		}

		//Where each file system keeps its superblock, in sectors from the partition start
		private static long GetSuperBlockSector(string fs)
		{
			if (fs.StartsWith("EXT")) return 2;
			if (fs == "JFS") return 64;
			if (fs == "REISERFS") return 128;
			return 0;
		}

		private unsafe string ReadVolumeLabel(LogicalDrive drive)
		{
			byte[] boot = objSectorReader.ReadSector(drive.StartSector, 4);
			if (boot == null)
				return default_part_label;
			fixed (byte* ptr = boot)
			{
				if (drive.FileSystem == "NTFS")
					return GetNTFSVolumeLabel(drive.StartSector + *(long*)(ptr + 0x30) * ptr[0x0D] + 6);
				if (drive.FileSystem.StartsWith("FAT"))
				{
					long fat_size = *(ushort*)(ptr + 0x16);
					if (fat_size == 0)
						fat_size = *(uint*)(ptr + 0x24);
					return GetVolumeLabel(drive.StartSector + *(ushort*)(ptr + 0x0E) + ptr[0x10] * fat_size);
				}
				if (drive.FileSystem.StartsWith("EXT"))
				{
					string label = FileSystems.FileSystem.ToString(ptr + 1024 + 120, 16).TrimEnd('\0').Trim();
					return label == "" ? default_part_label : label;
				}
			}
			return default_part_label;
		}
	}
}
