using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using OutlookRecovery;
using OutlookRecovery.BinaryReader;
using OutlookRecovery.DBX;
using OutlookRecovery.Email;
using OutlookRecovery.VCF;
using OutlookRecovery.WAB;
using OutlookRecovery.PST;
using OutlookRecovery.GUI;
using MediaAccess.ReadDisk;
using Recovery.Partitions;

namespace Tests
{
    public class MailTests
    {
        //The second spans three blocks, and its second block opens with what looks like a header line
        public static readonly string[] Messages =
        {
            "From: alice@example.com\r\nTo: bob@example.com\r\nSubject: First\r\n\r\nShort body.\r\n",
            "From: carol@example.com\r\nSubject: Second\r\nX-Filler: " + new string('x', 512 - 54) + "\r\nReceived: late\r\n\r\n" + new string('y', 700) + "\r\n"
        };

        public static readonly WabWriter.Contact[] Contacts =
        {
            new WabWriter.Contact { DisplayName = "Erin Example", FirstName = "Erin", LastName = "Example", BusinessPhone = "+1 555 0100",
                HomePhone = "+1 555 0199", Emails = new[] { "erin@example.com", "erin@home.example" }, Created = new DateTime(2023, 4, 1, 8, 0, 0) },
            new WabWriter.Contact { DisplayName = "Frank Other", FirstName = "Frank", LastName = "Other", BusinessPhone = "+1 555 0200",
                HomePhone = "+1 555 0299", Emails = new[] { "frank@example.com" }, Created = new DateTime(2022, 12, 24, 18, 30, 0) }
        };

        public static string Sample(string name)
        {
            return Path.Combine(Images.Root, "stubs", "samples", name);
        }

        static FileReader Reader(byte[] data)
        {
            return new FileReader(data);
        }

        [Fact]
        public void ReadsTheMessagesOfADbxFile()
        {
            DBXReader dbx = new DBXReader(Reader(DbxWriter.Write(Messages)));
            Assert.Equal(2, dbx.emailIndexes.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(Messages[i], Encoding.ASCII.GetString(dbx.ReadEmailProperties(dbx.emailIndexes[i])));
                Assert.Equal(Messages[i].Length, dbx.GetEmailLength(dbx.emailIndexes[i]));
            }
            Assert.StartsWith("From: carol", Encoding.ASCII.GetString(dbx.ReadListViewEmailProperties(dbx.emailIndexes[1])));
            Assert.Equal("Second", new EmailReader(dbx.ReadEmailProperties(dbx.emailIndexes[1])).SubjectField);
        }

