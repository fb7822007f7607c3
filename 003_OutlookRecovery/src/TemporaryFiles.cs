/*
 * Creates, fills and deletes files in the user's temp folder, and writes a list of lines to a file
 * the user picks. The create methods swallow any exception and still return the path, so a caller
 * may get an empty or partly written file. The delete methods ignore files that are missing or
 * cannot be removed. Callers pass the returned paths back to DeleteTemporaryFile when done.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using OutlookRecovery.BinaryReader;

namespace OutlookRecovery
{
    public class TemporaryFiles
    {
        public string CreateTemporaryFile(byte[] data)
        {
            // Path.GetTempFileName already creates an empty, uniquely named file, which is why
            // FileMode.Open works below; with null data that empty file's path is returned.
            string fileName = Path.GetTempFileName();
            try
            {
                if (data != null)
                {
                    FileStream file = File.Open(fileName, FileMode.Open, FileAccess.ReadWrite);
                    file.Write(data, 0, data.Length);
                    file.Flush();
                    file.Close();
                    file.Dispose();
                }
            }
            catch { }

            return fileName;
        }

        public string CreateTemporaryFile(byte[] data, string fileName)
        {
            // An empty name becomes "1.txt", and FileMode.Create overwrites any file of that name,
            // so calls with the same name share one path. A null name is kept, and the
            // concatenation then gives the temp folder path alone.
            if (fileName == "")
            {
                fileName = "1.txt";
            }
            fileName = Path.GetTempPath() + fileName;
            try
            {
                if (data != null)
                {
                    FileStream file = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite);
                    file.Write(data, 0, data.Length);
                    file.Flush();
                    file.Close();
                }
            }
            catch (Exception) { }

            return fileName;
        }

        public string CreateTemporaryFile(FileReader reader)
        {
            string fileName = Path.GetTempFileName();
            try
            {
                if (reader != null)
                {
                    FileStream file = File.Open(fileName, FileMode.Open, FileAccess.ReadWrite);
                    // The reader's whole length is cast to int and read into one array, so the
                    // content must fit in a single byte array.
                    byte[] array = new byte[(int)reader.Length];
                    reader.Read(ref array, 0, array.Length);
                    file.Write(array, 0, array.Length);
                    file.Flush();
                    file.Close();
                    file.Dispose();
                }
            }
            catch { }

            return fileName;
        }

        public void DeleteTemporaryFile(string name)
        {
            try
            {
                if (File.Exists(name))
                {
                    File.Delete(name);
                }
            }
            catch { }
        }

        public void DeleteTemporaryFile(List<string> fileNamesList)
        {
            try
            {
                for (int i = 0; i < fileNamesList.Count; i++)
                {
                    if (File.Exists(fileNamesList[i]))
                    {
                        // Each deletion has its own catch so one file that cannot be deleted does
                        // not stop the rest; the outer catch covers a null list.
                        try
                        {
                            File.Delete(fileNamesList[i]);
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Writes each entry as its own line, as SavePropertiesToCSV does; nothing is written if
        /// the dialog is cancelled.
        /// </summary>
        public void WriteStringListToFile(List<string> list)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                TextWriter writer;
                writer = new StreamWriter(File.Open(dialog.FileName, FileMode.Create, FileAccess.ReadWrite));
                //write text
                for (int i = 0; i < list.Count; i++)
                {
                    writer.WriteLine(list[i]);
                }
                writer.Flush();
                writer.Close();
            }
        }

    }
}
