using System.Collections;
using GeekInitiate;
using DralaNo.Ext;
using DralaNo.Ext.Ext4;
using DralaNo.JFS;
using DralaNo.ReiserFS;
using Recovery.Partitions;
using Recovery.ReadDisk;
using Partition = Recovery.Partitions.Partition;

namespace DralaNo.FindPartition
{
    /// <summary>
    /// Basic definition class for findpartition objects
    /// </summary>
    public abstract class FindPartitions
    {
        /// <summary>
        ///  Gets the current start sector
        /// </summary>
        public static long StartingValue=0;
        /// <summary>
        ///  Gets  the current sector
        /// </summary>
        public static long CurrentSector=0;
        public static ArrayList tempFS =new ArrayList();
        public static string fileSystem= "";
        public static ArrayList partitionSB = new ArrayList();
        public static long currentSB = 0;
        public static uint SectorRead = 1024;
        protected static int Incr=512;
        /// <summary>
        /// Gets find partition from given sector
        /// </summary>
        /// <param name="CurrentSector"></param>
        /// <param name="drive"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public abstract unsafe int FindPartition(long CurrentSector, ref Partition.LogicalDrive drive, byte* buffer);

        /// <summary>
        /// Gets corrupt partition from given filesystem
        /// </summary>
        /// <param name="_sourcePartitionInfo"></param>
        /// <param name="driveSize"></param>
        /// <param name="filename"></param>
        public abstract void CorruptPartition(ref PartitionInfo _sourcePartitionInfo, ref long driveSize, string filename);

        /// <summary>
        ///  Gets restore partition from given filesystem
        /// </summary>
        /// <param name="_sourcePartitionInfo"></param>
        /// <param name="driveSize"></param>
        /// <param name="filename"></param>
        public abstract void RestorePartition(ref PartitionInfo _sourcePartitionInfo, ref long driveSize, string filename);

        /// <summary>
        /// Gets or sets the total number of block count found in the partition
        /// </summary>
        public static long NumberOfBlockInPartition;
        /// <summary>
        /// Gets or sets the size of the partition (in bytes)
        /// </summary>
        protected long DriveSize;
        /// <summary>
        /// Gets or sets the number of logical drive
        /// </summary>
        protected int DriveNumber;
        /// <summary>
        ///  Gets partition entry as SortedList
        /// </summary>
        protected static SortedList PList;
        public static PartEntry ObjPartEntry;
        /// <summary>
        /// Gets the total number o bytes read
        /// </summary>
        protected static uint BytesRead = 0;
        public static ext4_super_block _objExt4SuperBlock;
        public static JfsSuperblock TempSupperBlockJfs;
        protected SectorReader TempObjSectorReader;

        /// <summary>
        /// Gets Compare of tow buffers
        /// </summary>
        /// <param name="buffer1"></param>
        /// <param name="buffer2"></param>
        /// <returns></returns>
        public static bool CompareBuffer(byte[] buffer1, byte[] buffer2)
        {
            if (buffer1.Length != buffer2.Length) return false;
            for (int i = 0; i < buffer1.Length; i++)
            {
                if (buffer1[i] != buffer2[i]) return false;
            }
            return true;
        }

        public FindPartitions() { PList = new SortedList(); }
        public FindPartitions(SectorReader sReader)
        {
            PList = new SortedList(); ;
            this.TempObjSectorReader = sReader;
        }
        /// <summary>
        ///  Gets the constructor for the input drive size, drive number and partitioned list
        /// </summary>
        /// <param name="driveSize"></param>
        /// <param name="driveNumber"></param>
        /// <param name="partitionList"></param>
        internal FindPartitions(long driveSize, int driveNumber, ref SortedList partitionList)
        {
            DriveSize = driveSize;
            DriveNumber = driveNumber;
            PList = partitionList;
        }
    }
}
