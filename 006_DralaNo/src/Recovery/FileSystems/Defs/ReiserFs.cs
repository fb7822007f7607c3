/*
 * Probes a partition for a ReiserFS superblock as soon as the object is built and records the
 * result in FindFileSystem. The check reads raw sectors and parses them into the superblock
 * structure. It accepts the volume only if the magic string matches one of the three known values,
 * and then sets the file system name to ReiserFs.
 */
using System;
using DralaNo.ReiserFS;
using Recovery.ReadDisk;

namespace Recovery.FileSystems.Defs
{
    class ReiserFs
    {
        public bool FindFileSystem;
        reiserfs_super_block sb;
        public String REISERFS_SUPER_MAGIC_STRING = "ReIsErFs";
        public String REISER2FS_SUPER_MAGIC_STRING = "ReIsEr2Fs";
        public String REISER3FS_SUPER_MAGIC_STRING = "ReIsEr3Fs";

        public String _FileSystemName = "Unknown";

        public ReiserFs(SectorReader objSectorReader,int verbose, long offset, long PartitionSize)
        {
             FindFileSystem = check_ReiserFs(objSectorReader, verbose, offset, PartitionSize) == 0;
        }

        /*
	* if superblock is ok, return 0. Otherwise return 1
        */
        unsafe int check_ReiserFs(SectorReader objSectorReader, int verbose, long offset, long PartitionSize)
        {
            // offset and the 128 skip are counted in sectors. With 512-byte sectors the read
            // starts 65536 bytes into the partition and covers 4096 bytes, of which the superblock
            // structure uses the first 210.
            byte[] buffer1024 = objSectorReader.ReadSector(offset + 128, 8);
            if (buffer1024 == null) return (1);

            fixed (byte* pBuffer = buffer1024)
            {
                sb = new reiserfs_super_block(pBuffer);
            }

            if (test_ReiserFs(PartitionSize) != 0) return 1;

            set_ReiserFs_info(verbose);
            return 0;
        }

        int set_ReiserFs_info(int verbose)
        {
            _FileSystemName = "ReiserFs";
            return 0;
        }

        int test_ReiserFs(long pSize)
        {
            String SBMname = new String(sb.s_magic);
            // The magic field is 12 bytes, so shorter magic strings are padded with NUL. For
            // example, the bytes of ReIsEr2Fs followed by three zeros become ReIsEr2Fs, which
            // matches the second constant.
            SBMname = SBMname.Replace("\0", "");
            if (sb.s_magic == null) return 1;
            if (String.Compare(SBMname, REISERFS_SUPER_MAGIC_STRING) == 0)
            {
                _FileSystemName = "ReiserFs";
                return 0;
            }
            if (String.Compare(SBMname, REISER2FS_SUPER_MAGIC_STRING) == 0)
            {
                _FileSystemName = "ReiserFs";
                return 0;
            }
            if (String.Compare(SBMname, REISER3FS_SUPER_MAGIC_STRING) == 0)
            {
                _FileSystemName = "ReiserFs";
                return 0;
            }
            return 1;
        }
    } // End of Class ReiserFs
} // End of NameSpace Recovery.FileSystems.Defs
