using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using MediaAccess.ReadDisk;
using Recovery.FileSystems;
using Recovery.Partitions;
using DralaNo.Ext;
using DralaNo.JFS;
using DralaNo.ReiserFS;

namespace Tests
{
    public class FileSystemTests
    {
        static Partition.LogicalDrive Volume(int index, string image = null)
        {
            Images.UseDisks(image ?? Images.FileSystems);
            Partition part = new Partition("PHYSICALDRIVE0", true, 0, 0);
            return part.Partitions.Values.Cast<Partition.LogicalDrive>().OrderBy(d => d.StartSector).ElementAt(index);
        }

        /// <summary>Runs a scan as the scan forms do, with the type they set.</summary>
        static FileSystem Scan(FileSystem fs, FileSystem.ScanTypes type)
        {
            fs.SetRAMMode(false, "");
            fs.FileSystemScanAlgo = type;
            Assert.Equal(0, fs.ScanDrive(new TextBox(), new TextBox(), new TextBox(), new TextBox(), new TextBox(), new TextBox(), new Label(), new ProgressBar()));
            fs.PostConfigureScan();
            return fs;
        }

        /// <summary>The tree from the root, as RecoveryTreeCreator walks it: path to entry.</summary>
        static Dictionary<string, FileSystem.FileEntry> Walk(FileSystem fs)
        {
            Dictionary<string, FileSystem.FileEntry> tree = new Dictionary<string, FileSystem.FileEntry>();
            Walk(fs, fs.RootEntry, "", tree);
            return tree;
        }

        static void Walk(FileSystem fs, uint folder, string path, Dictionary<string, FileSystem.FileEntry> tree)
        {
            foreach (FileSystem.FileEntry entry in fs.objFEM.GetFilesnFolders(folder, true))
            {
                string name = path + entry.Name;
                if (entry.Name.StartsWith("$"))
                    continue;
                tree.Add(name, entry);
                if (entry.Extension == "Folder")
                    Walk(fs, entry.FileId, name + "/", tree);
            }
        }

        /// <summary>The file as the viewer reads it: one block of RawFileReader (the files are smaller).</summary>
        static byte[] Restore(FileSystem fs, FileSystem.FileEntry entry)
        {
            int err = 0;
            return new RawFileReader(fs, entry).ReadNextBlock(ref err);
        }

        /// <summary>The file's bytes from its clusters (GetFileClustersList, GetClusterData); it must be fragmented, in as many fragments as its list of them holds.</summary>
        static byte[] FromClusters(FileSystem fs, FileSystem.FileEntry entry)
        {
            int fragments = 0;
            ArrayList clusters = fs.GetFileClustersList(entry.StartSector, entry.FileId, ref fragments, 0);
            Assert.True(fragments > 1);
            Assert.Equal(fragments, fs.GetFileClustersList(entry.StartSector, entry.FileId, ref fragments, 1).Count);
            List<byte> data = new List<byte>();
            foreach (uint cluster in clusters)
                data.AddRange(fs.GetClusterData(cluster));
            return data.Take((int)entry.Length).ToArray();
        }

        static byte[] Sample(string name)
        {
            return File.ReadAllBytes(Path.Combine(Images.SampleFiles, name));
        }

