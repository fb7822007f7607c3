using System;

namespace DralaNo.ReiserFS
{
    /// <summary>
    /// This class contains enum's, structs and functions used globally
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Reiserfs superblock in the disk is located at: offset + (128 * 512) 
        /// </summary>
        public const int REISERFS_DISK_OFFSET_IN_BYTES = 128;

        /// <summary>
        /// ReiserFs Super magic string
        /// </summary>
        public const string REISERFS_SUPER_MAGIC_STRING = "ReIsErFs";

        /// <summary>
        /// Reiser2Fs Super magic string
        /// </summary>
        public const string REISER2FS_SUPER_MAGIC_STRING = "ReIsEr2Fs";

        /// <summary>
        /// Reiser3Fs Super magic string
        /// </summary>
        public const string REISER3FS_SUPER_MAGIC_STRING = "ReIsEr3Fs";

        /// <summary>
        /// Item format at version 1
        /// </summary>
        public const int ITEM_VERSION_1 = 0;

        /// <summary>
        /// Item format at version 2
        /// </summary>
        public const int ITEM_VERSION_2 = 1;

        /// <summary>
        /// Bit mask for S_ISFIFO() 
        /// </summary>
        public const uint S_IFMT = 0xF000;

        #region Stat file type macros
        /// <summary>
        /// Unix File type macro
        /// </summary>
        private static uint S_IFSOCK = 0xC000;

        /// <summary>
        /// Unix File type macro
        /// </summary>
        private static uint S_IFLNK = 0xA000;

        /// <summary>
        /// Unix File type macro
        /// </summary>
        private static uint S_IFREG = 0x8000;

        /// <summary>
        /// Unix File type macro
        /// </summary>
        private static uint S_IFBLK = 0x6000;

        /// <summary>
        /// Unix File type macro
        /// </summary>
        private static uint S_IFDIR = 0x4000;

        /// <summary>
        /// Unix File type macro
        /// </summary>
        private static uint S_IFCHR = 0x2000;

        /// <summary>
        /// Unix File type macro
        /// </summary>
        private static uint S_IFIFO = 0x1000;

        /// <summary>
        /// Unix File Execution mode macro
        /// </summary>
        public static uint S_ISUID = 0x800;

        /// <summary>
        /// Unix File Execution mode macro
        /// </summary>
        public static uint S_ISGID = 0x400;

        /// <summary>
        /// Unix File Execution mode macro
        /// </summary>
        public static uint S_ISVTX = 0x200;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IRUSR = 0x100;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IWUSR = 0x080;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IXUSR = 0x040;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IRGRP = 0x020;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IWGRP = 0x010;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IXGRP = 0x008;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IROTH = 0x004;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IWOTH = 0x002;

        /// <summary>
        /// Unix File permission macro
        /// </summary>
        private static uint S_IXOTH = 0x001;
        #endregion

        #region Functions

        /// <summary>
        /// Macro for test file for fifo
        /// </summary>
        /// <param name="m">Mode To find</param>
        /// <returns>Returns true if given mode is of type fifo</returns>
        public static bool S_ISFIFO(UInt16 m)
        {
            // The file type is the upper nibble of the mode, so the mode is masked with S_IFMT
            // before it is compared; a plain bit test would also match other types.
            return ((m & S_IFMT) == S_IFIFO);
        }

        /// <summary>
        /// Macro for test file for Char device
        /// </summary>
        /// <param name="m">Mode To find</param>
        /// <returns>Returns true if given mode is of type char</returns>
        public static bool S_ISCHR(UInt16 m)
        {
            return ((m & S_IFMT) == S_IFCHR);
        }

        /// <summary>
        /// Macro for test file for Direcrory
        /// </summary>
        /// <param name="m">Mode To find</param>
        /// <returns>Returns true if given mode is of type directory</returns>
        public static bool S_ISDIR(UInt16 m)
        {
            return ((m & S_IFMT) == S_IFDIR);
        }

        /// <summary>
        /// Macro for test file for Block device
        /// </summary>
        /// <param name="m">Mode To find</param>
        /// <returns>Returns true if given mode is of type block device</returns>
        public static bool S_ISBLK(UInt16 m)
        {
            return ((m & S_IFMT) == S_IFBLK);
        }

        /// <summary>
        /// Macro for test file for regular file
        /// </summary>
        /// <param name="m">Mode To find</param>
        /// <returns>Returns true if given mode is of type regular file</returns>
        public static bool S_ISREG(UInt16 m)
        {
            return ((m & S_IFMT) == S_IFREG);
        }

        /// <summary>
        /// Macro for test file for link
        /// </summary>
        /// <param name="m">Mode To find</param>
        /// <returns>Returns true if given mode is of type link</returns>
        public static bool S_ISLNK(UInt16 m)
        {
            return ((m & S_IFMT) == S_IFLNK);
        }

        /// <summary>
        /// Macro for test file for socket
        /// </summary>
        /// <param name="m">Mode To find</param>
        /// <returns>Returns true if given mode is of type socket</returns>
        public static bool S_ISSOCK(UInt16 m)
        {
            // Socket (0xC000) shares bits with the 0x8000 and 0x4000 types, which is why only an
            // exact match after masking is valid.
            return ((m & S_IFMT) == S_IFSOCK);
        }

        /// <summary>
        /// Returns given linux permissions in the form of rwx
        /// </summary>
        /// <param name="mode">UInt16 mode</param>
        /// <returns>Returns string contains rwx</returns>
        public static string LinuxPermissionsAsString(UInt16 mode)
        {
            // Builds the nine rwx characters for owner, group and other, with the most significant
            // bit first. For example, 0x1ED (0755) gives "rwxr-xr-x".
            string s = "";

            s += (mode & S_IRUSR) != 0 ? "r" : "-";
            s += (mode & S_IWUSR) != 0 ? "w" : "-";
            s += (mode & S_IXUSR) != 0 ? "x" : "-";
            s += (mode & S_IRGRP) != 0 ? "r" : "-";
            s += (mode & S_IWGRP) != 0 ? "w" : "-";
            s += (mode & S_IXGRP) != 0 ? "x" : "-";
            s += (mode & S_IROTH) != 0 ? "r" : "-";
            s += (mode & S_IWOTH) != 0 ? "w" : "-";
            s += (mode & S_IXOTH) != 0 ? "x" : "-";

            return s;
        }
        #endregion
    }
}
