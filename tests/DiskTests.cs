using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;
using MediaAccess.Partitions;
using MediaAccess.PhysicalMedia;
using MediaAccess.ReadDisk;
using Recovery.Partitions;
using Recovery.PhysicalMedia;

namespace Tests
{
    public class DiskTests
    {
        static Partition.LogicalDrive[] List(string disk)
        {
            Partition part = new Partition(disk, true, 0, 0);
            Assert.Equal(Partition.PartitionError.PartitionsFound, part.ErrorStatus);
            return part.Partitions.Values.Cast<Partition.LogicalDrive>().OrderBy(d => d.StartSector).ToArray();
        }

        static byte[] ImageBytes(string path, long offset, int count)
        {
            using (FileStream f = File.OpenRead(path))
            {
                byte[] data = new byte[count];
                f.Seek(offset, SeekOrigin.Begin);
                f.Read(data, 0, count);
                return data;
            }
        }

        [Fact]
        public void EnumeratesTheDisksOfTheSetting()
        {
            Images.UseDisks(Images.Sample, Images.Gpt);
            Assert.Equal(new[] { "PHYSICALDRIVE0", "PHYSICALDRIVE1" }, PhysicalDrive.PhysicalDrives.Keys.Cast<string>());
            PhysicalDrive.DriveInfo info = PhysicalDrive.GetPhysicalDrive("PHYSICALDRIVE1");
            Assert.Equal(200L << 20, info.Size);
            Assert.Equal(409600, info.SectorCount);
            Assert.Equal(409600 / (255 * 63), info.Cylinders);

            ObbevexPhysicalDrive obbevex = new ObbevexPhysicalDrive();
            Assert.Equal(PhysicalDrive.PhysicalDrives.Keys.Cast<string>(), obbevex.PhysicalDrives.Keys.Cast<string>());
            Assert.Equal(new FileInfo(Images.Sample).Length, obbevex.GetPhysicalDriveSize("PHYSICALDRIVE0"));
            Assert.Equal(108544, obbevex.GetPhysicalDriveLBACount("PHYSICALDRIVE0"));
            string signature = BitConverter.ToUInt32(ImageBytes(Images.Sample, 440, 4), 0).ToString("X8");
            Assert.Equal(signature, obbevex.GetPhysicalDriveSerial("PHYSICALDRIVE0"));
            Assert.Equal("PHYSICALDRIVE0: sample.img(" + signature + ") 55.57 MB", obbevex.GetDriveDisplayLabel("PHYSICALDRIVE0"));
            Assert.Equal("PHYSICALDRIVE0", obbevex.GetFirstDriveId());
        }

        [Fact]
        public void ListsThePartitionsOfAnMbrDiskWithItsExtendedChain()
        {
            Images.UseDisks(Images.Sample);
            Partition.LogicalDrive[] drives = List("PHYSICALDRIVE0");
            Assert.Equal(new[] { "FAT32", "NTFS", "EXT4" }, drives.Select(d => d.FileSystem));
            Assert.Equal(new long[] { 2048, 71680, 90112 }, drives.Select(d => d.StartSector));
            Assert.Equal(new long[] { 69632, 16384, 16384 }, drives.Select(d => d.SectorCount));
            Assert.Equal(new[] { "SAMPLEFAT", "SAMPLENTFS", "SAMPLEEXT" }, drives.Select(d => d.VolumeLabel));
            Assert.Equal(new long[] { 0, 0, 2 }, drives.Select(d => d.SBStartSector));
            Assert.All(drives, d => Assert.Matches("^PART[0-9]{3}:$", d.DriveLetter));

            SortedList obbevex = new ObbevexPartition("PHYSICALDRIVE0").GetLogicalDrives("PHYSICALDRIVE0");
            Assert.Equal(drives.Select(d => d.DriveLetter), obbevex.Keys.Cast<string>());
            ObbevexPartition.ObbevexLogicalDrive ext = (ObbevexPartition.ObbevexLogicalDrive)obbevex[drives[2].DriveLetter];
            Assert.Equal(90112u, ext.StartSector);
            Assert.Equal("EXT4", ext.FileSystem);
        }

