/*
 * Reads a whole physical disk or disk image file, in sectors or bytes, through one SectorReader
 * chosen at construction. The constructor picks an image, serial, network or local reader and
 * records the disk's first readable LBA and its LBA count. Callers either step through the disk
 * with StartReading and repeated ReadNextBlock calls, whose cursor also drives GetProgress, or
 * read at chosen positions with ReadBuffer and ReadSector, which leave the cursor alone. Every
 * read reports through err_msg: -1 for a rejected request, 1 when the reader returned null, and 0
 * on success.
 */
using System;
using System.Net.Sockets;
using Recovery;
using Recovery.ReadDisk;
using Recovery.PhysicalMedia;
using Recovery.FileSystems;
using Recovery.Raw;
namespace MediaAccess.ReadDisk
{
	public class DiskReader
	{
        /// <summary>
        /// sector_count is the disk's LBA count. bytes_count is the byte bound that ReadBuffer
        /// checks.
        /// </summary>
        private long sector_count=0,bytes_count=0;
        private int progress=0;
        private long current_sector=0;
        /// <summary>
        /// Sectors fetched per ReadNextBlock: 8192 (4 MiB at 512 bytes) locally, lowered to 2048
        /// for remote and serial disks.
        /// </summary>
        private uint block_size = 8192;
        private int bytes_per_sector = 512;
        private string machine_name;
        private SectorReader objreader;

        public DiskReader(string physicaldisk, string mac_name)
        {
            bool isimage = PhysicalDrive.IsDiskFromImageFile(physicaldisk);
            machine_name = mac_name;

            if (isimage)
                objreader = new ImageFileReader(physicaldisk, PhysicalDrive.GetImageDriveObject(physicaldisk));
            else if (PhysicalDrive.IsRemoteDisk(physicaldisk))
            {
                if (PhysicalDrive.IsDiskOverSerial(physicaldisk))
                {
                    // Machine supplies the open connection for machine_name. The cast throws
                    // InvalidCastException if that object is not a SerialPortDataReader here, or a
                    // Socket in the branch below.
                    object m = Machine.GetCommunicationObject(machine_name);
                    objreader = new SerialDriveReader(machine_name, (SerialPortDataReader)m, physicaldisk);
                }
                else
                {
                    object m = Machine.GetCommunicationObject(machine_name);
                    objreader = new RemoteDriveReader(machine_name, (Socket)m, physicaldisk);
                }
                block_size = 2048;
            }
            else
                objreader = new LocalDriveReader(physicaldisk);

            // The cursor starts at the first readable LBA, but StartReading later resets it to 0.
            current_sector = PhysicalDrive.GetFirstReadableLBA(physicaldisk);
            sector_count = PhysicalDrive.GetPhysicalDriveLBACount(physicaldisk);
            // Always counts 512 bytes per sector, whatever the disk reports.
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
            // Resets the cursor to sector 0, not to the first readable LBA that the constructor
            // found.
            current_sector = 0;
            progress = 0;
        }

        /// <summary>
        /// Reads block_size sectors at the cursor and advances it by block_size whether or not the
        /// read succeeded, so a failed block is skipped rather than retried. Example with 20000
        /// sectors and blocks of 8192: reads happen at 0, 8192 and 16384, the cursor reaches 24576,
        /// and the next call clamps it to 20000 and returns -1.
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
        public byte[] ReadBuffer(long byte_offset, uint no_of_bytes, ref int err_msg)
        {
            if ((byte_offset < 0 || no_of_bytes == 0) || byte_offset > bytes_count)
            {
                err_msg = -1;
                return null;
            }

            // Example: offset 1000 for 100 bytes gives sect 1, start_pos 488 and total 1. Because
            // 488+100 exceeds 512, total becomes 2, so sectors 1 and 2 are read and bytes 488..587
            // of that buffer are copied out.
            long sect = byte_offset / bytes_per_sector;
            int start_pos = (int)(byte_offset % bytes_per_sector);
            uint total = (uint)(no_of_bytes / bytes_per_sector) + 1;

            if (start_pos + no_of_bytes > bytes_per_sector)
                total++;

            byte[] buf = objreader.ReadSector(sect, total);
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
        /// Checks only the start sector against sector_count and passes the count on unchanged. The
        /// cursor does not move.
        /// </summary>
        public byte[] ReadSector(long sector_position, uint no_of_sect, ref int err_msg)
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
        /// Returns the cursor as a truncated percentage of sector_count. With 24576 of 20000
        /// sectors it reads 122 until the next ReadNextBlock clamps the cursor.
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
