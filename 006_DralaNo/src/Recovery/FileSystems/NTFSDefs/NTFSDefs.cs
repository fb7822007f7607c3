using System.Runtime.InteropServices;

namespace Recovery.FileSystems.NTFSDefs
{
	/// <summary>The NTFS boot sector (little-endian), as it lies at the start of the volume.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public unsafe struct NTFSBootSector
	{
		public fixed byte Jump[3];
		public fixed byte OemID[8];            // "NTFS    "
		public ushort BytesPerSector;          // 0x0B
		public byte SectorsPerCluster;         // 0x0D
		public ushort ReservedSectors;         // 0x0E
		public fixed byte Unused1[5];          // 0x10
		public byte MediaDescriptor;           // 0x15
		public ushort Unused2;                 // 0x16
		public ushort SectorsPerTrack;         // 0x18
		public ushort NumberOfHeads;           // 0x1A
		public uint HiddenSectors;             // 0x1C
		public uint Unused3;                   // 0x20
		public uint Unused4;                   // 0x24
		public long TotalSectors;              // 0x28
		public long MFTCluster;                // 0x30
		public long MFTMirrCluster;            // 0x38
		public sbyte ClustersPerMFTRecord;     // 0x40: negative n means 2^-n bytes
		public fixed byte Unused5[3];
		public sbyte ClustersPerIndexBuffer;   // 0x44
		public fixed byte Unused6[3];
		public ulong VolumeSerialNumber;       // 0x48
		public uint Checksum;                  // 0x50
		public fixed byte BootCode[426];       // 0x54
		public ushort EndMarker;               // 0x1FE: 0xAA55
	}

	/// <summary>The multi-sector header of a FILE or INDX record: its magic and update sequence array.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct NTFSRecordHeader
	{
		public uint Type;
		public ushort UsaOffset;
		public ushort UsaCount;
		public ulong Lsn;
	}

	/// <summary>The 48-byte header of an MFT file record.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FileRecordHeader
	{
		public NTFSRecordHeader NTFSheader;    // 0
		public ushort SequenceNumber;          // 16
		public ushort LinkCount;               // 18
		public ushort AttributeOffset;         // 20
		public ushort Flags;                   // 22: 1 in use, 2 directory
		public uint BytesInUse;                // 24
		public uint BytesAllocated;            // 28
		public uint BaseFileRecordLSB;         // 32: base record of an extension record
		public ushort BaseFileRecordMSB;       // 36
		public ushort BaseSequenceNumber;      // 38
		public ushort NextAttributeNumber;     // 40
		public ushort Padding;                 // 42
		public uint MFTRecordNumber;           // 44
	}

	/// <summary>The 16-byte header that every attribute starts with.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct AttributeHeader
	{
		public uint AttributeType;
		public uint RecordLength;
		public byte NonResFlag;
		public byte NameLength;
		public ushort NameOffset;
		public ushort Flags;
		public ushort AttributeNumber;
	}

	/// <summary>The 24-byte header of a resident attribute; its name follows.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct NamedAttributeHeader
	{
		public AttributeHeader StandartHeader;
		public uint AttributeLength;
		public ushort AttributeOffset;
		public byte IndexedFlag;
		public byte Padding;
	}

	/// <summary>The 64-byte header of a non-resident attribute, with its data-run offset and sizes.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct NonResUnNamedAttribHeader
	{
		public AttributeHeader StandartHeader;
		public ulong startvcn;
		public ulong lastvcn;
		public ushort datarunoffset;
		public ushort compressionunitsize;
		public uint padding;
		public ulong sizeallocated;
		public ulong sizereal;
		public ulong sizeinitialized;
	}

	/// <summary>$INDEX_ROOT value: the indexed attribute, collation and index-buffer size.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct SuperIndexRootHeader
	{
		public uint AttributeType;
		public uint CollationRule;
		public uint IndexBlockSize;
		public byte ClustersPerIndexBlock;
		public byte Padding1;
		public ushort Padding2;
	}

	/// <summary>The node header inside $INDEX_ROOT: where its entries start and end.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct SubIndexRootHeader
	{
		public uint OffsetIndexEntries;
		public uint SizeIndexEntries;
		public uint AllocatedSize;
		public byte Flags;
		public byte Padding1;
		public ushort Padding2;
	}

	/// <summary>The header of an INDX buffer: update sequence array, then the node header (offsets from byte 24).</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct IndexHeader
	{
		public uint Magic;
		public ushort USNoffset;
		public ushort USNsize;
		public ulong Lsn;
		public ulong VCN;
		public uint OffsetIndexEntries;
		public uint SizeIndexEntries;
		public uint AllocatedSize;
		public byte Flags;
		public byte Padding1;
		public ushort Padding2;
	}

	/// <summary>A directory index entry with its $FILE_NAME key (82 bytes before the name).</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct IndexEntry
	{
		public uint MFTReference;
		public ushort MFTReferenceMSB;
		public ushort SequenceNumber;
		public ushort Size;
		public ushort StreamSize;
		public byte Flags;
		public byte Padding1;
		public ushort Padding2;
		public uint ParentMFTReference;
		public ushort ParentMFTReferenceMSB;
		public ushort ParentSequenceNumber;
		public ulong CreationTime;
		public ulong ModificationTime;
		public ulong MFTModificationTime;
		public ulong AccessTime;
		public ulong SizeAllocated;
		public ulong SizeReal;
		public uint FileFlags;
		public uint EAReparse;
		public byte FileNameLength;
		public byte NameSpace;
	}

	/// <summary>An entry of an $ATTRIBUTE_LIST: an attribute and the file record that holds it.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct AttributeListItem
	{
		public uint type;
		public ushort length;
		public byte namelength;
		public byte nameoffset;
		public ulong startvcn;
		public uint basefilereference;
		public ushort basefilereferencemsb;
		public ushort sequencenumber;
		public ushort attributeid;
	}

	/// <summary>What an MFT file record says of its file: names, times, flags and size.</summary>
	public struct MFTEntry
	{
		public string Signature;        // "FILE"
		public ushort Flags;            // 1 in use, 2 directory
		public bool Deleted;
		public ushort HeaderLength;     // offset of the first attribute
		public uint MFTRecNumber;
		public uint MFTParentDir;
		public string FileName;
		public byte FileNameLength;
		public byte FileNameType;
		public uint FileFlags;          // $STANDARD_INFORMATION file attributes
		public long CreateTime;         // 100-ns ticks since 1601
		public long ModifyTime;
		public long RecModifyTime;
		public long AccessTime;
		public ulong AllocSize;
		public ulong RealSize;
		public ulong FileSize;          // size of the unnamed $DATA stream
	}
}
