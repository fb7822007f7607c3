using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using OutlookRecovery;
using OutlookRecovery.BinaryReader;
using OutlookRecovery.Email;
using OutlookRecovery.GUI;
using OutlookRecovery.VCF;

namespace Tests
{
    public class SavingTests
    {
        //The viewer with these files listed as the open dialog lists them, those of the marked types marked
        static Form1 Viewer(string[] files, params string[] marked)
        {
            ManualFilesController wizard = new ManualFilesController(0, null, null);
            wizard.fileNames = files;
            wizard.GetFilesFromOpenFileDialog();
            ParentFormController controller = new ParentFormController("", "", "", false);
            controller._FilesList = wizard.filesList;
            Form1 viewer = new frmEmails(controller, null, CultureInfo.InvariantCulture);
            viewer.Show();
            foreach (ListViewItem row in viewer.lvFiles.Items)
                row.Checked = marked.Contains((string)row.Tag);
            return viewer;
        }

        static string Folder(string name)
        {
            string dir = Path.Combine(Images.Dir, "saving", name);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Runs a Save command of the viewer and works its form as a user: picks an option, Start,
        /// answers the folder or file dialog with target, and Close once the button says so.
        /// afterStart acts on the form as soon as Start has run; duringSaving on each tick until it
        /// answers true.
        /// </summary>
        static void Save(Form1 viewer, string command, string target, string option = "rb1", Action<Form> afterStart = null, Func<Form, bool> duringSaving = null)
        {
            bool started = false;
            Timer user = new Timer { Interval = 100 };
            user.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (form.GetType().Namespace == "OutlookRecovery.Saving_Forms")
                    {
                        Button stop = MainWindowTests.Field<Button>(form, "btnStop");
                        if (!started)
                        {
                            started = true;
                            MainWindowTests.Field<RadioButton>(form, option).Checked = true;
                            form.BeginInvoke((Action)(() =>
                            {
                                MainWindowTests.Field<Button>(form, "btnStart").PerformClick();
                                afterStart?.Invoke(form);
                            }));
                        }
                        else if (stop.Text == "Close" && !MainWindowTests.Field<Button>(form, "btnStart").Enabled)
                            stop.PerformClick();
                        else if (duringSaving != null && duringSaving(form))
                            duringSaving = null;
                    }
                    else if (MainWindowTests.Field<object>(form, "owner") is FolderBrowserDialog folder)
                    {
                        folder.SelectedPath = target;
                        MainWindowTests.Field<Button>(folder, "okButton").PerformClick();
                    }
                    else if (MainWindowTests.Field<object>(form, "owner") is SaveFileDialog file)
                    {
                        MainWindowTests.Field<ComboBox>(file, "fileNameComboBox").Text = target;
                        MainWindowTests.Field<Button>(file, "openSaveButton").PerformClick();
                    }
                }
            };
            user.Start();
            ToolStripMenuItem save = (ToolStripMenuItem)viewer.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Save");
            save.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.StartsWith(command)).PerformClick();
            user.Stop();
            //The forms leave the last file they read open in the controller, as showing a file does
            MainWindowTests.Field<ParentFormController>(viewer, "_controller")._CloseFileHandles();
        }

        static VCFProperties ReadVcf(string file)
        {
            return new VCFReader(new FileReader(File.ReadAllBytes(file))).GetVCFRecord();
        }

        [Fact]
        public void SavesTheOpenAddressBookAsOneVcfFileAContact()
        {
            string dir = Folder("book");
            using (Form1 viewer = Viewer(new[] { Path.Combine(Images.MailSamples, "sample.wab") }))
            {
                viewer.ShowFile(viewer.lvFiles.Items[0]);
                Save(viewer, "&Address book", dir);
            }
            Assert.Equal(new[] { "Erin Example.vcf", "Frank Other.vcf" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f));
            VCFProperties frank = ReadVcf(Path.Combine(dir, "Frank Other.vcf"));
            Assert.Equal("Frank", frank.NameFirstName);
            Assert.Equal("+1 555 0200", frank.BusinessPhone);
            Assert.Equal(new[] { "frank@example.com ( Default Email ) " }, frank.NameEmail);
        }

        //Stop asks; Yes holds the saving and offers Resume, which goes on to the end
        [Fact]
        public void StopHoldsTheSavingAndResumeGoesOn()
        {
            string dir = Folder("stopped");
            string book = Path.Combine(dir, "many.wab");
            File.WriteAllBytes(book, WabWriter.Write(Enumerable.Range(0, 1000).Select(i => new WabWriter.Contact
            {
                DisplayName = "Contact " + i, FirstName = "F" + i, LastName = "L" + i, BusinessPhone = "1", HomePhone = "2",
                Emails = new[] { "c" + i + "@example.com" }, Created = new DateTime(2020, 1, 1)
            }).ToArray()));
            string output = Path.Combine(dir, "cards");
            Directory.CreateDirectory(output);
            int held = -1;
            using (Form1 viewer = Viewer(new[] { book }))
            {
                viewer.ShowFile(viewer.lvFiles.Items[0]);
                Save(viewer, "&Address book", output, "rb1", form => MainWindowTests.Field<Button>(form, "btnStop").PerformClick(), form =>
                {
                    Button stop = MainWindowTests.Field<Button>(form, "btnStop");
                    Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (question != null)
                        ((Button)question.Controls.Cast<Control>().Single(c => c.Text == "Yes")).PerformClick();
                    else if (stop.Text == "Resume" && held < 0)
                        held = Directory.GetFiles(output).Length;
                    else if (stop.Text == "Resume")
                    {
                        Assert.Equal(held, Directory.GetFiles(output).Length);
                        stop.PerformClick();
                        return true;
                    }
                    return false;
                });
            }
            Assert.InRange(held, 0, 999);
            Assert.Equal(1000, Directory.GetFiles(output).Length);
        }

        //Marked address books and cards, each saved by its form into one folder: the card of a name
        //already saved gets a numbered name; the file not marked is not saved
        [Fact]
        public void SavesTheMarkedAddressBooksAndCardsAsVcfFiles()
        {
            string dir = Folder("cards");
            using (Form1 viewer = Viewer(new[] { Path.Combine(Images.MailSamples, "sample.wab"), MailTests.Sample("sample.vcf"), MailTests.Sample("sample.eml") }, ".wab", ".vcf"))
            {
                Save(viewer, "Marked &WAB", dir);
                Save(viewer, "Marked &VCF", dir);
            }
            Assert.Equal(new[] { "Erin Example - 0.vcf", "Erin Example.vcf", "Frank Other.vcf" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(new[] { "erin@example.com ( Default Email ) ", "erin@home.example" }, ReadVcf(Path.Combine(dir, "Erin Example.vcf")).NameEmail);
            VCFProperties card = ReadVcf(Path.Combine(dir, "Erin Example - 0.vcf"));
            Assert.Equal("Erin Example", card.NameDisplayName);
            Assert.Equal("Example Ltd", card.BusinessCompany);
            Assert.Equal("+1 555 0199", card.HomePhone);
        }

        static EmailReader[] Mails(string folder)
        {
            return Directory.GetFiles(folder).OrderBy(f => f).Select(f => new EmailReader(File.ReadAllBytes(f))).ToArray();
        }

        //The marked mails into a new PST (through Outlook) and into the Outlook Express store
        [Fact]
        public void SavesTheMarkedMailsIntoANewPstAndTheExpressStore()
        {
            string dir = Folder("mails");
            string first = Path.Combine(dir, "first.eml");
            File.WriteAllText(first, MailTests.Messages[0]);
            string store = Path.Combine(dir, "express");
            Environment.SetEnvironmentVariable("RECOVERY_OE_STORE", store);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Images.Root, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            using (Form1 viewer = Viewer(new[] { MailTests.Sample("sample.eml"), first, MailTests.Sample("sample.vcf") }, ".eml"))
            {
                Save(viewer, "Marked &EML", Path.Combine(dir, "saved.pst"));
                Save(viewer, "Marked &EML", null, "rb3");
            }
            foreach (string folder in new[] { Path.Combine(dir, "saved.pst"), store })
            {
                EmailReader[] mails = Mails(Path.Combine(folder, "Recovered Folders", "Recovered Emails"));
                Assert.Equal(new[] { "Sample mail", "First" }, mails.Select(m => m.SubjectField));
                Assert.Contains("\"Bob Receiver\" <bob@example.com>", mails[0].ToField);
                Assert.Contains("Hello Bob, the HTML body.", mails[0].HTMLBodyField);
                Assert.Equal(Enumerable.Range(0, 300).Select(i => (byte)(i * 7)), File.ReadAllBytes(mails[0].GetAttachmentTempFile(0)));
                Assert.Equal("bob@example.com", mails[1].ToField);
                Assert.Contains("Short body.", mails[1].HTMLBodyField + mails[1].TextBodyField);
            }
        }
    }
}
