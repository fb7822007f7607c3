/*
 * Reads the contents of one file found by a file-system scan, through a FileReader built on that
 * FileSystem and FileEntry. A byte cursor, _Position, is advanced by ReadNextBlock and ReadBuffer
 * and set by the Position property, which clamps it to the file's length. ReadSector reads in
 * 512-byte units counted from the file's start and leaves the cursor alone. err_msg uses the same
 * codes as DiskReader: -1 rejected, 1 null from the reader, 0 success.
 */
using System.Net.Sockets;
using Recovery;
using Recovery.FileSystems;
using Recovery.FileSystems.BinaryReader;
using Recovery.Raw;
namespace MediaAccess.ReadDisk
{
	public class RawFileReader
	{
        private int progress = 0;
        private uint block_size = 8192;
        private int bytes_per_sector = 512;
        /// <summary>
        /// block_size sectors of bytes_per_sector bytes: 8192 × 512 = 4,194,304 bytes per
        /// ReadNextBlock.
        /// </summary>
        private int block_size_bytes;
        private FileSystem.FileEntry _Fentry;
        private FileSystem _ObjFS;
        private FileReader _ObjBFR;
        private long _Length;
        private long _Position = 0;

        public long Position
        {
            get
            {
                return _Position;
            }
            // Clamps the value to 0 .. _Length-1. For a 1000-byte file, -5 gives 0 and 1000 gives
            // 999. ReadNextBlock and ReadBuffer write _Position directly, so they can move it past
            // this range.
            set
            {
                if (value < 0) _Position = 0;
                else if (value >= _Length) _Position = _Length - 1;
                else _Position = value;
            }
        }

        public long Length
        {
            get
            {
                return (long)_Fentry.Length;
            }
        }

        /// <summary>
        /// Both arguments are typed object and cast here. Anything other than a FileSystem and a
        /// boxed FileSystem.FileEntry throws InvalidCastException.
        /// </summary>
        public RawFileReader(object FSdriver,object FileEntry)
        {
            _ObjFS = (FileSystem)FSdriver;
            _Fentry = (FileSystem.FileEntry)FileEntry;
            _Length = (long)_Fentry.Length;

            _ObjBFR = new FileReader(_Fentry, _ObjFS);
            block_size_bytes = (int)(block_size * bytes_per_sector);
        }

        /// <summary>
        /// The cursor advances a full block even when the read fails or the file ends sooner. A
        /// 5,000,000-byte file is read at 0 and 4,194,304, leaving the cursor at 8,388,608; the
        /// next call then returns -1 and clamps the cursor to 5,000,000.
        /// </summary>
        public byte[] ReadNextBlock(ref int err_msg)
        {
            if (_Position > _Length)
            {
                err_msg = -1;
                _Position = _Length;
                return null;
            }
            byte[] buffer = _ObjBFR.Read(_Position, block_size_bytes);
            if (buffer != null)
            {
                err_msg = 0;
                _Position = _Position + block_size_bytes;
                return buffer;
            }
            _Position = _Position + block_size_bytes;

            err_msg = 1;
            return buffer;
        }

        /// <summary>
        /// The cursor moves by no_of_bytes before the result is checked, so a failed read is not
        /// retried at the same position.
        /// </summary>
        public byte[] ReadBuffer(uint no_of_bytes, ref int err_msg)
        {
            if (no_of_bytes == 0)
            {
                err_msg = -1;
                return null;
            }

            byte[] buffer = _ObjBFR.Read(_Position, (int)no_of_bytes);
            _Position = _Position + no_of_bytes;
            if (buffer != null)
            {
                err_msg = 0;
                return buffer;
            }
            err_msg = 1;
            return buffer;
        }
        /// <summary>
        /// Positions are file-relative multiples of 512 bytes. For example, sector 3 with a count
        /// of 2 reads 1024 bytes from offset 1536.
        /// </summary>
        public byte[] ReadSector(long sector_position, uint no_of_sect, ref int err_msg)
        {
            long byte_pos = sector_position * bytes_per_sector;
            uint length = (uint)(no_of_sect * bytes_per_sector);
            if (byte_pos > _Length)
            {
                err_msg = -1;
                return null;
            }
            byte[] buffer = _ObjBFR.Read(byte_pos, (int)length);
            if (buffer != null)
            {
                err_msg = 0;
                return buffer;
            }

            err_msg = 1;
            return buffer;
        }

    }
}
