using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using OutlookRecovery;
using OutlookRecovery.BinaryReader;
using OutlookRecovery.PST;

namespace Tests
{
    public class PstTests
    {
        static readonly DateTime Sent = new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Utc);
        //Its first bytes look like a heap-on-node's header, as data may by chance
        static readonly byte[] AttachmentBytes = new byte[] { 0, 0, 0xEC, 0xBC }.Concat(Enumerable.Range(4, 296).Select(i => (byte)(i * 7))).ToArray();
        //HTML kept in RTF (as mail programs store it), compressed
        const string Rtf = "{\\rtf1\\ansi\\ansicpg1252\\fromhtml1 \\deff0{\\fonttbl{\\f0\\fswiss Arial;}}{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain" +
            "{\\*\\htmltag19 <html>}{\\*\\htmltag50 <body>}{\\*\\htmltag64 <p>}Compressed RTF body{\\*\\htmltag72 </p>}{\\*\\htmltag58 </body>}{\\*\\htmltag27 </html>}}";

        //The encodings (bCryptMethod 1 permute, 2 cyclic): permute is the inverse of the decoding,
        //cyclic is its own inverse
        static Func<byte[], long, byte[]> Encoding(int crypt)
        {
            if (crypt == 2)
                return (data, bid) => CompressedPST.ReturnUnEncryptedArray(data, bid, crypt);
            byte[] decoded = CompressedPST.ReturnUnEncryptedArray(Enumerable.Range(0, 256).Select(i => (byte)i).ToArray(), 0, crypt);
            byte[] encode = new byte[256];
            for (int i = 0; i < 256; i++)
                encode[decoded[i]] = (byte)i;
            return (data, bid) => data.Select(b => encode[b]).ToArray();
        }

        /// <summary>A PST with Inbox (two mails, one with an attachment), Contacts, Calendar, Tasks, and a mail no folder holds.</summary>
        static readonly Dictionary<string, string> made = new Dictionary<string, string>();

