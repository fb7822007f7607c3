/*
 * Puts four possible byte sources behind one set of read calls: an open FileStream, a temporary
 * file built from a byte array, a whole-disk or partition reader, or a raw-file reader over a
 * file-system entry. Each constructor picks one source and records it in _ReadInterfaceType. The
 * read methods then branch on that value and pass the request to the matching reader. Only the
 * stream and raw-file sources keep a cursor, so Position and Length report 0 for disk and
 * partition sources, which take explicit offsets instead. The read methods catch exceptions and
 * return null or leave the caller's buffer as it was.
 */
using System;
using System.IO;
using MediaAccess.ReadDisk;
namespace OutlookRecovery.BinaryReader
{
    public class FileReader
    {
        /// <summary>
        /// Selects which reader handles each call. Stream is 0, which is also the value
        /// _ReadInterfaceType holds when a constructor does not set it.
        /// </summary>
        enum ReadType : byte { Stream = 0, FileRecovery, Disk, Partition }
        private FileStream stream;
        PartitionReader partitionReader;
        DiskReader diskReader;
        RawFileReader fileReader;
        bool diskRead = false, diskFlag = false;
        /// <summary>
        /// Set to FileRead or DiskRead only by the stream, byte-array and drive-name constructors;
        /// the other constructors leave it at its default.
        /// </summary>
        public ReadTypes readType;
        private System.Diagnostics.TextWriterTraceListener _TListener;
        ReadType _ReadInterfaceType;
        
        public FileReader()
        {
        }

        public FileReader(FileStream stream)
        {
            _ReadInterfaceType = ReadType.Stream;
            readType = ReadTypes.FileRead;
            this.stream = stream;
        }

