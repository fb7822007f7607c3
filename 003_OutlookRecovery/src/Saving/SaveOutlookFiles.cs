using System.IO;
using OutlookRecovery.Email;
using OutlookRecovery.VCF;
using OutlookRecovery.WAB;

namespace OutlookRecovery.Saving
{
    /// <summary>
    /// Saves recovered items for the saving forms: contacts as .vcf files in the output folder,
    /// mails into the Outlook Express store or a new PST. GetSavingProgress tells how many of the
    /// total items are saved, in percent.
    /// </summary>
    public class SaveOutlookFiles
    {
        private const string recoveredFolderName = "Recovered Folders";
        private const string emailFolderName = "Recovered Emails";

        private string outFolder;
        private int totalItems;
        private int savedItems;

        public SaveOutlookFiles(string outFolder, int totalItems) : this(totalItems)
        {
            this.outFolder = outFolder;
        }

        public SaveOutlookFiles(int totalItems)
        {
            this.totalItems = totalItems;
        }

        public int GetSavingProgress()
        {
            return totalItems > 0 ? savedItems * 100 / totalItems : 0;
        }

        /// <summary>One .vcf file a contact of the address book.</summary>
        public void WABToVCFSaving(WABReader wabObj)
        {
            foreach (VCFProperties contact in wabObj.GetVCFRecordsList())
                VCFToVCFSaving(contact);
        }

        /// <summary>Writes the contact as a .vcf file named after it; a taken name gets a number.</summary>
        public void VCFToVCFSaving(VCFProperties contact)
        {
            string data = contact.CreateVCFFileData();
            string name = string.IsNullOrEmpty(contact.NameDisplayName) ? "new Record" : Constants.FormatFileName(contact.NameDisplayName);
            new WriteDataToDisk().FileSaving(Path.Combine(outFolder, name + ".vcf"), ref data);
            savedItems++;
        }

        public void EMLToDBXSaving(EmailReader eml)
        {
            PSTDBXToDBXSaving store = new PSTDBXToDBXSaving();
            store.CreateRootRecoveredFolder(recoveredFolderName, emailFolderName);
            store.SaveDBXToDBX(eml.GetEMLArrayData());
            savedItems++;
        }

        /// <summary>Adds the mail to the PST at pstPath, which is made on the first call.</summary>
        public void EMLToNewPSTFileSaving(EmailReader eml, string pstPath)
        {
            PSTDBXToPSTSaving pst = new PSTDBXToPSTSaving(pstPath, true);
            pst.CreateEMLDBXFolder(emailFolderName, pst.PickFolderLocation(false));
            pst.SaveEmailToPST(eml);
            pst.CloseOutlook();
            savedItems++;
        }
    }
}
