using System;
using Recovery.ReadDisk;

namespace Recovery.FileSystems.Defs
{
    /// <summary>
    /// Finds a JFS superblock, 32768 bytes (sector 64) into the partition.
    /// </summary>
    class JFS
    {
        public bool FindFileSystem;
        public String _FileSystemName = "Unknown";

        public JFS(SectorReader objSectorReader, int verbose, long offset, long PartitionSize)
        {
            byte[] sb = objSectorReader.ReadSector(offset + 64, 1);
            if (sb == null || sb[0] != 'J' || sb[1] != 'F' || sb[2] != 'S' || sb[3] != '1') return;

            // s_size counts blocks of s_pbsize bytes; the aggregate must fit the partition.
            long size = BitConverter.ToInt64(sb, 8) * BitConverter.ToInt32(sb, 24);
            if (BitConverter.ToUInt32(sb, 4) > 2 || (PartitionSize > 0 && size > PartitionSize)) return;

            _FileSystemName = "JFS";
            FindFileSystem = true;
        }
    }
}
