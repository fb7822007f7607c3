/*
 * Holds the contact records that WABRecord extracts and hands them out whole, by index, or as
 * ListView rows. The parsing constructor rewinds the reader to 0, lets WABRecord scan it, and
 * disposes the reader only on success; any exception leaves an empty list and shows the stack
 * trace.
 */
using System;
using System.Collections.Generic;
using OutlookRecovery.VCF;
using System.Windows.Forms;

namespace OutlookRecovery.WAB
{
    public class WABReader
    {
        List<VCFProperties> vcfRecords;

        public WABReader()
        {
            vcfRecords = new List<VCFProperties>();
        }

        public WABReader(WABReader wabObj, OutlookFileTypes fileType)
        {
            // Shares the other instance's list rather than copying it, so changes made through
            // either show in both.
            vcfRecords = wabObj.vcfRecords;
        }

        public int GetRecordsCount()
        {
            return vcfRecords.Count;
        }
               
        public WABReader(OutlookRecovery.BinaryReader.FileReader reader)
        {
            try
            {
                reader.Position = 0;

                WABRecord obj = new WABRecord(reader);

                vcfRecords = obj.GetVCFRecords();
                reader.Dispose();
            }
            catch (Exception ex) 
            {
                vcfRecords = new List<VCFProperties>();
                MessageBox.Show(ex.StackTrace);
            }
        }

        public List<VCFProperties> GetVCFRecordsList()
        {
            return vcfRecords;
        }

        public List<ListViewItem> GetVCFListViewItems()
        {
            List<ListViewItem> list = new List<ListViewItem>();

            for (int iter = 0; iter < vcfRecords.Count; iter++)
            {
                VCFProperties vcfRecord = vcfRecords[iter];

                ListViewItem viewItem = new ListViewItem(new string[] {vcfRecord.NameDisplayName, vcfRecord.SummaryEmail,
                                vcfRecord.BusinessPhone, vcfRecord.HomePhone, vcfRecord.CreationTime});

                // Name holds the record's list index as text, e.g. "3" for vcfRecords[3], for
                // lookup through GetVCFRecord.
                viewItem.Name = iter.ToString();
                list.Add(viewItem);
            }
            return list;
        }

        public VCFProperties GetVCFRecord(int index)
        {
            return vcfRecords[index];
        }
    }
}
