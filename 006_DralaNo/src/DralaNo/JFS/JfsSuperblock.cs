using System;
using System.Runtime.InteropServices;

namespace DralaNo.JFS
{
    /// <summary>
    /// Physical extent descriptor (8 bytes): a 24-bit length, then a 40-bit block address whose
    /// high 8 bits are addr1 and low 32 bits addr2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct pxd_t
    {
        public uint len_addr;
        public uint addr2;

        public uint len { get { return len_addr & 0xFFFFFF; } }
        public byte addr1 { get { return (byte)(len_addr >> 24); } }
    }

    /// <summary>Seconds and nanoseconds since 1970.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct timestruc_t
    {
        public uint tv_sec;
        public uint tv_nsec;
    }

    /// <summary>
    /// The JFS aggregate superblock, 32768 bytes into the volume (little-endian).
    /// </summary>
    public struct JfsSuperblock
    {
        public byte[] magic;        // 0: "JFS1"
        public uint version;        // 4
        public long Size;           // 8: aggregate size in blocks of pbsize bytes
        public int bsize;           // 16: aggregate block size
        public short l2bsize;       // 20
        public short l2bfactor;     // 22
        public int pbsize;          // 24: physical block size
        public short l2pbsize;      // 28
        public uint agsize;         // 32: allocation group size in blocks
        public uint flag;           // 36
        public uint state;          // 40
        public int compress;        // 44
        public pxd_t s_ait2;        // 48: secondary aggregate inode table
        public pxd_t s_aim2;        // 56: secondary aggregate inode map
        public uint logdev;         // 64
        public int logserial;       // 68
        public pxd_t s_logpxd;      // 72: inline log
        public pxd_t s_fsckpxd;     // 80: fsck work space
        public timestruc_t time;    // 88: last update
        public byte[] uuid;         // 136
        public byte[] label;        // 152

        public unsafe JfsSuperblock(byte[] buffer)
        {
            fixed (byte* p = buffer)
            {
                magic = new byte[4];
                Buffer.BlockCopy(buffer, 0, magic, 0, 4);
                version = *(uint*)(p + 4);
                Size = *(long*)(p + 8);
                bsize = *(int*)(p + 16);
                l2bsize = *(short*)(p + 20);
                l2bfactor = *(short*)(p + 22);
                pbsize = *(int*)(p + 24);
                l2pbsize = *(short*)(p + 28);
                agsize = *(uint*)(p + 32);
                flag = *(uint*)(p + 36);
                state = *(uint*)(p + 40);
                compress = *(int*)(p + 44);
                s_ait2 = *(pxd_t*)(p + 48);
                s_aim2 = *(pxd_t*)(p + 56);
                logdev = *(uint*)(p + 64);
                logserial = *(int*)(p + 68);
                s_logpxd = *(pxd_t*)(p + 72);
                s_fsckpxd = *(pxd_t*)(p + 80);
                time = *(timestruc_t*)(p + 88);
                uuid = new byte[16];
                Buffer.BlockCopy(buffer, 136, uuid, 0, 16);
                label = new byte[16];
                Buffer.BlockCopy(buffer, 152, label, 0, 16);
            }
        }
    }
}
