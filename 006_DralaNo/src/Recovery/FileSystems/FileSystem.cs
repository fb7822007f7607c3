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

		public struct BIOSParam
		{
			public BIOSParam(int init)
			{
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