        public static string Make(bool unicode, int crypt)
        {
            string path = Path.Combine(Images.Dir, (unicode ? "unicode" : "ansi") + crypt + ".pst");
            if (made.ContainsKey(path))
                return path;
            PstWriter pst = new PstWriter(unicode, crypt, crypt == 0 ? null : Encoding(crypt));
            Func<string, ushort, PstWriter.Prop> str = (s, id) => pst.Str(id, s);
            pst.Node(0x21, pst.Block(PstWriter.PropertyContext(str("Test Store", 0x3001))), 0, 0);
            pst.Node(0x122, pst.Block(PstWriter.PropertyContext(str("Root", 0x3001))), 0, 0x122);
            string[] folders = { "Inbox", "Contacts", "Calendar", "Tasks" };
            for (int i = 0; i < folders.Length; i++)
                pst.Node(0x8022 + i * 0x20, pst.Block(PstWriter.PropertyContext(str(folders[i], 0x3001))), 0, 0x122);

            //The first mail's strings are stored with their terminator. Its attachment keeps its data in
            //a sub-node of its own, 0x811F, which the recipients' sub-nodes (listed first) use too.
            Func<string, ushort, PstWriter.Prop> ended = (s, id) => pst.Str(id, s + "\0");
            long recipients = pst.SubNodes(new long[] { 0x811F, pst.Block(new byte[52]) });
            long data = pst.SubNodes(new long[] { 0x811F, pst.Block(AttachmentBytes) });
            long attachment = pst.Block(PstWriter.PropertyContext(ended("notes.txt", 0x3707), ended("notes.txt", 0x3704), PstWriter.Ext(0x3701, 0x102, 0x811F)));
            long table = pst.Block(PstWriter.AttachmentTable(0x8025));
            pst.Node(0x200024, pst.Block(PstWriter.PropertyContext(
                str("IPM.Note", 0x1A), ended("First mail", 0x37), ended("First mail", 0x70), ended("Alice Sender", 0x0C1A),
                ended("alice@example.com", 0x65), ended("Bob Receiver", 0x0E04), ended("bob@example.com", 0x76), ended("Carol Copy", 0x0E03),
                ended("Dave Blind", 0x0E02), PstWriter.Time(0x0E06, Sent), PstWriter.Int(0x0E08, 1234), str("Hello Bob,\r\nthe <text> body." + (unicode ? " Grüße" : ""), 0x1000))),
                pst.SubNodes(new long[] { 0x671, table }, new long[] { 0x692, pst.Block(new byte[52]), recipients }, new long[] { 0x8025, attachment, data }), 0x8022);
            long html = pst.Block(System.Text.Encoding.ASCII.GetBytes("<html><body><p>HTML body</p></body></html>"));
            long rtf = pst.Block(PstWriter.CompressRtf(Rtf));
            pst.Node(0x200044, pst.Block(PstWriter.PropertyContext(
                str("IPM.Note", 0x1A), str("Second mail", 0x70), str("Alice Sender", 0x0C1A), str("alice@example.com", 0x65),
                PstWriter.Ext(0x1013, 0x102, 0x803F), PstWriter.Ext(0x1009, 0x102, 0x805F))),
                pst.SubNodes(new long[] { 0x803F, html }, new long[] { 0x805F, rtf }), 0x8022);
            pst.Node(0x200064, pst.Block(PstWriter.PropertyContext(
                str("IPM.Contact", 0x1A), str("Erin Example", 0x3001), str("Erin", 0x3A06), str("Example", 0x3A11),
                str("erin@example.com", 0x804B), str("+1 555 0100", 0x3A08), str("Example Ltd", 0x3A16),
                str("1 Main Street", 0x8045), str("Springfield", 0x8046))), 0, 0x8042);
            pst.Node(0x200084, pst.Block(PstWriter.PropertyContext(
                str("IPM.Appointment", 0x1A), str("Team meeting", 0x70), str("Room 1", 0x8023), PstWriter.Time(0x60, Sent),
                PstWriter.Time(0x61, Sent.AddHours(1)), PstWriter.Int(0x8019, 2))), 0, 0x8062);
            pst.Node(0x2000A4, pst.Block(PstWriter.PropertyContext(
                str("IPM.Task", 0x1A), str("Write report", 0x37), PstWriter.Int(0x8012, 2), PstWriter.Time(0x801D, Sent))), 0, 0x8082);
            pst.Block(PstWriter.PropertyContext(str("IPM.Note", 0x1A), str("Lost mail", 0x70)));

            Directory.CreateDirectory(Images.Dir);
            File.WriteAllBytes(path, pst.Save());
            made[path] = path;
            return path;
        }