        [Theory]
        [InlineData(0, "FAT32")]
        [InlineData(1, "FAT16")]
        [InlineData(2, "FAT12")]
        public void ScansAFatVolumeAndRestoresItsFiles(int index, string type)
        {
            Partition.LogicalDrive drive = Volume(index);
            Assert.Equal(type, drive.FileSystem);
            FileSystem fs = type == "FAT32" ? (FileSystem)new Fat32(drive.DriveLetter, "PHYSICALDRIVE0", false)
                                            : new Fat16(drive.DriveLetter, "PHYSICALDRIVE0", false);
            Dictionary<string, FileSystem.FileEntry> tree = Walk(Scan(fs, FileSystem.ScanTypes.DUAL));

            Assert.Equal(type, fs.type);
            Assert.Equal("Folder", tree["Mail"].Extension);
            Assert.Equal(300000UL, tree["Mail/big.bin"].Length);
            Assert.False(tree["readme.txt"].Deleted);
            Assert.True(tree.Values.Single(e => e.Name.EndsWith("eleted.txt")).Deleted);
            Assert.Equal(Sample("readme.txt"), Restore(fs, tree["readme.txt"]));
            Assert.Equal(Sample("Mail/big.bin"), Restore(fs, tree["Mail/big.bin"]));
            Assert.Equal(Sample("Mail/long.bin"), Restore(fs, tree["Mail/long.bin"]));
            Assert.Equal(Sample("frag.bin"), Restore(fs, tree["frag.bin"]));
            Assert.Equal(Sample("frag.bin"), FromClusters(fs, tree["frag.bin"]));
            Assert.Equal(Sample("deleted.txt"), Restore(fs, tree.Values.Single(e => e.Name.EndsWith("eleted.txt"))));
        }

        [Theory]
        [InlineData(FileSystem.ScanTypes.DUAL)]
        [InlineData(FileSystem.ScanTypes.ST_EXHAUSTED)]
        public void ScansAnNtfsVolumeAndRestoresItsFiles(FileSystem.ScanTypes scan)
        {
            Partition.LogicalDrive drive = Volume(3);
            Assert.Equal("NTFS", drive.FileSystem);
            NTFS fs = new NTFS(drive.DriveLetter, "PHYSICALDRIVE0", false);
            Dictionary<string, FileSystem.FileEntry> tree = Walk(Scan(fs, scan));

            Assert.Equal("Folder", tree["Mail"].Extension);
            Assert.Equal(300000UL, tree["Mail/big.bin"].Length);
            Assert.False(tree["readme.txt"].Deleted);
            Assert.True(tree["deleted.txt"].Deleted);
            Assert.Equal(Sample("readme.txt"), Restore(fs, tree["readme.txt"]));
            Assert.Equal(Sample("Mail/big.bin"), Restore(fs, tree["Mail/big.bin"]));
            Assert.Equal(Sample("Mail/long.bin"), Restore(fs, tree["Mail/long.bin"]));
            Assert.Equal(Sample("frag.bin"), Restore(fs, tree["frag.bin"]));
            Assert.Equal(Sample("frag.bin"), FromClusters(fs, tree["frag.bin"]));
            Assert.Equal(Sample("text.txt"), Restore(fs, tree["comp/text.txt"]));
        }

        [Fact]
        public void SavesAScanAndLoadsItBack()
        {
            Partition.LogicalDrive drive = Volume(3);
            NTFS scanned = (NTFS)Scan(new NTFS(drive.DriveLetter, "PHYSICALDRIVE0", false), FileSystem.ScanTypes.DUAL);
            MemoryStream saved = new MemoryStream();
            StreamWriter writer = new StreamWriter(saved);
            Assert.Equal(0, scanned.WriteFileSystemMeta(writer));
            writer.Flush();

            NTFS loaded = new NTFS(drive.DriveLetter, "PHYSICALDRIVE0", false);
            saved.Position = 0;
            Assert.Equal(0, loaded.LoadFileSystemMeta(new StreamReader(saved)));
            Dictionary<string, FileSystem.FileEntry> before = Walk(scanned), after = Walk(loaded);
            Assert.Equal(before.Keys.OrderBy(k => k), after.Keys.OrderBy(k => k));
            Assert.Equal(before.Values.Select(e => e.Length + "/" + e.Deleted + "/" + e.StartSector), before.Keys.Select(k => after[k].Length + "/" + after[k].Deleted + "/" + after[k].StartSector));
            Assert.Equal(Sample("Mail/big.bin"), Restore(loaded, after["Mail/big.bin"]));
        }

