/*
 * Reads one partition through a SectorReader that is handed the partition's LogicalDrive. It
 * offers the same block, byte and sector reads and err_msg codes as DiskReader. The constructor
 * looks up the partition and chooses an image, serial, network or local reader for the disk that
 * holds it. It takes sector_count from the partition's SectorCount, so every read is bounded by
 * the partition's length, and the cursor starts at 0.
 */
using System;
using System.Net.Sockets;
using System.Linq;
using Recovery;
using Recovery.ReadDisk;
using Recovery.PhysicalMedia;
using Recovery.Partitions;
using Recovery.FileSystems;
using Recovery.Raw;
namespace MediaAccess.ReadDisk
{
	public class PartitionReader
	{
        private long sector_count=0, bytes_count=0;
        private int progress=0;
        private long current_sector=0;
        private uint block_size = 8192;
        private int bytes_per_sector = 512;
        /// <summary>
        /// Stays "" until MachineName is set, because the constructor keeps mac_name only in a
        /// local variable.
        /// </summary>
        private string machine_name="";
        private SectorReader objreader;

        public PartitionReader(string log_drivename, string phy_drivename, string mac_name)
        {
            string phydrive="";
            Partition.LogicalDrive drive;

            string machinename;

            // When the physical name contains LOGICAL, the logical name is used as the disk to
            // open. The partition lookup below still uses phy_drivename.
            if (phy_drivename.Contains("LOGICAL"))
                phydrive = log_drivename;
            else
                phydrive = phy_drivename;

            drive = Partition.GetLogicalDrive(log_drivename, phy_drivename);
            machinename = mac_name;

            if (PhysicalDrive.IsDiskFromImageFile(phydrive))
                objreader = new ImageFileReader(phydrive, PhysicalDrive.GetImageDriveObject(phydrive),drive);
            else if (PhysicalDrive.IsRemoteDisk(phydrive))
            {
                if (PhysicalDrive.IsDiskOverSerial(phydrive))
                {
                    object m = Machine.GetCommunicationObject(machinename);
                    // The communication object must be a SerialPortDataReader here and a Socket
                    // below; otherwise the cast throws InvalidCastException.
                    objreader = new SerialDriveReader(machinename, (SerialPortDataReader)m, phydrive, drive);
                }
                else if (PhysicalDrive.IsRemoteDisk(phydrive))
                {
                    object m = Machine.GetCommunicationObject(machinename);
                    objreader = new RemoteDriveReader(machinename, (Socket)m, phydrive, drive);
                }

                // Remote and serial reads fetch 2048 sectors per block instead of 8192.
                block_size = 2048;
            }
            else
                objreader = new LocalDriveReader(phydrive,drive);

            sector_count = drive.SectorCount;
            // Counts 512 bytes per sector for ReadBuffer's bound, whatever the partition's
            // BytesPerSector.
            bytes_count = (sector_count * 512L);
        }

        public void CancelCommunication()
        {
            objreader.CancelCommunication();
        }

        public string MachineName
        {
            get
            {
                return machine_name;
            }

            set
            {
                machine_name = value;
            }
        }

        public void StartReading()
        {
            current_sector = 0;
            progress = 0;
        }

        /// <summary>
        /// Works like DiskReader.ReadNextBlock: the cursor moves by block_size even on failure, and
        /// once it passes sector_count it is clamped and -1 is returned.
        /// </summary>
        public byte[] ReadNextBlock(ref int err_msg)
        {
            if (current_sector > sector_count)
            {
                err_msg = -1;
                current_sector = sector_count;
                return null;
            }

            byte[] buffer = objreader.ReadSector(current_sector, block_size);
            if (buffer != null)
            {
                err_msg = 0;
                current_sector = current_sector + block_size;
                return buffer;
            }
            current_sector = current_sector + block_size;
            err_msg = 1;
            return buffer;
        }
        public byte[] ReadBuffer(long byte_offset,uint no_of_bytes,ref int err_msg)
        {
            if ((byte_offset < 0 || no_of_bytes == 0) || byte_offset > bytes_count)
            {
                err_msg = -1;
                return null;
            }

            // Example: offset 510 for 4 bytes gives sect 0, start_pos 510 and total 1. Because 514
            // exceeds 512, total becomes 2, so sectors 0 and 1 are read and bytes 510..513 are
            // copied.
            long sect = byte_offset / bytes_per_sector;
            int start_pos = (int)(byte_offset % bytes_per_sector);

            uint total = (uint)(no_of_bytes / bytes_per_sector) + 1;

            if (start_pos + no_of_bytes > bytes_per_sector)
                total++;

            byte[] buf=objreader.ReadSector(sect, total);
            if (buf == null)
            {
                err_msg = 1;
                return buf;
            }
            else
            {
                byte[] buffer = new byte[no_of_bytes];
                Buffer.BlockCopy(buf, start_pos, buffer, 0, (int)no_of_bytes);
                err_msg = 0;
                return buffer;
            }
        }
        /// <summary>
        /// Checks only the start sector, and the cursor does not move.
        /// </summary>
        public byte[] ReadSector(long sector_position,uint no_of_sect,ref int err_msg)
        {
            if (sector_position > sector_count)
            {
                err_msg = -1;
                return null;
            }
            byte[] buffer = objreader.ReadSector(sector_position, no_of_sect);
            if (buffer != null)
            {
                err_msg = 0;
                return buffer;
            }
            err_msg = 1;
            return buffer;
        }
        public long GetMaxSectors()
        {
        return MaxSectors;
        }

        /// <summary>
        /// Example: a cursor at 8192 of 16384 sectors gives 50.
        /// </summary>
        public int GetProgress()
        {
            int pr = 0;

            pr = (int)(((float)(current_sector / (float)sector_count)) * 100);

            return pr;
        }

        public long CurrentSector
        {
            get
            {
                return current_sector;
            }
        }
        public long MaxSectors
        {
            get
            {
                return sector_count;
            }
        }
	}
}
