using System;
using System.Collections.Generic;
using System.IO;
using OutlookRecovery.BinaryReader;

namespace OutlookRecovery.DBX
{
	/// <summary>
	/// It contains basic methods to read an DBX file.
	/// In addition it contains references of reader and sorted content items.
	/// </summary>
	public class DBXReader
	{
		#region Fields

		/// <summary>
		/// Reader to read DBX files.
		/// </summary>
		public FileReader reader;

		/// <summary>
		/// It contains list of indexes against filesize.
		/// So that it should be aware while reading dbx file.
		/// </summary>		
		public SortedDictionary<int, DBXNode> blockItems;

		/// <summary>
		/// Contains list of only mappted block indexes.
		/// </summary>		
		public List<int> emailIndexes;

		/// <summary>
		/// Type of the file being read.
		/// </summary>		
		private OutlookFileTypes readFileType;


		#endregion Fields

        #region constructors
        /// <summary>
        /// Constructor that takes reader as parameter.
        /// Passed value will be used to initialize class reader.
        /// Connecting object to newly created file.
        /// </summary>
        /// <param name="reader">Processed file Reader instance.</param>
        public DBXReader(FileReader reader)
        {
        	// The collections must exist before ReadDBXFile, because AddBlockIndex writes into
        	// them during the scan. The scan also starts from reader.Position, hence the rewind to
        	// 0.
        	emailIndexes = new List<int>();
            this.blockItems = new SortedDictionary<int, DBXNode>();


            this.reader = reader;
            this.reader.Position = 0;
            readFileType = OutlookFileTypes.DBX;
            ReadDBXFile();
        }

        /// <summary>
        /// Empty constructor to support dynamic instances. This instance won't set reader.
        /// </summary>
        public DBXReader()
        {
            this.blockItems = new SortedDictionary<int,DBXNode>();
			emailIndexes = new List<int>();
			
			
        }

        /// <summary>
        /// Detailed onstructor to initialize existing attributes.
        /// </summary>
        /// <param name="reader">File Reader object to read file parts.</param>
        /// <param name="blockItems">Containg sorted indexes.</param>
        /// <param name="emailIndexes"></param>
        public DBXReader(FileReader reader, SortedDictionary<int, DBXNode> blockItems,
                List<int> emailIndexes, OutlookFileTypes readFileType)
        {
            this.reader = reader;
            this.blockItems = blockItems;
            this.emailIndexes = emailIndexes;
			this.readFileType = readFileType;
        }
        /// <summary>
        /// Constructor to initialize reader object.
        /// </summary>
        /// <param name="reader">FileReader instance.</param>
        public DBXReader(FileReader reader, DBXReader dbxObj, OutlookFileTypes type)
        {
             readFileType = type;		

            this.reader = reader;
            this.blockItems = dbxObj.blockItems;
            this.emailIndexes = dbxObj.emailIndexes;
        } 

        #endregion constructors

