using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace DralaNo.JFS
{
    /// <summary>A JFS disk inode (512 bytes); di_xtroot is its 288-byte tree root (xtree or dtree) at 224.</summary>
    public struct dinode
    {
        public uint di_inostamp;
        public int di_fileset;
        public uint di_number;
        public uint di_gen;
        public pxd_t di_ixpxd;
        public long di_size;
        public long di_nblocks;
        public uint di_nlink;
        public uint di_uid;
        public uint di_gid;
        public uint di_mode;
        public timestruc_t di_atime;
        public timestruc_t di_ctime;
        public timestruc_t di_mtime;
        public timestruc_t di_otime;
        public byte[] di_xtroot;

        public unsafe dinode(byte[] buffer)
        {
            fixed (byte* p = buffer)
                this = new dinode(p);
        }

        public unsafe dinode(byte* p)
        {
            di_inostamp = *(uint*)p;
            di_fileset = *(int*)(p + 4);
            di_number = *(uint*)(p + 8);
            di_gen = *(uint*)(p + 12);
            di_ixpxd = *(pxd_t*)(p + 16);
            di_size = *(long*)(p + 24);
            di_nblocks = *(long*)(p + 32);
            di_nlink = *(uint*)(p + 40);
            di_uid = *(uint*)(p + 44);
            di_gid = *(uint*)(p + 48);
            di_mode = *(uint*)(p + 52);
            di_atime = *(timestruc_t*)(p + 56);
            di_ctime = *(timestruc_t*)(p + 64);
            di_mtime = *(timestruc_t*)(p + 72);
            di_otime = *(timestruc_t*)(p + 80);
            di_xtroot = new byte[288];
            Marshal.Copy((IntPtr)(p + 224), di_xtroot, 0, 288);
        }
    }

    /// <summary>The 32-byte head of an xtree page (it fills xad slots 0 and 1).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct xtheader
    {
        public long next;
        public long prev;
        public byte flag;
        public byte rsrvd1;
        public short nextindex;
        public short maxentry;
        public short rsrvd2;
        public pxd_t self;
    }

    /// <summary>An xtree page or root: its head and its extent slots (entries from XTENTRYSTART).</summary>
    public struct xtpage_t
    {
        public xtheader header;
        public xad_t[] xad;

        public unsafe xtpage_t(byte[] buffer)
        {
            fixed (byte* p = buffer)
                this = new xtpage_t(p, buffer.Length);
        }

        public unsafe xtpage_t(byte* p) : this(p, 288)
        {
        }

        private unsafe xtpage_t(byte* p, int length)
        {
            header = *(xtheader*)p;
            xad = new xad_t[length / 16];
            for (int i = 0; i < xad.Length; i++)
                xad[i] = new xad_t(p + i * 16);
        }
    }

    /// <summary>A 32-byte dtree slot: a part of a name (15 UTF-16 characters) and the next slot.</summary>
    public struct dtslot
    {
        public sbyte next;
        public sbyte cnt;
        public ushort[] name;

        public unsafe dtslot(byte* p)
        {
            next = *(sbyte*)p;
            cnt = *(sbyte*)(p + 1);
            name = new ushort[15];
            for (int i = 0; i < 15; i++)
                name[i] = *(ushort*)(p + 2 + i * 2);
        }

        public static byte[] GetByteArrayofSlot(dtslot slot)
        {
            byte[] bytes = new byte[32];
            bytes[0] = (byte)slot.next;
            bytes[1] = (byte)slot.cnt;
            for (int i = 0; slot.name != null && i < 15; i++)
                BitConverter.GetBytes(slot.name[i]).CopyTo(bytes, 2 + i * 2);
            return bytes;
        }

        internal static unsafe dtslot[] Read(byte* p, int count)
        {
            dtslot[] slots = new dtslot[count];
            for (int i = 0; i < count; i++)
                slots[i] = new dtslot(p + i * 32);
            return slots;
        }
    }

    /// <summary>A dtree leaf entry: the inode and the first 11 characters of the name.</summary>
    public struct ldtentry
    {
        public uint inumber;
        public sbyte next;
        public byte namlen;
        public ushort[] name;
        public uint index;

        public unsafe ldtentry(byte[] slot)
        {
            fixed (byte* p = slot)
            {
                inumber = *(uint*)p;
                next = *(sbyte*)(p + 4);
                namlen = p[5];
                name = new ushort[11];
                for (int i = 0; i < 11; i++)
                    name[i] = *(ushort*)(p + 6 + i * 2);
                index = *(uint*)(p + 28);
            }
        }
    }

    /// <summary>A dtree internal entry: the child page and the first 11 characters of its key.</summary>
    public struct idtentry
    {
        public pxd_t xd;
        public sbyte next;
        public byte namlen;
        public ushort[] name;

        public unsafe idtentry(byte[] slot)
        {
            fixed (byte* p = slot)
            {
                xd = *(pxd_t*)p;
                next = *(sbyte*)(p + 8);
                namlen = p[9];
                name = new ushort[11];
                for (int i = 0; i < 11; i++)
                    name[i] = *(ushort*)(p + 10 + i * 2);
            }
        }
    }

    /// <summary>The head of a directory's dtree root in its inode.</summary>
    public struct dtroot_header
    {
        public dasd DASD;
        public byte flag;
        public byte nextindex;
        public sbyte freecnt;
        public sbyte freelist;
        public uint idotdot;
        public byte[] stbl;
    }

    /// <summary>A directory's dtree root (288 bytes): the head in slot 0, entries in slots 1-8.</summary>
    public struct dtroot
    {
        public dtroot_header header;
        public dtslot[] slot;

        public unsafe dtroot(byte[] buffer)
        {
            fixed (byte* p = buffer)
            {
                header.DASD = new dasd(p);
                header.flag = p[16];
                header.nextindex = p[17];
                header.freecnt = *(sbyte*)(p + 18);
                header.freelist = *(sbyte*)(p + 19);
                header.idotdot = *(uint*)(p + 20);
                header.stbl = new byte[8];
                Marshal.Copy((IntPtr)(p + 24), header.stbl, 0, 8);
                slot = dtslot.Read(p, 9);
            }
        }
    }

    /// <summary>The head of a dtree page.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct dtpage_header
    {
        public long next;
        public long prev;
        public byte flag;
        public byte nextindex;
        public sbyte freecnt;
        public sbyte freelist;
        public byte maxslot;
        public byte stblindex;
        public ushort rsrvd;
        public pxd_t self;
    }

    /// <summary>A 4096-byte dtree page: its head, its slots, and the sorted index (stbl) kept from slot stblindex on.</summary>
    public class dtpage_t
    {
        public dtpage_header header;
        public dtslot[] slot;
        public byte[] stbl;

        public unsafe dtpage_t(byte[] buffer)
        {
            fixed (byte* p = buffer)
            {
                header = *(dtpage_header*)p;
                slot = dtslot.Read(p, buffer.Length / 32);
                stbl = new byte[Math.Min(header.nextindex, Math.Max(0, buffer.Length - header.stblindex * 32))];
                Marshal.Copy((IntPtr)(p + header.stblindex * 32), stbl, 0, stbl.Length);
            }
        }
    }

    /// <summary>An inode allocation group page (4096 bytes): the extents of its inodes in inoext.</summary>
    public struct iag
    {
        public long agstart;
        public uint iagnum;
        public uint nfreeinos;
        public uint nfreeexts;
        public pxd_t[] inoext;

        public unsafe iag(byte[] buffer)
        {
            fixed (byte* p = buffer)
            {
                agstart = *(long*)p;
                iagnum = *(uint*)(p + 8);
                nfreeinos = *(uint*)(p + 64);
                nfreeexts = *(uint*)(p + 68);
                inoext = new pxd_t[128];
                for (int i = 0; i < 128; i++)
                    inoext[i] = *(pxd_t*)(p + 3072 + i * 8);
            }
        }
    }

    /// <summary>What a JFS scan keeps of an inode until the tree is built.</summary>
    public struct InodeData
    {
        public string Name;
        public ulong InodeNumber;
        public ulong PrentInode;
        public uint FileType;           // di_mode
        public long Isize;
        public long InodeOffset;        // sector of the inode
        public DateTime Creationtime;
        public DateTime Accesstime;
        public DateTime Modificationtime;
        public SortedList Child;
        public bool IsUpdate;
    }

    /// <summary>A name read from a directory and its inode.</summary>
    public struct InodeName
    {
        public string name;
        public ulong di_number;
    }

    /// <summary>JFS constants (mode bits, tree flags, geometry) and address helpers.</summary>
    public static class JfsValidator
    {
        public const string JFS_MAGIC = "JFS1";
        public const uint JFS_VERSION = 2;
        public const int EINVAL = 22;
        public const int LIBFS_BADMAGIC = -2, LIBFS_BADVERSION = -3, LIBFS_CORRUPTSUPER = -4;

        public const uint IFMT = 0xF000, IFSOCK = 0xC000, IFLNK = 0xA000, IFREG = 0x8000, IFBLK = 0x6000,
            IFDIR = 0x4000, IFCHR = 0x2000, IFFIFO = 0x1000;

        public const byte BT_ROOT = 0x01, BT_LEAF = 0x02, BT_INTERNAL = 0x04;
        public const int XTENTRYSTART = 2;

        public const int L2PSIZE = 12;               // 4096-byte pages
        public const int L2BPERDMAP = 13;            // blocks a dmap page maps
        public const uint INOSPERIAG = 4096;
        public const int L2INOSPERIAG = 12;
        public const uint INOSPEREXT = 32;
        public const int L2INOSPEREXT = 5;
        public const int AGGR_INODE_TABLE_START = 0xB000;

        public static int MIN(int a, int b)
        {
            return a < b ? a : b;
        }

        public static long addressPXD(pxd_t pxd)
        {
            return (long)pxd.addr1 << 32 | pxd.addr2;
        }

        public static long lengthPXD(pxd_t pxd)
        {
            return pxd.len;
        }

        public static long addressXAD(xad_t xad)
        {
            return (long)xad.addr1 << 32 | xad.addr2;
        }

        public static long offsetXAD(xad_t xad)
        {
            return (long)xad.off1 << 32 | xad.off2;
        }

        public static long lengthXAD(xad_t xad)
        {
            return xad.len == null ? 0 : xad.len[0] | xad.len[1] << 8 | xad.len[2] << 16;
        }

        /// <summary>The inode allocation group of an inode.</summary>
        public static uint INOTOIAG(uint ino)
        {
            return ino >> L2INOSPERIAG;
        }

        /// <summary>The logical block of an inode allocation group's page in the inode map.</summary>
        public static long IAGTOLBLK(int iagno, int l2nbperpg)
        {
            return ((long)iagno + 1) << l2nbperpg;
        }
    }
}
