using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows.Forms;
using Recovery.Partitions;
using Recovery.PhysicalMedia;
using GeekPerCloning;

namespace Recovery.ReadDisk
{
    /// <summary>
    /// Reads and writes 512-byte sectors of a disk of this machine (its image file or block
    /// device), or of one partition of it when a LogicalDrive is given: then sector 0 is the
    /// partition's first sector.
    /// </summary>
    public class SectorReader
    {
        public enum ErrorType
        {
            ReadSuccess,
            ReadFailed,
            WriteSuccess,
            WriteFailed,
            DeviceNotFound
        }

        protected string DriveName;
        protected string ClientAddress;
        protected Socket CommSock;
        protected Partition.LogicalDrive LogDrive;
        protected ErrorType ERROR_STATUS = ErrorType.ReadSuccess;

        private const int SectorSize = 512;
        private long base_sector;
        private string device_path;
        private FileStream device;

        public SectorReader(string DriveName)
        {
            this.DriveName = DriveName;
            device_path = GetDevicePath(DriveName);
        }

        public SectorReader(string DriveName, Partition.LogicalDrive LogDrive) : this(DriveName)
        {
            this.LogDrive = LogDrive;
            base_sector = LogDrive.StartSector;
        }

        public SectorReader(string ClientAddress, Socket CommSock, string DriveName)
        {
            this.ClientAddress = ClientAddress;
            this.CommSock = CommSock;
            this.DriveName = DriveName;
        }

        public SectorReader(string ClientAddress, Socket CommSock, string DriveName, Partition.LogicalDrive LogDrive)
            : this(ClientAddress, CommSock, DriveName)
        {
            this.LogDrive = LogDrive;
        }

        /// <summary>The file behind a disk name of PhysicalDrive (any case), or the name itself as a path.</summary>
        private static string GetDevicePath(string name)
        {
            string key = name.ToUpper();
            if (PhysicalDrive.DiskFiles.Contains(key))
                return (string)PhysicalDrive.DiskFiles[key];
            return name;
        }

        private FileStream Open(bool write)
        {
            if (device != null && (!write || device.CanWrite))
                return device;
            if (device != null)
                device.Close();
            device = new FileStream(device_path, FileMode.Open, write ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite);
            return device;
        }

        /// <summary>
        /// The sectors from StartLogicalSectors on; the part past the end of the disk reads as zeros.
        /// Null when the first sector cannot be read.
        /// </summary>
        public virtual byte[] ReadSector(long StartLogicalSectors, uint NumberOfSectors)
        {
            try
            {
                FileStream disk = Open(false);
                long position = (base_sector + StartLogicalSectors) * SectorSize;
                if (StartLogicalSectors < 0 || position >= disk.Seek(0, SeekOrigin.End))
                {
                    ERROR_STATUS = ErrorType.ReadFailed;
                    return null;
                }
                byte[] buffer = new byte[(long)NumberOfSectors * SectorSize];
                disk.Seek(position, SeekOrigin.Begin);
                int total = 0, count;
                while (total < buffer.Length && (count = disk.Read(buffer, total, buffer.Length - total)) > 0)
                    total += count;
                ERROR_STATUS = ErrorType.ReadSuccess;
                return buffer;
            }
            catch (Exception)
            {
                ERROR_STATUS = ErrorType.ReadFailed;
                return null;
            }
        }

        /// <summary>Reads into the caller's buffer; the count of bytes read, 0 on failure.</summary>
        public virtual int ReadSector(long StartLogicalSectors, uint NumberOfSectors, ref byte[] buffer)
        {
            byte[] data = ReadSector(StartLogicalSectors, NumberOfSectors);
            if (data == null)
                return 0;
            int count = Math.Min(data.Length, buffer.Length);
            Buffer.BlockCopy(data, 0, buffer, 0, count);
            return count;
        }

        /// <summary>Reads sector by sector; unreadable sectors come back as zeros and are counted on the label.</summary>
        public virtual byte[] ReadBadSectorChunk(long StartLogicalSectors, uint NumberOfSectors, Control lblBadSectors)
        {
            byte[] buffer = new byte[(long)NumberOfSectors * SectorSize];
            int bad = 0;
            for (uint i = 0; i < NumberOfSectors; i++)
            {
                byte[] sector = ReadSector(StartLogicalSectors + i, 1);
                if (sector == null)
                    bad++;
                else
                    Buffer.BlockCopy(sector, 0, buffer, (int)i * SectorSize, SectorSize);
            }
            if (bad > 0 && lblBadSectors != null)
                lblBadSectors.Text = bad.ToString();
            return buffer;
        }

