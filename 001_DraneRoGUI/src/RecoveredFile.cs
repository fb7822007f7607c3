/*
 * Wraps a recovered file-system entry with the path it was found under, copying its name,
 * extension and length into fields.
 */
using Recovery.FileSystems;

namespace DraneRo.GUI
{
    public class RecoveredFile
    {
        public Recovery.FileSystems.FileSystem.FileEntry entry;
        public string name;
        public string path;
        public string extension;
        public ulong size;

        public RecoveredFile(Recovery.FileSystems.FileSystem.FileEntry f_entry, string path)
        {
            this.entry = f_entry;
            this.name = f_entry.Name;
            this.extension = f_entry.Extension;
            this.size = f_entry.Length;
            this.path = path;
        }

        /// <summary>
        /// Describes the file as its path followed by the entry's own string form.
        /// </summary>
        public string ToString()
        {
            return string.Format("path: {0} fileinfo: {1}", this.path, this.entry.ToString());
        }
    }
}
