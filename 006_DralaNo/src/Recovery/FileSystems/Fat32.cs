namespace Recovery.FileSystems
{
	/// <summary>A FAT32 volume.</summary>
	public class Fat32 : Fat
	{
		public Fat32(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
			: base(LogicalDriveName, PhysicalDriveName, DoFormattedScan)
		{
		}
	}

	/// <summary>A FAT16 or FAT12 volume.</summary>
	public class Fat16 : Fat
	{
		public Fat16(string LogicalDriveName, string PhysicalDriveName, bool DoFormattedScan)
			: base(LogicalDriveName, PhysicalDriveName, DoFormattedScan)
		{
		}
	}
}
