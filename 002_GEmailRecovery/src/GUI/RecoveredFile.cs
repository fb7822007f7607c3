/*
 * Holds a recovered FileEntry together with the folder path it was found in. It copies the entry's
 * name, extension and length into fields when it is constructed.
 */
using Recovery.FileSystems;



namespace GEmailRecovery.GUI
{
    public class RecoveredFile
    {
        public FileSystem.FileEntry entry;
        public string name;
        public string path;
        public string extension;
        public ulong size;

        public RecoveredFile(FileSystem.FileEntry f_entry, string path)
        {
            this.entry = f_entry;
            this.name = f_entry.Name;
            this.extension = f_entry.Extension;
            this.size = f_entry.Length;
            this.path = path;
        }

        public string ToString()
        {
            return string.Format("path: {0} fileinfo: {1}", this.path, this.entry.ToString());
        }
    }
}
