/*
 * Wraps a CDO Message that is loaded from raw message bytes, given either as a byte array or read
 * in full from a FileReader, through a binary ADODB stream. Once the message is loaded, the
 * properties pass headers and bodies straight through to it. The attachment methods list
 * attachments with their sizes, or write decoded attachment content into the temp folder.
 * GetEMLArrayData and SaveEmailFile put a Date header, built from dateField, in front of the
 * message; that field is filled through SentTimeField, whose getter also copies SentOn into it.
 * DisposeEmailObject releases the COM objects and the reader at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using CDO;
using ADODB;
using OutlookRecovery.BinaryReader;
using OutlookRecovery.Saving;

namespace OutlookRecovery.Email
{
    public class EmailReader
    {
        /// <summary>
        /// The CDO message that every member reads or writes; DisposeEmailObject sets it to null.
        /// </summary>
        private Message msg;
        /// <summary>
        /// Kept only so that DisposeEmailObject can dispose it; stays null when the instance is
        /// built from bytes or with no arguments.
        /// </summary>
        public FileReader reader = null;
        /// <summary>
        /// Source of the Date header in GetDateValue; it holds default(DateTime) until
        /// SentTimeField is read or set.
        /// </summary>
        public DateTime dateField;

        /// <summary>
        /// Starts with an empty message, to be filled through the setters and AddAttachments.
        /// </summary>
        public EmailReader()
        {
            msg = new Message();
        }

        public EmailReader(FileReader reader)
        {
            this.reader = reader;
            // Rewinds first, so the whole source is read no matter where the reader was left.
            this.reader.Position = 0;
            msg = new Message();
            byte[] data = new byte[this.reader.Length];
            this.reader.Read(ref data, 0, data.Length);
            InitializeEmailObject(data);
        }

        public EmailReader(byte[] data)
        {
            msg = new Message();
            InitializeEmailObject(data);
        }

        /// <summary>
        /// Copies the bytes into an in-memory binary ADODB stream and has CDO parse the message
        /// from that stream.
        /// </summary>
        private void InitializeEmailObject(byte[] data)
        {
            try
            {
                ADODB.Stream stream = new ADODB.Stream();
                stream.Type = StreamTypeEnum.adTypeBinary;
                stream.Open();
                stream.Write(data);
                // Rewinds after the write; otherwise OpenObject would start reading at the end of
                // the stream.
                stream.Position = 0;
                msg.DataSource.OpenObject(stream, "_Stream");
                stream.Flush();
                stream.Close();
                Constants.ReleaseComObject(stream);
            }
            catch (Exception ex)
            {
                // The error is shown and then swallowed, so the instance keeps an empty message.
                Constants.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Returns entries such as "a.pdf (1200 bytes)". Attachments without a name are numbered in
        /// order among themselves: with a.pdf and then two unnamed attachments, the list is "a.pdf
        /// (…)", "1.txt (…)", "2.txt (…)".
        /// </summary>
        public List<string> GetAttachmentFilesNames()
        {
            List<string> filesNameList = new List<string>();
            int fileId = 1;
            try
            {
                // CDO collections are 1-based, so i runs from 1 to Count inclusive.
                for (int i = 1; i <= msg.Attachments.Count; i++)
                {
                    ADODB.Stream attachStream = msg.Attachments[i].GetStream();
                    int attachStreamSize = attachStream.Size;
                    string attachFileName = msg.Attachments[i].FileName;
                    if (String.IsNullOrEmpty(attachFileName))
                    {
                        attachFileName = fileId++ + ".txt";
                    }
                    string attachFileNameDetails = attachFileName + " (" + attachStreamSize + " bytes)";
                    filesNameList.Add(attachFileNameDetails);
                    Constants.ReleaseComObject(attachStream);
                }
            }
            catch { }
            // Any error ends the loop silently, and the names gathered up to that point are
            // returned.
            return filesNameList;
        }

        /// <summary>
        /// Deletes the source file from disk as soon as it is attached. If attaching throws, the
        /// file is left in place.
        /// </summary>
        public void AddAttachments(string fileName)
        {
            try
            {
                msg.AddAttachment(fileName);
                File.Delete(fileName);
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
        }

        public int AttachmentsCount()
        {
            return msg.Attachments.Count;
        }

        public string FromField
        {
            get
            {
                return msg.From;
            }
            set
            {
                msg.From = value;
            }
        }

        public string ToField
        {
            get
            {
                return msg.To;
            }
            set
            {
                msg.To = value;
            }
        }

        public string SubjectField
        {
            get
            {
                return msg.Subject;
            }
            set
            {
                msg.Subject = value;
            }
        }

        public string HTMLBodyField
        {
            get
            {
                return msg.HTMLBody;
            }
            set
            {
                msg.HTMLBody = value;
            }
        }

        public string TextBodyField
        {
            get
            {
                return msg.TextBody;
            }
            set
            {
                msg.TextBody = value;
            }
        }

        public string BCCField
        {
            get
            {
                return msg.BCC;
            }
            set
            {
                msg.BCC = value;
            }
        }

        public string CCField
        {
            get
            {
                return msg.CC;
            }
            set
            {
                msg.CC = value;
            }
        } 

        public DateTime RecievedTimeField
        {
            get
            {
                return msg.ReceivedTime;
            }
           
        }

        public string ReplyToField
        {
            get
            {
                return msg.ReplyTo;
            }
            set
            {
                msg.ReplyTo = value;
            }
        }

        public string SenderField
        {
            get
            {
                return msg.Sender;
            }
            set
            {
                msg.Sender = value;
            }
        }

        public DateTime SentOnField
        {
            get
            {
                return msg.SentOn;
            }
        }

        /// <summary>
        /// Reading this property copies SentOn into dateField, so a read before export makes the
        /// Date header match the sent time. Setting it changes only dateField, not the message.
        /// </summary>
        public DateTime SentTimeField
        {
            get
            {
                return dateField= msg.SentOn;
            }
            set
            {
                dateField = value;
            }
        }

        /// <summary>
        /// Builds a header such as "Date: Tue, 5 Mar 2024 14:07:09 +0100\r\n"; TimeOfDay prints as
        /// hh:mm:ss, and the day is not zero-padded.
        /// </summary>
        public string GetDateValue()
        {
            // InvariantCulture keeps the day and month abbreviations in English whatever the
            // machine locale is.
            string dateValue = "Date: " + this.dateField.ToString("ddd", CultureInfo.InvariantCulture) + ", " +this.dateField.Date.Day + " " + dateField.ToString("MMM", CultureInfo.InvariantCulture) + " " + this.dateField.Year + " " + this.dateField.TimeOfDay + " " + this.dateField.ToString("zzz", CultureInfo.InvariantCulture).Replace(":", "") + "\r\n";
            return dateValue;
        }

        /// <summary>
        /// Writes the message stream as it is, without the Date header that SaveEmailFile adds. The
        /// COM message is released afterwards, so no other member should be called on this instance
        /// after it.
        /// </summary>
        public void SaveEmail(string fileName)
        {
            try
            {
                msg.GetStream().SaveToFile(fileName, SaveOptionsEnum.adSaveCreateOverWrite);
                Constants.ReleaseComObject(msg);
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file. On failure nothing is written, because
        /// GetEMLArrayData returns null and the Write call then throws into the catch.
        /// </summary>
        public void SaveEmailFile(string fileName)
        {
            try
            {
                byte[] data = this.GetEMLArrayData();
                FileStream fs = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite);
                fs.Write(data, 0, data.Length);
                fs.Flush();
                fs.Close();
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Releases the attachments collection before the message that owns it, then disposes the
        /// reader if there is one.
        /// </summary>
        public void DisposeEmailObject()
        {
            try
            {
                if (msg != null)
                {
                    msg.Attachments.DeleteAll();
                    Constants.ReleaseComObject(msg.Attachments);
                    Constants.ReleaseComObject(msg);
                }
                if (reader != null)
                {
                    reader.Dispose();
                }
                // With msg set to null, a second call skips the COM release.
                msg = null;
            }
            catch (Exception ex)
            {

                Constants.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Returns the Date header line followed by the raw message bytes, or null if reading
        /// fails.
        /// </summary>
        public byte[] GetEMLArrayData()
        {
            try
            {
                ADODB.Stream msgStream = msg.GetStream();
                byte[] data = new byte[msg.GetStream().Size];
                ulong count = ((ulong)(data.Length));
                msgStream.Read(data, (ulong)(data.Length), out count);

                // ASCII encoding is enough here, because the header holds only English
                // abbreviations, digits, signs and spaces.
                byte[] dateString = System.Text.ASCIIEncoding.ASCII.GetBytes(this.GetDateValue());
                byte[] rawData = new byte[dateString.Length + data.Length];
                System.Array.Copy(dateString, 0, rawData, 0, dateString.Length);
                System.Array.Copy(data, 0, rawData, dateString.Length, data.Length);
                return rawData;
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// Maps the 0-based index to CDO's 1-based index. It takes a fresh temp file name and swaps
        /// its extension for the attachment's. For example, tmp5A3.tmp with report.pdf becomes
        /// tmp5A3.pdf.
        /// </summary>
        public string GetAttachmentTempFile(int index)
        {
            try
            {
                IBodyPart body = msg.Attachments[index+1];
                string fileName = Path.GetTempFileName();
                string ext=Path.GetExtension(fileName);
                string ext2 = Path.GetExtension(body.FileName);
                fileName = fileName.Replace(ext, "");
                fileName += ext2;
                // The decoded content stream yields the original bytes with the transfer encoding
                // removed.
                body.GetDecodedContentStream().SaveToFile(fileName, SaveOptionsEnum.adSaveCreateOverWrite);
                Constants.ReleaseComObject(body);
                body = null;
                return fileName;
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
                return null;
            }
        }

        /// <summary>
        /// Saves the decoded attachment into the temp folder under its own file name, overwriting
        /// any file with the same name.
        /// </summary>
        public string GetPSTAttachmentFile(int index)
        {
            try
            {
                IBodyPart body = msg.Attachments[index + 1];
                string fileName = null;
                // Path.GetFileName drops any directory part, so the attachment cannot name a
                // folder outside the temp path.
                string attachName = String.IsNullOrEmpty(body.FileName) ? "" : Path.GetFileName(body.FileName);
                // Names made only of dots and spaces count as missing.
                if (attachName != "" && attachName.Trim('.', ' ').Length > 0)
                {
                    fileName = Path.Combine(Path.GetTempPath(), attachName);
                }
                else
                {
                    // The fallback is the 0-based index, so an unnamed third attachment becomes
                    // "2.tmp".
                    fileName = Path.Combine(Path.GetTempPath(), index + ".tmp");
                }
                body.GetDecodedContentStream().SaveToFile(fileName, SaveOptionsEnum.adSaveCreateOverWrite);
                Constants.ReleaseComObject(body);
                body = null;
                return fileName;
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
                return null;
            }
        }


    }
}