        [Fact]
        public void ListsThePartitionsOfAGptDiskByTheirFileSystems()
        {
            Images.UseDisks(Images.Gpt);
            Partition.LogicalDrive[] drives = List("PHYSICALDRIVE0");
            Assert.Equal(new[] { "FAT16", "FAT12", "EXT2", "EXT3", "JFS", "REISERFS" }, drives.Select(d => d.FileSystem));
            Assert.Equal(new long[] { 2048, 34816, 43008, 59392, 75776, 116736 }, drives.Select(d => d.StartSector));
            Assert.Equal(new long[] { 32768, 8192, 16384, 16384, 40960, 80000 }, drives.Select(d => d.SectorCount));
            Assert.Equal(new[] { "GPTFAT16", "GPTFAT12", "GPTEXT2", "GPTEXT3" }, drives.Take(4).Select(d => d.VolumeLabel));
            Assert.Equal(new long[] { 0, 0, 2, 2, 64, 128 }, drives.Select(d => d.SBStartSector));
        }

        [Fact]
        public void AMissingDiskFileIsInaccessible()
        {
            Images.UseDisks(Path.Combine(Images.Dir, "no-such-disk.img"));
            Assert.Equal(new[] { "PHYSICALDRIVE0" }, PhysicalDrive.PhysicalDrives.Keys.Cast<string>());
            Partition part = new Partition("PHYSICALDRIVE0", true, 0, 0);
            Assert.Equal(Partition.PartitionError.DEVICE_INACCESSIBLE, part.ErrorStatus);
            Assert.Empty(part.Partitions);
        }

