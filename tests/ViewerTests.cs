using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using OutlookRecovery;
using OutlookRecovery.GUI;
using OutlookRecovery.PST;

namespace Tests
{
    public class ViewerTests
    {
        [Fact]
        public void OpensMailFilesAndShowsThemAsTheViewerDoes()
        {
            ManualFilesController wizard = new ManualFilesController(0, null, null);
            wizard.fileNames = new[] { "sample.pst", "sample.dbx", "sample.wab" }.Select(f => Path.Combine(Images.MailSamples, f))
                .Concat(new[] { MailTests.Sample("sample.eml"), MailTests.Sample("sample.vcf") }).ToArray();
            wizard.GetFilesFromOpenFileDialog();
            Assert.True(wizard.finished);
            ParentFormController controller = new ParentFormController("", "", "", false);
            controller._FilesList = wizard.filesList;

            using (Form1 viewer = new frmEmails(controller, null, CultureInfo.InvariantCulture))
            {
                viewer.Show();
                ListViewItem[] files = viewer.lvFiles.Items.Cast<ListViewItem>().ToArray();
                Assert.Equal(new[] { "sample.pst", "sample.dbx", "sample.wab", "sample.eml", "sample.vcf" }, files.Select(f => f.Text));
                Assert.Equal(new[] { "pst.png", "dbx.png", "wab.png", "eml.png", "vcf.png" }, files.Select(f => f.ImageKey));
                Assert.Equal(MailTests.Sample("sample.eml"), files[3].ToolTipText);
                Assert.True(viewer.lvFiles.CheckBoxes);

                //A PST: its folders, a mail with its attachment, the contacts and the appointments
                viewer.ShowFile(files[0]);
                CustomTreeNode root = (CustomTreeNode)viewer.tvFolders.Nodes[0];
                viewer.ShowFolder((CustomTreeNode)root.Nodes[0]);
                viewer.ucEmails.lvDBX.Items[0].Selected = true;
                Assert.StartsWith("From: Alice Sender <alice@example.com>\r\nTo: Bob Receiver <bob@example.com>\r\nCc: Carol Copy\r\nSubject: First mail\r\nSent: ",
                    viewer.ucEmails.tbxHeader.Text);
                CustomAttachmentItem attachment = (CustomAttachmentItem)viewer.ucEmails.lvAttachments.Items[0];
                Assert.Equal("notes.txt (300 bytes)", attachment.Text);
                Assert.Equal(300, new FileInfo(controller._LoadPSTAttachment(attachment)).Length);
                viewer.ShowFolder((CustomTreeNode)root.Nodes[1]);
                Assert.Equal("Erin Example", viewer.lvItems.Items[0].Text);
                viewer.ShowFolder((CustomTreeNode)root.Nodes[2]);
                Assert.True(viewer.ucAppointments.Visible);

                //A DBX and an EML: their mails
                viewer.ShowFile(files[1]);
                Assert.Equal(2, viewer.ucEmails.lvDBX.Items.Count);
                Assert.Contains("Subject: First", viewer.ucEmails.tbxHeader.Text);
                viewer.ShowFile(files[3]);
                Assert.Contains("Subject: Sample mail", viewer.ucEmails.tbxHeader.Text);
                Assert.StartsWith("notes.bin", viewer.ucEmails.lvAttachments.Items[0].Text);

                //A WAB and a VCF: the contact list and the contact panel
                viewer.ShowFile(files[2]);
                Assert.Equal(2, viewer.lvItems.Items.Count);
                viewer.lvItems.Items[1].Selected = true;
                Assert.Equal("Frank Other", viewer.tbxDisplay.Text);
                Assert.Equal("+1 555 0200", viewer.tbxBusPhone.Text);
                Assert.Equal("frank@example.com ( Default Email ) ", viewer.lvNameEmailAddresses.Items[0].Text);
                viewer.ShowFile(files[4]);
                Assert.Equal("Erin", viewer.tbxFirstName.Text);
                Assert.Equal("erin@example.com", viewer.lblEmail.Text);
                controller._CloseFileHandles();
            }
        }
        [Fact]
        public void ShowsWhatARawScanFound()
        {
            MailTests.ScanDisk();
            ParentFormController controller = new ParentFormController("PHYSICALDRIVE0", "", "", true);
            ManualFilesController wizard = new ManualFilesController(0, null, null);
            controller._StartScan("PHYSICALDRIVE0", "", "localhost", true, wizard);
            controller._StopAdvanceScan(wizard);
            Assert.Equal(new[] { ".pst", ".pst", ".pst", ".dbx", ".dbx", ".dbx", ".dbx" }, controller._FilesList.Select(f => f.extension));
            Assert.Equal(100, wizard.GetAdvanceScanProgress());

            using (Form1 viewer = new frmEmails(controller, null, CultureInfo.InvariantCulture))
            {
                viewer.Show();
                viewer.ShowFile(viewer.lvFiles.Items[2]);
                CustomTreeNode root = (CustomTreeNode)viewer.tvFolders.Nodes[0];
                viewer.ShowFolder((CustomTreeNode)root.Nodes[0]);
                viewer.ucEmails.lvDBX.Items[1].Selected = true;
                Assert.Contains("Subject: Second mail", viewer.ucEmails.tbxHeader.Text);
                viewer.ShowFile(viewer.lvFiles.Items[6]);
                Assert.Equal(2, viewer.ucEmails.lvDBX.Items.Count);
                Assert.Contains("Subject: First", viewer.ucEmails.tbxHeader.Text);
            }
        }
    }
}