        [Theory]
        [InlineData(0, "EXT2", FileSystem.ScanTypes.DUAL)]
        [InlineData(1, "EXT3", FileSystem.ScanTypes.ST_EXHAUSTED)]
        [InlineData(2, "EXT4", FileSystem.ScanTypes.DUAL)]
        [InlineData(2, "EXT4", FileSystem.ScanTypes.FileScan)]
        public void ScansAnExtVolumeAndRestoresItsFiles(int index, string type, FileSystem.ScanTypes scan)
        {
            Partition.LogicalDrive drive = Volume(index, Images.Linux);
            Assert.Equal(type, drive.FileSystem);
            FileSystem_Ext fs = type == "EXT4" ? (FileSystem_Ext)new FileSystem_Ext4(drive.DriveLetter, "PHYSICALDRIVE0", false)
                                               : new FileSystem_Ext2_3(drive.DriveLetter, "PHYSICALDRIVE0", false);
            Dictionary<string, FileSystem.FileEntry> tree = Walk(Scan(fs, scan));

            Assert.Equal("Folder", tree["Mail"].Extension);
            Assert.Equal("Folder", tree["lost+found"].Extension);
            Assert.Equal(new[] { "a.bin", "b.bin", "frag.bin", "readme.txt", "text.txt" }, tree.Keys.Where(k => !k.Contains("/") && k.Contains(".")).OrderBy(k => k));
            Assert.Equal(723000UL, tree["Mail/long.bin"].Length);
            Assert.Equal(Sample("readme.txt"), Restore(fs, tree["readme.txt"]));
            Assert.Equal(Sample("Mail/long.bin"), Restore(fs, tree["Mail/long.bin"]));

            string saved = Path.Combine(Images.Dir, "saved-" + type);
            Directory.CreateDirectory(saved);
            fs.DirPath = saved;
            fs.SaveFile(Path.Combine(saved, "big.bin"), tree["Mail/big.bin"].FileId);
            Assert.Equal(Sample("Mail/big.bin"), File.ReadAllBytes(Path.Combine(saved, "big.bin")));
            if (fs is FileSystem_Ext2_3)
            {
                ((FileSystem_Ext2_3)fs).CopyFolder(tree["Mail"].FileId, Path.Combine(saved, "Mail"));
                Assert.Equal(Sample("Mail/long.bin"), File.ReadAllBytes(Path.Combine(saved, "Mail", "long.bin")));
                Assert.Equal(Sample("Mail/big.bin"), File.ReadAllBytes(Path.Combine(saved, "Mail", "big.bin")));

                //A restore onto a full disk fails
                string full = Path.Combine(Images.Dir, "full");
                Images.Run("mkdir -p '" + full + "'; mount -t tmpfs -o size=16k tmpfs '" + full + "'; head -c 16k /dev/zero > '" + full + "/filler' || true");
                try
                {
                    FileStream stream = new FileStream(Path.Combine(full, "readme.txt"), FileMode.Create);
                    ProgressBar pbar = new ProgressBar();
                    Assert.Equal(-1, fs.RestoreFile(0, tree["readme.txt"].FileId, tree["readme.txt"].Length, "", ref stream, ref pbar, true));
                }
                finally
                {
                    Images.Run("umount -l '" + full + "'");
                }
            }
        }