        public FileReader(byte[] data)
        {
            readType = ReadTypes.FileRead;
            // The bytes are written to a temporary file, which is opened read-write. From then on
            // it is served exactly like the FileStream constructor, and Close or Dispose release
            // it.
            stream = System.IO.File.Open(new TemporaryFiles().CreateTemporaryFile(data),
                                          System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
            _ReadInterfaceType = ReadType.Stream;
        }

        public FileReader(string partitionName, string driveName, string machineName, bool readFlag, ReadTypes readType)
        {
            this.readType = ReadTypes.DiskRead;
            // True opens the whole drive on machineName; false opens the named partition, so
            // partitionName matters only in that branch.
            if (readFlag)
            {
                diskReader = new MediaAccess.ReadDisk.DiskReader(driveName, machineName);
                _ReadInterfaceType = ReadType.Disk;
            }
            else if (!readFlag)
            {
                partitionReader = new MediaAccess.ReadDisk.PartitionReader(partitionName, driveName, machineName);
                _ReadInterfaceType = ReadType.Partition;
            }
        }

        public FileReader(DiskReader diskReader)
        {
            _ReadInterfaceType = ReadType.Disk;
            this.diskReader = diskReader;
        }

        public FileReader(PartitionReader partitionReader)
        {
            _ReadInterfaceType = ReadType.Partition;
            this.partitionReader = partitionReader;
        }

        public FileReader(object objFS, object file_entry)
        {
            _ReadInterfaceType = ReadType.FileRecovery;
            fileReader = new MediaAccess.ReadDisk.RawFileReader(objFS, file_entry);
        }

        public void Close()
        {
            // Only the stream source is closed here; disk, partition and raw-file readers are left
            // as they are.
            if (_ReadInterfaceType == ReadType.Stream)
            {
                if (stream != null) stream.Close();
            }

        }

        public long Position
        {
            get
            {
                if (_ReadInterfaceType == ReadType.Stream)
                {
                    return stream.Position;
                }
                else if (_ReadInterfaceType == ReadType.FileRecovery)
                {
                    return fileReader.Position;
                }

                // Disk and partition sources have no cursor here; callers give an absolute offset
                // on every read.
                return 0;
            }
            set
            {
                if (_ReadInterfaceType == ReadType.Stream)
                {
                    stream.Position = value;
                }
                else if (_ReadInterfaceType == ReadType.FileRecovery)
                {
                    fileReader.Position = value;
                }
            }
        }

        public long Length
        {
            get
            {
                if (_ReadInterfaceType == ReadType.Stream)
                {
                    return stream.Length;
                }
                else if (_ReadInterfaceType == ReadType.FileRecovery)
                {
                    return fileReader.Length;
                }

                return 0;
            }
        }

        /// <summary>
        /// For a stream, the caller's array is filled in place and must hold at least len bytes.
        /// The other sources return a new array, which replaces data; that is why it is passed by
        /// ref. For example, a stream read with offset 1024 and len 512 puts file bytes 1024 to
        /// 1535 into data[0] to data[511].
        /// </summary>
        public void Read(ref byte[] data, long offset, long len)
        {
            try
            {
                int bytesread = 0;
                if (_ReadInterfaceType == ReadType.Stream)
                {
                    stream.Position = offset;
                    stream.Read(data, 0, (int)len);

                }
                else if (_ReadInterfaceType == ReadType.Disk)
                {
                    data = diskReader.ReadBuffer(offset, (uint)len, ref bytesread);
                }
                else if (_ReadInterfaceType == ReadType.Partition)
                {
                    data = partitionReader.ReadBuffer(offset, (uint)len, ref bytesread);
                }
                else if (_ReadInterfaceType == ReadType.FileRecovery)
                {
                    // The raw-file reader takes no offset argument, so its cursor is moved first.
                    fileReader.Position = offset;
                    data = fileReader.ReadBuffer((uint)len, ref bytesread);

                }

            }
            catch (Exception)
            {
            }
        }

        public void Read(char[] data, int offset, int len)
        {
            try
            {
                // Other sources leave data unchanged.
                if (_ReadInterfaceType == ReadType.FileRecovery)
                {
                    int bytesread = 0;
                    byte[] t = new byte[len];
                    t = fileReader.ReadBuffer((uint)len, ref bytesread);
                    // Bounded by len and by the returned buffer; characters are stored from offset.
                    for (int i = 0; i < len && i < t.Length; ++i)
                    {
                        // Each byte is widened to the char with the same code, for example 65
                        // becomes 'A'; no text encoding is applied.
                        data[offset + i] = Convert.ToChar(t[i]);
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads from the current position and moves it forward. For a stream, the array is always
        /// len long, even if fewer bytes remain. Disk and partition sources and any exception give
        /// null.
        /// </summary>
        public byte[] ReadBytes(int len)
        {
            try
            {
                if (_ReadInterfaceType == ReadType.Stream)
                {
                    byte[] data = new byte[len];
                    stream.Read(data, 0, len);
                    return data;
                }
                else if (_ReadInterfaceType == ReadType.FileRecovery)
                {
                    int bytesread = 0;
                    byte[] data = new byte[len];
                    data = fileReader.ReadBuffer((uint)len, ref bytesread);
                    return data;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public byte[] ReadBlock(long pos, int len)
        {
            try
            {
                int bytesread = 0;
                // pos is used only by the disk and partition branches; the stream and raw-file
                // branches read from their current Position.
                if (_ReadInterfaceType == ReadType.Stream)
                {
                    byte[] data = new byte[len];
                    stream.Read(data, 0, len);
                    return data;
                }
                else if (_ReadInterfaceType == ReadType.Disk)
                {
                    return diskReader.ReadBuffer(pos, (uint)len, ref bytesread);
                }
                else if (_ReadInterfaceType == ReadType.Partition)
                {
                    return partitionReader.ReadBuffer(pos, (uint)len, ref bytesread);
                }
                else if (_ReadInterfaceType == ReadType.FileRecovery)
                {
                    return fileReader.ReadBuffer((uint)len, ref bytesread);
                }

            }
            catch (Exception tex)
            {
                // The error is shown, and the method falls through to return null.
                Constants.ShowExceptionMessage(tex);
            }
            return null;
        }

        /// <summary>
        /// Reads a fixed 512 bytes from the stream at its current position and moves it forward by
        /// that much. Called repeatedly, it walks the stream in equal steps.
        /// </summary>
        public byte[] ReadNextBlock()
        {
            try
            {
                byte[] data = new byte[512];
                stream.Read(data, 0, data.Length);
                return data;
            }
            catch (Exception tex)
            {
                Constants.ShowExceptionMessage(tex);
            }
            return null;
        }

        public void Dispose()
        {
            try
            {
                // Only the stream is released; the disk, partition and raw-file readers are not
                // touched.
                if (stream != null)
                {
                    stream.Dispose();
                }

            }
            catch (Exception tex)
            {
                Constants.ShowExceptionMessage(tex);
            }
        }

        public static string PrintBuffer(byte[] buffer)
        {
            return "";
        }

    }
}
