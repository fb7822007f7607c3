/*
 * Reads disk sectors from a remote machine over an already connected socket, using a plain ASCII
 * text protocol. Construction enlarges the receive buffer and sends a Start request naming the
 * drive and the logical drive's start sector. After that, each read sends a Data request and
 * collects the raw reply bytes.
 */
using System.Text;
using System.Net.Sockets;

using Recovery.ReadDisk;

namespace Recovery.ReadDisk
{
    public class RemoteDriveReader : SectorReader
    {

        public RemoteDriveReader(string ClientAddress, Socket CommSock, string DriveName, Recovery.Partitions.Partition.LogicalDrive LogDrive)
            : base(ClientAddress, CommSock, DriveName, LogDrive)
        {
            // 512 * 2048 is 1,048,576 bytes, enough for a reply of 2048 sectors of 512 bytes.
            CommSock.ReceiveBufferSize = (int)(512 * 2048);
            SwitchOnSocket();
        }

        public RemoteDriveReader(string ClientAddress, Socket CommSock, string DriveName)
            : base(ClientAddress, CommSock, DriveName)
        {
            CommSock.ReceiveBufferSize = (int)(512 * 2048);
            SwitchOnSocket();
        }

        private int SwitchOnSocket()
        {
            Encoding objEncode = Encoding.ASCII;
            byte[] arrBytes;
                arrBytes = objEncode.GetBytes("Start:" + DriveName + ":" + LogDrive.StartSector);
                CommSock.Send(arrBytes);
                ERROR_STATUS = ErrorType.ReadSuccess;
            return -1;
        }

        public override byte[] ReadSector(long StartLogicalSectors, uint NumberOfSectors )
        {
            uint NumberOfBytes = NumberOfSectors * 512u;
            byte[] buffer = new byte[NumberOfBytes];

            // For example, start 128 and count 8 sends Data:128:8: and expects 4096 bytes back.
            string strRequest ="Data:" + StartLogicalSectors + ":" + NumberOfSectors + ":";
            byte[] arrBytes = System.Text.Encoding.ASCII.GetBytes(strRequest);
            CommSock.Send(arrBytes);

            int bytesReceivable = CommSock.Available;
            // Polls up to 1000 times at 100 ms, about 100 seconds, and stops early only on an
            // exact byte match. The read below runs after the wait either way.
            if (bytesReceivable < NumberOfBytes)
            { 
                int count = 0;
                while (count++ < 1000)
                {
                    if (CommSock.Available == NumberOfBytes) break;
                    System.Threading.Thread.Sleep(100);
                }
            }

            ReceiveAll(buffer);

            ERROR_STATUS = ErrorType.ReadSuccess;
            ERROR_STATUS = ErrorType.ReadSuccess;
            return buffer;
        }

        public override int CancelCommunication()
        {
            // Waits three seconds for in-flight data, then discards up to the bytes queued at that
            // moment. Returns how many were drained, or 0 if none were queued.
            System.Threading.Thread.Sleep(3000);
            int receivedBytes = CommSock.Available;

            if (receivedBytes <= 0) return 0;

            byte[] buffer = new byte[receivedBytes];
            int count = CommSock.Receive(buffer);

            return count;
        }


        public override int ReadSector(long StartLogicalSectors, uint NumberOfSectors, ref byte[] buffer)
        {
            // Here the length of the caller's buffer, not NumberOfSectors, sets how many bytes are
            // taken from the socket. There is no wait loop because ReceiveAll blocks.
            string strRequest = "Data:" + StartLogicalSectors + ":" + NumberOfSectors + ":";
            byte[] arrBytes = System.Text.Encoding.ASCII.GetBytes(strRequest);
            CommSock.Send(arrBytes);

            ReceiveAll(buffer);
            
            ERROR_STATUS = ErrorType.ReadSuccess;
            return 0;
        }

        /// <summary>
        /// Receive is called until the buffer holds the whole reply or the socket is closed.
        /// </summary>
        private void ReceiveAll(byte[] buffer)
        {
            int received = 0;
            while (received < buffer.Length)
            {
                int n = CommSock.Receive(buffer, received, buffer.Length - received, SocketFlags.None);
                // On close, the unfilled tail keeps its previous contents, which are zeros for a
                // fresh buffer, and the caller is not told.
                if (n <= 0) break;
                received += n;
            }
        }

    }
}
