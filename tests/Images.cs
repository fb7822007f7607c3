using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;
using Recovery.Partitions;
using Recovery.PhysicalMedia;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Disk images made at test time, and the suite's disk list pointed at them.</summary>
    public static class Images
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "recovery-tests-" + Process.GetCurrentProcess().Id);
        static string sample, gpt, filesystems, linux;

        static Images()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                try { Directory.Delete(Dir, true); } catch (IOException) { }
            };
        }

        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "stubs", "make-disk")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static void Run(string script)
        {
            Directory.CreateDirectory(Dir);
            string file = Path.Combine(Dir, "script.sh");
            File.WriteAllText(file, script);
            ProcessStartInfo info = new ProcessStartInfo("bash", file);
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.Environment["PATH"] = "/usr/sbin:/sbin:" + Environment.GetEnvironmentVariable("PATH");
            using (Process p = Process.Start(info))
            {
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, script + "\n" + err);
            }
        }

        /// <summary>The generated mail samples (PST, DBX, WAB) that make-disk puts beside its own.</summary>
        public static string MailSamples
        {
            get
            {
                string dir = Path.Combine(Dir, "mail");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                    File.Copy(PstTests.Make(true, 1), Path.Combine(dir, "sample.pst"));
                    File.WriteAllBytes(Path.Combine(dir, "sample.dbx"), DbxWriter.Write(MailTests.Messages));
                    File.WriteAllBytes(Path.Combine(dir, "sample.wab"), WabWriter.Write(MailTests.Contacts));
                }
                return dir;
            }
        }

        /// <summary>The README's sample disk: FAT32, NTFS, and ext4 in an extended partition, with mail samples.</summary>
        public static string Sample
        {
            get
            {
                if (sample == null)
                {
                    Directory.CreateDirectory(Dir);
                    string path = Path.Combine(Dir, "sample.img");
                    Run("'" + Path.Combine(Root, "stubs", "make-disk") + "' '" + path + "' '" + MailSamples + "'");
                    sample = path;
                }
                return sample;
            }
        }

        /// <summary>A GPT disk: FAT16, FAT12, ext2, ext3, JFS and ReiserFS partitions (1 MiB apart from 2048).</summary>
        public static string Gpt
        {
            get
            {
                if (gpt == null)
                {
                    Directory.CreateDirectory(Dir);
                    string path = Path.Combine(Dir, "gpt.img");
                    Run("set -e; cd '" + Dir + "'; rm -f gpt.img; truncate -s 200M gpt.img; " +
                        "printf 'label: gpt\\n2048,32768\\n34816,8192\\n43008,16384\\n59392,16384\\n75776,40960\\n116736,80000\\n' | sfdisk -q gpt.img; " +
                        "mk() { truncate -s $(($3*512)) p; $1 p >/dev/null 2>&1; dd if=p of=gpt.img bs=512 seek=$2 conv=notrunc status=none; rm p; }; " +
                        "mk 'mkfs.fat -F 16 -n GPTFAT16' 2048 32768; mk 'mkfs.fat -F 12 -n GPTFAT12' 34816 8192; " +
                        "mk 'mke2fs -q -F -t ext2 -L GPTEXT2' 43008 16384; mk 'mke2fs -q -F -t ext3 -L GPTEXT3' 59392 16384; " +
                        "mk 'mkfs.jfs -q' 75776 40960; mk 'mkreiserfs -q -f' 116736 80000");
                    gpt = path;
                }
                return gpt;
            }
        }

        /// <summary>
        /// A disk with FAT32, FAT16, FAT12 and NTFS partitions, each holding the files of
        /// <see cref="SampleFiles"/>: readme.txt, Mail/big.bin, Mail/long.bin, and frag.bin written into the hole
        /// of a deleted file so that it is fragmented; on the FAT ones deleted.txt is deleted.
        /// </summary>
        public static string FileSystems
        {
            get
            {
                if (filesystems == null)
                {
                    Directory.CreateDirectory(Dir);
                    string files = SampleFiles;
                    string path = Path.Combine(Dir, "fs.img");
                    Run("set -e; cd '" + Dir + "'; rm -f fs.img; truncate -s 80M fs.img; export MTOOLS_SKIP_CHECK=1; " +
                        "printf 'label: dos\n2048,69632,c\n71680,32768,6\n104448,8192,1\n112640,32768,7\n' | sfdisk -q fs.img; " +
                        "fat() { truncate -s $(($3*512)) p; mkfs.fat $1 -n $4 -h $2 p >/dev/null; " +
                        "mcopy -i p '" + files + "/readme.txt' '" + files + "/Mail' ::/; mcopy -i p '" + files + "/a.bin' ::/a.bin; " +
                        "mcopy -i p '" + files + "/b.bin' ::/b.bin; mdel -i p ::/a.bin; " +
                        // FAT32's hint of the next free cluster (FSInfo) is cleared, so that frag.bin takes a.bin's hole there too
                        "[ $4 != FAT32VOL ] || printf '\\377\\377\\377\\377' | dd of=p bs=1 seek=1004 conv=notrunc status=none; mcopy -i p '" + files + "/frag.bin' ::/frag.bin; " +
                        "mcopy -i p '" + files + "/deleted.txt' ::/deleted.txt; mdel -i p ::/deleted.txt; " +
                        "dd if=p of=fs.img bs=512 seek=$2 conv=notrunc status=none; rm p; }; " +
                        "fat '-F 32 -s 1' 2048 69632 FAT32VOL; fat '-F 16' 71680 32768 FAT16VOL; fat '-F 12' 104448 8192 FAT12VOL; " +
                        "truncate -s $((32768*512)) p; mkntfs -q -F -f -L NTFSVOL -p 112640 -H 255 -S 63 p >/dev/null 2>&1; " +
                        "mkdir -p m; ntfs-3g p m; cp -r '" + files + "/readme.txt' '" + files + "/Mail' '" + files + "/a.bin' '" + files + "/b.bin' '" + files + "/deleted.txt' m/; " +
                        "mkdir m/comp; python3 -c \"import os; os.setxattr('m/comp', 'system.ntfs_attrib_be', bytes([0, 0, 8, 16]))\"; " +
                        "cp '" + files + "/text.txt' m/comp/; sync; " +
                        // a filler leaves 12 free clusters, so that frag.bin (15) takes a.bin's hole and the tail
                        "head -c $(( ($(stat -f -c %a m) - 12) * $(stat -f -c %S m) )) /dev/zero > m/filler; " +
                        "rm m/a.bin m/deleted.txt; sync; cp '" + files + "/frag.bin' m/; umount m; " +
                        "python3 '" + Path.Combine(Root, "tests", "narrow-run.py") + "' p long.bin; " +
                        "dd if=p of=fs.img bs=512 seek=112640 conv=notrunc status=none; rm p");
                    filesystems = path;
                }
                return filesystems;
            }
        }

        /// <summary>
        /// A disk with ext2, ext3, ext4, JFS and ReiserFS partitions; the ext ones hold the files of
        /// <see cref="SampleFiles"/> (mke2fs -d), with deleted.txt removed by debugfs.
        /// </summary>
        public static string Linux
        {
            get
            {
                if (linux == null)
                {
                    Directory.CreateDirectory(Dir);
                    string files = SampleFiles;
                    string path = Path.Combine(Dir, "linux.img");
                    Run("set -e; cd '" + Dir + "'; rm -f linux.img; truncate -s 140M linux.img; " +
                        "printf 'label: dos\n2048,32768,83\n34816,32768,83\n67584,32768,83\n100352,122880,5\n102400,38912,83\n143360,79872,83\n' | sfdisk -q linux.img; " +
                        "mk() { truncate -s $(($3*512)) p; $1 p >/dev/null 2>&1; dd if=p of=linux.img bs=512 seek=$2 conv=notrunc status=none; rm p; }; " +
                        "ext() { truncate -s $(($3*512)) p; mke2fs -q -F -t $1 -L $4 -d '" + files + "' p; " +
                        // on ext4, part of big.bin's hole is preallocated: an uninitialized extent, which reads as zeros
                        // whatever its blocks hold
                        "[ $1 != ext4 ] || { debugfs -w -R 'fallocate Mail/big.bin 100 150' p >/dev/null 2>&1; " +
                        "dd if=/dev/urandom of=p bs=1024 seek=$(debugfs -R 'bmap Mail/big.bin 100' p 2>/dev/null | cut -d' ' -f1) count=51 conv=notrunc status=none; }; " +
                        "debugfs -w -R 'rm deleted.txt' p >/dev/null 2>&1; dd if=p of=linux.img bs=512 seek=$2 conv=notrunc status=none; rm p; }; " +
                        "ext ext2 2048 32768 LINUXEXT2; ext ext3 34816 32768 LINUXEXT3; ext ext4 67584 32768 LINUXEXT4; " +
                        "mk 'mkfs.jfs -q -L LINUXJFS' 102400 38912; mk 'mkreiserfs -q -f -l LINUXREISER' 143360 79872");
                    linux = path;
                }
                return linux;
            }
        }

        /// <summary>The files that the test volumes hold, in a folder of their own.</summary>
        public static string SampleFiles
        {
            get
            {
                string dir = Path.Combine(Dir, "files");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(Path.Combine(dir, "Mail"));
                    Random random = new Random(7);
                    Action<string, int> write = (name, size) =>
                    {
                        byte[] data = new byte[size];
                        random.NextBytes(data);
                        File.WriteAllBytes(Path.Combine(dir, name), data);
                    };
                    File.WriteAllText(Path.Combine(dir, "readme.txt"), "Sample text on the disk.\n");
                    File.WriteAllText(Path.Combine(dir, "deleted.txt"), "This file was deleted.\n");
                    write(Path.Combine("Mail", "big.bin"), 300000);
                    //A run of zeros amid the data, which mke2fs -d stores as a hole
                    using (FileStream big = File.OpenWrite(Path.Combine(dir, "Mail", "big.bin")))
                    {
                        big.Position = 100000;
                        big.Write(new byte[100000], 0, 100000);
                    }
                    //707 blocks of ext4's 1 KiB: its one extent is copied in steps of 100 blocks
                    write(Path.Combine("Mail", "long.bin"), 723000);
                    write("a.bin", 20000);
                    write("b.bin", 5000);
                    //Whole clusters, in each of the volumes
                    write("frag.bin", 61440);
                    StringBuilder text = new StringBuilder();
                    for (int i = 0; i < 3000; i++)
                        text.Append("Line " + i + " of a text that compresses well.\n");
                    File.WriteAllText(Path.Combine(dir, "text.txt"), text.ToString());
                }
                return dir;
            }
        }

        /// <summary>Names the disks in RECOVERY_DISKS and loads the suite's disk list anew.</summary>
        public static void UseDisks(params string[] paths)
        {
            Environment.SetEnvironmentVariable("RECOVERY_DISKS", string.Join(Path.PathSeparator.ToString(), paths));
            Partition.ReSetDataStructures();
            new PhysicalDrive();
        }
    }
}
