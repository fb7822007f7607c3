/*
 * Writes data to disk as raw bytes or as text. Byte data overwrites any existing file after its
 * folder is created. Text gets a new name from RenameFile when the file already exists, and if
 * opening fails it makes one more attempt under a fallback name or after creating the folder.
 */
using System;
using System.Windows.Forms;
using System.IO;
using OutlookRecovery.PST;

namespace OutlookRecovery.Saving
{
	/// <summary>
	/// Summary description for WriteDataToDisk.
	/// </summary>
	public class WriteDataToDisk
	{
		bool over_write_all=false;
		bool skip_all=false;
		bool lowSpaceFlag=false;
		bool renameAll=false;	

        public void FileSaving( string fileName,  byte[] data)
		{
            string path;

            path = Path.GetDirectoryName(fileName);

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            SaveFile(fileName, data);
		}

        /// <summary>
        /// The folder is not created here; SaveFile deals with a missing directory when opening the
        /// file fails.
        /// </summary>
        public void FileSaving(string fileName, ref string data)
		{
            if (File.Exists(fileName))
            {
              fileName= RenameFile.GetNewFileName(fileName);
            }
            SaveFile(fileName, data);
		}
	

		/// <summary>
		/// FileMode.Create truncates an existing file, and any exception reaches the caller.
		/// </summary>
		private void SaveFile(string fileName, byte[] data)
		{
            FileStream file = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite);
            file.Write(data, 0, data.Length);
            file.Flush();
            file.Close();
		}

        /// <summary>
        /// Text is written with StreamWriter's default UTF-8 encoding.
        /// </summary>
        private void SaveFile(string fileName, string data)
        {
            TextWriter tw;
            try
            {
                tw = new StreamWriter(File.Open(fileName, FileMode.Create, FileAccess.ReadWrite));
                tw.Write(data);
                tw.Flush();
                tw.Close();
            }
            catch (NotSupportedException)
            {
                // The + 1 keeps the trailing separator. With no separator, LastIndexOfAny gives
                // -1, so the prefix is empty and the file is written to the current directory.
                string filePath = fileName.Substring(0, fileName.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
                // Saves once more as "new Record.vcf" in the same directory; a second failure is
                // not retried.
                fileName = filePath + "new Record" + ".vcf";
                tw = new StreamWriter(File.Open(fileName, FileMode.Create, FileAccess.ReadWrite));
                tw.Write(data);
                tw.Flush();
                tw.Close();

            }
            catch (DirectoryNotFoundException)
            {
                string filePath = System.IO.Path.GetDirectoryName(fileName);
                // Creates the missing directory and saves once more; a second failure is not
                // retried.
                Directory.CreateDirectory(filePath);
                tw = new StreamWriter(File.Open(fileName, FileMode.Create, FileAccess.ReadWrite));
                tw.Write(data);
                tw.Flush();
                tw.Close();
                
            }
        }
	}
}
