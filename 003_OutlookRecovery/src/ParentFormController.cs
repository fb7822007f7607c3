using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using OutlookRecovery.BinaryReader;
using OutlookRecovery.DBX;
using OutlookRecovery.Email;
using OutlookRecovery.GUI;
using OutlookRecovery.PST;
using OutlookRecovery.RTFConversion;
using OutlookRecovery.VCF;
using OutlookRecovery.WAB;

namespace OutlookRecovery
{
    /// <summary>
    /// What the viewer shows and the scan forms fill: the list of found or opened files, the raw
    /// scan of a disk or partition (_ObjSPC), and the file and message open in the viewer.
    /// </summary>
    public class ParentFormController
    {
        public object _ObjFS;
        public List<FileStructure> _FilesList;
        public DiskScanProgressClass _ObjSPC;
        public string emptyHTMLString = "<HTML></HTML>";

        public EmailReader _EmailObj;
        public WABReader _WabObj;
        public VCFReader _VcfObj;

        private string diskName;
        private string partitionName;
        private string machineName;
        private bool readWholeDisk;
        private DBXReader _DbxObj;
        private FileReader _Reader;
        private MessageItems _PstMessages;

        public ParentFormController(string disk, string partition, string machine, bool readWholeDisk)
        {
            diskName = disk;
            partitionName = partition;
            machineName = machine;
            this.readWholeDisk = readWholeDisk;
        }

        #region Raw scan
        /// <summary>Runs the raw PST/DBX scan of the disk (wholeDisk) or of the partition.</summary>
        public void _StartScan(string disk, string partition, string machine, bool wholeDisk)
        {
            diskName = disk;
            partitionName = partition;
            machineName = machine;
            readWholeDisk = wholeDisk;
            _ObjSPC = new DiskScanProgressClass(disk, partition, machine, wholeDisk);
            _ObjSPC.StartSearch();
        }

        public void _StartScan(string disk, string partition, string machine, bool wholeDisk, ManualFilesController wizard)
        {
            _StartScan(disk, partition, machine, wholeDisk);
        }

        /// <summary>
        /// Adds the PST and DBX records that the raw scan found to the wizard's files (RecordKey
        /// names each one's record in VRAMFile), and makes them the files list.
        /// </summary>
        public void _StopAdvanceScan(ManualFilesController wizard)
        {
            DiskFilesSearcher found = _ObjSPC.diskSearchObj;
            wizard.totalFiles = found.pstFileRecords.Count + found.dbxFileRecords.Count;
            for (int i = 0; i < found.pstFileRecords.Count && !wizard.bln_cancel; i++, wizard.advanceFilesCounter++)
            {
                PSTReader pst = found.pstFileRecords[i].pstObj;
                if (pst._64Bit_DescriptorItems.Count + pst._32Bit_DescriptorItems.Count > 0)
                    AddRecord(wizard, OutlookFileTypes.PST, i + "PR").pstFile = new PSTFiles(OutlookFileTypes.RPST) { pstObj = pst };
            }
            for (int i = 0; i < found.dbxFileRecords.Count && !wizard.bln_cancel; i++, wizard.advanceFilesCounter++)
            {
                AddRecord(wizard, OutlookFileTypes.DBX, i + "DR").dbxFile = found.dbxFileRecords[i];
                found.dbxFileRecords[i].fileType = OutlookFileTypes.RDBX;
            }
            _FilesList = wizard.filesList;
        }

        public void _StopFullAdvanceScan(ManualFilesController wizard)
        {
            _StopAdvanceScan(wizard);
        }

        private FileStructure AddRecord(ManualFilesController wizard, OutlookFileTypes type, string recordKey)
        {
            FileStructure file = new FileStructure(type);
            file.extension = "." + type.ToString().ToLower();
            file.filename = "Lost" + (wizard.filesList.Count + 1) + file.extension;
            file.location = readWholeDisk ? diskName : partitionName;
            file.reader = new FileReader(partitionName, diskName, machineName, readWholeDisk, ReadTypes.DiskRead);
            file.RecordKey = recordKey;
            wizard.filesList.Add(file);
            return file;
        }
        #endregion

        #region Files
        private FileStructure GetFile(string index)
        {
            return _FilesList[int.Parse(index)];
        }

