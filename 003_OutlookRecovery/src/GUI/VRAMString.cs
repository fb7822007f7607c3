/*
 * Spills a PSTReader's three block dictionaries to a temporary text file so they can be released
 * from memory, keeping for each record the range of line numbers it occupies.
 * InitializeVramWriting must run first: it closes any earlier writer, deletes the earlier temp
 * file, and creates a new temp file and an empty record index. SaveRecord and ReadRecord each
 * write a "T", "O" and "A" section (a header of letter, delimiter and block count, then one line
 * per block), advance the shared line counter, store the range, null the dictionaries and flush.
 * InitializeVramReading closes the writer and reopens the same file for reading. All state is
 * static, so one spill file is shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OutlookRecovery.PST;
using System.Windows.Forms;

namespace OutlookRecovery.GUI
{
    public class VRAMString
    {
        /// <summary>
        /// Path of the current temp file; null until the first InitializeVramWriting, and
        /// File.Exists returns false for null, so the first delete is skipped.
        /// </summary>
        static string _fileName = null;
        /// <summary>
        /// Buffer threshold: once the pending list holds more than this many lines, SaveRecord
        /// writes it out and starts a new list, bounding memory per write.
        /// </summary>
        static int _recordCount = 1000;
        static TextWriter _writer = null;
        static TextReader _reader = null;
        /// <summary>
        /// Line range of one record; StartLine is inclusive and EndLine exclusive. Example: 2
        /// table, 0 other and 1 array block give 3 + 1 + 2 = 6 lines, so a first record gets
        /// StartLine 0 and EndLine 6.
        /// </summary>
        struct VramRecord
        {
            public long StartLine;
            public long EndLine;
        }
        /// <summary>
        /// Keyed by the entry count at insertion time, so keys run 0, 1, 2… in save order.
        /// </summary>
        static SortedDictionary<int, VramRecord> _vramRecordsList = null;
    
        /// <summary>
        /// Running total of lines written; InitializeVramWriting does not reset it, so ranges
        /// continue from the previous total.
        /// </summary>
        static long _lineCount = 0;
        public static void InitializeVramWriting()
        {
            // Releases the previous session's file handle before that file is deleted.
            if (_writer != null)
            {
                _writer.Close();//close current writing
                _writer.Dispose();
            }
            if (File.Exists(_fileName))
            {
                // Deletion failures are swallowed; the new session writes to a fresh temp name
                // regardless.
                try
                {
                    File.Delete(_fileName);
                }
                catch (Exception ex)
                {
                }
            }
            // GetTempFileName creates an empty, uniquely named file, which FileMode.Create then
            // opens and truncates.
            _fileName = Path.GetTempFileName();
            _writer = new StreamWriter(File.Open(_fileName, FileMode.Create, FileAccess.Write));
            _vramRecordsList = new SortedDictionary<int, VramRecord>();
        }
        public static void InitializeVramReading()
        {
            // Flushing and closing releases the write handle so the same file can be opened for
            // reading; writing again needs a new InitializeVramWriting.
            if (_writer != null)
            {
                _writer.Flush();
                _writer.Close();
            }
            _reader = new StreamReader(File.Open(_fileName, FileMode.Open, FileAccess.Read));
        }

        //saves the current record
        public static void SaveRecord(PSTReader pstObj)
        {
            VramRecord vramRecord = new VramRecord();
            // Captured before any write so the range starts at this record's first header line.
            vramRecord.StartLine = _lineCount;
       
            List<long> blockId = new List<long>(pstObj.PstTableBlocks.Keys);
            List<string> lineList = new List<string>();
            // The header count tells a reader how many following lines belong to the table
            // section.
            string headerLine = "T" + Constants.del + blockId.Count;
            lineList.Add(headerLine);
            // Advanced up front by one header line plus one line per block.
            _lineCount += blockId.Count+1;
            for(int i=0;i<blockId.Count;i++)
            {
                // Triggers when the list holds 1001 lines; the chunk is joined with newlines into
                // a single WriteLine, so the file still gets exactly one line per entry.
                if(lineList.Count >_recordCount)
                {
                    _writer.WriteLine(string.Join(Environment.NewLine, lineList));
                    lineList = new List<string>();
                }
                lineList.Add(pstObj.PstTableBlocks[blockId[i]].ConvertToString(blockId[i]));
            }
            // The list is never empty here, since it holds the header or the block just added, so
            // no blank line is written.
            _writer.WriteLine(string.Join(Environment.NewLine, lineList));
            lineList = new List<string>();
            blockId = new List<long>(pstObj.PstOtherBlocks.Keys);
            headerLine = "O" + Constants.del + blockId.Count;
            lineList.Add(headerLine);
            _lineCount += blockId.Count + 1;
            for (int i = 0; i < blockId.Count; i++)
            {
                if (lineList.Count > _recordCount)
                {
                    _writer.WriteLine(string.Join(Environment.NewLine, lineList));
                    lineList = new List<string>();
                }
                lineList.Add(pstObj.PstOtherBlocks[blockId[i]].ConvertToString(blockId[i]));
            }
            _writer.WriteLine(string.Join(Environment.NewLine, lineList));
            lineList = new List<string>();
            blockId = new List<long>(pstObj.PstArrayBlocks.Keys);
            headerLine = "A" + Constants.del + blockId.Count;
            lineList.Add(headerLine);
            _lineCount += blockId.Count + 1;
            for (int i = 0; i < blockId.Count; i++)
            {
                if (lineList.Count > _recordCount)
                {
                    _writer.WriteLine(string.Join(Environment.NewLine, lineList));
                    lineList = new List<string>();
                }
                lineList.Add(pstObj.PstArrayBlocks[blockId[i]].ConvertToString(blockId[i]));
            }
            _writer.WriteLine(string.Join(Environment.NewLine, lineList));
            // Set after all three sections, so the range covers every line this call wrote.
            vramRecord.EndLine = _lineCount;
            _vramRecordsList.Add(_vramRecordsList.Count, vramRecord);

            // Releases the blocks now that they are on disk; the caller must not use these
            // dictionaries afterwards.
            pstObj.PstTableBlocks = null;
            pstObj.PstOtherBlocks = null;
            pstObj.PstArrayBlocks = null;
            
            // Flushed so everything is on disk before InitializeVramReading opens the file.
            _writer.Flush();
        }

        //read pst and rewrite it into vram.
        //does not save the current record
        public static void ReadRecord(int index, PSTReader pstObj)
        {

            // Writes the same three sections as SaveRecord but with a literal threshold of 1000
            // and stores the result under a new key equal to the current count; index is used only
            // to look up the existing entry, and TryGetValue leaves a default range if it is
            // absent.
            VramRecord vramRecord = new VramRecord();

            // The record gets the line range of the lines written below.
            _vramRecordsList.TryGetValue(index,out vramRecord);
            // The looked-up StartLine is overwritten with the current total, so the rewritten
            // range points at the lines written below.
            vramRecord.StartLine = _lineCount;
            //rewrite the record again
            //write the table blocks
            List<long> blockId = new  List<long>(pstObj.PstTableBlocks.Keys);
            List<string> lineList = new List<string>();
            string headerLine = "T" + Constants.del + blockId.Count;
            lineList.Add(headerLine);
            _lineCount += blockId.Count + 1;
            for (int i = 0; i < blockId.Count; i++)
            {
                if (lineList.Count > 1000)
                {
                    _writer.WriteLine(string.Join(Environment.NewLine, lineList));
                    lineList = new List<string>();
                }
                lineList.Add(pstObj.PstTableBlocks[blockId[i]].ConvertToString(blockId[i]));
            }
            _writer.WriteLine(string.Join(Environment.NewLine, lineList));
            lineList = new List<string>();
            blockId = new List<long>(pstObj.PstOtherBlocks.Keys);
            headerLine = "O" + Constants.del + blockId.Count;
            lineList.Add(headerLine);
            _lineCount += blockId.Count + 1;
            for (int i = 0; i < blockId.Count; i++)
            {
                if (lineList.Count > 1000)
                {
                    _writer.WriteLine(string.Join(Environment.NewLine, lineList));
                    lineList = new List<string>();
                }
                lineList.Add(pstObj.PstOtherBlocks[blockId[i]].ConvertToString(blockId[i]));
            }
            _writer.WriteLine(string.Join(Environment.NewLine, lineList));
            lineList = new List<string>();

            blockId = new List<long>(pstObj.PstArrayBlocks.Keys);
            headerLine = "A" + Constants.del + blockId.Count;
            lineList.Add(headerLine);
            _lineCount += blockId.Count + 1;
            for (int i = 0; i < blockId.Count; i++)
            {
                if (lineList.Count > 1000)
                {
                    _writer.WriteLine(string.Join(Environment.NewLine, lineList));
                    lineList = new List<string>();
                }
                lineList.Add(pstObj.PstArrayBlocks[blockId[i]].ConvertToString(blockId[i]));
            }
            _writer.WriteLine(string.Join(Environment.NewLine, lineList));

            vramRecord.EndLine = _lineCount;
            _vramRecordsList.Add(_vramRecordsList.Count, vramRecord);

            pstObj.PstTableBlocks = null;
            pstObj.PstOtherBlocks = null;
            pstObj.PstArrayBlocks = null;

            _writer.Flush();

        }

    }
}
