/*
 * Scans raw sector buffers read from a disk or partition and groups the blocks it finds into
 * recovered DBX and PST records. Each completed record goes into a list, and also to VRAMFile when
 * Constants.Vram is set. The constructor picks the reader, resets PSTBlocksFinder's static state
 * and opens one empty record of each kind. SearchFile is then called once per buffer, and
 * SaveLastRecord flushes the records still open at the end. PST scanning of a buffer runs only
 * when no DBX header was flagged. CustomListItem is a ListView row tagged with its PST item type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OutlookRecovery.DBX;
using OutlookRecovery.PST;
using MediaAccess.ReadDisk;
using OutlookRecovery.GUI;
using OutlookRecovery.BinaryReader;

namespace OutlookRecovery
{
    public class DiskFilesSearcher
    {
        private OutlookFileTypes previousFile;
        public List<DBXFiles> dbxFileRecords;
        public List<PSTFiles> pstFileRecords;
        public DBXFiles singleDBXRecord;
        public PSTFiles singlePSTRecord;
        private DBXBlockFinder dbxBlockFinderObj;
        private PSTBlocksFinder pstBlockFinderObj;
        private FileReader fileReader;
        public static int _FilesCounter = 0;
        private bool flag = false;

        public DiskFilesSearcher()
        {
        }

        /// <summary>
        /// When readFlag is true, sectors are read through diskReader; otherwise they are read
        /// through partitionReader. The PSTBlocksFinder and PSTReader members set here are static,
        /// so building a new searcher resets state that every instance shares. The full block is
        /// allocated at 1024*4*1024 = 4,194,304 bytes and the buffer at 512 bytes.
        /// </summary>
        public DiskFilesSearcher(DiskReader diskReader, PartitionReader partitionReader, bool readFlag)
        {
            
            if (readFlag)
            {
                fileReader = new FileReader(diskReader);
            }
            else
            {
                fileReader = new FileReader(partitionReader);
            }
            
            if (Constants.Vram)
            {
                VRAMFile.InitializeVramWriting();
            }
            dbxFileRecords = new List<DBXFiles>();
            singleDBXRecord = new DBXFiles(OutlookFileTypes.DBX);
            dbxBlockFinderObj = new DBXBlockFinder(ReadTypes.DiskRead);

            pstFileRecords = new List<PSTFiles>();
            singlePSTRecord = new PSTFiles(OutlookFileTypes.PST);
           
            PSTReader.Reader = fileReader;
            PSTBlocksFinder._fullBlockCount = 0;
            
            pstBlockFinderObj = new PSTBlocksFinder(singlePSTRecord.pstObj, ReadTypes.DiskRead, fileReader);
            PSTBlocksFinder._FullBlock = new byte[1024 * 4 * 1024];
            PSTBlocksFinder.buffer = new byte[512];
        }

        public void SearchFile(byte[] buffer, long sectorCount, byte[] fullBlock)
        {
            try
            {
                List<DBXBlockStruct> blockList = dbxBlockFinderObj.SearchDBXBlock(buffer, sectorCount);
                if (blockList.Count > 0)
                {
                    for (int i = 0; i < blockList.Count; i++)
                    {
                        DBXBlockStruct blockStruct = blockList[i];
                        AddDBXBlockIndex(blockStruct.node, blockStruct.flag);
                    }
                }
                else
                {
                    // Only reached when this buffer held no DBX blocks. A PST record flagged as
                    // found is kept only if it has table blocks; otherwise it is dropped, and a
                    // fresh record replaces it either way.
                    if (pstBlockFinderObj.isPSTFileFound)
                    {
                        if (singlePSTRecord.pstObj.PstTableBlocks.Count > 0)
                        {
                            pstBlockFinderObj.isPSTFileFound = false;
                            if (Constants.Vram)
                            {
                                // The storage key is the record's future list index plus "PR", so
                                // the first saved PST record is "0PR".
                                VRAMFile.SaveRecord(ref this.singlePSTRecord.pstObj, pstFileRecords.Count.ToString() + "PR");
                            }
                            pstFileRecords.Add(singlePSTRecord);
                        }
                        singlePSTRecord = null;
                        singlePSTRecord = new PSTFiles(OutlookFileTypes.PST);
                        PSTReader.Reader = fileReader;
                        previousFile = OutlookFileTypes.PST;
                        // The finder is rebuilt because it was constructed around the old record's
                        // pstObj, and new blocks must land in the new record.
                        pstBlockFinderObj = new PSTBlocksFinder(singlePSTRecord.pstObj, ReadTypes.DiskRead, fileReader);
                    }
                }
                // A DBX header marks the start of a new DBX file. The current record is kept only
                // if it collected email indexes, and the flag is cleared so the next header is
                // detected again.
                if (dbxBlockFinderObj.isHeaderFound == true)
                {
                    if (singleDBXRecord.dbxObj.emailIndexes.Count > 0)
                    {
                        if (Constants.Vram)
                        {
                            VRAMFile.SaveRecord(ref singleDBXRecord.dbxObj, dbxFileRecords.Count.ToString() + "DR");
                        }
                        dbxFileRecords.Add(singleDBXRecord);
                    }
                    previousFile = OutlookFileTypes.DBX;
                    singleDBXRecord = new DBXFiles(OutlookFileTypes.DBX);
                    dbxBlockFinderObj.isHeaderFound = false;
                }
                else
                {
                    // The caller's buffers are placed in PSTBlocksFinder's static fields before
                    // ReadDiskPSTBlocks runs, so the finder reads the same sectors that were just
                    // searched for DBX blocks.
                    PSTBlocksFinder._FullBlock = fullBlock;
                    PSTBlocksFinder.buffer = buffer;
                    pstBlockFinderObj.ReadDiskPSTBlocks(sectorCount);
                }
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
        }

        public void AddFullBlockIndex()
        {
            PSTBlocksFinder._fullBlockCount++;
        }

        /// <summary>
        /// blockItems is keyed by previousMarker. A duplicate key is compared with the key at the
        /// last position of the Keys enumeration. If the new marker is smaller and at least 60116,
        /// the current record is closed and a new record starts with this node. For example, with a
        /// last key of 70000, a repeated 60200 starts a new record, while a repeated 50000 is not
        /// stored in blockItems.
        /// </summary>
        private void AddDBXBlockIndex(DBXNode dbxNode, bool flag)
        {
            if (!singleDBXRecord.dbxObj.blockItems.ContainsKey(dbxNode.previousMarker))
            {
                singleDBXRecord.dbxObj.blockItems.Add(dbxNode.previousMarker, dbxNode);
            }
            else
            {
                List<int> marker = new List<int>(singleDBXRecord.dbxObj.blockItems.Keys);
                DBXNode prevNode = new DBXNode();
                singleDBXRecord.dbxObj.blockItems.TryGetValue(marker[singleDBXRecord.dbxObj.blockItems.Values.Count - 1], out prevNode);
                if ((dbxNode.previousMarker) < (prevNode.previousMarker) && dbxNode.previousMarker >= 60116)
                    // if new block start then add previous record and start a new record
                {
                    if (singleDBXRecord.dbxObj.emailIndexes.Count > 0)
                    {
                        if (Constants.Vram)
                        {
                            VRAMFile.SaveRecord(ref singleDBXRecord.dbxObj, dbxFileRecords.Count.ToString() + "DR");
                        }
                        dbxFileRecords.Add(singleDBXRecord);
                    }
                    singleDBXRecord = new DBXFiles(OutlookFileTypes.DBX);
                    singleDBXRecord.dbxObj.blockItems.Add(dbxNode.previousMarker, dbxNode);
                }
            }
            // The index goes to whichever record is current after any split above, and duplicates
            // are skipped.
            if (flag)
            {
                if (!singleDBXRecord.dbxObj.emailIndexes.Contains(dbxNode.previousMarker))
                {
                    singleDBXRecord.dbxObj.emailIndexes.Add(dbxNode.previousMarker);
                }
            }
        }

        public int GetFilesFound()
        {
            // Counts closed records only; records still open are counted once SaveLastRecord adds
            // them.
            return dbxFileRecords.Count + pstFileRecords.Count;
        }

        /// <summary>
        /// The open DBX record is added only if it has email indexes. The open PST record is added
        /// unconditionally, even when it holds no blocks.
        /// </summary>
        public void SaveLastRecord()
        {
            if (singleDBXRecord.dbxObj.emailIndexes.Count > 0)
            {
                if (Constants.Vram)
                {
                    VRAMFile.SaveRecord(ref singleDBXRecord.dbxObj, dbxFileRecords.Count.ToString() + "DR");
                }
                dbxFileRecords.Add(singleDBXRecord);
            }
            if (Constants.Vram)
            {
                VRAMFile.SaveRecord(ref singlePSTRecord.pstObj, pstFileRecords.Count.ToString() + "PR");
            }
            pstFileRecords.Add(singlePSTRecord);
        }

    }

    public class MessageForSaving
    {
        public static void ShowMessage()
        {
            MessageBox.Show("Saving Wizard Task complete");
        }
    }

}


namespace OutlookRecovery.PST
{
    public class CustomListItem : ListViewItem
    {
        public EmailItemsReader _EmailItem;
        public PSTContactReader _Contact;
        public PSTTaskReader _Task;
        public PSTAppointmentReader _Appointment;
        public PSTItemType _ItemType;

        /// <summary>
        /// Builds a five-column row. _ItemType is set only for Email, Task and Contact; any other
        /// type leaves the enum's default value.
        /// </summary>
        public CustomListItem(string from, string to, string subject, string date, string size, PSTItemType type)
            : base(new[]{from, to, subject, date, size}) 
        {
            if (type == PSTItemType.Email)
            {
                _ItemType = PSTItemType.Email;
            }
            else if (type == PSTItemType.Task)
            {
                _ItemType = PSTItemType.Task;
            }
            else if (type == PSTItemType.Contact)
            {
                _ItemType = PSTItemType.Contact;
            }
        }

        /// <summary>
        /// Builds a four-column row. _ItemType is set only when the type is Task.
        /// </summary>
        public CustomListItem(string startDate, string dueDate, string subject, string modified, PSTItemType type)
            : base(new[] { startDate, dueDate, subject, modified })
        {
            if (type == PSTItemType.Task)
            {
                _ItemType = PSTItemType.Task;
            }
        }

    }

}
