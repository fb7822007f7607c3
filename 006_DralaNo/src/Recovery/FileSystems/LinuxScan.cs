using System;
using System.Collections;

namespace Recovery.FileSystems
{
	/// <summary>What a Linux file-system scan is doing with the inodes it reads.</summary>
	public enum CurrentProcess
	{
		None,
		ReadingRoot,
		FindData,
		SaveData,
		SaveFile
	}

	/// <summary>The Linux file system a scan reads.</summary>
	public enum SelectedFileSystem
	{
		None,
		Ext2,
		Ext3,
		Ext4,
		Jfs,
		ReiserFs
	}

	/// <summary>Found entries keyed by inode number.</summary>
	public class FragList : SortedList
	{
		public void Update(int index, object value)
		{
			SetByIndex(index, value);
		}
	}

	public static class UnixTime
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>The time of a count of seconds since 1970 (UTC).</summary>
		public static DateTime DateTimeFromUnixTime(long seconds)
		{
			return Epoch.AddSeconds(seconds);
		}
	}
}