        #region Public Methods
        /// <summary>
        /// Reads file and fills content values.
        /// If mapping value is 'true' then it also adds index of sorted content block.
        /// It involves complete logical implementation of reading file.
        /// </summary>
        private void ReadDBXFile()
        { 
            try
            {
                DBXBlockFinder finder = new DBXBlockFinder(ReadTypes.FileRead);

                // Reads 4 MiB (4194304-byte) chunks and passes each 512-byte slice to
                // SearchDBXBlock. Positioncounter is advanced before the search, so the finder
                // gets the slice's end offset: the first slice passes 512.
                byte[] data = new byte[4194304];
                byte[] temp = new byte[512];
                long Positioncounter = 0;

                #region Reading File's blocks here..
                while (reader.Position < reader.Length)
                {
                    //Do the read only when file length is greater that the 'Read Limit'
                    if (Positioncounter + 4194304 < reader.Length)
                    {
                        // The outer loop ends only if Read advances reader.Position by the bytes
                        // it read.
                        reader.Read(ref data, reader.Position, data.Length);
                        for (int i = 0; i < data.Length; i += 512)
                        {
                            Buffer.BlockCopy(data, i, temp, 0, 512);
                            Positioncounter += 512;

                            List<DBXBlockStruct> blockFound = finder.SearchDBXBlock(temp, Positioncounter);
                            if (blockFound.Count > 0)
                            {
                                DBXBlockStruct tmpDBXBlock = null;
                                for (int bRec = 0; bRec < blockFound.Count; bRec++)
                                {
                                    tmpDBXBlock = blockFound[bRec];
                                    AddBlockIndex(tmpDBXBlock.node, tmpDBXBlock.flag);
                                }
                            }

                            
                        }
                    }
                    else
                    {
                        // The tail branch is taken once less than a full chunk remains past
                        // Positioncounter. A 10 MiB file takes two full chunks and then a 2 MiB
                        // tail. A file of exactly 4 MiB goes straight to the tail.
                        data = new byte[reader.Length - Positioncounter];
                        reader.Read(ref data, reader.Position, data.Length);

                        int i = 0;
                        // Every whole slice is searched. With 1300 bytes left, slices at 0 and 512
                        // are scanned and the last 276 bytes are not.
                        for (; i + 512 <= data.Length; i += 512)
                        {
                            Buffer.BlockCopy(data, i, temp, 0, 512);
                            Positioncounter += 512;

                            List<DBXBlockStruct> blockFound = finder.SearchDBXBlock(temp, Positioncounter);
                            if (blockFound.Count > 0)
                            {
                                DBXBlockStruct tmpDBXBlock = null;
                                for (int bRec = 0; bRec < blockFound.Count; bRec++)
                                {
                                    tmpDBXBlock = blockFound[bRec];
                                    AddBlockIndex(tmpDBXBlock.node, tmpDBXBlock.flag);
                                }
                            }
                        }

                        if (i + 512 > data.Length) break;
                    }
                } 
                #endregion Reading File's blocks here..

                
            }
            catch (System.Exception ex)
            {
                // Errors are shown and swallowed, so blockItems and emailIndexes keep whatever was
                // indexed before the failure.
                Constants.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Reads next email properties from index.
        /// Index should be start point in file containing email properties block
        /// that doesn't have next markers.
        /// </summary>
        /// <param name="index">Should be an index of mapped attribute whose has no next.</param>
        /// <returns>Complete array of email properties.</returns>
        public byte[] ReadEmailProperties(int index)
        {
            // Walks the chain from index: each node's nextMarker is the key, a previousMarker, of
            // the next node. For 100 → 200 → 0, the loop reads node 100, stops when node 200
            // reports 0, and node 200's block is read after the loop. A repeated key stops the
            // walk and returns the bytes collected so far.
            List<byte> data = new List<byte>();
            try
            {
                DBXNode node = new DBXNode();
                int nextIndex = 0;
                byte[] block = null;
                HashSet<int> visitedIndexes = new HashSet<int>();
                while ((nextIndex = FindNextEmailIndex(index, out node)) != 0)
                {
                    if (!visitedIndexes.Add(index))
                        return data.ToArray();
                    block = ReadEmailBlockData(node);
                    data.AddRange(block);
                    index = node.nextMarker;
                }

                //Find email block to read first and store it to block.
                block = ReadEmailBlockData(node);

                //Add block to this 'emailProperties' lists.
                data.AddRange(block);
            }
            catch (System.Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Read only first 'n' mapped Dbx email blocks, used to display details
        /// in the email summary list.
        /// </summary>
        /// <param name="index">Index of the current black for email.</param>
        /// <returns>The binary email block.</returns>
        public byte[] ReadListViewEmailProperties(int index)
        {
            List<byte> data = new List<byte>();
            try
            {
                // With the cap, the loop reads at most 6 blocks and the read after it adds one
                // more, so at most 7 blocks are returned. The cap also bounds a cyclic chain, so
                // no visited set is kept here.
                int LIST_VIEW_EMAIL_READ_LENGTH = 5;
                int falseCount = 0;
                DBXNode node = new DBXNode();
                int nextIndex = 0;
                byte[] block = null;
                while ((nextIndex = FindNextEmailIndex(index, out node)) != 0 && falseCount <= LIST_VIEW_EMAIL_READ_LENGTH)
                {
                    block = ReadEmailBlockData(node);
                    data.AddRange(block);
                    index = node.nextMarker;
                    falseCount++;
                }

                //Find email block to read first and store it to block.
                block = ReadEmailBlockData(node);

                //Add block to this 'emailProperties' lists.
                data.AddRange(block);
            }
            catch (System.Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Computes the length of the complete email from the index of the starting block.
        /// </summary>
        /// <param name="index">The starting index or the current marker of the first block 
        /// containing the part of the mail.</param>
        /// <returns>The complete length of the email.</returns>
        public int GetEmailLength(int index)
        {
            // Same walk as ReadEmailProperties, summing lengths only: blocks of 512, 512 and 300
            // give 1324. A cycle returns the partial sum.
            int totalEmailLength = 0;
            try
            {
                DBXNode node = new DBXNode();
                int nextIndex = 0;
                HashSet<int> visitedIndexes = new HashSet<int>();
                while ((nextIndex = FindNextEmailIndex(index, out node)) != 0)
                {
                    if (!visitedIndexes.Add(index))
                        return totalEmailLength;
                    totalEmailLength += node.blockLength;
                    index = node.nextMarker;
                }

                totalEmailLength += node.blockLength;
            }
            catch (System.Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return totalEmailLength;
        }
        #endregion Public Methods

        #region Private methods
        /// <summary>
        /// It will check all indexes serially find index with markers
        /// If found extracts data using that node and create a list 
        /// that would be returned by this method.
        /// </summary>
        /// <param name="index">Node index containing next marker.</param>
        /// <param name="node">Empty node to contain data it will be filled by this method.</param>
        /// <returns>int marker Returns next marker.</returns>
        private int FindNextEmailIndex(int index, out DBXNode node)
        {
            // 0 means both "key not found" and "last block", so callers cannot tell the two apart.
            // On a miss TryGetValue leaves node null.
            node = new DBXNode();
            if (blockItems.TryGetValue(index, out node))
            {
                return node.nextMarker;
            }
            else
                return 0;
        }

        /// <summary>
        /// It extract object in provided node index.
        /// First of all it will set reader position and reads block of provided node blocklength amount of bytes.
        /// </summary>
        /// <param name="node">Node Indicates the position and length of mapped block that has to be read.</param>
        /// <returns>byte[] of mapped bytes.</returns>
        private byte[] ReadEmailBlockData(DBXNode node)
        {
            // The buffer is sized from the node before any read. Reading starts 16 bytes past
            // startingPos. For any file type other than DBX or RDBX, or after a caught error, the
            // buffer is returned zero-filled or partly filled.
            byte[] block = new byte[node.blockLength];

            try
            {

                if (readFileType == OutlookFileTypes.DBX)
                {

                    reader.Position = node.startingPos + 16;
                    reader.Read(ref block, reader.Position, block.Length);

                }

                else if (readFileType == OutlookFileTypes.RDBX)
                {

                    
                    block = reader.ReadBlock(node.startingPos + 16, block.Length);
                }
            }


            catch (System.Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
            return block;
        }

        /// <summary>
        /// Adds index to sorted collection of items.
        /// After that if flag is 'true' then it adds in email index collection as well.
        /// This collections are used by other methods to retrieve next blocks of an email.
        /// </summary>
        /// <param name="dbxNode">Node whose previous marker is added as index.</param>
        /// <param name="flag">True if this index is starting block of email.</param>
        private void AddBlockIndex(DBXNode dbxNode, bool flag)
        {
            //To avoid a crash when the source file does not support email formats,
            //first check whether the value inserted in the "blockItems" SortedDictionary
            //is already contained or not.

            if (!blockItems.ContainsKey(dbxNode.previousMarker))
            {
                // Keyed by previousMarker. The first node found for a key wins, and later ones
                // with the same key are dropped.
                blockItems.Add(dbxNode.previousMarker, dbxNode);
            }

            if (flag)
            {
                // emailIndexes keeps scan order, which is file order. Contains is a linear search
                // on every add.
                if (!emailIndexes.Contains(dbxNode.previousMarker))
                {
                    emailIndexes.Add(dbxNode.previousMarker);
                }
            }
        } 
        #endregion Private methods
    }
}
