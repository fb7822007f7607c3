using System.Collections.Generic;

namespace Recovery.FileSystems
{
	/// <summary>
	/// The base of every file system of the engine.
	/// </summary>
	public class FileSystem
	{
		/// <summary>Sectors read at one hit of the disk.</summary>
		public static uint SecPerBuffHit = 8192;

		/// <summary>The file-system names that the suite lists and scans.</summary>
		public static List<string> SupportedFileSystems = new List<string>();

		/// <summary>The boot-sector parameters of a volume: the FAT BPB and the NTFS boot sector.</summary>
		public struct BIOSParam
		{
			public string JumpInstruction;
			public string OEMName;
			public uint intBytesPerSector;
			public uint intSectorPerCluster;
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

		public FileSystem()
		{
		}

		public static bool IsValidFileSystem(string name)
		{
			return SupportedFileSystems.Contains(name);
		}

		/// <summary>Reads count bytes as single-byte characters.</summary>
		public static unsafe string ToString(byte* buffer, int count)
		{
			char[] text = new char[count];
			for (int i = 0; i < count; i++)
				text[i] = (char)buffer[i];
			return new string(text);
		}
	}
}
