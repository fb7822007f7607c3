using System;
using Recovery.ReadDisk;

namespace Recovery.FileSystems.Defs
{
    /// <summary>
    /// Finds an ext2, ext3 or ext4 superblock (1024 bytes into the partition) and tells which
    /// of the three its features make it.
    /// </summary>
    class Ext2
    {
        public bool FindFileSystem;
        public String ExtType = "Unknown";

        const ushort EXT2_SUPER_MAGIC = 0xEF53;
        const uint HAS_JOURNAL = 0x4;
        // The features an ext3 driver knows; any other makes the volume ext4.
        const uint EXT3_INCOMPAT_SUPP = 0x2 | 0x4 | 0x10;
        const uint EXT3_RO_COMPAT_SUPP = 0x1 | 0x2 | 0x4;

        public Ext2(SectorReader objSectorReader, int verbose, long offset)
        {
            // The superblock starts at sector 2 of the partition.
            byte[] sb = objSectorReader.ReadSector(offset + 2, 2);
            if (sb == null || BitConverter.ToUInt16(sb, 56) != EXT2_SUPER_MAGIC) return;

            uint compat = BitConverter.ToUInt32(sb, 92);
            uint incompat = BitConverter.ToUInt32(sb, 96);
            uint ro_compat = BitConverter.ToUInt32(sb, 100);

            if ((incompat & ~EXT3_INCOMPAT_SUPP) != 0 || (ro_compat & ~EXT3_RO_COMPAT_SUPP) != 0)
                ExtType = "Ext4";
            else if ((compat & HAS_JOURNAL) != 0)
                ExtType = "Ext3";
            else
                ExtType = "Ext2";
            FindFileSystem = true;
        }
    }
}
