namespace MediaAccess.FileSystems
{
	/// <summary>
	/// Holds no state and has no members.
	/// </summary>
	public class FileSystem
	{
		public FileSystem()
		{
		}
	}
}
