using System;
using System.Diagnostics;
using System.IO;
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
        static string sample, gpt;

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
            ProcessStartInfo info = new ProcessStartInfo("bash", "-c \"" + script.Replace("\"", "\\\"") + "\"");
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

        /// <summary>The README's sample disk: FAT32, NTFS, and ext4 in an extended partition.</summary>
        public static string Sample
        {
            get
            {
                if (sample == null)
                {
                    Directory.CreateDirectory(Dir);
                    string path = Path.Combine(Dir, "sample.img");
                    Run("'" + Path.Combine(Root, "stubs", "make-disk") + "' '" + path + "'");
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

        /// <summary>Names the disks in RECOVERY_DISKS and loads the suite's disk list anew.</summary>
        public static void UseDisks(params string[] paths)
        {
            Environment.SetEnvironmentVariable("RECOVERY_DISKS", string.Join(Path.PathSeparator.ToString(), paths));
            Partition.ReSetDataStructures();
            new PhysicalDrive();
        }
    }
}
