/*
 * Recovers files from an NTFS volume. It first settles the volume geometry from the boot sector or
 * its backup; failing both, it uses $MFT or $MFTMirr records found on disk. It then finds file
 * records either by walking the $MFT's own data runs or by testing every sector for FILE and INDX
 * signatures, and turns each record into a FileEntry that is either passed to AddEntry or held in
 * UnknownIndexEntries until index buffers confirm its record number. PostConfigureScan must run
 * after a scan: it adds the held entries and turns the attribute-list chains into
 * SequencedBaseExtMFTsChain, which RestoreFile and GetFileClustersList read and which
 * WriteFileSystemMeta and LoadFileSystemMeta persist. BytesPerEntry, SectorPerEntry and
 * MFTFileDataRuns are shared by the parsers here, so boot parameters are loaded in the
 * constructors before any record is read. Defining DEBUG at the top keeps this file's
 * Debug.WriteLine calls compiled in.
 */
#define DEBUG


using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using Recovery.FileSystems;
using Recovery.FileSystems.NTFSDefs;
using Recovery.Engine.Compression;
using Recovery.Partitions;
using System.Diagnostics;
using System.Collections.Generic;


namespace Recovery.FileSystems
{
	public partial class  NTFS : FileSystem
	{
		#region	constructors, private variables, public methodss
		///Constructors
		public NTFS(string MachineAddress , object CommSocket, string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
			:base(MachineAddress, CommSocket, LogicalDriveName, PhysicalDriveName, DoFormattedScan)
		{
			// The base constructor may already have filled BiosParam from the logical drive; only
			// a zero sector size makes this constructor read the boot sector itself.
			if (BiosParam.intBytesPerSector == 0)
				LoadBiosParam();

			type = "NTFS";
			objCompEngine = new NTFSLZ77MNGD();
			// RootEntry is the root directory's record number, which SetLocalFileSystemParams and
			// PrescribeBootSectorParams set to 5.
			AddRootEntry((uint)RootEntry);
		}
		public NTFS(string LogicalDrive, bool DoFormattedScan)
			:base(LogicalDrive, DoFormattedScan)
		{
			// This overload tests the cluster size rather than the sector size to decide whether
			// boot parameters are still missing.
			if(BiosParam.intBytesPerCluster == 0)
				LoadBiosParam();

			type = "NTFS";
			objCompEngine = new NTFSLZ77MNGD();
			AddRootEntry((uint)RootEntry);
		}
		public NTFS(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
			:base(LogicalDriveName, PhysicalDriveName, DoFormattedScan)
		{
			if (BiosParam.intBytesPerSector == 0)
				LoadBiosParam();

			type = "NTFS";
			// Unlike the other two constructors, this one ends without calling AddRootEntry.
			objCompEngine = new NTFSLZ77MNGD();
		}

		///Variables
		private string DriveName;
		/// <summary>
		/// Size of one MFT record in bytes; it stays 1024 until the boot parameters yield 1024,
		/// 2048 or 4096.
		/// </summary>
		private UInt16 BytesPerEntry = 1024;
		/// <summary>
		/// Sectors per MFT record, BytesPerEntry divided by the sector size (1024 / 512 = 2); it is
		/// zero until boot parameters are applied, and ScanNormalDrive advances its sector counters
		/// by it.
		/// </summary>
		private byte SectorPerEntry = 0 ;
		/// <summary>
		/// Running record counter used by both scans; ScanNormalDrive assigns it to records whose
		/// 48-byte header carries no record number of its own.
		/// </summary>
		private uint MFTEntryNumber;
		/// <summary>
		/// Maps "parentRecord?name" keys taken from index buffers to the record number the index
		/// entry points at; SetMFTReferenceFromIndexEntries looks records up here.
		/// </summary>
		private Hashtable IndexEntries  = new Hashtable();
		/// <summary>
		/// Maps the same "parentRecord?name" key to the position in UnknownIndexEntries of a record
		/// seen before any index entry named it, so a later index buffer can patch that record's
		/// FileId.
		/// </summary>
		private Hashtable FileIndexEntries = new Hashtable();
		/// <summary>
		/// File records whose record number is not yet confirmed; CopyFromUnknownToDirEntries adds
		/// them after the scan.
		/// </summary>
		private List<FileEntry> UnknownIndexEntries = new List<FileEntry>();
		/// <summary>
		/// Record number of a file with an attribute list, mapped to an ArrayList of the entry ids
		/// its FileEntry copies received.
		/// </summary>
		private Hashtable BrokenMFTs = new Hashtable();
		/// <summary>
		/// Base record number mapped to a SortedList&lt;long, uint&gt; from each extension record's
		/// start sector to that extension record's number; filled by GetMFTEntry.
		/// </summary>
		private Hashtable BaseSecondryMFTsChain = new Hashtable();
		/// <summary>
		/// Base record number mapped to the ordered extension-record start sectors (long) whose
		/// data runs make up the file; built by ExtractSizeFromBorkenMFTs and saved or restored
		/// through the meta methods.
		/// </summary>
		private Hashtable SequencedBaseExtMFTsChain = new Hashtable();
		/// <summary>
		/// Sector at which the $MFTMirr record was found during a formatted scan; set by
		/// GetMFTMirrFileParams.
		/// </summary>
		private long MirrMFTSector;
		/// <summary>
		/// Largest index entry size that ReadIndexEntriesFromBuffer accepts.
		/// </summary>
		private int default_index_buffersize = 4096;
		/// <summary>
		/// Output path for the offset:length lines written by ScanForSignatures.
		/// </summary>
		private string str_pos_tempfile = "C:\\~GKSCNFG.DAT";
		/// <summary>
		/// Data runs (DataNibble) of the $MFT file itself; GetVirtualMFTNumber maps record numbers
		/// through them.
		/// </summary>
		private ArrayList MFTFileDataRuns;
		private NTFSLZ77MNGD objCompEngine;
		private StreamWriter position_writer;
		private StreamReader position_reader;
		/// <summary>
		/// Start sector of each $MFT run, mapped to that run's inclusive last sector; filled by
		/// CreateMFTFileSectorRanges and read by ValidMFTFolder.
		/// </summary>
		private SortedList mft_sector_ranges = new SortedList();
		private System.Diagnostics.TextWriterTraceListener trace_listner;
		private FileStream listner_stream;
		private StreamWriter writer;

		///Load Bios Parameters
		public int LoadBiosParam()
		{		
			// IsValidBootSector returns 0 on every path, so this result is always 0.
			int ret = IsValidBootSector();
			return ret;
		}
		#endregion

		#region boot sector routines
		/// <summary>
		/// Accepts only the powers of two from 1 to 128 as sectors per cluster.
		/// </summary>
		private bool ValidSectorPerClsuter(byte SectorPerCluster)
		{
			if( SectorPerCluster == 1	 ||
				SectorPerCluster == 2	 ||
				SectorPerCluster == 4	 ||
				SectorPerCluster == 8	 ||
				SectorPerCluster == 16	 ||
				SectorPerCluster == 32	 ||
				SectorPerCluster == 64	 ||
				SectorPerCluster == 128)
				return true;
			else
				return false;
		}
		public override unsafe int IsValidBootSector() //checks all boot sector paramters to detect any corruption
		{
			// Parameters already stored on the logical drive are reused, which skips every
			// boot-sector read.
			if(LogDrive.BiosParam.intBytesPerSector != 0)
			{
				BiosParam = LogDrive.BiosParam;
				SetLocalFileSystemParams();
				return 0;
			}
			bool blnNormalBootSectorValid			 = true;
			bool blnBackupBootSectorValid			 = true;

			// The primary boot sector is sector 0 of the volume; if it passes, its parameters are
			// used and the drive record is not written back.
			byte[] normalbootsector              	= objSReader.ReadSector(0 ,1);
			NTFSBootSector *normalbiosparam			= GetBiosParam(normalbootsector);
			blnNormalBootSectorValid				= CheckBootSectorValidity(normalbiosparam);
			if(blnNormalBootSectorValid)
			{
				SetBiosParam(normalbiosparam);
				return 0;
			}

			// NTFS keeps a backup boot sector at the end of the volume, so the sector at
			// LogDrive.SectorCount is tried next.
			byte[] backupbootsector					= objSReader.ReadSector(LogDrive.SectorCount ,1);
			NTFSBootSector *backupbiosparam			= GetBiosParam(backupbootsector);
			blnBackupBootSectorValid				= CheckBootSectorValidity(backupbootsector);

			int result = CompareBuffers(normalbootsector, backupbootsector);

			if (blnBackupBootSectorValid)
			{
				SetBiosParam(backupbiosparam);
				return 0;
			}

			// Reached only when both copies fail; PrescribeBootSectorParams reads sector 0 again
			// and replaces implausible fields with estimates.
			if (!blnNormalBootSectorValid && !blnBackupBootSectorValid)
				PrescribeBootSectorParams();

			// The resulting parameters are stored on the logical drive and saved through
			// Partition.UpdateLogicalDrive, so later instances take the early return at the top.
			LogDrive.BiosParam				= BiosParam;
			Partition.UpdateLogicalDrive(LogDrive , this.ah, PhysicalDriveName);
			return 0;
		}
		/// <summary>
		/// Overload for raw buffers: it overlays the boot-sector structure on the bytes and defers
		/// to the pointer overload.
		/// </summary>
		public unsafe bool CheckBootSectorValidity(byte[] buffer)
		{
			NTFSBootSector *bootsector = GetBiosParam(buffer);
			return CheckBootSectorValidity(bootsector);
		}
		/// <summary>
		/// Returns 0 when both buffers have the same length and bytes, and -1 on a length mismatch
		/// or at the first differing byte.
		/// </summary>
		private int CompareBuffers(byte[] source, byte[] sourcebackup)
		{
			int result = 0;
			if(source.Length != sourcebackup.Length)
				return -1;
			for(int i=0; i<source.Length; i++)
			{
				if(source[i] != sourcebackup[i])
				{
					result = -1;
					break;
				}
			}
			return result;
		}
		/// <summary>
		/// A cluster counts as the $MFT start if the record read there parses with the name $MFT;
		/// any read or parse exception counts as not valid.
		/// </summary>
		private unsafe bool IsValidMFTStartSector(uint MFTStartCluster, Byte SectorPerCluster)
		{
			bool result = false;
			// Example: cluster 786432 at 8 sectors per cluster gives sector 6291456, and two
			// sectors (one 1024-byte record) are read there.
			long sec_location = MFTStartCluster * SectorPerCluster;
			try
			{
				byte[] mft   = objSReader.ReadSector(sec_location,2);
				if (mft == null)
					return false;

				fixed (byte* pbuffer = mft)
				{
					bool blnBrokenMFT												= false;
					ArrayList multiple_parents_id									= new ArrayList();
					MFTEntry entry													= GetMFTEntry(pbuffer, false, sec_location, ref blnBrokenMFT, ref multiple_parents_id);
					if (entry.FileName == "$MFT")
						result						= true;
					else
						result						= false;
				}
				return result;
			}
			catch
			{
				return false;
			}
		}


		//all local ntfs system variable are set from visible bios parameters
		private void SetLocalFileSystemParams()
		{
			// A negative ClusterPerMFT gives the record size as 2 raised to its magnitude, so -10
			// gives 1024 bytes; a positive value counts clusters, so 1 cluster of 8 sectors of 512
			// bytes gives 4096.
			if(BiosParam.ClusterPerMFT < 0)
			{
				int pow							= Math.Abs(BiosParam.ClusterPerMFT);
				BytesPerEntry					= (ushort)System.Math.Pow(2 , pow);
			}
			else
			{
				BytesPerEntry = (ushort) (BiosParam.ClusterPerMFT * BiosParam.intSectorPerCluster * BiosParam.intBytesPerSector);
			}

			// Any size other than 1024, 2048 or 4096 falls back to 1024.
			if(!IsValidBytesPerEntry(BytesPerEntry))
				BytesPerEntry = 1024;

			// A zero sector size in BiosParam throws DivideByZeroException, and the catch divides
			// by the base class BytesPerSector instead; 1024 / 512 gives 2.
			try
			{
				SectorPerEntry = (byte) (BytesPerEntry / BiosParam.intBytesPerSector);
			}
			catch
			{
				SectorPerEntry = (byte) (BytesPerEntry / BytesPerSector);
			}

			// Record 5 holds the root directory in NTFS.
			RootEntry			= 5;//intal record for time being
		}

		//prescribing param values to enhance to recover chances, if a corrupt boot sector detected
		private unsafe int PrescribeBootSectorParams()
		{
			// The flag starts as valid and is cleared by each field check that fails; failing
			// values are kept or replaced, but parsing continues either way.
			BiosParam.blnValid			= true;

			byte[] temp					= objSReader.ReadSector(0, 1);
			if(temp == null)
				return -1;
			byte[] temp1				= new byte[8];
			byte[] temp2				= new byte[3];

			// Fields are read at their fixed boot-sector offsets: sector size at 11, sectors per
			// cluster at 13, reserved sectors at 14, media descriptor at 21, total sectors at 40,
			// $MFT cluster at 48, $MFTMirr cluster at 56, record size at 64, index buffer size at
			// 68 and serial number at 72. The pb increments below step between these offsets.
			fixed(byte *pbuffer=temp, JumpInstruction=temp2, OEMName=temp1)
			{
				byte *pb				= pbuffer;
				byte *pjump				= JumpInstruction;
				byte *poem				= OEMName;

				*(int *)pjump			= *(int *)pb;
				BiosParam.JumpInstruction = ToString(temp2);
				pb						+= 3;

				*(long *)poem			= *(long *)pb;
				BiosParam.OEMName		= ToString(temp1);
				pb						+= 8;
				// The OEM name at offset 3 must read NTFS once trailing spaces are trimmed.
				if(BiosParam.OEMName.Trim() != "NTFS")
					BiosParam.blnValid	= false;

				BiosParam.intBytesPerSector	= *(ushort *)pb;
				pb						+= 2;
				// The device's own sector size overrides whatever the boot sector says.
				if(BiosParam.intBytesPerSector != this.BytesPerSector)
					BiosParam.intBytesPerSector = (ushort)this.BytesPerSector;

				BiosParam.intSectorPerCluster	= *pb;
				pb						+= 1;
				if(BiosParam.intSectorPerCluster <= 0 || !ValidSectorPerClsuter(BiosParam.intSectorPerCluster) )
				{
					// The size is estimated from the volume's sector count. Example: 3,000,000
					// sectors is above 4096 * 512 = 2,097,152 and at most 8192 * 512 = 4,194,304,
					// so 4 sectors per cluster is chosen. Volumes under 512 * 28 sectors keep the
					// value read.
					BiosParam.blnValid	= false;
					//sector per cluster is the most important parameter as root directory & mft start sectors depend on it
					//on the basis of it ClusterPerMFT & ClusterPerIndexBuffer are calculated
					//so it can not be ignored thus prescribing most suitable cluster sizes according to volume sectors
					if(LogDrive.SectorCount >= 512 * 28 && LogDrive.SectorCount <= 2048 * 512 )
						BiosParam.intSectorPerCluster = 1;
					else if(LogDrive.SectorCount >= 2048 * 512 + 1 && LogDrive.SectorCount <= 4096 * 512 )
						BiosParam.intSectorPerCluster = 2;
					else if(LogDrive.SectorCount >= 4096 * 512 + 1 && LogDrive.SectorCount <= 8192 * 512 )
						BiosParam.intSectorPerCluster = 4;
					else if(LogDrive.SectorCount >= 8192 * 512 + 1 )
						BiosParam.intSectorPerCluster = 8;
				}

				BiosParam.intResSectorCount		= *(ushort *)pb;
				pb						+= 7;

				BiosParam.MediaDescriptor		= *pb;
				pb						+= 19;

				BiosParam.intTotalSectors		= *(long *)pb;
				pb						+= 8;
				// Total sectors must be positive and no larger than the logical drive.
				if(BiosParam.intTotalSectors <= 0 || BiosParam.intTotalSectors > LogDrive.SectorCount )
					BiosParam.blnValid	= false;

				BiosParam.MFTClusterNumber		= (ulong)*(long *)pb;
				pb						+= 8;
				// The $MFT, and below it the $MFTMirr, must start at a nonzero cluster that lies
				// inside the drive once scaled by the cluster size settled above.
				if(BiosParam.MFTClusterNumber <= 0 ||
					(long)(BiosParam.MFTClusterNumber * BiosParam.intSectorPerCluster) > LogDrive.SectorCount )
					BiosParam.blnValid	= false;

				BiosParam.MirrMFTClusterNumber	= (ulong)*(long *)pb;
				pb						+= 8;
				if(BiosParam.MirrMFTClusterNumber <= 0 ||
					(long)(BiosParam.MirrMFTClusterNumber * BiosParam.intSectorPerCluster) > LogDrive.SectorCount )
					BiosParam.blnValid	= false;

				// Only the signed byte at offset 64 is read; the record size is then derived the
				// same way as in SetLocalFileSystemParams.
				BiosParam.ClusterPerMFT			= *(sbyte *)pb;
				pb						+= 4;
				if(BiosParam.ClusterPerMFT < 0)
				{
					int pow				= Math.Abs(BiosParam.ClusterPerMFT);
					BytesPerEntry		= (ushort)System.Math.Pow(2 , pow);
				}
				else
				{
					BytesPerEntry = (ushort) (BiosParam.ClusterPerMFT * BiosParam.intSectorPerCluster * BiosParam.intBytesPerSector);
				}

				if(!IsValidBytesPerEntry(BytesPerEntry))
					BytesPerEntry = 1024;

				try
				{
					SectorPerEntry = (byte) (BytesPerEntry / BiosParam.intBytesPerSector);
				}
				catch
				{}

				// intClusterPerMFT ends up holding the record size in bytes, not a cluster count.
				BiosParam.intClusterPerMFT		= BytesPerEntry;

				BiosParam.ClusterPerIndexBuffer	= *pb;
				pb						+= 4;

				BiosParam.VolumeSerilaNumber		= (ulong)*(long *)pb;
				pb						+= 12;

				BiosParam.strFATtype				= "NTFS";

				BiosParam.VolumeLabel				= "";

				// Example: 8 sectors per cluster of 512 bytes gives 4096 bytes per cluster.
				BiosParam.intBytesPerCluster		= (uint)BiosParam.intSectorPerCluster * (uint)BiosParam.intBytesPerSector;
			}

			BiosParam.strDriveName			= DriveName;
			RootEntry			= 5;//initial record for time being
			return 0;
		}

		//predicate to check if buffer is a valid bytes per entry parameter or not
		private bool IsValidBytesPerEntry(ushort bytesperentry)
		{
			// Accepts only 1024, 2048 or 4096 bytes.
			if(BytesPerEntry == 1024 | BytesPerEntry == 2048 | BytesPerEntry == 4096)
				return true;
			else
				return false;
		}
		#endregion

		#region  dir scan routines
		/// <summary>
		/// Keeps the progress controls for the scan routines, then picks a scan by algorithm.
		/// Formatted and Advanced test every sector, Deep and Deleted walk the $MFT runs, and any
		/// other type does nothing and returns 0.
		/// </summary>
		public override int ScanDrive(TextBox lblStatus, TextBox lblFolders, TextBox lblFiles, TextBox lblCurrentSector, TextBox lblBadSectors, TextBox lblPercent, Label lblTitle, ProgressBar pbar)
		{
			this.lblStatus						= lblStatus;
			this.lblFolders						= lblFolders;
			this.lblFiles						= lblFiles;
			this.lblCurrentSector				= lblCurrentSector;
			this.lblBadSectors					= lblBadSectors;
			this.lblPercent						= lblPercent;
			this.lblTitle						= lblTitle;
			pbStatus							= pbar;

			if(this.FileSystemScanAlgo == Recovery.FileSystems.FileSystem.ScanTypes.Formatted |
			   this.FileSystemScanAlgo == Recovery.FileSystems.FileSystem.ScanTypes.Advanced)
			{
				return ScanFormattedDrive();
			}
			else if(this.FileSystemScanAlgo ==	Recovery.FileSystems.FileSystem.ScanTypes.Deep |
					this.FileSystemScanAlgo ==	Recovery.FileSystems.FileSystem.ScanTypes.Deleted)
			{
				return ScanNormalDrive();
			}
			return 0;
		}
		/// <summary>
		/// Walks every run of the $MFT file, reading it in chunks of at most SecPerBuffHit sectors
		/// and decoding each record in turn. Named records with a FILE or GNDR signature become
		/// entries, and an entry with several parent names is added once more for each extra
		/// parent.
		/// </summary>
		private unsafe int ScanNormalDrive()
		{
			ulong Mft_BaseRecordStartCluster		= BiosParam.MFTClusterNumber;
			ulong temp								= 0;

			// Returns -1 when the $MFT record cannot be read, since nothing locates the records
			// then.
			MFTFileDataRuns							= InitializeMFTFileDataRuns();
			temp									= CalculateSizeFromDataRuns(MFTFileDataRuns);

			if(MFTFileDataRuns == null)
				return -1;

			long StartSector			= 0;
			long MFTStartSector			= 0;
			// The scan length is the $MFT size in sectors: 1000 clusters of 8 sectors of 512 bytes
			// are 4,096,000 bytes, or 8000 sectors; this value drives the percentage.
			long max_sector        		= (long)(temp / BiosParam.intBytesPerSector);
			this.max_sector = max_sector;
			if(max_sector <= 0)
				return -1;
			uint cnt_dirs				= 0;
			uint cnt_files				= 0;
			uint cnt_total				= 0;
			uint cnt_sectors			= 0;
			string Signature			= "FILE";
			MFTEntry entry;			
			string name					= "";
			string pname				= "";
			int clustercnt				= 0;
			int totalsectors			= 0;
			int sectorindx				= 0;
	
			foreach(object obj in MFTFileDataRuns)
			{
				//extracting sector addresses from datarun which contain files records
				DataNibble dnibble				= (DataNibble)obj;
				Mft_BaseRecordStartCluster		= (ulong)dnibble.LogicalClusterNumber;
				clustercnt						= dnibble.ClusterCount;
				totalsectors					= clustercnt * BiosParam.intSectorPerCluster;
				sectorindx						= 0;

				// Run positions are cluster numbers, so a run's first sector is its cluster times
				// sectors per cluster.
				StartSector						= (uint)Mft_BaseRecordStartCluster * BiosParam.intSectorPerCluster;
				MFTStartSector					= StartSector;

				//reading the sector in muiltiple groups
				do
				{
					int len						= totalsectors - sectorindx;
					// Each read covers the rest of the run but no more than SecPerBuffHit sectors;
					// sectorindx counts the sectors of this run already read.
					len							= len > SecPerBuffHit ? (int)SecPerBuffHit : len;//should not exceed this limit 
					sectorindx					+= len;

					byte[] buffer				= objSReader.ReadSector(StartSector, (uint)len);
					// Unreadable ranges are retried through ReadBadSectorChunk, which also reports
					// to the bad-sector box.
					if (buffer == null)
					{
						buffer = objSReader.ReadBadSectorChunk(StartSector, (uint)len, lblBadSectors);
					}

					fixed ( byte *pbuffer = buffer)
					{
						// The loop below counts two sectors per record (len / 2 records per chunk)
						// while stepping by BytesPerEntry bytes and SectorPerEntry sectors.
						byte *pb = pbuffer;
						//now reading all the records
						for(int rec=0; rec<(len/2); rec++)//number of records = numberofsectors/sizeofeachfilerecord(2 sectors)
						{
							try
							{							
								bool blnBrokenMFT						= false;
								entry									= new MFTEntry();
								ArrayList multiple_parents_id			= new ArrayList();

								// false skips index roots here. blnBrokenMFT reports an attribute
								// list, and multiple_parents_id collects the parents of extra file
								// names.
								entry									= GetMFTEntry(pb, false, MFTStartSector, ref blnBrokenMFT, ref multiple_parents_id);
								////very important------------
								if(entry.HeaderLength == 48)//if offset to header is 48 that record is only base record which doesnt has file record number in it. so we fill that according to number sequence
									entry.MFTRecNumber					= MFTEntryNumber;

								Signature								= entry.Signature;		
								name									= entry.FileName.Trim();

								// GNDR is accepted alongside FILE because EncryptEntry rewrites
								// signatures to it on image drives.
								if(name != "" && (Signature == "FILE" | Signature == "GNDR") )
								{
									// On an image drive, each FILE record is rewritten on disk
									// with the GNDR signature.
									if(ImageDrive && Signature == "FILE")
										EncryptEntry(MFTStartSector);

									// Flags 0 and 1 are file records (deleted and in use), and 2
									// and 3 are directories.
									if(entry.Flags == 1 | entry.Flags == 0)
										cnt_files++;
									else
										cnt_dirs++;
									cnt_total++;
									
									FileEntry mentry = CopyMFTEntry(entry);
									mentry.StartSector = MFTStartSector;
									// A record with an attribute list keeps its data elsewhere.
									// The entry id it is about to receive, int_dir_entries_count,
									// is stored under its record number so
									// ExtractSizeFromBorkenMFTs can fix its size later.
									if(blnBrokenMFT)
									{
										if(!this.BrokenMFTs.Contains(mentry.FileId))
										{
											ArrayList dirs_count = new ArrayList();
											dirs_count.Add(int_dir_entries_count);
											BrokenMFTs.Add(mentry.FileId, dirs_count);
										}
										else
										{
											ArrayList dirs_count = (ArrayList)BrokenMFTs[mentry.FileId];
											dirs_count.Add(int_dir_entries_count);
										}
									}

									AddEntry(ref mentry);

									// Each extra non-DOS file name attribute names another parent,
									// so the same entry is added again under each one.
									if(multiple_parents_id.Count > 0)
									{
										for(int index=0; index<multiple_parents_id.Count; index++)
										{
											mentry.ParentId = (uint)multiple_parents_id[index];
											AddEntry(ref mentry);
										}
									}
								}

								// The counter advances for every record slot, including empty or
								// failing ones, so it keeps matching the record's position in the
								// $MFT.
								MFTEntryNumber++;
							}
							catch(Exception e)
							{
								MFTEntryNumber++;
								if(IsDebug)
									MessageBox.Show(e.Source + "\n\n" + e.Message + "\n\n" + e.Message+ "\n\n" + e.Message + "\n\n" + e.StackTrace , "Error" , MessageBoxButtons.OK , MessageBoxIcon.Error);
							}
							//moving offset to next file record & changing sector
							pb										+= BytesPerEntry;

							MFTStartSector							+= SectorPerEntry;

							cnt_sectors								+= SectorPerEntry;
						}
						CurrentSectorNumber							= StartSector;
						// Percentage of the $MFT's sectors processed so far, against max_sector.
						crnt_percent								=	(int)(( (float)cnt_sectors/max_sector) * 100);
					}

					// The next read starts SecPerBuffHit sectors later, matching one full chunk.
					StartSector										+= SecPerBuffHit;
					buffer											= null;
				}
				while(sectorindx<totalsectors);
			}
			return 0;
		}
		/// <summary>
		/// Sweeps the whole drive in SecPerBuffHit chunks and logs each contiguous stretch of FILE
		/// and INDX blocks as a "startSector:sectorCount" line in str_pos_tempfile. A FILE record
		/// counts as 2 sectors and 1024 bytes, an INDX buffer as 8 sectors and 4096 bytes, and
		/// anything else advances one 512-byte sector.
		/// </summary>
		private unsafe int ScanForSignatures()
		{
			long StartSector			= (long)0;
			long MFTStartSector			= (long)0;
			long max_sector				= (uint)LogDrive.SectorCount;
			if(max_sector <= 0)
				return -1;
			uint cnt_dirs				= 0;
			uint cnt_files				= 0;
			uint cnt_total				= 0;
			uint cnt_sectors			= 0;
			uint cnt_indxs				= 0;
			long offset					= 0;
			int length					= 0;

			this.position_writer			= new StreamWriter(this.str_pos_tempfile);

			do
			{
				byte[] buffer				= objSReader.ReadSector(StartSector, SecPerBuffHit) ;
				if (buffer == null)
				{
					buffer					= objSReader.ReadBadSectorChunk(StartSector, SecPerBuffHit, lblBadSectors);
				}
				int sectorindx				= 0;
				// Here totalsectors holds the chunk size in bytes, and sectorindx counts bytes
				// too.
				int totalsectors			= (int)SecPerBuffHit * BytesPerSector;
				
				fixed ( byte *pbuffer = buffer)
				{
					byte *pb = pbuffer;
					//now reading all the records
					while(sectorindx < totalsectors) 
					{
						try
						{
							string Signature	= ToString(pb , 4);
							if(Signature == "FILE")
							{
								// offset marks the first sector of the current stretch; zero means
								// no stretch is open.
								if(offset == 0)
									offset							= StartSector;
								ushort attribs							= *(ushort *)(pb + 22);
								if(attribs == 0 || attribs == 1)
									cnt_dirs++;
								else if(attribs == 2|| attribs == 3)
									cnt_files++;

								length+= 2;
								cnt_total++;
								
								sectorindx								+= 1024;
								pb										+= 1024;
								StartSector								+= 2;
							}
							else if(Signature == "INDX")
							{
								if(offset == 0)
									offset							= StartSector;

								length+= 8;
								cnt_indxs++;
								sectorindx								+= 4096;
								pb										+= 4096;
								StartSector								+= 8;
							}
							else
							{
								// The first non-matching sector closes the open stretch and writes
								// it out; for example, three FILE records from sector 1000 give
								// "1000:6".
								if(offset != 0)
								{
									this.position_writer.WriteLine(offset.ToString() + ":" + length.ToString());
									offset								= 0;
									length								= 0;
								}
								sectorindx								+= 512;
								pb										+= 512;
								StartSector++;
							}
							// The labels refresh whenever either counter is at a multiple of 1000
							// or 500, which includes every step while both are still zero.
							if(cnt_total % 1000 == 0 || cnt_indxs % 500 == 0)
							{
								OnGuiThread(this.lblFolders, () => this.lblFolders.Text	= cnt_files.ToString() + " Folders");
								OnGuiThread(this.lblFiles, () => this.lblFiles.Text		= cnt_dirs.ToString() + " Files");
								OnGuiThread(this.lblStatus, () => this.lblStatus.Text	= "MFTs (" + cnt_total.ToString() + ") " + "INDEXES (" + cnt_indxs.ToString() + ")");
							}
						}
						catch
						{}
					}
					// The bar is capped at 100 because the last chunk can run past max_sector.
					int percent												= (int)( (float)((float)StartSector/(float)max_sector) * 100);
					OnGuiThread(this.pbStatus, () => this.pbStatus.Value	= percent > 100 ? 100 : percent);
					OnGuiThread(this.lblPercent, () => this.lblPercent.Text	= percent.ToString() + "%");
					OnGuiThread(this.lblCurrentSector, () => this.lblCurrentSector.Text = StartSector.ToString());
				}
			}while(StartSector < max_sector);

			this.position_writer.Close();
			return 0;
		}
		/// <summary>
		/// Tests every sector of the volume for an INDX or FILE signature without relying on the
		/// $MFT location. Index buffers feed IndexEntries, and FILE records become entries at once
		/// or wait in UnknownIndexEntries. The first $MFT or $MFTMirr record that checks out
		/// rebuilds the boot parameters.
		/// </summary>
		private unsafe int ScanFormattedDrive()
		{
			long StartSector		= (long)0;
			long MFTStartSector		= (long)0;
			long max_sector			= LogDrive.SectorCount;
			if(max_sector <= 0)
				return -1;
			uint cnt_dirs			= 0;
			uint cnt_files			= 0;
			uint cnt_total			= 0;
			MFTStartSector			= StartSector;
			string Signature		= "FILE";
			MFTEntry entry;			
			string name				= "";
			string pname			= "";
			uint sector_multiplier	= SecPerBuffHit/2;
			bool blnSetBootParam	= false;
			bool blnValidMFT		= false;
			long val_mft			= 0;
			long estimated_mft		= 0;
			int cnt_index_entries	= 0;
			int ret					= 0;

			// Runs are loaded from the current boot parameters up front; SetBootParamsFromMirrMFT
			// may replace them during the scan.
			this.MFTFileDataRuns	= InitializeMFTFileDataRuns();

			do
			{
				byte[] buffer			= objSReader.ReadSector(StartSector, SecPerBuffHit) ;
				if (buffer == null)
				{
					buffer				= objSReader.ReadBadSectorChunk(StartSector, SecPerBuffHit, lblBadSectors);
				}

				// With raw recovery on, each chunk is also handed to objRawRecovery before records
				// are parsed.
				if(this.RawFileScan)
					this.objRawRecovery.Raw_Recovery_With_Advanced_Scan(buffer);

				int sectorindx			= 0;
				// Here the chunk is counted in sectors, and the loop below steps one 512-byte
				// sector at a time, so records on any sector boundary are found.
				int totalsectors		= (int)SecPerBuffHit;
				
				fixed ( byte *pbuffer = buffer)
				{
					byte *pb = pbuffer;
					//now reading all the records
					while(sectorindx < totalsectors) 
					{
						try
						{
							bool blnBrokenMFT	= false;
							string header		= ToString(pb, 4);
							if(header == "INDX")
							{
								cnt_index_entries++;
								OnGuiThread(lblStatus, () => lblStatus.Text = "INDEX Entry ->" + cnt_index_entries);
								
								IndexHeader* pheader = (IndexHeader *)pb;
								// USNsize counts the sequence number plus one entry per sector, so
								// USNsize - 1 is the buffer length in sectors; for example, 9
								// gives 8 sectors.
								uint BufferSize = (uint)((*pheader).USNsize - 1);
								// A buffer that ends inside this chunk is parsed in place;
								// otherwise its sectors are read again from disk, so the parser
								// never runs past the chunk.
								if((long)BufferSize < (totalsectors - sectorindx))
									ReadIndexBuffer(pb);
								else
								{//dont want to read memory unallocated space in buffer so read the buffer again plain `
									ReadIndexBuffer(StartSector, BufferSize);
								}
							}
							else if(header == "FILE")
							{
								entry						= new MFTEntry();
								ArrayList multiple_parents_id	= new ArrayList();
								// true asks GetMFTEntry to parse the index root of directory
								// records as well.
								entry						= GetMFTEntry(pb, true, MFTStartSector ,ref blnBrokenMFT , ref multiple_parents_id);
								
								Signature					= entry.Signature;
								name						= entry.FileName.Trim();

								int broken_entry			= 0;
								if(name != "" && Signature == "FILE")
								{
									// A 48-byte header carries no record number, so the number is
									// looked up from index entries. A longer header already has
									// it, and the record counts as settled (1).
									if(entry.HeaderLength == 48)
										broken_entry = this.SetMFTReferenceFromIndexEntries(ref entry);
									else
										broken_entry = 1;

									FileEntry fentry			= CopyMFTEntry(entry);
									fentry.StartSector			= MFTStartSector;

									// The first $MFT record that SetBootParamsFromMFT accepts sets
									// the boot parameters; later $MFT records are ignored.
									if(!blnSetBootParam && fentry.Name == "$MFT")
									{
										ret							= this.SetBootParamsFromMFT(MFTStartSector);
										if(ret == 0)
										{
											blnSetBootParam			= true;
											val_mft					= MFTStartSector;
										}
									}
									// $MFTMirr is considered only while blnValidMFT is false.
									// estimated_mft records its sector, and it sets boot
									// parameters only if no $MFT has done so; val_mft is then one
									// record before it.
									if(!blnValidMFT && fentry.Name == "$MFTMirr")
									{
										estimated_mft				= MFTStartSector;
										if(!blnSetBootParam)
										{
											ret						= this.SetBootParamsFromMirrMFT(MFTStartSector);
											if(ret == 0)
											{
												blnSetBootParam		= true;
												blnValidMFT			= true;
												val_mft				= MFTStartSector - this.SectorPerEntry;
											}
										}
									}

									// 1 means the record number is settled, so the entry is added
									// now. 0 means an index entry may still correct it, so it
									// waits in UnknownIndexEntries, with Flag_Broken standing in
									// for an attribute list.
									if(broken_entry == 1)
									{
										if(blnBrokenMFT)
										{
											if(!this.BrokenMFTs.Contains(fentry.FileId))
											{
												ArrayList dirs_count = new ArrayList();
												dirs_count.Add(this.int_dir_entries_count);
												this.BrokenMFTs.Add(fentry.FileId, dirs_count);
											}
											else
											{
												ArrayList dirs_count = (ArrayList)BrokenMFTs[fentry.FileId];
												dirs_count.Add(this.int_dir_entries_count);
											}
										}

										this.AddEntry(ref fentry);

										//multiple entry due to multiple parens
										if(multiple_parents_id.Count > 0)
										{
											for(int index=0; index<multiple_parents_id.Count; index++)
											{
												fentry.ParentId = (uint)multiple_parents_id[index];
												AddEntry(ref fentry);
											}
										}
									}
									else if(broken_entry == 0)
									{
										if(blnBrokenMFT)
										{
											fentry.FileFlags	= (short)(fentry.FileFlags | Flag_Broken);
										}
										this.UnknownIndexEntries.Add(fentry);

										if(multiple_parents_id.Count > 0)
										{
											for(int index=0; index<multiple_parents_id.Count; index++)
											{
												fentry.ParentId = (uint)multiple_parents_id[index];
												this.UnknownIndexEntries.Add(fentry);
											}
										}
									}
									if(entry.Flags == 1 | entry.Flags == 0)
										cnt_files++;
									else
										cnt_dirs++;
									cnt_total++;
									// Unlike ScanNormalDrive, the counter here advances only for
									// named FILE records.
									MFTEntryNumber++;
								}
							}
						}
						catch(Exception e)
						{
							if(IsDebug)
								MessageBox.Show(e.Source + "\n\n" + e.Message + "\n\n" + e.StackTrace , "Error" , MessageBoxButtons.OK , MessageBoxIcon.Error);
						}
						//moving offset to next file record
						pb = (byte *)(pb + 512);
						// Every step moves one sector, both in the buffer and on disk, whatever
						// was found.
						MFTStartSector ++;
						StartSector ++;
						sectorindx ++;
					}
				}
				// Percentage of the whole volume scanned so far.
				this.crnt_percent = (int)(( (float)StartSector/(float)max_sector) * 100);
				this.CurrentSectorNumber = StartSector;

			}while(StartSector < max_sector);

			return 0;
		}
		#endregion

		#region final call to do after scanning
		/// <summary>
		/// Must follow a scan. Held entries are added first so their ids exist, then sizes are
		/// taken from extension records, then AdjustForTreeStructure runs. The position log is
		/// closed, and a network reader's connection is cancelled, at the end.
		/// </summary>
		public override void PostConfigureScan()
		{
			OnGuiThread(lblTitle, () => lblTitle.Text = lblStatus.Text = "Moving from unknown cluster space to known spcace");
			this.CopyFromUnknownToDirEntries();
			OnGuiThread(lblTitle, () => lblTitle.Text = lblStatus.Text = "Extracting From Secondry MFTs");
			this.ExtractSizeFromBorkenMFTs();
			OnGuiThread(lblTitle, () => lblTitle.Text = lblStatus.Text = "Allocating indexes to missing entries...");
			AdjustForTreeStructure();

			if(this.position_writer != null)
				this.position_writer.Close();
			if(this.bln_network_recovery)
			{
				objSReader.CancelCommunication();
			}
		}
		/// <summary>
		/// Turns each $MFT run into a sector range keyed by its first sector; for example, cluster
		/// 100 for 10 clusters at 8 sectors per cluster gives 800 to 879. FunctionOption 1 makes
		/// GetFileClustersList return the runs as they are.
		/// </summary>
		private void CreateMFTFileSectorRanges()
		{
			long StartSector		= (long)this.BiosParam.MFTClusterNumber * this.BiosParam.intSectorPerCluster;
			
			int intClustersCount		= 0;
			ArrayList datarunslist		= this.GetFileClustersList(StartSector, 0, ref intClustersCount, 1);
			uint mft_start_sector	    = 0;
			uint mft_sector_count       = 0;
			for(int index=0; index<datarunslist.Count; index++)
			{
				DataNibble dn			= (DataNibble)datarunslist[index];
				mft_start_sector		= (uint)dn.LogicalClusterNumber * this.BiosParam.intSectorPerCluster;
				mft_sector_count		= (uint)dn.ClusterCount * this.BiosParam.intSectorPerCluster;
				
				Debug.WriteLine(dn);
				// SortedList.Add throws on a duplicate start sector.
				this.mft_sector_ranges.Add(mft_start_sector, mft_start_sector + mft_sector_count - 1);
				Debug.WriteLine(string.Format("start => {0}, count => {1}", mft_start_sector, mft_sector_count));
				Debug.WriteLine("");
			}
		}
		/// <summary>
		/// Flags with Flag_Z each added folder whose record sector lies outside every $MFT range,
		/// updating progress every 1000 folders.
		/// </summary>
		private void MarkOutOfMFTFolders()
		{
			FileEntry entry			    = new FileEntry();
			int size_idlist				= this.AddedFolderIds.Count;
			int record_num              = 0;
			foreach(int id in this.AddedFolderIds.Values)
			{
				this.objFEM.GetEntry(ref entry, id);
				if(!this.ValidMFTFolder(ref entry))
				{
					entry.FileFlags		= (short)(entry.FileFlags | Flag_Z);
					this.objFEM.UpdateFileEntry(ref entry, id);
				}

				if(record_num%1000 == 0)
				{
					OnGuiThread(this.pbStatus, () => this.pbStatus.Value = (int)((float)((float)record_num/(float)size_idlist) * 100));
					OnGuiThread(this.lblPercent, () => this.lblPercent.Text = this.pbStatus.Value.ToString() + " %");
				}
				record_num++;
			}
		}
		/// <summary>
		/// With no ranges known, every folder counts as inside. Otherwise the record sector must
		/// lie strictly between a range's first and last sector, so records on either end sector
		/// fail.
		/// </summary>
		private bool ValidMFTFolder(ref FileEntry entry)
		{
			if(this.mft_sector_ranges == null)
				return true;
			else if(this.mft_sector_ranges.Count <= 0)
				return true;

			uint mft_range				= 0;
			uint sector_range			= 0;
			bool ret					= false;
			for(int index=0; index<this.mft_sector_ranges.Count; index++)
			{
				mft_range					= (uint)this.mft_sector_ranges.GetKey(index);
				sector_range				= (uint)this.mft_sector_ranges.GetByIndex(index);
				Debug.WriteLine(string.Format("Checking range {0} < {1} > {2},  {3}", mft_range, entry.StartSector, sector_range, entry.Name));
				if(entry.StartSector > mft_range && entry.StartSector < sector_range)
				{
					ret						= true;
					break;
				}
			}
			Debug.WriteLine("  " + ret.ToString());
			return ret;
		}
		/// <summary>
		/// Rebuilds scan state from logs. Each line of the given file yields one entry after its
		/// first 15 characters, then BrokenMFTs.log and BaseSecondryMFTsChain.log are read as line
		/// pairs in the format PrintBrokenMFTsList writes.
		/// </summary>
		private void ScanFromLogFile(string filename, ProgressBar pbar, TextBox lblPercent)
		{
			StreamReader reader			= new StreamReader(filename);
			string str					= "";
			while(reader.Peek() != -1)
			{
				str						= reader.ReadLine().Substring(15);
				FileEntry entry			= this.StringToFile(str);
				AddEntry(ref entry);
			}
			reader.Close();

			reader						= new StreamReader("C:\\BrokenMFTs.log");
			while(reader.Peek() != -1)
			{
				str						= reader.ReadLine();
				uint folderid			= uint.Parse(str);
				str						= reader.ReadLine();
				char[] token			= new char[]{','};
				string[] idarray		= str.Split(token);
				ArrayList idlist		= new ArrayList();
				// The written lists end with ", ", so the last piece after splitting is blank and
				// is skipped; int.Parse tolerates the leading spaces on each piece.
				for(int index=0; index<idarray.Length-1; index++)
				{
					idlist.Add(int.Parse(idarray[index]));
				}
				BrokenMFTs.Add(folderid, idlist);
			}
			reader.Close();

			reader							= new StreamReader("C:\\BaseSecondryMFTsChain.log");
			while(reader.Peek() != -1)
			{
				str							= reader.ReadLine();
				uint basemftid				= uint.Parse(str);
				str							= reader.ReadLine();
				char[] token				= new char[]{','};
				char[] sectortoken			= new char[]{':'};
				string[] sectors			= str.Split(token);
				SortedList sectorlist		= new SortedList();
				for(int index=0; index<sectors.Length-1; index++)
				{
					// Each piece looks like "(sector:record)"; removing the brackets and splitting
					// on ':' gives the pair.
					string scts				= sectors[index].Replace("(","");
					scts					= scts.Replace(")", "");
					string[] prop			= scts.Split(sectortoken);
					sectorlist.Add(uint.Parse(prop[0]), uint.Parse(prop[1]));
				}
				BaseSecondryMFTsChain.Add(basemftid, sectorlist);
			}
			reader.Close();
		}
		/// <summary>
		/// Reads count sectors from disk so an index buffer crossing the end of the scan chunk can
		/// be parsed whole; returns -1 if the read fails.
		/// </summary>
		private unsafe int ReadIndexBuffer(long StartSector, uint count)
		{
			byte[] indxbuffer				= objSReader.ReadSector(StartSector, count);
			if(indxbuffer == null)
				return -1;

			fixed(byte* pbuffer = indxbuffer)
			{
				byte* pb			= pbuffer;
				ReadIndexBuffer(pb);
			}
			return 0;
		}
		/// <summary>
		/// Adds every held entry. Entries marked Flag_Broken are first registered in BrokenMFTs
		/// under the entry id int_dir_entries_count, which ExtractSizeFromBorkenMFTs later passes
		/// to objFEM.GetEntry.
		/// </summary>
		private int CopyFromUnknownToDirEntries()
		{
			for(int index=0; index<this.UnknownIndexEntries.Count; index++)
			{
				FileEntry entry							= (FileEntry)UnknownIndexEntries[index];
				if((entry.FileFlags & Flag_Broken) != 0)
				{
					if (!BrokenMFTs.Contains(entry.FileId))
					{
						ArrayList dirs_count				= new ArrayList();
						dirs_count.Add(int_dir_entries_count);
						BrokenMFTs.Add(entry.FileId, dirs_count);
					}
					else
					{
						ArrayList dirs_count				= (ArrayList)BrokenMFTs[entry.FileId];
						dirs_count.Add(int_dir_entries_count);
					}
				}
				this.AddEntry(ref entry);
			}
			return 0;
		}
		/// <summary>
		/// Handles each base record that has both extension records and broken entries. It reads
		/// the base record's attribute list to find the records holding data-attribute pieces, and
		/// takes the size from the first one that gives a nonzero size to update the stored entry
		/// and data_size. The ordered start sectors are kept in SequencedBaseExtMFTsChain.
		/// </summary>
		private int ExtractSizeFromBorkenMFTs()
		{
			int size									= BaseSecondryMFTsChain.Count;
			int crnt_percent							= 0;
			foreach(uint baseentryid in BaseSecondryMFTsChain.Keys)
			{
				ArrayList SequencedChainForOneBaseMFT	= new ArrayList();
				if(BrokenMFTs.Contains(baseentryid))
				{
					ArrayList brokenidlist				= (ArrayList)BrokenMFTs[baseentryid];
					foreach(int id2update			in brokenidlist)
					{
						FileEntry entry					= new FileEntry();
						objFEM.GetEntry(ref entry, id2update);
						ArrayList fileextentsids		= GetMFTIdsFromFileRecord(entry.StartSector);

						SortedList<long, uint> chainlist= (SortedList<long, uint>)BaseSecondryMFTsChain[baseentryid];
						if(chainlist.Count <= 0)
							continue;

						bool found						= false;
						// When every record number in the chain is 0, the extension records had no
						// number in their header, so sectors are computed from the record numbers
						// in the attribute list. Otherwise each number is matched to the sector
						// recorded for it.
						bool isclustersorted			= IsWINNTClusterChain(chainlist);
						if(isclustersorted)
						{//contigiously putting sectors such as 1, 2
							for(int listidx=0; listidx<fileextentsids.Count; listidx++)
							{//list of data attrib sectors
								uint sectorid				= (uint)fileextentsids[listidx];
								long mftsectorstart			= GetSecondryMFTStartSector(sectorid);
								if(!found)
								{
									byte[] chuck			= objSReader.ReadSector(mftsectorstart, 2);
									if(chuck == null)
										continue;
									ulong filesize			= GetFileSizeFromSecondryEntry(chuck);

									if(filesize != 0)
									{
										entry.Length		= filesize;
										this.data_size		+= (long)filesize;
										objFEM.UpdateFileEntry(ref entry, id2update);
										found				= true;
									}
								}
								SequencedChainForOneBaseMFT.Add(mftsectorstart);
							}
						}
						else
						{//not contigious putting sectors in right order such as 1, 3, 4, 7
							for(int listidx=0; listidx<fileextentsids.Count; listidx++)
							{//list of data attrib sectors
								uint sectorid				= (uint)fileextentsids[listidx];
								// IndexOfValue finds the first sector holding this record number;
								// removing it lets a repeated number match the next one.
								int indexedkey				= chainlist.IndexOfValue(sectorid);
								if(indexedkey<0)
									continue;
								long mftsectorstart			= chainlist.Keys[indexedkey];
								if(!found)
								{
									byte[] chuck			= objSReader.ReadSector(mftsectorstart, 2);
									if(chuck == null)
										continue;
									ulong filesize			= GetFileSizeFromSecondryEntry(chuck);

									if(filesize != 0)
									{
										entry.Length		= filesize;
										this.data_size		+= (long)filesize;
										objFEM.UpdateFileEntry(ref entry, id2update);
										found				= true;
									}
								}
								SequencedChainForOneBaseMFT.Add(mftsectorstart);
								chainlist.RemoveAt(indexedkey);
							}
						}
					}
				}

				// Only non-empty sequences are stored, which keeps WriteFileSystemMeta from
				// indexing an empty list.
				if(SequencedChainForOneBaseMFT.Count > 0)
					SequencedBaseExtMFTsChain.Add(baseentryid, SequencedChainForOneBaseMFT);

				OnGuiThread(this.pbStatus, () => this.pbStatus.Value = (int)((float)((float)crnt_percent/(float)size) * 100));
				OnGuiThread(this.lblPercent, () => this.lblPercent.Text = this.pbStatus.Value.ToString() + " %");
				crnt_percent++;
			}
			return 0;
		}
		private void PrintFoldersFromIndexBuffer()
		{
		}
		/// <summary>
		/// Returns true when every record number in the list is 0, and also for an empty list.
		/// </summary>
		private bool IsWINNTClusterChain(SortedList<long, uint> list)
		{
			bool ret			= true;
			for(int index=0; index<list.Count; index++)
			{
				long sector_addr	= list.Keys[index];
				uint auto			= list[sector_addr];
				if(auto != 0)
				{
					ret				= false;
					break;
				}
			}
			return ret;
		}
		/// <summary>
		/// Writes BrokenMFTs and BaseSecondryMFTsChain as line pairs: the key, then an indented
		/// list ending in ", ". ScanFromLogFile parses this format.
		/// </summary>
		private void PrintBrokenMFTsList()
		{
			StreamWriter writer			= new StreamWriter("C:\\BrokenMFTs.log");
			object obj;
			uint id;
			ArrayList idlist;
			string idstr;

			foreach(object key in BrokenMFTs.Keys)
			{
				obj						= key;
				id						= (uint)obj;
				writer.WriteLine(id);
				idlist					= (ArrayList)BrokenMFTs[id];
				idstr					= "    ";
				for(int index=0; index<idlist.Count; index++)
				{
					idstr					= idstr + idlist[index] + ", ";
				}
				writer.WriteLine(idstr);
			}
			writer.Close();

			writer						= new StreamWriter("C:\\BaseSecondryMFTsChain.log");
			foreach(object key in BaseSecondryMFTsChain.Keys)
			{
				obj						= key;
				id						= (uint)obj;
				writer.WriteLine(id);
				SortedList<long, uint> sectorslist		= (SortedList<long, uint>)BaseSecondryMFTsChain[id];
				idstr					= "   ";
				for(int index=0; index<sectorslist.Count; index++)
				{
					uint offset			= (uint)sectorslist.Keys[index];
					uint sequn			= sectorslist[offset];
					idstr					= idstr + "(" + offset + ":" + sequn + "), ";
				}
				writer.WriteLine(idstr);
			}
			writer.Close();
		}
		/// <summary>
		/// Writes each SequencedBaseExtMFTsChain key followed by its indented sector list.
		/// </summary>
		private void PrintSortedBrokenMFTList()
		{
			StreamWriter writer			= new StreamWriter("C:\\SequencedBaseExtMFTsChain.log");
			uint id;
			ArrayList idlist;
			string idstr;
			foreach(object obj in SequencedBaseExtMFTsChain.Keys)
			{
				id						= (uint)obj;
				writer.WriteLine(id);
				idlist					= (ArrayList)SequencedBaseExtMFTsChain[id];
				idstr					= "   ";
				for(int index=0; index<idlist.Count; index++)
				{
					long sectoffset		= (long)idlist[index];
					idstr					= idstr + sectoffset + ", ";
				}
				writer.WriteLine(idstr);
			}
			writer.Close();
		}
		/// <summary>
		/// Checks whether a $MFT record found at StartSector describes itself. The cluster size is
		/// its data size divided by its cluster count, and its first cluster times sectors per
		/// cluster must equal StartSector. Example: 262144 bytes over 64 clusters gives 4096, so 8
		/// sectors per cluster; first cluster 786432 then gives 6291456. On a match the parameters
		/// are stored and saved, and the runs are loaded.
		/// </summary>
		private int SetBootParamsFromMFT(long StartSector)
		{
			ulong val_mft_size	= 0;
			int cntClusters		= 0;
			int intblock_size	= 0;
			int intFirstCluster	= 0;

			GetMFTFileParams(StartSector, ref val_mft_size, ref cntClusters, ref intblock_size, ref intFirstCluster);

			// A zero output means the record gave no usable data run; the check also keeps the
			// divisions below from dividing by zero.
			if(val_mft_size == 0 | cntClusters == 0 | intblock_size == 0 | intFirstCluster == 0)
				return -1;

			int sectorspercluster		= intblock_size/this.BytesPerSector;
			long realmftstart			= sectorspercluster * intFirstCluster;
			if(realmftstart == StartSector)
			{
				BiosParam.MFTClusterNumber	= (ulong)intFirstCluster;
				BiosParam.intSectorPerCluster = (byte)(intblock_size/this.BytesPerSector);
				BiosParam.blnValid			= true;

				LogDrive.BiosParam			= BiosParam;
				Partition.UpdateLogicalDrive(LogDrive , this.ah, this.PhysicalDriveName);
				this.ConfigureForRecovery();
				return 0;
			}
			return -1;
		}
		/// <summary>
		/// GetMFTMirrFileParams follows the $MFTMirr data to the mirrored $MFT record and returns
		/// that record's values. The match is accepted when the start they give, less one record,
		/// equals StartSector; the $MFT runs are then rebuilt from the record at MirrMFTSector.
		/// </summary>
		private int SetBootParamsFromMirrMFT(long StartSector)
		{
			ulong file_size		= 0;
			int cntClusters		= 0;
			int intblock_size	= 0;
			int intFirstCluster	= 0;

			GetMFTMirrFileParams(StartSector, ref file_size, ref cntClusters, ref intblock_size, ref intFirstCluster);

			int sectorspercluster		= intblock_size/this.BytesPerSector;
			long realmftstart			= sectorspercluster * intFirstCluster;
			if((realmftstart - this.SectorPerEntry) == StartSector)
			{
				BiosParam.MFTClusterNumber	= (ulong)intFirstCluster;
				BiosParam.intSectorPerCluster = (byte)(intblock_size/this.BytesPerSector);
				LogDrive.BiosParam			= BiosParam;
				BiosParam.blnValid			= true;
				Partition.UpdateLogicalDrive(LogDrive , this.ah, this.PhysicalDriveName);

				this.MFTFileDataRuns		= this.GetMFTFileDataRuns((uint)this.MirrMFTSector);
				file_size					= this.CalculateSizeFromDataRuns(this.MFTFileDataRuns);
				return 0;
			}
			return -1;
		}
		/// <summary>
		/// Reads one sector, overwrites its first four bytes with the GNDR signature and writes it
		/// back to the device.
		/// </summary>
		private int EncryptEntry(long SectorNumber)
		{
			byte[] buffer					= objSReader.ReadSector(SectorNumber, 1);
			
			buffer[0]						= 0x47;//G
			buffer[1]						= 0x4E;//N
			buffer[2]						= 0x44;//D
			buffer[3]						= 0x52;//R

			objSReader.WriteSector(SectorNumber, buffer);
			return 0;
		}
		/// <summary>
		/// Maps a parsed record onto a FileEntry: flags 2 and 3 become a Folder extension, deleted
		/// records get Flag_Deleted, and times are converted from NTFS tick counts.
		/// </summary>
		private FileEntry CopyMFTEntry(MFTEntry entry)
		{
			FileEntry returntype		= new FileEntry();
			returntype.Name				= entry.FileName;

			if(entry.Deleted)
			{
				returntype.FileFlags	= (short)(returntype.FileFlags | FileSystem.Flag_Deleted);
				returntype.Deleted		= true;
			}
			returntype.Extension		= entry.Flags == 3 | entry.Flags == 2 ? "Folder" : FileSystem.GetFileExtension(entry.FileName);
			returntype.ParentId			= entry.MFTParentDir;
			returntype.FileId			= entry.MFTRecNumber;
			returntype.Length			= entry.FileSize;
			try
			{
				// NTFS times count 100-ns ticks from an epoch 1600 years after DateTime's, so
				// adding 1600 years aligns them. Ticks outside DateTime's range throw, which
				// leaves the attribute flags below unset.
				returntype.CreateDateTime		= new DateTime(entry.CreateTime).AddYears(1600);
				returntype.AccessDateTime		= new DateTime(entry.AccessTime).AddYears(1600);
				returntype.UpdateDateTime		= new DateTime(entry.ModifyTime).AddYears(1600);
				returntype.FileFlags			= (short)(returntype.FileFlags | GetAttributes(entry.FileFlags));
			}
			catch
			{}
			return returntype;
		}
		/// <summary>
		/// Maps standard-information flag bits to FileSystem flags: 0x1 read-only, 0x2 hidden, 0x4
		/// system, 0x20 archive and 0x800 compressed. For example, 0x821 gives ReadOnly, Archive
		/// and Compress.
		/// </summary>
		private short GetAttributes(uint flags)
		{
			short ret				= 0;

			uint attrib				= flags & 0x0001;
			if(attrib >= 1)
				ret					|= FileSystem.Flag_ReadOnly;

			attrib					= flags & 0x0002;
			if(attrib >= 1)
				ret					|= FileSystem.Flag_Hidden;

			attrib					= flags & 0x0004;
			if(attrib >= 1)
				ret					|= FileSystem.Flag_System;

			attrib					= flags & 0x0020;
			if(attrib >= 1)
				ret					|= FileSystem.Flag_Archive;

			attrib					= flags & 0x00000800;
			if(attrib >= 1)
				ret					|= FileSystem.Flag_Compress;

			return ret;
		}
		/// <summary>
		/// Selecting the last item scrolls it into view; clearing the selection afterwards leaves
		/// the list scrolled to its end.
		/// </summary>
		private void AdjustListIndex(ref ListBox list)
		{
			list.SelectedIndex = list.Items.Count - 1;
			list.SelectedIndex = -1;
		}
		#endregion

		#region low level public read methods
		/// <summary>
		/// Locates the record by assuming the $MFT is one run from MFTClusterNumber. Example:
		/// cluster 786432 at 8 sectors per cluster, record 5 of 1024 bytes and 512-byte sectors
		/// give 6291456 + 10 = 6291466. A failed read returns an entry with an empty name.
		/// </summary>
		public unsafe MFTEntry GetMFTEntry(uint MFTEntryNumber, bool blnReadIndexRoot)
		{
			long StartSector = (long)BiosParam.MFTClusterNumber * BiosParam.intSectorPerCluster + (long)(((ulong)(BytesPerEntry) * (ulong)MFTEntryNumber)/(ulong)BiosParam.intBytesPerSector);
			byte[] temp					= objSReader.ReadSector(StartSector, 2);//reading 1024 bytes=2 sectors
			MFTEntry te					= new MFTEntry();
			if(temp == null)
			{
				te.FileName	= "";
				return te;
			}
			bool blnBroken				= false;
			ArrayList multiple_parents_id	= new ArrayList();
			fixed(byte *pbuffer=temp)
			{
				byte *pb				= pbuffer;
				te						= GetMFTEntry(pb, blnReadIndexRoot, StartSector, ref blnBroken, ref multiple_parents_id);
			}
			return te;
		}
		/// <summary>
		/// Parses one record in order: signature, flags, header length, standard information, an
		/// optional attribute list and the file name attributes. Then it reads either the index
		/// root (directories, when blnReadIndexRoot) or the data size (files without an attribute
		/// list). An empty FileName tells callers to ignore the record; extension records are
		/// logged into BaseSecondryMFTsChain instead.
		/// </summary>
		public unsafe MFTEntry GetMFTEntry(byte *pbuffer, bool blnReadIndexRoot, long StartSector, ref bool blnBrokenMFT, ref ArrayList multiple_parents_id)
		{
			MFTEntry mftEntry						= new MFTEntry();
			//record header
			AttributeHeader *pAttribHeader;
			byte *pb								= pbuffer;

			FileRecordHeader *pFileRecord			= (FileRecordHeader *)pbuffer;

			try
			{
				byte[] ttemp					= new byte[4];

				fixed(byte *ptemp = ttemp)
				{
					*(int *)ptemp					= (int)*(uint *)pbuffer;

					mftEntry.Signature				= ToString(ttemp);
				}
				// Only FILE and the GNDR signature written by EncryptEntry are parsed.
				if(mftEntry.Signature != "FILE" && mftEntry.Signature != "GNDR")
				{
					mftEntry.FileName				= "";
					return mftEntry;
				}

				mftEntry.Flags						= (ushort)pFileRecord->Flags;
				// Flag bit 0 means in use and bit 1 means directory, so 0 and 2 are deleted
				// records.
				if(mftEntry.Flags == 0 | mftEntry.Flags == 2)
					mftEntry.Deleted					= true;

				// A 56-byte header carries the record number at offset 44; a 48-byte header does
				// not, and callers fill in the number themselves.
				mftEntry.HeaderLength				= pFileRecord->AttributeOffset;
				//old format ntfs record 
				if(pFileRecord->AttributeOffset == 56)
				{
					pbuffer							+= 44;
					mftEntry.MFTRecNumber				= *(uint*)pbuffer;
					pbuffer							-= 44;
				}

				//Bytes Per Sector Correction
				pbuffer[510]						= pbuffer[pFileRecord->NTFSheader.UsaOffset+2];//
				// Together with the line above, this restores the first sector's last two bytes
				// from the update sequence array entry at UsaOffset + 2. The second sector's tail
				// is left as stored.
				pbuffer[511]						= pbuffer[pFileRecord->NTFSheader.UsaOffset+3];//

				pbuffer								+= pFileRecord->AttributeOffset;
				pAttribHeader						= (AttributeHeader *) pbuffer;

				// A record with a base reference whose first attribute is data is an extension
				// record. Its sector and number go into the base record's chain, and no entry is
				// made for it.
				if(pFileRecord->BaseFileRecordLSB != 0 && pAttribHeader->AttributeType == 0x80)
				{
					if(!this.BaseSecondryMFTsChain.Contains(pFileRecord->BaseFileRecordLSB))
					{
						SortedList<long, uint> extensionmftrefids	= new SortedList<long, uint>();
						extensionmftrefids.Add(StartSector, mftEntry.MFTRecNumber);
						this.BaseSecondryMFTsChain.Add(pFileRecord->BaseFileRecordLSB, extensionmftrefids);
					}
					else
					{
						SortedList<long, uint> extensionmftrefids	= (SortedList<long, uint>)this.BaseSecondryMFTsChain[pFileRecord->BaseFileRecordLSB];
						extensionmftrefids.Add(StartSector, mftEntry.MFTRecNumber);
					}
					
					mftEntry.FileName					="";
					return mftEntry;
				}
				else if(pAttribHeader->AttributeType != 0x10)//first attribute must be of standard information
				{
					mftEntry.FileName					= "";
					return mftEntry;
				}

				//parsing standard information attribute

				byte * attrib						= pbuffer;
				// Standard information content starts 24 bytes into the resident attribute:
				// creation, modification, record change and access times take 8 bytes each,
				// followed by the flags.
				attrib								+= 24;	//position of creation time 

				mftEntry.CreateTime					= *(long *)attrib;
				attrib								+= 8;

				mftEntry.ModifyTime					= *(long *)attrib;
				attrib								+= 8;

				mftEntry.RecModifyTime				= *(long *)attrib;
				attrib								+= 8;

				mftEntry.AccessTime					= *(long *)attrib;
				attrib								+= 8;

				mftEntry.FileFlags					= *(uint *)attrib;

				pbuffer								+= (int)pAttribHeader->RecordLength;
				pAttribHeader						= (AttributeHeader *) pbuffer;

				// An attribute list means parts of the file live in extension records;
				// blnBrokenMFT passes that to the caller.
				if(pAttribHeader->AttributeType ==	0x20)//attribute list which is big break as compared to mft
				{
					blnBrokenMFT						= true;

					pbuffer								+= (int)pAttribHeader->RecordLength;
					pAttribHeader						= (AttributeHeader *)pbuffer;
				}
				//parsing file name attribute
				bool blnParentSet					= false;
				while(pAttribHeader->AttributeType == 0x30)
				{
					byte * attr							= pbuffer;
					// Offset 24 is the parent reference at the start of the name content; offset
					// 89 is the namespace byte (0 POSIX, 1 Win32, 2 DOS, 3 Win32 and DOS).
					uint testvar						= *(uint *)(attr + 24);
					byte name_space						= *(byte *)(attr + 89);
					// The first non-DOS name supplies the parent, sizes and name. Each further
					// non-DOS name only adds its parent, and DOS short names are skipped.
					if(!blnParentSet && (name_space == 0 || name_space == 1 || name_space == 3))
					{
						attr						+= 24;	//position of creation time 
						//parent directory entry num
						mftEntry.MFTParentDir		= *(uint *)attr;
						attr						+= 40;

						//entry alloc size
						mftEntry.AllocSize			= (ulong)*(long *)attr;
						attr						+= 8;

						//entry real size
						mftEntry.RealSize			= (ulong)*(long *)attr;
						attr						+= 16;

						// The name length at content offset 64 counts UTF-16 code units, and the
						// name itself starts two bytes later.
						mftEntry.FileNameLength		= *attr;
						attr						+= 1;

						mftEntry.FileNameType		= *attr;
						attr						+= 1;

						mftEntry.FileName			= GetEntryName(attr, mftEntry.FileNameLength);
						blnParentSet				= true;
					}
					else if(name_space != 2)//dos file name short is skipped
					{
						multiple_parents_id.Add(testvar);
					}
					pbuffer								+= (int)pAttribHeader->RecordLength;

					// A length that is zero, not a multiple of 8 or larger than a record stops the
					// parse with an empty name.
					if(pAttribHeader->RecordLength <= 0 ||
						pAttribHeader->RecordLength % 8 != 0 ||
						pAttribHeader->RecordLength > (uint)BytesPerEntry)
					{
						mftEntry.FileName				= "";
						return mftEntry;
					}

					pAttribHeader						= (AttributeHeader *) pbuffer;
					//used to prevent unallocated memory at end of sector buffer
					if((long)(pbuffer - pb) >= BytesPerEntry)//exceeding its limit
					{
						mftEntry.FileName				= ""; //just empty the name so that this file wont added to list
						return mftEntry;
					}
				}

				// For directories, the walk finds the index root and feeds its entries into
				// IndexEntries; it stops at a bad length or at the end of the record.
				if(blnReadIndexRoot && (mftEntry.Flags == 2 | mftEntry.Flags == 3))
				{
					while(pAttribHeader->AttributeType != 0x90)
					{
						pbuffer							+= (int)pAttribHeader->RecordLength;

						if(pAttribHeader->RecordLength <= 0 ||
							pAttribHeader->RecordLength % 8 != 0 ||
							pAttribHeader->RecordLength > (uint)BytesPerEntry)
						{
							break;
						}

						pAttribHeader				= (AttributeHeader *) pbuffer;
						//used to prevent unallocated memory at end of sector buffer
						if((long)(pbuffer - pb) >= BytesPerEntry)//exceeding its limit
						{
							break;
						}
					}
				
					// If no 0x90 attribute was reached, ReadResidentIndexBuffer sees another type
					// and returns -1.
					ReadResidentIndexBuffer(pbuffer);
				}
				else
				if(!blnBrokenMFT && (mftEntry.Flags == 0 | mftEntry.Flags == 1) )
				{
					//find file data entry
					while(pAttribHeader->AttributeType != 0x80)
					{
						pbuffer					+= (int)pAttribHeader->RecordLength;

						if(pAttribHeader->RecordLength <= 0 ||
							pAttribHeader->RecordLength % 8 != 0 ||
							pAttribHeader->RecordLength > (uint)BytesPerEntry)
						{
							mftEntry.FileName	= "";
							return mftEntry;
						}

						pAttribHeader		= (AttributeHeader *) pbuffer;
						//used to prevent unallocated memory at end of sector buffer
						if((long)(pbuffer - pb) >= BytesPerEntry)//exceeding its limit
							return mftEntry;
					}
					//encountering with exact file data
					byte *pAttrStd		= pbuffer;
					// Resident data keeps its length at offset 16, and non-resident data keeps its
					// real size at offset 48. A size above 1 TiB (2^40 bytes) blanks the name so
					// the record is dropped.
					if(pAttribHeader->AttributeType == 0x80)
					{
						pAttrStd			+= 8;

						byte nonresflag		= *pAttrStd;
						pAttrStd			+= 8;
						//resident file
						if(nonresflag == 0)
						{
							mftEntry.FileSize = *(uint *)pAttrStd;
						}
						else if(nonresflag == 1)
						{
							pAttrStd			+= 32;
							mftEntry.FileSize	= (ulong)*(long *)pAttrStd;
						}
					}
					//validating file size(unallocated memory overflow)
					if(mftEntry.FileSize > 1099511627776)//1Terra Bytes
						mftEntry.FileName	= "";
				}
					

				mftEntry.FileName	= this.ValidateFileName(mftEntry.FileName);
			}
			catch(Exception e)
			{
				// Any exception returns the fields parsed up to that point.
				return mftEntry;
			}
			return mftEntry;
		}
		/// <summary>
		/// Parses an index root. It skips the 24-byte resident header plus the attribute name (2
		/// bytes per character), then the 16-byte index root header and the 16-byte node header.
		/// The entries are passed on with the attribute start as base and its record length as the
		/// limit.
		/// </summary>
		private unsafe int ReadResidentIndexBuffer(byte *pbuffer)
		{
			NamedAttributeHeader *pAttrHeader	= (NamedAttributeHeader *)pbuffer;
			if(pAttrHeader->StandartHeader.AttributeType != 0x90)//check initial index attribute
				return -1;

			byte *pb							= pbuffer;

			uint len							= pAttrHeader->StandartHeader.RecordLength;

			pbuffer								+= (pAttrHeader->StandartHeader.NameLength*2 + 24);

			SuperIndexRootHeader *pIRH			= (SuperIndexRootHeader *)pbuffer;//index start
			pbuffer								+= 16;

			SubIndexRootHeader *pIR				= (SubIndexRootHeader *)pbuffer;
			pbuffer								+= 16;

			ReadIndexEntriesFromBuffer(pbuffer, pb, (int)len);
			return 0;
		}
		/// <summary>
		/// Parses an INDX buffer read from disk. It validates the update sequence, writes each
		/// sequence entry back over the last two bytes of its sector, and walks the entries that
		/// start OffsetIndexEntries + 24 bytes in.
		/// </summary>
		private unsafe int ReadIndexBuffer(byte *pbuffer)
		{
			IndexHeader *pAttrHeader					= (IndexHeader *)pbuffer;
			byte *pb									= pbuffer;

			//the buffer holds one sector for every update sequence entry except the first
			if((long)pAttrHeader->USNsize < 2)
				return -1;
			// Example: USNsize 9 means 8 sectors, or 4096 bytes; the sequence array and the first
			// entry must both fit inside that.
			long bufferlength							= ((long)pAttrHeader->USNsize - 1) * 512;
			if((long)pAttrHeader->USNoffset + 2 + ((long)pAttrHeader->USNsize - 1) * 2 > bufferlength ||
				(long)pAttrHeader->OffsetIndexEntries + 24 >= bufferlength)
				return -1;

			int blocksize								= (int)pAttrHeader->SizeIndexEntries;
			if(blocksize < 0 || (long)blocksize > bufferlength)
				blocksize								= (int)bufferlength;

			int USN_size								= pAttrHeader->USNsize * 2 - 2;
			int USN_pos									= pAttrHeader->USNoffset + 2;

			int mftsectorsize							= 512;
			// The tail of sector n (bytes 512n - 2 and 512n - 1) receives array entry n - 1; with
			// 8 sectors, bytes 510, 1022 and so on up to 4094 are restored.
			for(int usnidx=0; usnidx<USN_size/2; usnidx++)
			{
				*(ushort *)(pbuffer + (mftsectorsize * (usnidx+1) - 2))	= *((ushort *)(pbuffer + USN_pos) + usnidx);
			}

			pbuffer										+= ((int)pAttrHeader->OffsetIndexEntries + 24);

			ReadIndexEntriesFromBuffer(pbuffer, pb, blocksize);
			return 0;
		}
		/// <summary>
		/// Walks index entries from pbuffer, measuring positions from bpbuffer against blocksize.
		/// It stops at the first entry whose size is zero, above default_index_buffersize, not a
		/// multiple of 8, or runs past the block.
		/// </summary>
		private unsafe int ReadIndexEntriesFromBuffer(byte *pbuffer, byte *bpbuffer, int blocksize)
		{
			IndexEntry* pIndxEntry;
			do
			{
				pIndxEntry							= (IndexEntry*)pbuffer;

				if((long)(pbuffer - bpbuffer) + 16 > blocksize)
					break;

				if(pIndxEntry->Size <= 0 ||
					pIndxEntry->Size > this.default_index_buffersize ||
					pIndxEntry->Size % 8 != 0 ||
					(long)(pbuffer - bpbuffer) + pIndxEntry->Size > blocksize)
				{
					break;
				}

				// An entry holds a usable file name when it is at least 82 bytes plus the name,
				// with the name at offset 82; DOS-only names are skipped.
				if (pIndxEntry->Size >= 82 &&
					pIndxEntry->Size >= 82 + pIndxEntry->FileNameLength * 2 &&
					(pIndxEntry->NameSpace == 0  || pIndxEntry->NameSpace == 1 ||  pIndxEntry->NameSpace == 3))
				{
					///this is done to move indexed sector into unknown table
					//containing base info which is used to create extend from seconder tables

					bool blnfolder					= true;
					FileEntry filestruct			= GetFolderEntryFormInode(pIndxEntry, pbuffer, ref blnfolder);

					// Entries with real size 0 are kept as folders in FoldersFromIndexBuffers,
					// once per record number.
					if(blnfolder && filestruct.Name != "")
					{
						if(!this.FoldersFromIndexBuffers.Contains(filestruct.FileId))
							this.FoldersFromIndexBuffers.Add(filestruct.FileId ,filestruct);
					}

					string name					= GetEntryName((pbuffer + 82), pIndxEntry->FileNameLength);
					pbuffer								+= pIndxEntry->Size;

					// The key format is "parentRecord?name", the same key
					// SetMFTReferenceFromIndexEntries builds from a record.
					string key						= pIndxEntry->ParentMFTReference.ToString() + "?" + name;
					// If a record with this key is already held, its FileId is replaced by the
					// index's record number and the key is dropped; otherwise the number is kept
					// for records found later. Example: a held record at position 3 with FileId 40
					// and an index entry pointing at 57 becomes FileId 57.
					if(this.FileIndexEntries.Contains(key))
					{
						uint pos					= (uint)this.FileIndexEntries[key];
						if(pos <UnknownIndexEntries.Count)
						{
							FileEntry entry			= UnknownIndexEntries[(int)pos];
							if(entry.FileId != pIndxEntry->MFTReference)
							{
								entry.FileId		= pIndxEntry->MFTReference;
								UnknownIndexEntries.RemoveAt((int)pos);
								UnknownIndexEntries.Insert((int)pos, entry);
								this.FileIndexEntries.Remove(key);
							}
						}
					}
					else
					{
						if (!IndexEntries.Contains(key))
							IndexEntries.Add(key, pIndxEntry->MFTReference);
					}
				}
				else
				{
					pbuffer						+= pIndxEntry->Size;
				}
			}while(pbuffer - bpbuffer < blocksize);

			return 0;
		}
		/// <summary>
		/// Builds a folder FileEntry from an index entry's name, parent and times; a nonzero real
		/// size marks it as not a folder and returns an empty entry.
		/// </summary>
		private unsafe FileEntry GetFolderEntryFormInode(IndexEntry* inode_entry, byte* pbuffer, ref bool blnfolder)
		{
			FileEntry entry				= new FileEntry();
			try
			{

				pbuffer						= (byte *)(pbuffer + 82);//to go to the location where file name length exists
				string name					= GetEntryName(pbuffer, inode_entry->FileNameLength);
				if(inode_entry->SizeReal != 0)
				{
					blnfolder				= false;
					return entry;
				}
				entry.FileId					= inode_entry->MFTReference;
				entry.ParentId					= inode_entry->ParentMFTReference;
				entry.Name						= name;
				entry.Deleted					= false;
				entry.Extension					= "Folder";
				entry.Length					= 0;
				try
				{
					entry.CreateDateTime			= new DateTime((long)inode_entry->CreationTime).AddYears(1600);
					entry.AccessDateTime			= new DateTime((long)inode_entry->AccessTime).AddYears(1600);
					entry.UpdateDateTime			= new DateTime((long)inode_entry->ModificationTime).AddYears(1600);
					entry.FileFlags					= (short)(entry.FileFlags | GetAttributes((uint)inode_entry->FileFlags));
				}
				catch
				{}
			}
			catch(Exception e)
			{
				entry.Name						= "";
			}
			return entry;
		}
		/// <summary>
		/// Returns 1 when an index entry gave this parent and name a different record number, which
		/// is copied into the entry. Otherwise it returns 0 and records the key against the
		/// position where the caller will append the entry in UnknownIndexEntries.
		/// </summary>
		private int SetMFTReferenceFromIndexEntries(ref MFTEntry entry)
		{
			string key						= entry.MFTParentDir + "?" + entry.FileName;
			if(IndexEntries.Contains(key))
			{
				uint mftid					= (uint)IndexEntries[key];
				if(entry.MFTRecNumber != mftid)
				{
					entry.MFTRecNumber		= mftid;
					return 1;
				}
			}
			else
			{
				if(!this.FileIndexEntries.Contains(key))
					this.FileIndexEntries.Add(key, (uint)UnknownIndexEntries.Count);
			}
			return 0;
		}

		/// <summary>
		/// Returns the position of the first element that no other element exceeds, that is, of a
		/// maximum; [3, 7, 5] gives 1. A cnt of 0 returns 0.
		/// </summary>
		private int GetLargestIndex(ushort[] indexes, int cnt)
		{
			int index				= 0;
			int count				= 0;
			for(int outer=0; outer<cnt; outer++)
			{
				bool itis			= false;
				count				= 0;
				for(; count<cnt; count++)
				{
					if(indexes[outer] < indexes[count])
					{
						itis		= true;
					}
				}
				if(!itis && count == cnt)
				{
					index			= outer;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Swaps in place whenever the element at outer exceeds the one at inner, then returns the
		/// element left in slot cnt - 1; a cnt of 0 throws.
		/// </summary>
		private int SortIndexes(ushort[] indexes, int cnt)
		{
			for(int outer=0; outer<cnt-1; outer++)
			{
				for(int inner=1; inner<cnt; inner++)
				{
					if(indexes[outer] > indexes[inner])
					{
						ushort temp			= indexes[inner];
						indexes[inner]		= indexes[outer];
						indexes[outer]		= temp;
					}
				}
			}
			return indexes[cnt-1];
		}
		#endregion

		#region high level-most frequntly used-public read methods
		/// <summary>
		/// Loads the $MFT runs once; returns -1 only if that throws, so a null result still returns
		/// 0.
		/// </summary>
		public override int ConfigureForRecovery()
		{
			ulong file_size	= 0;
			try
			{
				if(MFTFileDataRuns == null)
					MFTFileDataRuns = InitializeMFTFileDataRuns();

			}
			catch
			{
				return -1;
			}
			return 0;
		}
		/// <summary>
		/// Finds the first data attribute or attribute list in the record at RelativeStartSector.
		/// Resident data is written straight to the stream and its length returned. Otherwise the
		/// runs, from this record or from each extension record, are copied out by
		/// RecoverOneMFTFileData, and CurrentFileDataRecover is returned.
		/// </summary>
		public override unsafe long RestoreFile(long RelativeStartSector, uint FileId, ulong FileLength, string FileFlags, ref FileStream stream, ref ProgressBar pbar, bool blnValidated)
		{
			byte[] temp				= objSReader.ReadSector(RelativeStartSector, 2);
			AttributeHeader *pAttribHeader;
			FileRecordHeader *pFileRecord;
			FileRecordHeader *pprFileRecord;

			ArrayList mftsectors			= new ArrayList();
			ArrayList nibbles				= new ArrayList();

			fixed(byte *pbuffer=temp)
			{
				byte *pb				= pbuffer;
				byte *pbr				= pbuffer;
				//record header
				pFileRecord				= (FileRecordHeader *)pb;
				pprFileRecord			= pFileRecord;

				//setting bytespersct fix up
				pb[510]					= pb[(*pFileRecord).NTFSheader.UsaOffset+2];//
				pb[511]					= pb[(*pFileRecord).NTFSheader.UsaOffset+3];//
				
				pb						+= (*pFileRecord).AttributeOffset;
				int cnt					= 0;
#region 'While' Unmanaged Context
				while(true)
				{
					pAttribHeader		= (AttributeHeader *) pb;

					// With an attribute list, the extension records' start sectors come from
					// SequencedBaseExtMFTsChain, which PostConfigureScan or LoadFileSystemMeta
					// fills; each extension record adds its runs to nibbles in order.
					if(pAttribHeader->AttributeType == 0x20)//attribute list which is big break as compared to mft
					{
						//have to replace attribute list by mft ids
						mftsectors						= (ArrayList)this.SequencedBaseExtMFTsChain[(uint)FileId];

						for(int index=0; index<mftsectors.Count; index++)
						{
							long mftsectorstart				= (long) mftsectors[index];

							byte[] mftentry					= objSReader.ReadSector(mftsectorstart, 2);
							byte[] datarun					= this.GetClusterChain(mftentry, ref FileLength, ref nibbles, false);
							if(datarun != null)
							{
								// Resident data in any extension record ends the restore at once.
								stream.Write(datarun, 0, datarun.Length);
								return datarun.Length;		
							}
						}
						this.RecoverOneMFTFileData(RelativeStartSector, ref nibbles, FileLength, FileFlags, ref stream, ref pbar, blnValidated, true);
						return this.CurrentFileDataRecover;
					}
					else if(pAttribHeader->AttributeType == 0x80)
					{
						byte[] mftentry					= objSReader.ReadSector(RelativeStartSector, 2);
						byte[] datarun					= this.GetClusterChain(mftentry, ref FileLength, ref nibbles, false);
						if(datarun != null)
						{
							stream.Write(datarun, 0, datarun.Length);
							return datarun.Length;		
						}
						this.RecoverOneMFTFileData(RelativeStartSector, ref nibbles, FileLength, FileFlags, ref stream, ref pbar, blnValidated, true);
						return this.CurrentFileDataRecover;
					}
					pb						+= (int)pAttribHeader->RecordLength;

					if(pAttribHeader->RecordLength <= 0 ||
						pAttribHeader->RecordLength % 8 != 0 ||
						pAttribHeader->RecordLength > (uint)BytesPerEntry)
					{
						return -1;
					}

					//used to prevent unallocated memory at end of sector buffer
					if((long)(pb - pbr) >= BytesPerEntry)//exceeding its limit
					{
						return -1;
					}

					// About 20 attributes are examined at most before giving up with -1.
					if(cnt++ >= 20)
						return -1;
				}
#endregion
			}			
		}
		/// <summary>
		/// Returns the record numbers of data-attribute pieces named in the record's attribute
		/// list, or an empty list if the record has none or cannot be read.
		/// </summary>
		private unsafe ArrayList GetMFTIdsFromFileRecord(long MFTStartSector)
		{
			ArrayList mftsectors			= new ArrayList();

			byte[] temp						= objSReader.ReadSector(MFTStartSector, 2);
			if(temp == null)
				return mftsectors;
			try
			{
				fixed(byte *pbuffer=temp)
				{
					AttributeHeader *pAttribHeader;
					FileRecordHeader *pFileRecord;
					byte *pb						= pbuffer;
					byte *pbr						= pbuffer;
					//record header
					pFileRecord						= (FileRecordHeader *)pb;
					//setting bytespersct fix up
					pb[510]							= pb[(*pFileRecord).NTFSheader.UsaOffset+2];//
					pb[511]							= pb[(*pFileRecord).NTFSheader.UsaOffset+3];//
					pb								+= (*pFileRecord).AttributeOffset;
					int cnt							= 0;
#region 'While' Unmanaged context
					while(true)
					{
						pAttribHeader					= (AttributeHeader *) pb;

						if(pAttribHeader->AttributeType == 0x20)//attribute list which is big break as compared to mft
						{
							mftsectors					= this.GetDataMFTs(pb);
							return mftsectors;
						}
						
						pb						+= (int)pAttribHeader->RecordLength;

						if(pAttribHeader->RecordLength <= 0 ||
							pAttribHeader->RecordLength % 8 != 0 ||
							pAttribHeader->RecordLength > (uint)BytesPerEntry)
						{
							return mftsectors;
						}

						//used to prevent unallocated memory at end of sector buffer
						if((long)(pb - pbr) >= BytesPerEntry)//exceeding its limit
						{
							return mftsectors;
						}

						if(cnt++ >= 20)
							return mftsectors;
					}
#endregion
				}
			}
			catch
			{
				return mftsectors;
			}
		}
		/// <summary>
		/// The attribute list may be stored inside the record or in clusters of its own.
		/// </summary>
		private unsafe ArrayList GetDataMFTs(byte* pbuffer)
		{
			ArrayList MFTSectors		= new ArrayList();
			AttributeHeader *pHeader	= (AttributeHeader *)pbuffer;
			if(pHeader->NonResFlag == 1)
			{
				GetDataMFTsFromNonResident(pbuffer, ref MFTSectors);
			}
			else
			{
				GetDataMFTsFromResident(pbuffer, ref MFTSectors);
			}
			return MFTSectors;
		}
		/// <summary>
		/// Resident list items start 24 bytes into the attribute, and each item's length leads to
		/// the next. Only type 0x80 items contribute their record reference, and a zero length
		/// returns -1.
		/// </summary>
		private unsafe int GetDataMFTsFromResident(byte* pbuffer, ref ArrayList mftstarts)
		{
			AttributeHeader *pHeader		= (AttributeHeader *)pbuffer;
			pbuffer							= (byte *)(pbuffer + 24);//location where length starts
			do
			{
				AttributeListItem *pAttrLstItem		= (AttributeListItem*)pbuffer;
				pbuffer								= (byte *)(pbuffer + (*pAttrLstItem).length);

				if((*pAttrLstItem).length == 0)
					return -1;

				if((*pAttrLstItem).type != 0x80)
				{
					continue;
				}
				mftstarts.Add((*pAttrLstItem).basefilereference);
			}while((long)(pbuffer - (byte*)pHeader) <= pHeader->RecordLength);
			return 0;
		}
		/// <summary>
		/// Decodes the list's own data runs and reads the first cluster of each. It walks items
		/// until the summed item lengths exceed the list's real size, and entlen carries over from
		/// one run to the next.
		/// </summary>
		private unsafe int GetDataMFTsFromNonResident(byte* pbuffer, ref ArrayList mftstarts)
		{
			ArrayList clusterslist			= new ArrayList();

			NonResUnNamedAttribHeader* pnonres		= (NonResUnNamedAttribHeader *)pbuffer;
			byte *pBuffStart			= pbuffer;
			pbuffer += (*pnonres).datarunoffset;
			AttributeListItem *pAttrLstItem;

			int cluster					= 0;
			int runs					= 0;

			uint size					= (uint)((*pnonres).sizereal);
			this.ExtractDataRuns(pbuffer, pBuffStart, size, ref clusterslist);

			int entlen					= 0;

			foreach(object obj in clusterslist)
			{
				DataNibble dn			= (DataNibble)obj;
				cluster				= dn.ClusterCount;
				runs				= dn.LogicalClusterNumber;

				long StartSector	= runs * this.BiosParam.intSectorPerCluster;
				byte[] temp			= objSReader.ReadSector(StartSector, (uint)this.BiosParam.intSectorPerCluster);
				fixed(byte *pbuff = temp)
				{
					byte *pb			= pbuff;
					do
					{
						pAttrLstItem			= (AttributeListItem*)pb;
						pb						= (byte *)(pb + (*pAttrLstItem).length);
						entlen					+= (*pAttrLstItem).length;
						
						if((*pAttrLstItem).length == 0)
							return -1;

						if((*pAttrLstItem).type != 0x80)
						{
							continue;
						}

						mftstarts.Add((*pAttrLstItem).basefilereference);
					}while(entlen <= size);
				}
			}
			return 0;
		}

		/// <summary>
		/// Copies a non-resident file's runs to the stream until FileLength bytes are written,
		/// skipping sparse runs (cluster 0). With 'C' in FileFlags, a run followed by a sparse run
		/// of lrv clusters ends in a compression unit whose last 16 - lrv clusters are decompressed
		/// by objCompEngine. When blnValidated is false, zero-filled buffers of the same size are
		/// written instead of the data read.
		/// </summary>
		public long RecoverOneMFTFileData(long RelativeStartSector, ref ArrayList clusterlist, ulong FileLength, string FileFlags, ref FileStream stream, ref ProgressBar pbar, bool blnValidated, bool blnLastMft)
		{
			try
			{
				ulong cntRemBytes			= 0;
				ulong sectorcount			= 0;
				
				cntRemBytes					= FileLength;
				// Bytes are rounded up to whole sectors: 1000 bytes at 512 per sector need 2.
				sectorcount					= cntRemBytes/(ulong)this.BytesPerSector;

				if(cntRemBytes % (ulong)this.BytesPerSector != 0)
					sectorcount++;

				//calculation residue chunck block from last cluster
				int clustercount			= (int)(sectorcount / this.BiosParam.intSectorPerCluster);
				clustercount++;
				int clstrcntresidue			= 0;

				//loop variables
				int count					= 0;
				int clstrcnt				= 0;
				int dndx					= clusterlist.Count;
				int drunidx					= 0;

				DataNibble dm				= new DataNibble();
				DataNibble dmnext			= new DataNibble();
				int mod						= 0;
				int lrv						= 0;
				uint rescounter				= 0;
				ulong previoussize			= 0;
				bool blnmaxreached			= false;


				for(int index=0; index<dndx && !blnmaxreached; index++)
				{
					dm							= (DataNibble)clusterlist[index];
					count						= dm.ClusterCount;
					clstrcnt					= dm.LogicalClusterNumber;
					if(clstrcnt == 0)
						continue;
					drunidx						= index + 1;

					dmnext.ClusterCount			= 0;
					dmnext.LogicalClusterNumber = 0;
					lrv							= 0;
					mod							= 0;
					if(drunidx < dndx)
					{
						dmnext					= (DataNibble)clusterlist[index + 1];
						if(dmnext.LogicalClusterNumber == 0)
						{
							lrv					= dmnext.ClusterCount;
							// Example: a run followed by a sparse run of 12 clusters gives mod 4,
							// so with compression those 4 clusters are left out of the plain copy
							// and decompressed below.
							mod					= 16 - lrv;
						}
					}					
					//sectors in one data clusetr run
					if(FileFlags.Contains("C"))
						count					-= mod;
					
					int sectorstoread			= count * this.BiosParam.intSectorPerCluster;
					
					// Each run's read is capped at the file's sector count.
					if(sectorstoread > (int)sectorcount)
						sectorstoread			= (int)sectorcount;
					
					int cntsctrs				= 0;
					int toread					= 0;

					int clstr					= clstrcnt * this.BiosParam.intSectorPerCluster;
					for(cntsctrs=0; cntsctrs<sectorstoread; cntsctrs+=(int)SecPerBuffHit)
					{
						toread					= sectorstoread - cntsctrs;

						if(toread > SecPerBuffHit)
							toread				= (int)SecPerBuffHit;

						byte[] buffer			= objSReader.ReadSector(clstr, (uint)toread);
						if (buffer == null)
						{
							// A failed read ends the copy and returns 0.
							return 0;
						}
						if(!blnValidated)
							buffer				= new Byte[toread * this.BytesPerSector];

						// Each write is capped at the bytes still owed, so the last chunk is
						// trimmed to FileLength.
						previoussize			= FileLength - (ulong)this.CurrentFileDataRecover;
						if(previoussize >= (ulong)buffer.Length)
							previoussize		= (ulong)buffer.Length;

						stream.Write(buffer , 0 , (int)previoussize);
						this.CurrentFileDataRecover					+= (long)previoussize;

						if((ulong)this.CurrentFileDataRecover > FileLength)
						{
							blnmaxreached		= true;
							return -1;
						}

						clstr					+= toread;
						clstrcnt				+= toread/this.BiosParam.intSectorPerCluster;
					}

					if(FileFlags.Contains("C") && mod > 0)
					{
						if(clustercount < mod)
							clustercount			= mod;

						int diff					= (int)clustercount-(int)clstrcntresidue; 
						int tempsize				= 0;
						int toread_res				= 0;

						int clstr_res				= clstrcnt * this.BiosParam.intSectorPerCluster;
						// With fewer than 16 clusters left, that many are read and decompressed to
						// the bytes still owed; otherwise a full unit of 16 clusters is read and
						// decompressed to 16 clusters' worth.
						if(diff < 16)
						{
							toread_res				= diff * this.BiosParam.intSectorPerCluster;
							tempsize				= (int)((long)FileLength - this.CurrentFileDataRecover);
						}
						else
						{
							tempsize				= this.BiosParam.intSectorPerCluster * 16 * BytesPerSector;
							toread_res				= this.BiosParam.intSectorPerCluster * 16;
						}

						byte[] resbuffer			= this.objSReader.ReadSector(clstr_res, (uint)toread_res);
						resbuffer					= this.objCompEngine.Decompress(resbuffer, tempsize);

						previoussize				= FileLength - (ulong)this.CurrentFileDataRecover;
						if(previoussize >= (ulong)resbuffer.Length)
							previoussize			= (ulong)resbuffer.Length;

						stream.Write(resbuffer , 0 , (int)previoussize);
						this.CurrentFileDataRecover					+= (long)previoussize;

						clstrcntresidue				+= mod;
						rescounter					+= (uint)mod;
					}
					clstrcntresidue				+= count;
					if(blnmaxreached)//limit exceeds therefore stop reading
					{
						pbar.Value		= 0;
						return -1;
					}
				}
			}
			catch(Exception e)
			{
				if(IsDebug)
					MessageBox.Show(e.Source + "\n\n" + e.Message + "\n\n" + e.StackTrace , "Error" , MessageBoxButtons.OK , MessageBoxIcon.Error);
			}

			// CurrentFileDataRecover is a running total that this method only adds to.
			return CurrentFileDataRecover;
		}
		#endregion

		#region easy and systemized access methods
		/// <summary>
		/// Cluster 100 at 8 sectors per cluster is sector 800; returns -1 when the boot parameters
		/// are not valid.
		/// </summary>
		public override long GetEquivalentSector(uint ClusterNumber)
		{
			if(!BiosParam.blnValid)
				return -1;
			return (long)ClusterNumber * BiosParam.intSectorPerCluster;
		}
		/// <summary>
		/// Integer division: sector 805 at 8 sectors per cluster is cluster 100; returns 0 when the
		/// parameters are not valid.
		/// </summary>
		public override uint GetEquivalentCluster(long SectorNumber)
		{
			if(!BiosParam.blnValid)
				return 0;
			return (uint)(SectorNumber/(long)BiosParam.intSectorPerCluster);
		}
		/// <summary>
		/// Turns a record number into its start sector. With more than one $MFT run,
		/// GetVirtualMFTNumber finds the run and the record's position in it; otherwise records are
		/// counted from MFTClusterNumber.
		/// </summary>
		private long GetSecondryMFTStartSector(uint MFTEntryNumber)
		{
			long MFTStartSector		= (long)0;
			if(MFTFileDataRuns != null)
			{
				if(MFTFileDataRuns.Count > 1)
				{
					ulong VirClusterNumber		= 0;
					uint relative				= 0;
					GetVirtualMFTNumber(MFTEntryNumber, ref VirClusterNumber, ref relative);
					MFTStartSector				= (long)VirClusterNumber * BiosParam.intSectorPerCluster + (long)(((ulong)(BytesPerEntry) * (ulong)relative)/(ulong)BiosParam.intBytesPerSector);
				}
				else
					MFTStartSector			= (long)BiosParam.MFTClusterNumber * BiosParam.intSectorPerCluster + (long)(((ulong)(BytesPerEntry) * (ulong)MFTEntryNumber)/(ulong)BiosParam.intBytesPerSector);
			}
			else
				MFTStartSector			= (long)BiosParam.MFTClusterNumber * BiosParam.intSectorPerCluster + (long)(((ulong)(BytesPerEntry) * (ulong)MFTEntryNumber)/(ulong)BiosParam.intBytesPerSector);
			return MFTStartSector;
		}
		/// <summary>
		/// MFTEntrySize is records per cluster (8 sectors per cluster / 2 sectors per record = 4).
		/// The record's cluster index in the $MFT picks the run, and records in earlier runs are
		/// subtracted. Example: runs of 100 and 50 clusters, record 500: cluster 125 is past the
		/// first run, so the second run is used and the record is 100th in it (500 - 400). A record
		/// in the first run uses MFTClusterNumber.
		/// </summary>
		private int GetVirtualMFTNumber(uint MFTEntryNumber, ref ulong VirtualClusterNumber, ref uint VirtualEntryNumber)
		{
			double MFTEntrySize				= (double)BiosParam.intSectorPerCluster/(double)(BytesPerEntry/BiosParam.intBytesPerSector);
			uint MultiEntryNumber			= (uint)((double)MFTEntryNumber/(MFTEntrySize));
			uint CntClusterMap				= 0;
			uint CntRealEntryMap			= 0;

			DataNibble dnmap				= new DataNibble();
			for(int idx=0; idx<MFTFileDataRuns.Count; idx++)
			{
				DataNibble dn					= (DataNibble)MFTFileDataRuns[idx];
				CntClusterMap					+= (uint)dn.ClusterCount;

				if(CntClusterMap >= MultiEntryNumber)
				{
					if(idx > 0)
						dnmap					= (DataNibble)MFTFileDataRuns[idx];
					else
					{
						dnmap.ClusterCount		= 0;
						dnmap.LogicalClusterNumber= (int)BiosParam.MFTClusterNumber;
					}
					break;
				}
				CntRealEntryMap					+= (uint)((double)dn.ClusterCount * MFTEntrySize);
			}
			// If no run reaches the record's cluster, dnmap stays zeroed and cluster 0 is
			// returned.
			VirtualClusterNumber			= (ulong)dnmap.LogicalClusterNumber;
			VirtualEntryNumber				= MFTEntryNumber - CntRealEntryMap;
			return 0;
		}
		/// <summary>
		/// Copies len bytes from Source to pDest and returns len.
		/// </summary>
		private unsafe int CopyBuffer(byte *pDest, byte[] Source, int len)
		{
			int count					= 0;
			fixed( byte *pSource = Source)
			{
				byte *pSou = pSource;
				for(count=0; count<len; count++)
				{
					*pDest						= *pSou;
					pDest					= (byte *) (pDest + 1);
					pSou					= (byte *) (pSou + 1);
				}
			}
			return count;
		}
		/// <summary>
		/// Finds the data attribute in an extension record and returns its size: the content length
		/// if resident, or the real size at offset 48 if not. Returns 0 if no data attribute is
		/// found within the record or 20 steps.
		/// </summary>
		public unsafe ulong GetFileSizeFromSecondryEntry(byte[] secodnry_mft_sector_data)
		{		
			AttributeHeader *pAttribHeader;
			FileRecordHeader *pFileRecord;
			//record header
			fixed(byte *pstart = secodnry_mft_sector_data)
			{
				byte *pb						= pstart;
				byte *pbr						= pstart;

				pFileRecord						= (FileRecordHeader *)pb;

				pb[510]							= pb[(*pFileRecord).NTFSheader.UsaOffset+2];//
				pb[511]							= pb[(*pFileRecord).NTFSheader.UsaOffset+3];//
				pb								+= (*pFileRecord).AttributeOffset;
				int cnt							= 0;
				while(true)
				{
					pAttribHeader				= (AttributeHeader *) pb;
					//adjusting headers
					if(pAttribHeader->AttributeType == 0x80)
					{
						break;
					}

					pb							+= (int)pAttribHeader->RecordLength;
					if(pAttribHeader->RecordLength == 0)
						return 0;
					//used to prevent unallocated memory at end of sector buffer
					if((long)(pb - pbr) >= BytesPerEntry)//exceeding its limit
						return 0;

					if(cnt++ >= 20)
						return 0;
				}
				byte *attributestart			= pb;
				ushort contentoffset			= 0;				
				pb							+= 16;//moving to non resident flag position
				if(pAttribHeader->NonResFlag == 0)//resident
				{
					uint residentsize			= *(uint *)pb;		
					
					pb							+= 8;
					return residentsize;
				}
				else if(pAttribHeader->NonResFlag == 1)//non resident
				{
					pb						+= 16;//moving to the content offset position which is 32 bytes in case of nonresident

					contentoffset				= *(ushort *)pb;		
					//moving to non resident attribute
					pb							+= 16;
				}

				ulong filesize					= (ulong)*(long *)pb;
				return filesize;
			}
		}
		/// <summary>
		/// Reads the runs of record 0, the $MFT itself, at its first cluster.
		/// </summary>
		public ArrayList InitializeMFTFileDataRuns()
		{
			uint MFTStartSector				= 0;
			MFTStartSector					= (uint)(BiosParam.MFTClusterNumber * BiosParam.intSectorPerCluster);
			return GetMFTFileDataRuns(MFTStartSector);
		}
		/// <summary>
		/// Sums every run's clusters, sparse ones included, and converts them to bytes: 64 + 32
		/// clusters at 8 sectors of 512 bytes give 393216.
		/// </summary>
		private ulong CalculateSizeFromDataRuns(ArrayList datarunslist)
		{
			ulong file_size					= 0;
			if(datarunslist == null)
				return file_size;
			if(datarunslist.Count <= 0)
				return file_size;
			uint clustercnt					= 0;
			for(int index=0; index<datarunslist.Count; index++)
			{
				DataNibble dn				= (DataNibble)datarunslist[index];
				clustercnt					+= (uint)dn.ClusterCount;
			}
			file_size						= clustercnt * this.BiosParam.intSectorPerCluster * (ulong)BytesPerSector; 
			return file_size;
		}
		/// <summary>
		/// Collects a record's data runs. With an attribute list, the runs of each extension record
		/// it names are appended in list order; otherwise the record's own data attribute is
		/// decoded. Returns null on a failed read or an exception, and possibly an empty list.
		/// </summary>
		private unsafe ArrayList GetMFTFileDataRuns(long EntryStartSector)
		{
			ulong FileSize					= 0;
			try
			{
				byte[] temp				= objSReader.ReadSector(EntryStartSector, 2);
				if(temp == null)
					return null;
				AttributeHeader *pAttribHeader;
				FileRecordHeader *pFileRecord;
				ArrayList mftsectors			= new ArrayList();
				ArrayList nibbles				= new ArrayList();
				fixed(byte *pbuffer=temp)
				{
					byte *pb				= pbuffer;
					byte *pbr				= pbuffer;
					//record header
					pFileRecord				= (FileRecordHeader *)pb;
					//setting bytespersct fix up
					pb[510]					= pb[(*pFileRecord).NTFSheader.UsaOffset+2];//
					pb[511]					= pb[(*pFileRecord).NTFSheader.UsaOffset+3];//
					pb						+= (*pFileRecord).AttributeOffset;

					int cnt					= 0;
					while(cnt++ <= 20)
					{//search initial 20 possitions
						pAttribHeader		= (AttributeHeader *) pb;
						if(pAttribHeader->AttributeType == 0x20)//attribute list which is big break as compared to mft
						{
							mftsectors					= this.GetDataMFTs(pb);
							bool better					= false;

							for(int index=0; index<mftsectors.Count; index++)
							{
								if(index == mftsectors.Count - 1)
									better				= true;

								// Extension record numbers are located through the $MFT runs known
								// so far.
								long mftentrystart		= this.GetSecondryMFTStartSector((uint)mftsectors[index]);

								byte[] mftentry			= objSReader.ReadSector(mftentrystart, 2);
								this.GetClusterChain(mftentry, ref FileSize, ref nibbles, false);
							}
							return nibbles;
						}
						else if(pAttribHeader->AttributeType == 0x80)
						{//first datarun start position directly in MFT entry
							this.GetClusterChain(temp, ref FileSize, ref nibbles, true);
							return nibbles;
						}
						pb						+= (int)pAttribHeader->RecordLength;

						if(pAttribHeader->RecordLength <= 0 ||
							pAttribHeader->RecordLength % 8 != 0 ||
							pAttribHeader->RecordLength > (uint)BytesPerEntry)
						{
							return nibbles;
						}

						//used to prevent unallocated memory at end of sector buffer
						if((long)(pb - pbr) >= BytesPerEntry)//exceeding its limit
						{
							return nibbles;
						}
					}
				}
				return nibbles;
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// Decodes a record's data attribute into FirstCluster, the total cluster count and
		/// BlockSize, which is the real size divided by the clusters. When no run is found the
		/// outputs stay as passed in, and 0 is still returned.
		/// </summary>
		private unsafe int GetMFTFileParams(long MFTSectorNumber, ref ulong FileSize, ref int cntClusters, ref int BlockSize, ref int FirstCluster)
		{
			byte[] temp					= objSReader.ReadSector(MFTSectorNumber, 2);
			if(temp == null)
				return -1;
			AttributeHeader *pAttribHeader;
			FileRecordHeader *pFileRecord;
			ArrayList clusterslist		= new ArrayList();
			ArrayList nibbles			= new ArrayList();

			fixed(byte *pbuffer=temp)
			{
				byte *pb				= pbuffer;
				byte *pbr				= pbuffer;
				//record header
				pFileRecord				= (FileRecordHeader *)pb;
				//setting bytespersct fix up
				pb[510]					= pb[(*pFileRecord).NTFSheader.UsaOffset+2];//
				pb[511]					= pb[(*pFileRecord).NTFSheader.UsaOffset+3];//
				pb						+= (*pFileRecord).AttributeOffset;
#region Managed section
				int cnt					= 0;
				while(cnt++ <= 20)
				{//search initial 20 possitions
					pAttribHeader		= (AttributeHeader *) pb;
					//adjusting headers
					if(pAttribHeader->AttributeType == 0x80)
					{
						GetClusterChain(temp, ref FileSize, ref nibbles, true);
						break;
					}
					pb						+= (int)pAttribHeader->RecordLength;

					if(pAttribHeader->RecordLength <= 0 ||
						pAttribHeader->RecordLength % 8 != 0 ||
						pAttribHeader->RecordLength > (uint)BytesPerEntry)
					{
						break;
					}

					//used to prevent unallocated memory at end of sector buffer
					if((long)(pb - pbr) >= BytesPerEntry)//exceeding its limit
					{
						break;
					}
				}
#endregion
			}
			if(nibbles.Count > 0)
			{
				DataNibble fnibbles			= (DataNibble)nibbles[0];
				FirstCluster				= fnibbles.LogicalClusterNumber;
				cntClusters					= this.ClusterCount(nibbles);
				BlockSize					= (int)(FileSize / (ulong)cntClusters);
				return 0;
			}
			return 0;
		}
		/// <summary>
		/// Decodes $MFTMirr the same way, then remembers where the mirror record was found,
		/// computes where its data starts and decodes the record there, which overwrites the
		/// outputs with that record's values. Returns -1 when the mirror gives no runs.
		/// </summary>
		private unsafe int GetMFTMirrFileParams(long MMFTSectorNumber, ref ulong FileSize, ref int cntClusters, ref int BlockSize, ref int FirstCluster)
		{
			byte[] temp					= objSReader.ReadSector(MMFTSectorNumber, 2);
			if(temp == null)
				return -1;
			AttributeHeader *pAttribHeader;
			FileRecordHeader *pFileRecord;
			ArrayList clusterslist		= new ArrayList();
			ArrayList nibbles			= new ArrayList();

			fixed(byte *pbuffer=temp)
			{
				byte *pb				= pbuffer;
				byte *pbr				= pbuffer;
				//record header
				pFileRecord				= (FileRecordHeader *)pb;
				//setting bytespersct fix up
				pb[510]					= pb[(*pFileRecord).NTFSheader.UsaOffset+2];//
				pb[511]					= pb[(*pFileRecord).NTFSheader.UsaOffset+3];//
				pb						+= (*pFileRecord).AttributeOffset;
				int cnt					= 0;
				while(cnt++ <= 20)
				{//search initial 20 possitions
					pAttribHeader		= (AttributeHeader *) pb;
					//adjusting headers
					if(pAttribHeader->AttributeType == 0x80)
					{
						GetClusterChain(temp, ref FileSize, ref nibbles, true);
						break;
					}
					pb						+= (int)pAttribHeader->RecordLength;

					if(pAttribHeader->RecordLength <= 0 ||
						pAttribHeader->RecordLength % 8 != 0 ||
						pAttribHeader->RecordLength > (uint)BytesPerEntry)
					{
						break;
					}
					//used to prevent unallocated memory at end of sector buffer
					if((long)(pb - pbr) >= BytesPerEntry)//exceeding its limit
					{
						break;
					}
				}
			}
			long original_sector			= 0;
			if(nibbles.Count > 0)
			{
				DataNibble fnibbles			= (DataNibble)nibbles[0];
				FirstCluster				= fnibbles.LogicalClusterNumber;
				cntClusters					= this.ClusterCount(nibbles);
				BlockSize					= (int)(FileSize / (ulong)cntClusters);
				int sec_per_block			= BlockSize/this.BytesPerSector;
				original_sector				= (long)FirstCluster * sec_per_block;
				this.MirrMFTSector			= MMFTSectorNumber;
				GetMFTFileParams(original_sector, ref FileSize, ref cntClusters, ref BlockSize, ref FirstCluster);
				return 0;
			}
			return -1;
		}
		//----------------------------------------------------------------------------------------
		//  SOME END USER ROUTINES AFTER SCANNING DIRECTORYS
		//----------------------------------------------------------------------------------------
		public override int LoadFileSystemMeta(StreamReader reader)
		{
			//STRUCTURE OF SNAPSHOT
			//DIRECTORY ENTRIES
			//FINISH
			//MFTNumber:sthfilesector,sthfilesector,sthfilesector,...
			//FFFF
			//SEQUENCE ENDS

			string str							= "";
			char[] tok							= new char[]{':'};
			char[] tok2							= new char[]{','};
			// The base section is read first. The rest of the stream holds "id:sector,sector,..."
			// lines up to FFFF, which replace SequencedBaseExtMFTsChain.
			base.LoadFileSystemMeta(reader);

			this.SequencedBaseExtMFTsChain				= new Hashtable();
			//reading sequencedbasexernalmftchain
			while(true)
			{
				str								= reader.ReadLine();
				if(str == "FFFF")
					return 0;
				string[] spts					= str.Split(tok);

				uint id							= uint.Parse(spts[0]);
				string sta						= spts[1];
				string[] secs					= sta.Split(tok2);
				ArrayList starts					= new ArrayList();
				for(int i=0; i<secs.Length; i++)
				{
					starts.Add(long.Parse(secs[i]));
				}
				this.SequencedBaseExtMFTsChain.Add(id, starts);
			}
		}
		public override int WriteFileSystemMeta(StreamWriter writer)
		{
			//STRUCTURE OF SNAPSHOT
			//DIRECTORY ENTRIES
			//FINISH

			//MFTNumber:sthfilesector,sthfilesector,sthfilesector,...
			//FFFF
			//SEQUENCE ENDS

			uint id;
			ArrayList starts;
			string valuestring;
			int lmt				= 0;
			base.WriteFileSystemMeta(writer);
			foreach(object obj in this.SequencedBaseExtMFTsChain.Keys)
			{
				id				= (uint)obj;
				starts			= (ArrayList)this.SequencedBaseExtMFTsChain[id];
				// Each list is written as the id, ':' and the sectors separated by ',', the last
				// one without a trailing comma; stored lists are never empty, so starts[lmt]
				// exists.
				valuestring		= id.ToString() + ((char)58);
				lmt				= starts.Count - 1;
				for(int indx=0; indx<lmt; indx++)
				{
					valuestring			+= starts[indx].ToString() + ((char)44);
				}
				valuestring			+= starts[lmt];
				writer.WriteLine(valuestring);
			}
			// FFFF closes the section that LoadFileSystemMeta reads.
			writer.WriteLine("FFFF");
			return 0;
		}
		private int ClusterCount(ArrayList DataNibbles)
		{
			int cntClusters			= 0;
			if(DataNibbles == null)
				return 0;
			foreach(object Nibble in DataNibbles)
			{
				DataNibble dn		= (DataNibble)Nibble;
				cntClusters			+= dn.ClusterCount;
			}
			return cntClusters;
		}
		/// <summary>
		/// Reads one whole cluster; for example, cluster 100 at 8 sectors per cluster reads sectors
		/// 800 to 807.
		/// </summary>
		public override byte[] GetClusterData(uint StartCluster)
		{
			long StartSector		= StartCluster * (int)BiosParam.intSectorPerCluster;
			byte[] temp				= objSReader.ReadSector(StartSector, (uint)BiosParam.intSectorPerCluster);
			return temp;
		}
		/// <summary>
		/// Gathers a record's runs, from the extension records in SequencedBaseExtMFTsChain when it
		/// has an attribute list, or from its own data attribute otherwise. FragmentsCount is the
		/// number of runs; FunctionOption 0 returns single cluster numbers, and any other value
		/// returns the runs.
		/// </summary>
		public override unsafe ArrayList GetFileClustersList(long RelativeStartSector, uint FileId, ref int FragmentsCount, int FunctionOption)
		{
			byte[] temp				= objSReader.ReadSector(RelativeStartSector, 2);

			AttributeHeader *pAttribHeader;
			FileRecordHeader *pFileRecord;
			ArrayList clusters		= new ArrayList();
			ArrayList nibbles		= new ArrayList();
	
			ulong FileSize          = 0;

			fixed(byte *pbuffer=temp)
			{
				byte *pb				= pbuffer;
				byte *pbr				= pbuffer;
				//record header
				pFileRecord				= (FileRecordHeader *)pb;
				//setting bytespersct fix up
				pb[510]					= pb[(*pFileRecord).NTFSheader.UsaOffset+2];//
				pb[511]					= pb[(*pFileRecord).NTFSheader.UsaOffset+3];//
				pb						+= (*pFileRecord).AttributeOffset;

				int cnt					= 0;
				while(cnt++ <= 20)
				{//search initial 20 possitions
					pAttribHeader		= (AttributeHeader *) pb;
					//adjusting headers
					if(pAttribHeader->AttributeType == 0x20)
					{//get ids from attributelist then move to directly to there actual offset
						// This path needs the sequence built after a scan; after collecting these
						// runs, the walk continues through the base record's attributes.
						clusters						= (ArrayList)this.SequencedBaseExtMFTsChain[(uint)FileId];
						for(int index=0; index<clusters.Count; index++)
						{
							long mftsectorstart				= (long) clusters[index];

							byte[] mftentry					= objSReader.ReadSector(mftsectorstart, 2);
							byte[] datarun					= this.GetClusterChain(mftentry, ref FileSize, ref nibbles, false);
						}
					}
					if(pAttribHeader->AttributeType == 0x80)
					{

						byte[] mftentry					= objSReader.ReadSector(RelativeStartSector, 2);
						byte[] datarun					= this.GetClusterChain(mftentry, ref FileSize, ref nibbles, false);
						break;
					}
					pb						+= (int)pAttribHeader->RecordLength;

					if(pAttribHeader->RecordLength <= 0 ||
						pAttribHeader->RecordLength % 8 != 0 ||
						pAttribHeader->RecordLength > (uint)BytesPerEntry)
					{
						break;
					}
					//used to prevent unallocated memory at end of sector buffer
					if((long)(pb - pbr) >= BytesPerEntry)//exceeding its limit
					{
						break;
					}
				}
			}
			FragmentsCount					= nibbles.Count;
			if(FunctionOption == 0)
				return GetContigiousClusterList(nibbles);
			else
				return nibbles;
		}
		/// <summary>
		/// Expands runs into single cluster numbers, skipping sparse runs: cluster 100 for 3
		/// clusters gives 100, 101 and 102.
		/// </summary>
		private ArrayList GetContigiousClusterList(ArrayList datanibbleslist)
		{
			ArrayList clusters				= new ArrayList();
			for(int index=0; index<datanibbleslist.Count; index++)
			{
				DataNibble nibbles			= (DataNibble)datanibbleslist[index];
				if(nibbles.LogicalClusterNumber == 0)
					continue;
				for(int cnt=0; cnt<nibbles.ClusterCount; cnt++)
				{
					clusters.Add((uint)(nibbles.LogicalClusterNumber + cnt));
				}
			}
			return clusters;
		}
		/// <summary>
		/// Finds the first data attribute in a record buffer. Resident data is returned as a byte
		/// array. For non-resident data the runs are appended to clusterchain, FileSize is set to
		/// the real size when blnUpdateSize is true, and null is returned. Null also means no data
		/// attribute was found.
		/// </summary>
		private unsafe byte[] GetClusterChain(byte[] buffer, ref ulong FileSize, ref ArrayList clusterchain, bool blnUpdateSize)
		{
			if(buffer == null)
				return null;

			AttributeHeader *pAttribHeader;
			FileRecordHeader *pFileRecord;

			fixed(byte *pbuffer=buffer)
			{
				byte *pb					= pbuffer;
				byte *pbr					= pbuffer;
				//record header
				pFileRecord					= (FileRecordHeader *)pb;
				//setting bytespersct fix up
				pb[510]						= pb[(*pFileRecord).NTFSheader.UsaOffset+2];//
				pb[511]						= pb[(*pFileRecord).NTFSheader.UsaOffset+3];//
				pb							+= (*pFileRecord).AttributeOffset;
#region while, managed section
				int cnt						= 0;
				while(true)
				{
					pAttribHeader			= (AttributeHeader *) pb;
					//adjusting headers
					if(pAttribHeader->AttributeType == 0x80)
					{
						break;
					}
					pb						+= (int)pAttribHeader->RecordLength;
					if(pAttribHeader->RecordLength == 0)
						return null;
					//used to prevent unallocated memory at end of sector buffer
					if((long)(pb - pbr) >= BytesPerEntry)//exceeding its limit
						return null;

					if(cnt++ >= 20)
						return null;
				}
				//encountering with exact file data
				byte *pAttrStd		= pb;
				ushort contentoffset		= 0;
				pAttrStd				+= 16;
				if(pAttribHeader->NonResFlag == 0)//resident
				{
					uint datalength	= *(uint *)pAttrStd;
					pAttrStd			+= 8;
					return this.GetResidentFileData(pAttrStd, datalength);
				}
				else if(pAttribHeader->NonResFlag == 1)//non resident
				{
					// The run list offset sits at byte 32 of a non-resident header, and the real
					// size at byte 48.
					pAttrStd			+= 16;//moving to the content offset position which is 32 bytes in case of nonresident

					contentoffset		= *(ushort *)pAttrStd;
					//moving to non resident attribute
					pAttrStd			+= 16;
				}
				if(blnUpdateSize)
					FileSize				= (ulong)*(long *)pAttrStd;
				//just moving to get cluster nibbles
				pAttrStd					= pb;
				pAttrStd					+= contentoffset;

				this.ExtractDataRuns(pAttrStd, pb, pAttribHeader->RecordLength, ref clusterchain);
#endregion
			}
			return null;
		}
		/// <summary>
		/// Decodes an NTFS run list. Each header byte gives the length field size in its low nibble
		/// and the offset field size in its high nibble; offsets are signed and relative to the
		/// previous run, so pcount holds absolute clusters. Example: 21 18 34 56 is a run of 0x18
		/// clusters at 0x5634. A zero header ends the list, and an offset size of 0 makes a sparse
		/// run at cluster 0.
		/// </summary>
		private unsafe void ExtractDataRuns(byte *pbuffer, byte *pDataAttrStart, uint len, ref ArrayList clusterchain)
		{
			byte FirstByte			= 153;
			int pcount				= 0;
			ulong prevclsrlen		= 0;
			int count				= 0;
			DataNibble nbl			= new DataNibble();
			do//data runs list
			{
				FirstByte				= *pbuffer;
				if(FirstByte == 0)
				{
					pbuffer					= (byte *)(pbuffer + 1);
					break;
				}

				byte cnt					= (byte)(FirstByte & 0x0F);		//counting actual bits
				byte pos					= (byte)((FirstByte & 0xF0)>>4);//for location values
	
				pbuffer					= (byte *)(pbuffer + 1);	//Data Runs
				// A length field over 4 bytes is skipped by consuming only its header byte, and
				// decoding resumes at the next byte.
				if( cnt > 4 )//cnt > 4  => if cnt is more than 4 bytes just neglect
					continue;

				count					= this.GetNumber(pbuffer, cnt);
				// GetNumber sign-extends, so a 1-byte length of 0x80 comes back as -128; adding
				// 256 restores 128.
				if(count < 0 && cnt < 4)//a run length is unsigned
					count					+= 1 << (cnt * 8);
				pbuffer					= (byte *)(pbuffer + cnt);

				if(pos == 0)//sparce files
				{
					nbl.LogicalClusterNumber= 0;
					nbl.ClusterCount		= count;
					clusterchain.Add(nbl);
				}
				else
				{
					pcount					+= this.GetNumber(pbuffer, pos);
					pbuffer					= (byte *)(pbuffer + pos);
					prevclsrlen				= (ulong)(pbuffer - pDataAttrStart);

					if(prevclsrlen > len)
						return;

					nbl.LogicalClusterNumber= pcount;
					nbl.ClusterCount		= count;
					clusterchain.Add(nbl);
				}
			}while((long)(pbuffer - pDataAttrStart) <= (long)len);
		}
		private unsafe byte[] GetResidentFileData(byte *pbuffer, uint length)
		{
			byte[] buffer					= new byte[length];

			fixed(byte *pourbuffer = buffer)
			{
				byte *pourb					= pourbuffer;
				for(long index=0; index<length; index++)
				{
					*pourb					= *pbuffer;
					pourb					= (byte *)(pourb + 1);
					pbuffer					= (byte *)(pbuffer + 1);
				}
			}			
			return buffer;
		}
		/// <summary>
		/// Reads Number little-endian bytes and sign-extends from the top byte. Example: the single
		/// byte 0xFE gives 254, then 255 - 254 + 1 = 2, negated to -2; the 2 bytes 00 80 give
		/// -32768.
		/// </summary>
		private unsafe int GetNumber(byte* pbuffer, byte Number)
		{
			long actual_number														= 0;
			sbyte signed															= 0;
			int ret																	= 0;
			for(byte index=0; index<Number; index++)
			{
				int val																= *pbuffer;
				signed																= (sbyte)val;
				val																	= val << (index*8);
				actual_number														+= val;

				pbuffer																= (byte*)(pbuffer + 1);
			}
			//be very carefull with so called unsigned number should be same in all environ
			if(signed < 0)
			{
				long higher_bits													= actual_number;
				switch(Number)
				{
					case 1:
						higher_bits													= higher_bits | 0xFF;
						break;
					case 2:
						higher_bits													= higher_bits | 0xFFFF;
						break;
					case 3:
						higher_bits													= higher_bits | 0xFFFFFF;
						break;
					case 4:
						higher_bits													= higher_bits | 0xFFFFFFFF;
						break;
				}
				actual_number														= higher_bits - actual_number + 1;
				actual_number														= -actual_number;
			}
			ret																		= (int)actual_number;
			return ret;
		}
	
		/// <summary>
		/// Decodes NameLen UTF-16 code units; units of 32767 or above become 'x', and units below
		/// 32 are dropped, so a, 0x0001, b gives "ab".
		/// </summary>
		public unsafe string GetEntryName(byte *pbuffer, int NameLen)
		{
			string entryname						= "";
			char TempEntryChar;
			for(int idx=0; idx<NameLen; idx++)
			{
				char MftChar						= (char)*(ushort *)pbuffer;

				TempEntryChar						= Convert.ToChar(MftChar);
				if(MftChar >= 32767)//dot net botched it up to display
				{
					entryname						+= "x";
				}
				else if( MftChar >= 32 )//printable
				{
					entryname						+= TempEntryChar.ToString();
				}
				pbuffer								= (byte *)(pbuffer + 2);
			}
			return entryname;
		}
		/// <summary>
		/// Maps each byte to the char with the same code, for example the four signature bytes to
		/// "FILE"; an empty array gives "".
		/// </summary>
		public string ToString(byte[] buffer)
		{
			if(buffer.Length < 1)
				return "";

			string str						= "";
			for(int index=0; index<buffer.Length; index++)
			{
				str							+= Convert.ToChar(buffer[index]).ToString();
			}
			return str;
		}
		/// <summary>
		/// Writes the current boot parameters and record size to a log named after the first
		/// character of ah.
		/// </summary>
		public void CreateBiosParamLog()
		{
			StreamWriter writer							= new StreamWriter("\\BootLoader4 " + ah.Substring(0, 1) + ".log");
			writer.WriteLine("intBytesPerSector : " + BiosParam.intBytesPerSector);
			writer.WriteLine("intSectorPerCluster : " + BiosParam.intSectorPerCluster);
			writer.WriteLine("intResSectorCount : " + BiosParam.intResSectorCount);
			writer.WriteLine("strMediaDescriptor : " + BiosParam.MediaDescriptor);
			writer.WriteLine("intTotalSectors : " + BiosParam.intTotalSectors);

			writer.WriteLine("$MFT#--+ : " + BiosParam.MFTClusterNumber);
			writer.WriteLine("Clone$MFT#--+ : " + BiosParam.MirrMFTClusterNumber);

			writer.WriteLine("ClusterPerMFT : " + BiosParam.ClusterPerMFT);
			writer.WriteLine("ClusterPerIndexBuffer : " + BiosParam.ClusterPerIndexBuffer);
			writer.WriteLine("BytesPerEntry : " + BytesPerEntry);
			writer.WriteLine("VolumeSerialNumber : " + BiosParam.VolumeSerilaNumber);
			writer.WriteLine("FStypeMsConfig? : " + BiosParam.strFATtype);
			writer.WriteLine("VolumeLable? : No Name");
			writer.Close();
		}
		#endregion
	}
}