        [Fact]
        public void ScansJfsAndReiserFsVolumes()
        {
            // The volumes are empty (no tool here writes files into them): the scans go through
            // their trees and find the root alone.
            Partition.LogicalDrive jfs = Volume(3, Images.Linux), reiser = Volume(4, Images.Linux);
            Assert.Equal("JFS", jfs.FileSystem);
            Assert.Equal("REISERFS", reiser.FileSystem);
            FileSystem fs = Scan(new FileSystemJfs(jfs.DriveLetter, "PHYSICALDRIVE0", false), FileSystem.ScanTypes.DUAL);
            Assert.Equal(1, fs.GetMaxEntriesCount());
            Assert.Empty(Walk(fs));
            fs = Scan(new FileSystemReiserFs(reiser.DriveLetter, "PHYSICALDRIVE0", false), FileSystem.ScanTypes.DUAL);
            Assert.Empty(Walk(fs));
            StringWriter meta = new StringWriter();
            MemoryStream saved = new MemoryStream();
            StreamWriter writer = new StreamWriter(saved);
            Assert.Equal(0, fs.WriteFileSystemMeta(writer));
            writer.Flush();
            Assert.EndsWith("FFFF" + Environment.NewLine, System.Text.Encoding.UTF8.GetString(saved.ToArray()));
        }

        [Fact]
        public void FindsExtAndReiserFsVolumesOfAWipedTable()
        {
            string wiped = Path.Combine(Images.Dir, "wiped.img");
            File.Copy(Images.Linux, wiped, true);
            using (FileStream disk = new FileStream(wiped, FileMode.Open))
            {
                disk.Seek(446, SeekOrigin.Begin);
                disk.Write(new byte[64], 0, 64);
            }
            Images.UseDisks(wiped);
            foreach (string name in new[] { "EXT2", "EXT3", "EXT4", "REISERFS" })
                if (!FileSystem.SupportedFileSystems.Contains(name))
                    FileSystem.SupportedFileSystems.Add(name);
            Partition part = new Partition("PHYSICALDRIVE0", false, 0, new FileInfo(wiped).Length / 512);
            Assert.Empty(part.Partitions);
            ListView list = new ListView();
            part.AdvanceScan(ref list, new Label(), new Label(), new Label(), new Label(), new Label(), new PictureBox());
            Partition.LogicalDrive[] found = part.Partitions.Values.Cast<Partition.LogicalDrive>().OrderBy(d => d.StartSector).ToArray();
            Assert.Equal(new[] { "EXT2", "EXT3", "EXT4", "REISERFS" }, found.Select(d => d.FileSystem));
            Assert.Equal(new long[] { 2048, 34816, 67584, 143360 }, found.Select(d => d.StartSector));
            Assert.Equal(new long[] { 2, 2, 2, 128 }, found.Select(d => d.SBStartSector));
            Assert.Equal(79872, found[3].SectorCount);
            Assert.All(found.Take(3), d => Assert.InRange(d.SectorCount, 32768 - 2, 32768 + 2));
        }

        [Fact]
        public void BacksUpAnExtSuperblockAndWritesItBack()
        {
            string disk = Path.Combine(Images.Dir, "corrupt.img");
            File.Copy(Images.Linux, disk, true);
            Images.UseDisks(disk);
            GeekInitiate.PartitionInfo info = new GeekInitiate.PartitionInfo { StartSector = 2048, SectorInPartition = 32768, FileSystem = "EXT2", ParentDrive = 0, ParentDriveName = "PHYSICALDRIVE0" };
            long size = new FileInfo(disk).Length;
            string backup = Path.Combine(Images.Dir, "backup");
            new DralaNo.FindPartition.FindPartition_EXT().CorruptPartition(ref info, ref size, backup + ".txt");
            Assert.NotEqual("EXT2", new Partition("PHYSICALDRIVE0", true, 0, 0).Partitions.Values.Cast<Partition.LogicalDrive>().First().FileSystem);

            string saved = Directory.GetFiles(Images.Dir, "backup EXT2 Superblock [2050]*").Single();
            new DralaNo.FindPartition.FindPartition_EXT().RestorePartition(ref info, ref size, saved);
            Images.UseDisks(disk);
            Assert.Equal("EXT2", new Partition("PHYSICALDRIVE0", true, 0, 0).Partitions.Values.Cast<Partition.LogicalDrive>().First().FileSystem);
        }
    }
}
