using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Recovery.FileSystems.NTFSDefs;

namespace Recovery.FileSystems
{
	public partial class NTFS
	{
		//Copies of boot sectors that GetBiosParam hands out, freed with the object
		private List<IntPtr> boot_sector_copies = new List<IntPtr>();

		/// <summary>The boot sector in the buffer, as a structure; null for a failed read.</summary>
		private unsafe NTFSBootSector* GetBiosParam(byte[] buffer)
		{
			if (buffer == null || buffer.Length < sizeof(NTFSBootSector))
				return null;
			IntPtr copy = Marshal.AllocHGlobal(sizeof(NTFSBootSector));
			boot_sector_copies.Add(copy);
			Marshal.Copy(buffer, 0, copy, sizeof(NTFSBootSector));
			return (NTFSBootSector*)copy;
		}

		~NTFS()
		{
			foreach (IntPtr copy in boot_sector_copies)
				Marshal.FreeHGlobal(copy);
		}

		/// <summary>Whether the boot sector is an NTFS one whose geometry fits the volume.</summary>
		public unsafe bool CheckBootSectorValidity(NTFSBootSector* bootsector)
		{
			if (bootsector == null || bootsector->EndMarker != 0xAA55 || FileSystem.ToString(bootsector->OemID, 8) != "NTFS    ")
				return false;
			if (bootsector->BytesPerSector != BytesPerSector || !ValidSectorPerClsuter(bootsector->SectorsPerCluster))
				return false;
			long volume = LogDrive.SectorCount > 0 ? LogDrive.SectorCount : long.MaxValue;
			return bootsector->TotalSectors > 0 && bootsector->TotalSectors <= volume &&
				bootsector->MFTCluster > 0 && bootsector->MFTCluster * bootsector->SectorsPerCluster < volume &&
				bootsector->MFTMirrCluster > 0 && bootsector->MFTMirrCluster * bootsector->SectorsPerCluster < volume;
		}

		private unsafe void SetBiosParam(NTFSBootSector* bootsector)
		{
			BiosParam.JumpInstruction = FileSystem.ToString(bootsector->Jump, 3);
			BiosParam.OEMName = FileSystem.ToString(bootsector->OemID, 8);
			BiosParam.intBytesPerSector = bootsector->BytesPerSector;
			BiosParam.intSectorPerCluster = bootsector->SectorsPerCluster;
			BiosParam.intResSectorCount = bootsector->ReservedSectors;
			BiosParam.MediaDescriptor = bootsector->MediaDescriptor;
			BiosParam.intTotalSectors = bootsector->TotalSectors;
			BiosParam.MFTClusterNumber = (ulong)bootsector->MFTCluster;
			BiosParam.MirrMFTClusterNumber = (ulong)bootsector->MFTMirrCluster;
			BiosParam.ClusterPerMFT = bootsector->ClustersPerMFTRecord;
			BiosParam.ClusterPerIndexBuffer = (byte)bootsector->ClustersPerIndexBuffer;
			BiosParam.VolumeSerilaNumber = bootsector->VolumeSerialNumber;
			BiosParam.strFATtype = "NTFS";
			BiosParam.VolumeLabel = "";
			BiosParam.intBytesPerCluster = BiosParam.intSectorPerCluster * BiosParam.intBytesPerSector;
			BiosParam.strDriveName = DriveName;
			BiosParam.blnValid = true;
			MirrMFTSector = (long)BiosParam.MirrMFTClusterNumber * BiosParam.intSectorPerCluster;

			SetLocalFileSystemParams();
			BiosParam.intClusterPerMFT = BytesPerEntry;
		}

		/// <summary>An entry as WriteFileSystemMeta writes it.</summary>
		private FileEntry StringToFile(string str)
		{
			return StringToEntry(str);
		}
	}
}