        static void AssertSampleMail(EmailReader mail)
        {
            Assert.Equal("\"Alice Sender\" <alice@example.com>", mail.FromField);
            Assert.Equal("\"Bob Receiver\" <bob@example.com>", mail.ToField);
            Assert.Equal("\"Carol Copy\" <carol@example.com>", mail.CCField);
            Assert.Equal("\"Dave Blind\" <dave@example.com>", mail.BCCField);
            Assert.Equal("Sample mail", mail.SubjectField);
            Assert.Equal(new DateTimeOffset(2024, 3, 5, 10, 30, 0, TimeSpan.Zero).LocalDateTime, mail.SentTimeField);
            Assert.Equal("Hello Bob,\nthe text body.", mail.TextBodyField.Replace("\r\n", "\n").TrimEnd());
            Assert.Equal("<html><body><p>Hello Bob, the HTML body.</p></body></html>", mail.HTMLBodyField.TrimEnd());
            Assert.Equal(1, mail.AttachmentsCount());
            Assert.StartsWith("notes.bin (", mail.GetAttachmentFilesNames().Single());
            string file = mail.GetAttachmentTempFile(0);
            Assert.EndsWith(".bin", file);
            Assert.Equal(Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray(), File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void ReadsAnEmlFileAndWritesItBack()
        {
            EmailReader mail = new EmailReader(new FileReader(new FileStream(Sample("sample.eml"), FileMode.Open, FileAccess.Read)));
            AssertSampleMail(mail);
            AssertSampleMail(new EmailReader(mail.GetEMLArrayData()));

            string saved = Path.Combine(Images.Dir, "saved.eml");
            Directory.CreateDirectory(Images.Dir);
            mail.SaveEmailFile(saved);
            AssertSampleMail(new EmailReader(File.ReadAllBytes(saved)));
            mail.DisposeEmailObject();
        }

        [Fact]
        public void ReadsTheContactsOfAnAddressBook()
        {
            WABReader wab = new WABReader(Reader(WabWriter.Write(Contacts)));
            Assert.Equal(2, wab.GetRecordsCount());
            for (int i = 0; i < 2; i++)
            {
                VCFProperties contact = wab.GetVCFRecord(i);
                Assert.Equal(Contacts[i].FirstName, contact.NameFirstName);
                Assert.Equal(Contacts[i].LastName, contact.NameLastName);
                Assert.Equal(Contacts[i].Emails[0] + " ( Default Email ) ", contact.NameEmail[0]);
                Assert.Equal(Contacts[i].Emails.Skip(1), contact.NameEmail.Skip(1));
                Assert.Equal(new[] { Contacts[i].DisplayName, Contacts[i].Emails[0], Contacts[i].BusinessPhone, Contacts[i].HomePhone, Contacts[i].Created.ToString() },
                    wab.GetVCFListViewItems()[i].SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>().Select(s => s.Text));
            }
        }

        static VCFProperties ReadVcf(byte[] data)
        {
            return new VCFReader(Reader(data)).GetVCFRecord();
        }

        [Fact]
        public void ReadsAVCardAndWritesItBack()
        {
            VCFProperties card = ReadVcf(File.ReadAllBytes(Sample("sample.vcf")));
            VCFProperties again = ReadVcf(Encoding.UTF8.GetBytes(card.CreateVCFFileData()));
            foreach (VCFProperties contact in new[] { card, again })
            {
                Assert.Equal("Erin Example", contact.NameDisplayName);
                Assert.Equal("Erin", contact.NameFirstName);
                Assert.Equal("Example", contact.NameLastName);
                Assert.Equal("Example Ltd", contact.BusinessCompany);
                Assert.Equal("+1 555 0100", contact.BusinessPhone);
                Assert.Equal("+1 555 0199", contact.HomePhone);
                Assert.Equal("erin@example.com", contact.SummaryEmail);
                Assert.Equal(new[] { "erin@example.com ( Default Email ) ", "erin@home.example" }, contact.NameEmail);
            }

            //An address book's contact written as a card
            WABReader wab = new WABReader(Reader(WabWriter.Write(Contacts)));
            VCFProperties written = ReadVcf(Encoding.UTF8.GetBytes(wab.GetVCFRecord(1).CreateVCFFileData()));
            Assert.Equal("Frank Other", written.NameDisplayName);
            Assert.Equal(new[] { "frank@example.com ( Default Email ) " }, written.NameEmail);
        }

        [Fact]
        public void ReadsAndWritesCardsOfOtherForms()
        {
            //A name of five parts and a dashed birthday, as vCard 3.0 writes them
            VCFProperties card = ReadVcf(Encoding.UTF8.GetBytes("BEGIN:VCARD\r\nVERSION:3.0\r\nN:Doe;John;Q;Dr.;Jr.\r\nBDAY:1980-03-15\r\nEND:VCARD\r\n"));
            Assert.Equal(new[] { "Doe", "John", "Q", "Dr." }, new[] { card.NameLastName, card.NameFirstName, card.NameMiddleName, card.NameTitleName });
            Assert.Equal(new DateTime(1980, 3, 15).ToString(), card.PersonaBirthDay);

            //Notes of two lines stay in the NOTE line; a birthday that is no date is left out, and the card still ends
            card.OthersNotes = "line 1\r\nline 2";
            card.PersonaBirthDay = "soon";
            string data = card.CreateVCFFileData();
            Assert.Contains("\r\nNOTE;ENCODING=QUOTED-PRINTABLE:line 1=0D=0Aline 2\r\n", data);
            Assert.DoesNotContain("BDAY", data);
            Assert.EndsWith("END:VCARD", data);
        }
        /// <summary>
        /// The sample disk, with the PST and the DBX also written past its partitions, where no file
        /// owns them; the disk's partitions each hold them as files too.
        /// </summary>
        public static void ScanDisk()
        {
            string disk = Path.Combine(Images.Dir, "scan.img");
            if (File.Exists(disk))
            {
                Images.UseDisks(disk);
                return;
            }
            File.Copy(Images.Sample, disk);
            using (FileStream image = new FileStream(disk, FileMode.Open))
            {
                image.Position = 106496L * 512;
                byte[] pst = File.ReadAllBytes(Path.Combine(Images.MailSamples, "sample.pst"));
                image.Write(pst, 0, pst.Length);
                image.Position = (image.Position + 511) / 512 * 512;
                byte[] dbx = File.ReadAllBytes(Path.Combine(Images.MailSamples, "sample.dbx"));
                image.Write(dbx, 0, dbx.Length);
            }
            Images.UseDisks(disk);
        }

        static DiskFilesSearcher Scan(string partition, bool wholeDisk, int dbxFound, int pstFound)
        {
            DiskScanProgressClass scan = new DiskScanProgressClass("PHYSICALDRIVE0", partition, "localhost", wholeDisk);
            scan.StartSearch();
            Assert.True(scan.finished);
            Assert.Equal(scan.GetSectorsCount, scan.GetCurrentSector);
            Assert.True(scan.GetProgress >= 100);
            DiskFilesSearcher records = scan.diskSearchObj;
            Assert.Equal(dbxFound, records.dbxFileRecords.Count);
            Assert.Equal(pstFound, records.pstFileRecords.Count(r => r.pstObj._64Bit_DescriptorItems.Count > 0));
            return records;
        }

        [Fact]
        public void FindsPstAndDbxDataInTheSectorsOfADiskAndOfAPartition()
        {
            ScanDisk();
            //FAT32, NTFS and ext4 hold them as files, and they lie past the partitions; ext4 keeps the
            //PST's zero blocks as holes, so that its blocks do not lie where its offsets say
            DiskFilesSearcher disk = Scan("", true, 4, 3);

            //The last ones found, those past the partitions, read back through the records kept
            PSTReader pst = disk.pstFileRecords[2].pstObj;
            VRAMFile.ReadRecord("2PR", ref pst);
            pst = new PSTReader(new FileReader(new DiskReader("PHYSICALDRIVE0", "localhost")), pst, OutlookFileTypes.RPST);
            CustomTreeNode root = new PSTTreeBuilder(ref pst).BuildTree();
            Assert.Equal("Test Store", root.Text);
            Assert.Equal("First mail", new EmailItemsReader(ref PstTests.LastMessages, PstTests.Messages(pst, (CustomTreeNode)root.Nodes[0])[0]).GetEmailSubject());

            DBXReader dbx = disk.dbxFileRecords[3].dbxObj;
            VRAMFile.ReadRecord("3DR", ref dbx);
            dbx = new DBXReader(new FileReader(new DiskReader("PHYSICALDRIVE0", "localhost")), dbx, OutlookFileTypes.RDBX);
            Assert.Equal(Messages, dbx.emailIndexes.Select(i => Encoding.ASCII.GetString(dbx.ReadEmailProperties(i))));

            Partition.LogicalDrive fat = new Partition("PHYSICALDRIVE0", true, 0, 0).Partitions.Values.Cast<Partition.LogicalDrive>().Single(d => d.StartSector == 2048);
            Scan(fat.DriveLetter, false, 1, 1);
        }

        [Fact]
        public void AStoppedScanEndsAtOnce()
        {
            ScanDisk();
            DiskScanProgressClass scan = new DiskScanProgressClass("PHYSICALDRIVE0", "", "localhost", true);
            scan.StopSearch();
            scan.StartSearch();
            Assert.True(scan.finished);
            Assert.Equal(0, scan.GetCurrentSector);
        }
    }
}