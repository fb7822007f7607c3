/*
 * Value type holding one found file's display data and its sector range; since it is a struct,
 * each assignment copies every field.
 */
namespace OutlookRecovery
{
    public struct FileRecord
    {
        public int index;
        public bool checkbox;
        public string extension;
        public string file_name;
        /// <summary>
        /// Size is kept as text, not a number, so it carries whatever formatting the caller passed
        /// in.
        /// </summary>
        public string file_size;
        public long starting_sector;
        public long ending_sector;
        public FileRecord(int index, bool check, string ext, string filename, string filesize, long start, long end)
        {
            this.index = index;
            this.checkbox = check;
            this.extension = ext;
            this.file_name = filename;
            this.file_size = filesize;
            this.starting_sector = start;
            this.ending_sector = end;
        }
    }
}