        static PSTReader Open(string path)
        {
            return new PSTReader(new FileReader(new FileStream(path, FileMode.Open, FileAccess.Read)));
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        [InlineData(false, 2)]
        public void BuildsTheFolderTreeWithItsLostItems(bool unicode, int crypt)
        {
            PSTReader pst = Open(Make(unicode, crypt));
            Assert.Equal((EncryptionType)crypt, PSTReader.EncryptionType);
            CustomTreeNode root = new PSTTreeBuilder(ref pst).BuildTree();
            Assert.Equal("Test Store", root.Text);
            Assert.Equal(new[] { "Inbox  (2 )", "Contacts  (1 )", "Calendar  (1 )", "Tasks  (1 )", "Lost Emails  (1 )" },
                root.Nodes.Cast<TreeNode>().Select(n => n.Text));

            List<EmailStructure> lost = Messages(pst, (CustomTreeNode)root.Nodes[4]);
            Assert.Equal("Lost mail", new EmailItemsReader(ref LastMessages, lost[0]).GetEmailSubject());
        }

        public static MessageItems LastMessages;

        //The messages of a tree node, read as the viewer reads them
        public static List<EmailStructure> Messages(PSTReader pst, CustomTreeNode node)
        {
            LastMessages = new MessageItems(ref pst, node.treeItem);
            if (node.treeItem.LostEmailIdentifiers != null)
                LastMessages.ReadEmailItems(node.treeItem.LostEmailIdentifiers);
            else
                LastMessages.ReadEmailItems((int)node.treeItem.Identifier);
            return LastMessages.EmailItems;
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        [InlineData(false, 2)]
        public void ReadsMailsWithTheirBodiesAndAttachments(bool unicode, int crypt)
        {
            PSTReader pst = Open(Make(unicode, crypt));
            CustomTreeNode root = new PSTTreeBuilder(ref pst).BuildTree();
            List<EmailStructure> mails = Messages(pst, (CustomTreeNode)root.Nodes[0]);
            EmailItemsReader first = new EmailItemsReader(ref LastMessages, mails[0]);
            Assert.Equal("First mail", first.GetEmailSubject());
            Assert.Equal("Alice Sender <alice@example.com>", first.GetFrom());
            Assert.Equal("Bob Receiver <bob@example.com>", first.GetTo());
            Assert.Equal("Carol Copy", first.GetCC());
            Assert.Equal("Dave Blind", first.GetBCC());
            Assert.Equal(Sent.ToLocalTime().ToString(), first.GetSentTime());
            Assert.Equal(1234, first.GetEmailSize());
            Assert.Equal("Hello Bob,<br>the &lt;text&gt; body." + (unicode ? " Gr&#252;&#223;e" : ""), first.GetTextBody());
            EmailAttachments attachment = first.GetAttachments().Single();
            Assert.Equal("notes.txt", attachment.GetFileName(0x3707));
            Assert.Equal(AttachmentBytes.Length, attachment.GetAttachmentSize());
            Assert.Equal(AttachmentBytes, attachment.GetAttachmentData());

            EmailItemsReader second = new EmailItemsReader(ref LastMessages, mails[1]);
            Assert.Equal("<html><body><p>HTML body</p></body></html>", second.GetHTMLBody());
            Assert.Contains("Compressed RTF body", second.GetRTFBody());
        }

        [Fact]
        public void ReadsAContactATaskAndAnAppointment()
        {
            PSTReader pst = Open(Make(true, 0));
            CustomTreeNode root = new PSTTreeBuilder(ref pst).BuildTree();
            Assert.Equal(PSTItemType.Contact, ((CustomTreeNode)root.Nodes[1]).itemsType);
            PSTContactReader contact = new PSTContactReader(Messages(pst, (CustomTreeNode)root.Nodes[1])[0]);
            Assert.Equal("Erin Example", contact.FullName);
            Assert.Equal("Erin", contact.FirstName);
            Assert.Equal("Example", contact.LastName);
            Assert.Equal("erin@example.com", contact.Email1Address);
            Assert.Equal("+1 555 0100", contact.BusinessTelephoneNumber);
            Assert.Equal("Example Ltd", contact.CompanyName);
            Assert.Equal("1 Main Street", contact.BusinessAddressStreet);
            Assert.Equal("Springfield", contact.BusinessAddressCity);

            PSTAppointmentReader appointment = new PSTAppointmentReader(Messages(pst, (CustomTreeNode)root.Nodes[2])[0]);
            Assert.Equal("Team meeting", appointment.GetAppointmentSubject);
            Assert.Equal("Room 1", appointment.GetAppointmentLocation);
            Assert.EndsWith(Sent.AddHours(1).ToLocalTime().ToString(), appointment.GetAppointmentEndDate);
            Assert.EndsWith(Sent.ToLocalTime().ToString(), appointment.GetAppointmentStartDate);
            Assert.Equal("Busy", appointment.GetBusyStatusGUI);

            PSTTaskReader task = new PSTTaskReader(Messages(pst, (CustomTreeNode)root.Nodes[3])[0]);
            Assert.Equal("Write report", task.TaskSubject);
            Assert.Equal("Completed", task.TaskStatusGUI);
            Assert.EndsWith(Sent.ToLocalTime().ToString(), task.TaskDueDate);
        }
    }
}