        [Fact]
        public void ReadsTheDiskAndAPartitionSectorBySector()
        {
            Images.UseDisks(Images.Sample);
            Partition.LogicalDrive ntfs = List("PHYSICALDRIVE0")[1];

            DiskReader disk = new DiskReader("PHYSICALDRIVE0", "localhost");
            int err = 99;
            Assert.Equal(ImageBytes(Images.Sample, 0, 512), disk.ReadSector(0, 1, ref err));
            Assert.Equal(0, err);
            Assert.Equal(ImageBytes(Images.Sample, 510, 4), disk.ReadBuffer(510, 4, ref err));
            disk.StartReading();
            Assert.Equal(ImageBytes(Images.Sample, 0, 8192 * 512), disk.ReadNextBlock(ref err));
            Assert.Equal(8192 * 100 / 108544, disk.GetProgress());
            Assert.Null(disk.ReadSector(108545, 1, ref err));
            Assert.Equal(-1, err);

            PartitionReader part = new PartitionReader(ntfs.DriveLetter, "PHYSICALDRIVE0", "localhost");
            Assert.Equal(ImageBytes(Images.Sample, 71680L * 512, 1024), part.ReadSector(0, 2, ref err));
            Assert.Equal(16384, part.GetMaxSectors());
            part.StartReading();
            byte[] block = part.ReadNextBlock(ref err);
            Assert.Equal(ImageBytes(Images.Sample, 71680L * 512, 512), block.Take(512));
            Assert.Equal(ImageBytes(Images.Sample, 1000 + 71680L * 512, 600), part.ReadBuffer(1000, 600, ref err));
        }
        [Fact]
        public void TheDriveTreeControlListsAndSelectsDisksAndPartitions()
        {
            Images.UseDisks(Images.Sample, Images.Gpt);
            using (StorageMediaAccess.DriveTreeControl tree = new StorageMediaAccess.DriveTreeControl())
            {
                System.Windows.Forms.TreeView view = tree.Controls.OfType<System.Windows.Forms.TreeView>().Single();
                System.Windows.Forms.TreeNode computer = view.Nodes[0];
                Assert.Equal(2, computer.Nodes.Count);
                Assert.Equal(new[] { "SAMPLEFAT (PART000:) [FAT32, 34 MB]", "SAMPLENTFS (PART001:) [NTFS, 8 MB]", "SAMPLEEXT (PART002:) [EXT4, 8 MB]" },
                    computer.Nodes[0].Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text));
                Assert.Equal(6, computer.Nodes[1].Nodes.Count);
                Assert.Equal("PHYSICALDRIVE0", tree.DiskName);
                Assert.Equal("PART000:", tree.PartitionName);

                MainWindowTests.Call(tree, "tvDrives_NodeMouseClick", null, new System.Windows.Forms.TreeNodeMouseClickEventArgs(computer.Nodes[1].Nodes[2], System.Windows.Forms.MouseButtons.Left, 1, 0, 0));
                Assert.Equal("PHYSICALDRIVE1", tree.DiskName);
                Assert.Equal(computer.Nodes[1].Nodes[2].Name, tree.PartitionName);
                Assert.False(tree.ReadDisk);
                MainWindowTests.Call(tree, "tvDrives_NodeMouseClick", null, new System.Windows.Forms.TreeNodeMouseClickEventArgs(computer.Nodes[0], System.Windows.Forms.MouseButtons.Left, 1, 0, 0));
                Assert.Equal("PHYSICALDRIVE0", tree.DiskName);
                Assert.True(tree.ReadDisk);
            }
        }
        [Fact]
        public void APartitionIsWrittenBackIntoACleanedTable()
        {
            string disk = Path.Combine(Images.Dir, "table.img");
            File.Copy(Images.Sample, disk, true);
            Images.UseDisks(disk);
            Partition.LogicalDrive ntfs = List("PHYSICALDRIVE0")[1];
            new Partition("PHYSICALDRIVE0", true, 0, 0).CleanPartitionTable();
            Images.UseDisks(disk);
            Assert.Equal(Partition.PartitionError.PartitionsNotFound, new Partition("PHYSICALDRIVE0", true, 0, 0).ErrorStatus);

            new Partition("PHYSICALDRIVE0", true, 0, 0).AddEntryInPartitionTable(ntfs);
            Images.UseDisks(disk);
            Partition.LogicalDrive found = List("PHYSICALDRIVE0").Single();
            Assert.Equal(new[] { 71680L, 16384L }, new[] { found.StartSector, found.SectorCount });
            Assert.Equal("NTFS", found.FileSystem);
        }
        [Fact]
        public void FindsTheVolumesOfAWipedTableAndResumesFromTheSavedSearch()
        {
            string disk = Path.Combine(Images.Dir, "lost.img");
            File.Copy(Images.Sample, disk, true);
            Images.UseDisks(disk);
            //The standard scan lists what the partition table holds
            System.Windows.Forms.ListView table = new System.Windows.Forms.ListView();
            new Partition("PHYSICALDRIVE0", false, 0, 108544).StandardScan(ref table, new System.Windows.Forms.Label(), new System.Windows.Forms.Label(),
                new System.Windows.Forms.Label(), new System.Windows.Forms.Label(), new System.Windows.Forms.PictureBox());
            Assert.Equal(3, table.Items.Count);
            Images.UseDisks(disk);
            new Partition("PHYSICALDRIVE0", true, 0, 0).CleanPartitionTable();
            Images.UseDisks(disk);
            string saved = Path.Combine(System.Windows.Forms.Application.StartupPath, "temp", "spart(" + PhysicalDrive.GetPhysicalDriveSerial("PHYSICALDRIVE0") + ").dat");
            File.Delete(saved);
            foreach (string name in new[] { "FAT32", "NTFS", "EXT4" })
                if (!Recovery.FileSystems.FileSystem.SupportedFileSystems.Contains(name))
                    Recovery.FileSystems.FileSystem.SupportedFileSystems.Add(name);

            Partition search = new Partition("PHYSICALDRIVE0", false, 0, 108544);
            System.Windows.Forms.ListView list = new System.Windows.Forms.ListView();
            search.AdvanceScan(ref list, new System.Windows.Forms.Label(), new System.Windows.Forms.Label(), new System.Windows.Forms.Label(),
                new System.Windows.Forms.Label(), new System.Windows.Forms.Label(), new System.Windows.Forms.PictureBox());
            search.DestroyTempFileHandle();
            Func<Partition, long[]> starts = p => p.Partitions.Values.Cast<Partition.LogicalDrive>().Select(d => d.StartSector).OrderBy(x => x).ToArray();
            Assert.Equal(new long[] { 2048, 71680, 90112 }, starts(search));
            Assert.Equal(3, list.Items.Count);

            Images.UseDisks(disk);
            Partition deep = new Partition("PHYSICALDRIVE0", false, 0, 108544);
            deep.DeepScan(ref list, new System.Windows.Forms.Label(), new System.Windows.Forms.Label(), new System.Windows.Forms.Label(),
                new System.Windows.Forms.Label(), new System.Windows.Forms.PictureBox());
            deep.DestroyTempFileHandle();
            //The deep scan looks for FAT and NTFS boot sectors
            Assert.Equal(new long[] { 2048, 71680 }, starts(deep));

            //The search saved goes on from its file, and loads back from it
            Images.UseDisks(disk);
            Partition resumed = new Partition("PHYSICALDRIVE0", false, 0, 108544);
            System.Windows.Forms.ListView again = new System.Windows.Forms.ListView();
            Assert.Equal(1u, resumed.ResumeScanFromTempFile(ref again));
            Assert.Equal(new long[] { 2048, 71680, 90112 }, starts(resumed));
            Images.UseDisks(disk);
            Partition loaded = new Partition("PHYSICALDRIVE0", false, 0, 108544);
            loaded.LoadPartitionsFromFile(saved);
            Assert.Equal(new long[] { 2048, 71680, 90112 }, starts(loaded));
        }
    }
}
