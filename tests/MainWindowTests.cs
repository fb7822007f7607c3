using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using DraneRo.GUI;
using Recovery.PhysicalMedia;

namespace Tests
{
    public class MainWindowTests
    {
        //A private field of the object or of a base type (default when none has it)
        internal static T Field<T>(object owner, string name)
        {
            for (System.Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            return default(T);
        }

        internal static void Call(object owner, string name, params object[] arguments)
        {
            owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
        }

        static string[] Column(ListView list, int column)
        {
            return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void StartsWithTheDisksAndPartitionsAndFollowsTheTree()
        {
            //As Program starts it
            Images.UseDisks(Images.Sample, Images.Gpt);
            frmBrowser.PhysicalDiskForScan = PhysicalDrive.GetFirstDriveId();
            using (frmBrowser main = new frmBrowser())
            {
                main.Show();
                cntrlDrivesTree drives = Field<cntrlDrivesTree>(main, "_ObjDT");
                ListView list = Field<ListView>(main, "lvDirectories");
                TreeNode computer = drives.tvDrives.Nodes[0];
                Assert.Equal("//localhost", computer.Text);
                Assert.Equal(new[] { "SAMPLEFAT [FAT32, 34 MB]", "SAMPLENTFS [NTFS, 8 MB]", "SAMPLEEXT [EXT4, 8 MB]" },
                    computer.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "FAT16", "FAT12", "EXT2", "EXT3", "JFS", "REISERFS" },
                    computer.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text.Split('[', ',')[1]));
                Assert.Equal(new[] { "SAMPLEFAT", "SAMPLENTFS", "SAMPLEEXT" }, Column(list, 0));
                Assert.Equal(new[] { "2048", "71680", "90112" }, Column(list, 4));
                Assert.Contains("71680", list.Items[1].ToolTipText);

                //The computer lists the disks; a disk its partitions, selected for a whole-disk scan
                Call(drives, "tvDrives_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(computer, MouseButtons.Left, 1, 0, 0));
                Assert.Equal(new[] { "PHYSICALDRIVE0", "PHYSICALDRIVE1" }, Column(list, 0));
                Assert.Equal(9, list.Columns.Count);
                Assert.Equal(new[] { "108544", "409600" }, Column(list, 4));
                Call(drives, "tvDrives_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(computer.Nodes[1], MouseButtons.Left, 1, 0, 0));
                Assert.Equal(new[] { "2048", "34816", "43008", "59392", "75776", "116736" }, Column(list, 4));
                Assert.True(frmBrowser.read_disk_flag);
                Assert.Equal("PHYSICALDRIVE1", main.DiskName);
                Assert.Equal(computer.Nodes[1].Nodes[0].Name, main.PartitionName);

                //A partition fills the detail pane; one picked in the list is selected for its scan
                Call(drives, "tvDrives_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(computer.Nodes[0].Nodes[1], MouseButtons.Left, 1, 0, 0));
                Assert.Equal(computer.Nodes[0].Nodes[1].Name, Field<Label>(drives, "lblDriveName").Text);
                Assert.Equal("SAMPLENTFS", Field<Label>(drives, "lblVolumeLabel").Text);
                Assert.Equal("NTFS", Field<Label>(drives, "lblFsystem").Text);
                Assert.Equal("8 MB", Field<Label>(drives, "lblTotalSpace").Text);
                Assert.Equal("71680", Field<Label>(drives, "lblStartSector").Text);
                Assert.Equal("16384", Field<Label>(drives, "lblSectorCount").Text);
                Assert.Equal("PHYSICALDRIVE0", Field<Label>(drives, "lblParent").Text);
                System.Drawing.Rectangle row = list.Items[2].Bounds;
                Call(main, "lvDirectories_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, row.X + 2, row.Y + 2, 0));
                Assert.False(frmBrowser.read_disk_flag);
                Assert.Equal(list.Items[2].Name, main.PartitionName);
                Assert.True(Field<ToolStripButton>(main, "tsbNormalScan").Enabled);

                //Refresh builds the tree anew
                Call(main, "ReloadDrives");
                Assert.Equal(2, Field<cntrlDrivesTree>(main, "_ObjDT").tvDrives.Nodes[0].Nodes.Count);
            }
        }
    }
}
