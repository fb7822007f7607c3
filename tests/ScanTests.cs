using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using DraneRo.GUI;
using OutlookRecovery.GUI;

namespace Tests
{
    public class ScanTests
    {
        static string message;
        static string[] pstFolders;

        //Starts a scan as the main window's Scan command does, and reads the files the viewer then shows
        //(or the message shown instead)
        static string[] ScanAndView(frmBrowser main)
        {
            string[] shown = null;
            message = null;
            pstFolders = null;
            Timer viewerWatch = new Timer { Interval = 200 };
            viewerWatch.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box != null)
                {
                    message = box.Text;
                    box.Close();
                }
                frmEmails viewer = Application.OpenForms.OfType<frmEmails>().FirstOrDefault(f => f.Visible);
                if (viewer == null)
                    return;
                shown = viewer.lvFiles.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                //The PST found as a file, shown: its folders
                ListViewItem pst = viewer.lvFiles.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == "sample.pst");
                if (pst != null)
                {
                    viewer.ShowFile(pst);
                    pstFolders = viewer.tvFolders.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                }
                viewer.Close();
            };
            viewerWatch.Start();
            MainWindowTests.Call(main, "StartEmailFindScan");
            viewerWatch.Stop();
            return shown;
        }

        //A click on the partition's row in the list that the window shows at start (the first disk's partitions)
        static void PickPartition(frmBrowser main, long start)
        {
            ListView list = MainWindowTests.Field<ListView>(main, "lvDirectories");
            System.Drawing.Rectangle row = list.Items.Cast<ListViewItem>().Single(i => i.SubItems[4].Text == start.ToString()).Bounds;
            MainWindowTests.Call(main, "lvDirectories_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, row.X + 2, row.Y + 2, 0));
        }

        //FAT32 (with a deleted mail, its first letter lost as FAT loses it), NTFS and ext4
        [Theory]
        [InlineData(2048, "xeleted.eml")]
        [InlineData(71680, null)]
        [InlineData(90112, null)]
        public void ScansAPartitionForMailFiles(long start, string deletedMail)
        {
            MailTests.ScanDisk();
            using (frmBrowser main = new frmBrowser())
            {
                main.Show();
                PickPartition(main, start);
                string[] shown = ScanAndView(main);
                Assert.True(shown != null, "The viewer did not open; the message shown: " + message);
                Assert.Equal(new[] { "sample.dbx", "sample.eml", "sample.pst", "sample.vcf", "sample.wab" }.Concat(new[] { deletedMail }.Where(f => f != null)).OrderBy(f => f),
                    shown.Where(f => !f.StartsWith("Lost")).OrderBy(f => f));
                Assert.Equal(new[] { "Inbox  (2 )", "Contacts  (1 )", "Calendar  (1 )", "Tasks  (1 )", "Lost Emails  (1 )" }, pstFolders);
                //The raw scan of the partition finds the DBX (and the PST where it is stored whole) again, as data
                Assert.Contains(shown, f => f.StartsWith("Lost") && f.EndsWith(".dbx"));
            }
        }

        //A partition node of the second disk clicked in the tree, then the first disk's FAT32 row in the list
        [Fact]
        public void ScansThePartitionPickedInTheListOnTheListsDisk()
        {
            MailTests.ScanDisk();
            Images.UseDisks(Environment.GetEnvironmentVariable("RECOVERY_DISKS"), Images.Linux);
            using (frmBrowser main = new frmBrowser())
            {
                main.Show();
                cntrlDrivesTree drives = MainWindowTests.Field<cntrlDrivesTree>(main, "_ObjDT");
                MainWindowTests.Call(drives, "tvDrives_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(drives.tvDrives.Nodes[0].Nodes[1].Nodes[0], MouseButtons.Left, 1, 0, 0));
                PickPartition(main, 2048);
                //The signature stage reads the same partition: the DBX found again as data
                Assert.Contains(ScanAndView(main), f => f.StartsWith("Lost") && f.EndsWith(".dbx"));
            }
        }

        [Fact]
        public void ScansAWholeDisk()
        {
            MailTests.ScanDisk();
            using (frmBrowser main = new frmBrowser())
            {
                main.Show();
                //A click on the disk node selects it
                cntrlDrivesTree drives = MainWindowTests.Field<cntrlDrivesTree>(main, "_ObjDT");
                MainWindowTests.Call(drives, "tvDrives_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(drives.tvDrives.Nodes[0].Nodes[0], MouseButtons.Left, 1, 0, 0));
                string[] shown = ScanAndView(main);
                //In FAT32, NTFS and past the partitions (ext4 stores the PST with holes); the DBX in ext4 too
                Assert.Equal(3, shown.Count(f => f.EndsWith(".pst")));
                Assert.Equal(4, shown.Count(f => f.EndsWith(".dbx")));
            }
        }
        //Stop in the file-system stage of a large NTFS volume: Yes ends that stage's thread, No lets it
        //go on to the end of its scan
        [Theory]
        [InlineData("Yes")]
        [InlineData("No")]
        public void StopEndsTheFileSystemScan(string answer)
        {
            Images.Run("set -e; cd '" + Images.Dir + "'; rm -f big.img; truncate -s 4G big.img; printf 'label: dos\\n2048,,7\\n' | sfdisk -q big.img; " +
                "truncate -s $(((8388608 - 2048) * 512)) p; mkntfs -q -F -f -p 2048 -H 255 -S 63 p >/dev/null 2>&1; dd if=p of=big.img bs=1M seek=1 conv=notrunc,sparse status=none; rm p");
            Images.UseDisks(System.IO.Path.Combine(Images.Dir, "big.img"));
            System.Threading.Thread scan = null;
            DateTime deadline = DateTime.Now.AddMinutes(2);
            using (frmBrowser main = new frmBrowser())
            {
                main.Show();
                PickPartition(main, 2048);
                Timer watch = new Timer { Interval = 200 };
                watch.Tick += (s, e) =>
                {
                    //The answer to the question, and the messages that follow closed
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    Button reply = box == null ? null : box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer);
                    if (reply != null)
                        reply.PerformClick();
                    else if (box != null)
                        box.Close();
                    Form progress = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "frmScannProgress" && f.Visible);
                    //A stage's thread that never comes back holds the dialog open: past the deadline it may close
                    if (progress != null && DateTime.Now > deadline)
                        progress.GetType().GetField("blnClose", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(progress, true);
                    if (progress != null && scan == null)
                    {
                        scan = MainWindowTests.Field<System.Threading.Thread>(progress, "thrNormalScan");
                        //Clicked once this tick is over, as the button is
                        progress.BeginInvoke((MethodInvoker)(() => MainWindowTests.Call(progress, "cmdStop_Click", null, EventArgs.Empty)));
                    }
                };
                watch.Start();
                MainWindowTests.Call(main, "StartEmailFindScan");
                watch.Stop();
            }
            //The window's thread goes on, as in the program, while the stage's thread ends (aborted, or
            //where Mono misses the abort, at the end of its scan)
            for (int i = 0; i < 600 && scan.IsAlive; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.False(scan.IsAlive, scan.ThreadState.ToString());
        }

        //ext2, ext3, JFS and ReiserFS volumes that hold no mail files
        [Theory]
        [InlineData(2048)]
        [InlineData(34816)]
        [InlineData(102400)]
        [InlineData(143360)]
        public void ScansALinuxPartitionWithoutMailFiles(long start)
        {
            Images.UseDisks(Images.Linux);
            using (frmBrowser main = new frmBrowser())
            {
                main.Show();
                PickPartition(main, start);
                Assert.Null(ScanAndView(main));
                Assert.Equal("No files", message);
            }
        }
    }
}