        private FileReader OpenFile(string index)
        {
            _Reader = new ParentFormSubController(_ObjFS).GetBinaryReaderFromFile(_FilesList, int.Parse(index));
            return _Reader;
        }

        /// <summary>The folder tree of a PST, found by a raw scan (its blocks read back from VRAMFile) or opened.</summary>
        public CustomTreeNode _GetPSTTree(string index)
        {
            FileStructure file = GetFile(index);
            PSTReader pst = file.pstFile.pstObj;
            if (file.pstFile.fileType == OutlookFileTypes.RPST && Constants.Vram)
                VRAMFile.ReadRecord(file.RecordKey, ref pst);
            pst = new PSTReader(file.reader, pst, file.pstFile.fileType);
            CustomTreeNode root = new PSTTreeBuilder(ref pst).BuildTree();
            file.pstFile.pstObj = pst;
            return root;
        }

        /// <summary>The rows of a folder's items: mails, appointments, contacts or tasks.</summary>
        public List<CustomListItem> _GetPSTItems(PSTReader pst, CustomTreeNode node)
        {
            _PstMessages = new MessageItems(ref pst, node.treeItem);
            if (node.treeItem.LostEmailIdentifiers != null)
                _PstMessages.ReadEmailItems(node.treeItem.LostEmailIdentifiers);
            else
                _PstMessages.ReadEmailItems((int)node.treeItem.Identifier);
            List<CustomListItem> rows = new List<CustomListItem>();
            foreach (EmailStructure item in _PstMessages.EmailItems)
            {
                CustomListItem row;
                if (node.itemsType == PSTItemType.Appointment)
                {
                    PSTAppointmentReader appointment = new PSTAppointmentReader(item);
                    row = new CustomListItem(appointment.GetAppointmentStartDate, appointment.GetAppointmentEndDate, appointment.GetAppointmentSubject, appointment.GetAppointmentLocation, "", PSTItemType.Email);
                    row._Appointment = appointment;
                }
                else if (node.itemsType == PSTItemType.Contact)
                {
                    PSTContactReader contact = new PSTContactReader(item);
                    row = new CustomListItem(contact.FullName, contact.Email1Address, contact.CompanyName, contact.BusinessTelephoneNumber, contact.HomeTelephoneNumber, PSTItemType.Contact);
                    row._Contact = contact;
                }
                else if (node.itemsType == PSTItemType.Task)
                {
                    PSTTaskReader task = new PSTTaskReader(item);
                    row = new CustomListItem(task.TaskStartDate, task.TaskDueDate, task.TaskSubject, task.TaskStatusGUI, PSTItemType.Task);
                    row._Task = task;
                }
                else
                {
                    EmailItemsReader email = new EmailItemsReader(ref _PstMessages, item);
                    row = new CustomListItem(email.GetFrom(), email.GetTo(), email.GetEmailSubject(), email.GetSentTime(), email.GetEmailSize().ToString(), PSTItemType.Email);
                    row._EmailItem = email;
                    row.Name = "PST";
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>The mails of a DBX, found by a raw scan (its blocks read back from VRAMFile) or opened; each row's Name is its message index.</summary>
        public List<ListViewItem> _GetDBXItemsFromFile(string index)
        {
            FileStructure file = GetFile(index);
            DBXReader dbx = file.dbxFile.dbxObj;
            if (file.dbxFile.fileType == OutlookFileTypes.RDBX && Constants.Vram && dbx.blockItems == null)
                VRAMFile.ReadRecord(file.RecordKey, ref dbx);
            _DbxObj = new DBXReader(file.reader, dbx, file.dbxFile.fileType);
            List<ListViewItem> rows = new List<ListViewItem>();
            foreach (int message in _DbxObj.emailIndexes)
            {
                EmailReader mail = new EmailReader(_DbxObj.ReadListViewEmailProperties(message));
                ListViewItem row = EmailRow(mail, _DbxObj.GetEmailLength(message));
                row.Name = message.ToString();
                rows.Add(row);
                mail.DisposeEmailObject();
            }
            return rows;
        }

        private static ListViewItem EmailRow(EmailReader mail, long size)
        {
            return new ListViewItem(new[] { mail.FromField, mail.ToField, mail.SubjectField, mail.SentTimeField.ToString(), size.ToString() });
        }

        public ListViewItem _GetEmailFromEmailFile(string index)
        {
            _EmailObj = new EmailReader(OpenFile(index));
            return EmailRow(_EmailObj, _Reader.Length);
        }

        public List<ListViewItem> _GetWABItemsFromFile(string index)
        {
            _WabObj = new WABReader(OpenFile(index));
            return _WabObj.GetVCFListViewItems();
        }

        public ListViewItem _GetVCFItemFromFile(string index)
        {
            _VcfObj = new VCFReader(OpenFile(index));
            return _VcfObj.GetVCFPropertyItem();
        }

        public void _CloseFileHandles()
        {
            if (_EmailObj != null)
                _EmailObj.DisposeEmailObject();
            if (_Reader != null)
                _Reader.Dispose();
            _EmailObj = null;
            _Reader = null;
        }
        #endregion

        #region Mails
        private static string Header(string from, string to, string cc, string subject, string sent)
        {
            return "From: " + from + "\r\nTo: " + to + "\r\nCc: " + cc + "\r\nSubject: " + subject + "\r\nSent: " + sent;
        }

        public string _GetPSTEmailHeader(EmailItemsReader email)
        {
            return Header(email.GetFrom(), email.GetTo(), email.GetCC(), email.GetEmailSubject(), email.GetSentTime());
        }

        public List<CustomAttachmentItem> _GetPSTEmailAttachments(EmailItemsReader email)
        {
            List<CustomAttachmentItem> items = new List<CustomAttachmentItem>();
            foreach (EmailAttachments attachment in email.GetAttachments())
            {
                CustomAttachmentItem item = new CustomAttachmentItem(attachment.GetAttachmentFileName() + " (" + attachment.GetAttachmentSize() + " bytes)");
                item.emailAttachment = attachment;
                items.Add(item);
            }
            return items;
        }

        /// <summary>The HTML body, else the RTF body made HTML, else the text body.</summary>
        public string _GetPSTEmailBody(EmailItemsReader email)
        {
            string html = email.GetHTMLBody();
            if (!string.IsNullOrEmpty(html))
                return html;
            string rtf = email.GetRTFBody();
            if (!string.IsNullOrEmpty(rtf))
                return new SmartRTFToHTML(System.Text.Encoding.GetEncoding(1252).GetBytes(rtf)).htmlBody;
            return "<HTML>" + email.GetTextBody() + "</HTML>";
        }

        public string _GetDBXEmailHeader(ListViewItem row)
        {
            _EmailObj = new EmailReader(_DbxObj.ReadEmailProperties(int.Parse(row.Name)));
            return _GetEMLEmailHeader();
        }

        public List<string> _GetDBXEmailAttachments()
        {
            return _EmailObj.GetAttachmentFilesNames();
        }

        public string _GetDBXEmailBody()
        {
            return _GetEMLEmailBody();
        }

        public string _GetEMLEmailHeader()
        {
            return Header(_EmailObj.FromField, _EmailObj.ToField, _EmailObj.CCField, _EmailObj.SubjectField, _EmailObj.SentTimeField.ToString());
        }

        public List<string> _GetEMLEmailAttachments()
        {
            return _EmailObj.GetAttachmentFilesNames();
        }

        public string _GetEMLEmailBody()
        {
            if (!string.IsNullOrEmpty(_EmailObj.HTMLBodyField))
                return _EmailObj.HTMLBodyField;
            return "<HTML>" + EmailTextBodyParser.GetTextFormat(_EmailObj.TextBodyField) + "</HTML>";
        }

        /// <summary>Writes the attachment to a temporary file of its name and opens it.</summary>
        public string _LoadPSTAttachment(CustomAttachmentItem item)
        {
            string file = new TemporaryFiles().CreateTemporaryFile(item.emailAttachment.GetAttachmentData(), Path.GetFileName(item.emailAttachment.GetAttachmentFileName()));
            OpenAttachment(file);
            return file;
        }

        public string _LoadDBXAttachment(ListViewItem item)
        {
            string file = _EmailObj.GetAttachmentTempFile(int.Parse(item.Name));
            OpenAttachment(file);
            return file;
        }

        private static void OpenAttachment(string file)
        {
            try
            {
                Process.Start(file);
            }
            catch (Exception ex)
            {
                Constants.ShowExceptionMessage(ex);
            }
        }
        #endregion
    }
}
