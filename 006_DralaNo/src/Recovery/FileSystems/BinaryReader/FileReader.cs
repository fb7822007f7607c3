using System;
using System.IO;
using System.Windows.Forms;

namespace Recovery.FileSystems.BinaryReader
{
	/// <summary>
	/// Reads a file that a scan found, through its file system: the first read restores the
	/// whole file (RestoreFile) into a temporary file, which the reads then serve.
	/// </summary>
	public class FileReader
	{
		private FileSystem.FileEntry entry;
		private FileSystem fs;
		private FileStream restored;

		public FileReader(FileSystem.FileEntry entry, FileSystem fs)
		{
			this.entry = entry;
			this.fs = fs;
		}

		/// <summary>Up to len bytes of the file from pos; null when the file cannot be restored.</summary>
		public byte[] Read(long pos, int len)
		{
			if (restored == null && !Restore())
				return null;
			if (pos >= restored.Length)
				return new byte[0];
			byte[] data = new byte[Math.Min(len, restored.Length - pos)];
			restored.Seek(pos, SeekOrigin.Begin);
			int total = 0, count;
			while (total < data.Length && (count = restored.Read(data, total, data.Length - total)) > 0)
				total += count;
			return data;
		}

		//Some file systems close the stream when the file is written: it is opened again to be read
		private bool Restore()
		{
			string path = Path.GetTempFileName();
			FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			ProgressBar pbar = new ProgressBar();
			fs.ConfigureForRecovery();
			fs.CurrentFileDataRecover = 0;
			long result = fs.RestoreFile(entry.StartSector, entry.FileId, entry.Length, GetFlags(entry.FileFlags), ref stream, ref pbar, true);
			stream.Close();
			if (result >= 0)
				restored = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose);
			else
				File.Delete(path);
			return restored != null;
		}

		//The file's flags as the letters RestoreFile looks for: R, H, S, A, C (compressed), D
		private static string GetFlags(short flags)
		{
			string letters = "";
			if ((flags & FileSystem.Flag_ReadOnly) != 0) letters += "R";
			if ((flags & FileSystem.Flag_Hidden) != 0) letters += "H";
			if ((flags & FileSystem.Flag_System) != 0) letters += "S";
			if ((flags & FileSystem.Flag_Archive) != 0) letters += "A";
			if ((flags & FileSystem.Flag_Compress) != 0) letters += "C";
			if ((flags & FileSystem.Flag_Deleted) != 0) letters += "D";
			return letters;
		}

		~FileReader()
		{
			if (restored != null)
				restored.Close();
		}
	}
}
