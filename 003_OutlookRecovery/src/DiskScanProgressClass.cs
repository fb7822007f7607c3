/*
 * Scans a whole disk or one partition sector by sector and keeps counters that can be read while
 * the scan runs. The four-argument constructor uses flag to create either a DiskReader or a
 * PartitionReader, and hands that reader and the flag to a DiskFilesSearcher. StartSearch pulls
 * blocks from the chosen reader, cuts each block into sector-sized pieces and passes each piece
 * with its sector number to the searcher, advancing currentSector as it goes. The Get properties
 * read the same reader, stopwatch and counters. The public stopSearch and finished fields stop the
 * loop and report that it has ended.
 */
using System;
using System.Linq;
using MediaAccess.ReadDisk;
using System.Windows.Forms;
using System.Diagnostics;

namespace OutlookRecovery
    {
    public class DiskScanProgressClass
        {
        private string sourceDrive;
        private string sourcePartition;
        private string machine;
        private long totalSectorsCount;
        private long currentSector;
        private string remTime;
        private string timeTaken;
        private int filesFound;
        private int progress;

        /// <summary>
        /// True selects the whole-disk DiskReader and false the PartitionReader; only that one
        /// reader is created, and every branch below picks its reader by this value.
        /// </summary>
        private bool flag;
        private Stopwatch watch;
        /// <summary>
        /// timeSpan holds the elapsed time last read by GetTimeTaken, and GetRemainingTime divides
        /// it.
        /// </summary>
        private TimeSpan timeSpan, remTimeSpan;
        private PartitionReader partitionReader;
        private DiskReader diskReader;
        /// <summary>
        /// Holds the current block of several sectors; it is passed whole to SearchFile together
        /// with the one-sector copy.
        /// </summary>
        private byte[] sectorsBuffer;
        public DiskFilesSearcher diskSearchObj;

        /// <summary>
        /// finished is set when the sector count is reached and again in StartSearch's finally
        /// block; stopSearch is checked before each sector.
        /// </summary>
        public bool finished = false;
        public bool stopSearch = false;

        public DiskScanProgressClass(string source_drive,string source_partition,string Machine,bool Flag)
            {
            sourceDrive = source_drive;
            sourcePartition = source_partition;
            machine = Machine;
            flag = Flag;
            currentSector = 0;

            if (flag)
                diskReader = new DiskReader(sourceDrive, machine);
            else if (!flag)
                partitionReader = new PartitionReader(sourcePartition, sourceDrive, machine);

            watch = new Stopwatch();
            diskSearchObj = new DiskFilesSearcher(diskReader, partitionReader, flag);
            }

        /// <summary>
        /// Creates no reader and a DiskFilesSearcher with no arguments; flag keeps its default of
        /// false.
        /// </summary>
        public DiskScanProgressClass(string source_drive, string source_partition, string Machine)
            {
            sourceDrive = source_drive;
            sourcePartition = source_partition;
            machine = Machine;
            currentSector = 0;

            watch = new Stopwatch();
            diskSearchObj = new DiskFilesSearcher();
            }

        public string GetSourceDriveName
            {
            get { return sourceDrive; }
            }

        public string GetSourcePartition
            {
            get { return sourcePartition; }
            }

        public string GetMachineName
            {
            get { return machine; }
            }

        /// <summary>
        /// Queries the active reader on every read and overwrites totalSectorsCount, the total that
        /// GetRemainingTime uses.
        /// </summary>
        public long GetSectorsCount
            {
            get
                {
                if (!flag)
                    totalSectorsCount = partitionReader.GetMaxSectors();
                else if (flag)
                    totalSectorsCount = diskReader.GetMaxSectors();

                return totalSectorsCount;
                }
            }

        public long GetCurrentSector
            {
            get { return currentSector; }
            }

        public string GetRemainingTime
            {
            get
                {
                // Remaining time is elapsed time per scanned sector multiplied by the sectors
                // left. For example, 100 s over 1,000 of 5,000 sectors gives 0.1 × 4,000 = 400 s.
                // timeSpan is refreshed only by GetTimeTaken, so read that first. When
                // currentSector is 0 no estimate is made and the remaining time is zero.
                long remTimeSecs = currentSector > 0 ? (long)(timeSpan.TotalSeconds / currentSector * (totalSectorsCount - currentSector)) : 0;
                remTimeSpan = TimeSpan.FromSeconds(remTimeSecs);
                if (remTimeSpan.Seconds > 0)
                    {
                    remTime = string.Format("{0:00}:{1:00}:{2:00}", remTimeSpan.Hours, remTimeSpan.Minutes, remTimeSpan.Seconds);
                    return remTime;
                    }
                else
                    {
                    remTime =  string.Empty;
                    return remTime;
                    }
                }
            }

        /// <summary>
        /// Copies the stopwatch time into timeSpan on each read and formats it as two-digit hours,
        /// minutes and seconds, so GetRemainingTime sees a fresh value only after this property has
        /// been read.
        /// </summary>
        public string GetTimeTaken
            {
            get
                {
                timeSpan = watch.Elapsed;
                if (timeSpan.Seconds > 0)
                    {
                    timeTaken = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                    return timeTaken;
                    }
                else
                    {
                    timeTaken = string.Empty;
                    return timeTaken;
                    }
                }
            }

        public long GetFilesFound
            {
            get
                {
                return filesFound=diskSearchObj.GetFilesFound();
                }
            }

        public int GetProgress
            {
            get
                {
                if (!flag)
                    progress = partitionReader.GetProgress();
                else if (flag)
                    progress = diskReader.GetProgress();

                if (progress > 0 && progress <= 100)
                    return progress;
                else
                    return progress;
                }
            }

        /// <summary>
        /// Only sets the field; StartSearch sees it before its next sector and returns, and its
        /// finally block still saves the last record and sets finished.
        /// </summary>
        public void StopSearch()  
            {
            stopSearch = true;
            }

        /// <summary>
        /// Runs the whole scan before returning: the first block is read before the loop, and each
        /// pass handles the current block and then reads the next one, until the reader reports -1.
        /// </summary>
        public void StartSearch()
            {
            watch.Start();

            try
                {
                if (!flag)
                    totalSectorsCount = partitionReader.GetMaxSectors();
                else if (flag)
                    totalSectorsCount = diskReader.GetMaxSectors();

                // One sector-sized buffer is reused for every sector, so SearchFile gets the same
                // array each time with new contents.
                byte[] x = new byte[Constants.sectorSize];

                //get the buffer from Partition disk, from its first sector
                int bytesRead = 0;
                if (!flag)
                    {
                    // StartReading comes before the first ReadNextBlock, and the status this first
                    // read leaves in bytesRead decides what the first loop pass does.
                    partitionReader.StartReading();
                    sectorsBuffer = partitionReader.ReadNextBlock(ref bytesRead);
                    }
                else if (flag)
                    {
                    diskReader.StartReading();
                    sectorsBuffer = diskReader.ReadNextBlock(ref bytesRead);
                    }
                
                //number of sectors read from the buffer
                int sectorsReadCount = sectorsBuffer.Length / Constants.sectorSize;

                do
                    {
                    // A bytesRead of 0 marks a block with data, 1 marks a block that failed to read
                    // and still takes up sector positions, and -1 ends the loop.
                    if (bytesRead == 0)
                        {
                        for (int index = 0; index < sectorsReadCount; index++)
                            {
                            if (!stopSearch)
                                {
                                Buffer.BlockCopy(sectorsBuffer, index * Constants.sectorSize, x, 0, Constants.sectorSize);
                                // Once currentSector reaches the total, break leaves only this
                                // inner loop, so blocks keep being read until the reader returns
                                // -1.
                                if (currentSector < totalSectorsCount)
                                    {
                                    diskSearchObj.SearchFile(x, currentSector, sectorsBuffer);
                                    currentSector++;
                                    }
                                else
                                    {
                                    this.finished = true;
                                    break;
                                    }
                                }
                            else
                                return;
                            }
                        }
                    else if (bytesRead == 1) // an unread block, shift the pos
                        {
                        // Keeps later sector numbers matched to their position: at sector 256 with
                        // 8 sectors a block, the next block starts at sector 264.
                        currentSector += sectorsReadCount; // increment the sector
                        }

                    if (!flag)
                        sectorsBuffer = partitionReader.ReadNextBlock(ref bytesRead);
                    else if (flag)
                        sectorsBuffer = diskReader.ReadNextBlock(ref bytesRead);
                    
                    // Called once per pass after the next block is fetched, failed blocks
                    // included; a stop request returns before this call is reached.
                    diskSearchObj.AddFullBlockIndex();

                    } while (bytesRead != -1);
                }
            catch (NullReferenceException)
                {
                MessageBox.Show("Please check that the drive should be properly plugged in", "Read Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            catch (Exception ex)
                {
                Constants.ShowExceptionMessage(ex);
                }
            finally
                {
                // Runs after a normal end, a stop request or an error, so the searcher's last
                // record is saved and finished is set in each case.
                diskSearchObj.SaveLastRecord();
                finished = true;
                }
            }
        }
    }
