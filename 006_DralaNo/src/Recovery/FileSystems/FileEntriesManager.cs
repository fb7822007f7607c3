using System.Collections;

namespace Recovery.FileSystems
{
	/// <summary>
	/// Keeps the entries that a scan of a file system found, and lists a folder's children.
	/// </summary>
	public abstract class FileEntriesManager
	{
		protected FileSystem obj_fs;
		protected int int_processed_entries = 0;

		public FileEntriesManager(FileSystem fs)
		{
			obj_fs = fs;
		}

		/// <summary>How many entries the last listing went through.</summary>
		public int ProcessedEntries
		{
			get { return int_processed_entries; }
		}

		public abstract ArrayList GetFolders(uint Parent, bool bln_valid_directory);
		public abstract ArrayList GetFiles(uint Parent, bool bln_valid_directory);
		public abstract ArrayList GetFilesnFolders(uint Parent, bool bln_valid_directory);
		public abstract void AddEntry(ref FileSystem.FileEntry entry, int index);
		public abstract void GetEntry(ref FileSystem.FileEntry entry, int index);
		public abstract void UpdateFileEntry(ref FileSystem.FileEntry entry, int index);

		/// <summary>
		/// Adds the entry to the list keyed by its name; a name already there gets " (2)",
		/// " (3)", ... so that two folders of one name both show.
		/// </summary>
		protected void SetValidItemName(ref SortedList list, ref FileSystem.FileEntry entry)
		{
			string name = entry.Name;
			for (int n = 2; list.Contains(name); n++)
				name = entry.Name + " (" + n + ")";
			entry.Name = name;
			list.Add(name, entry);
		}

		/// <summary>Drops the files found more than once (same id, name and length), keeping the first.</summary>
		protected ArrayList RemoveFileRepition(ref ArrayList files)
		{
			ArrayList unique = new ArrayList();
			Hashtable seen = new Hashtable();
			foreach (FileSystem.FileEntry entry in files)
			{
				string key = entry.FileId + "|" + entry.Name + "|" + entry.Length;
				if (seen.Contains(key))
					continue;
				seen.Add(key, null);
				unique.Add(entry);
			}
			return unique;
		}
	}
}