        /// <summary>Writes whole sectors from StartLogicalSectors on; 0 on success, -1 on failure.</summary>
        public virtual int WriteSector(long StartLogicalSectors, byte[] buffer)
        {
            try
            {
                FileStream disk = Open(true);
                disk.Seek((base_sector + StartLogicalSectors) * SectorSize, SeekOrigin.Begin);
                disk.Write(buffer, 0, buffer.Length);
                disk.Flush();
                ERROR_STATUS = ErrorType.WriteSuccess;
                return 0;
            }
            catch (Exception)
            {
                ERROR_STATUS = ErrorType.WriteFailed;
                return -1;
            }
        }

        /// <summary>Lets the device go: the next read opens it again.</summary>
        public virtual int UnmountDevice()
        {
            if (device != null)
                device.Close();
            device = null;
            return 0;
        }

        public virtual int CancelCommunication()
        {
            return 0;
        }

        /// <summary>The open device (null until it is read or written).</summary>
        public FileStream HDevice
        {
            get { return device; }
        }

        public int UnmountDevice(FileStream hDevice)
        {
            return UnmountDevice();
        }
    }

    /// <summary>A disk of this machine, whole or partition-relative.</summary>
    public class LocalDriveReader : SectorReader
    {
        public LocalDriveReader(string DriveName) : base(DriveName)
        {
        }

        public LocalDriveReader(string DriveName, Partition.LogicalDrive LogDrive) : base(DriveName, LogDrive)
        {
        }
    }

    /// <summary>A clone image: a sector copy of a disk, read from its volume's start sector.</summary>
    public class ImageFileReader : SectorReader
    {
        public ImageFileReader(string DriveName, ImageReaderVolume Volume) : base(DriveName, ImageVolume(Volume))
        {
        }

        public ImageFileReader(string DriveName, ImageReaderVolume Volume, Partition.LogicalDrive LogDrive)
            : base(DriveName, LogDrive)
        {
        }

        private static Partition.LogicalDrive ImageVolume(ImageReaderVolume Volume)
        {
            Partition.LogicalDrive drive = new Partition.LogicalDrive("");
            drive.StartSector = Volume.StartSector;
            drive.SectorCount = Volume.SectorCount;
            return drive;
        }
    }

    /// <summary>A serial line to a machine that answers sector requests.</summary>
    public class SerialPortDataReader
    {
        private SerialPort port;

        public SerialPortDataReader(string PortName, int BaudRate)
        {
            port = new SerialPort(PortName, BaudRate);
            port.Open();
        }

        public void Send(byte[] data)
        {
            port.Write(data, 0, data.Length);
        }

        /// <summary>Fills the buffer from the line; the count of bytes received.</summary>
        public int Receive(byte[] buffer)
        {
            int total = 0;
            while (total < buffer.Length)
                total += port.Read(buffer, total, buffer.Length - total);
            return total;
        }

        public int Available
        {
            get { return port.BytesToRead; }
        }
    }

    /// <summary>A disk of a machine on a serial line, asked for sectors as a remote disk is.</summary>
    public class SerialDriveReader : SectorReader
    {
        private SerialPortDataReader Line;

        public SerialDriveReader(string ClientAddress, SerialPortDataReader Line, string DriveName)
            : base(ClientAddress, null, DriveName)
        {
            this.Line = Line;
            Line.Send(System.Text.Encoding.ASCII.GetBytes("Start:" + DriveName + ":" + LogDrive.StartSector));
        }

        public SerialDriveReader(string ClientAddress, SerialPortDataReader Line, string DriveName, Partition.LogicalDrive LogDrive)
            : base(ClientAddress, null, DriveName, LogDrive)
        {
            this.Line = Line;
            Line.Send(System.Text.Encoding.ASCII.GetBytes("Start:" + DriveName + ":" + LogDrive.StartSector));
        }

        public override byte[] ReadSector(long StartLogicalSectors, uint NumberOfSectors)
        {
            byte[] buffer = new byte[NumberOfSectors * 512u];
            ReadSector(StartLogicalSectors, NumberOfSectors, ref buffer);
            return buffer;
        }

        public override int ReadSector(long StartLogicalSectors, uint NumberOfSectors, ref byte[] buffer)
        {
            Line.Send(System.Text.Encoding.ASCII.GetBytes("Data:" + StartLogicalSectors + ":" + NumberOfSectors + ":"));
            int count = Line.Receive(buffer);
            ERROR_STATUS = ErrorType.ReadSuccess;
            return count;
        }

        public override int CancelCommunication()
        {
            int count = Line.Available;
            if (count > 0)
                Line.Receive(new byte[count]);
            return count;
        }
    }
}
