using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Recovery.DriveImage;

namespace Tests
{
    public class CloneTests
    {
        [Fact]
        public void ADemoCloneCopiesItsShareOnceAndAFullCloneTheWholeDisk()
        {
            string source = Images.Sample, copy = Path.Combine(Images.Dir, "clone.img");
            using (FileStream blank = File.Create(copy))
                blank.SetLength(new FileInfo(source).Length);
            Images.UseDisks(source, copy);
            DriveClonner clonner = new DriveClonner("PHYSICALDRIVE0", "PHYSICALDRIVE1", new Label());
            Assert.Equal(0, clonner.CloneDisk(new Label(), new TextBox(), new ProgressBar(), true, 0, new ListBox()));

            //The MBR and a fifth of the disk cut to whole chunks of 8192 sectors; the disk signature
            //of the copy's MBR stays its own
            long copied = (108544 / 5 / 8192 * 8192 + 1) * 512L;
            byte[] from = File.ReadAllBytes(source), to = File.ReadAllBytes(copy);
            Assert.Equal(from.Length, to.Length);
            Assert.Equal(from.Skip(0x1BC).Take((int)copied - 0x1BC), to.Skip(0x1BC).Take((int)copied - 0x1BC));
            Assert.True(to.Skip((int)copied).All(b => b == 0));
            Assert.Equal(new byte[4], to.Skip(0x1B8).Take(4));

            Assert.Equal(1, new DriveClonner("PHYSICALDRIVE0", "PHYSICALDRIVE1", new Label()).CloneDisk(new Label(), new TextBox(), new ProgressBar(), true, 0, new ListBox()));

            //A full clone copies up to the last sector and no further (and clears the demo's record)
            Assert.Equal(0, new DriveClonner("PHYSICALDRIVE0", "PHYSICALDRIVE1", new Label()).CloneDisk(new Label(), new TextBox(), new ProgressBar(), false, 0, new ListBox()));
            to = File.ReadAllBytes(copy);
            Assert.Equal(from.Length, to.Length);
            Assert.Equal(from.Skip(0x1BC), to.Skip(0x1BC));

            //A destination that takes no write (on a read-only mount) fails the clone
            string readOnly = Path.Combine(Images.Dir, "ro");
            Images.Run("set -e; mkdir -p '" + readOnly + "'; mount -t tmpfs tmpfs '" + readOnly + "'; cp '" + copy + "' '" + readOnly + "'; mount -o remount,ro '" + readOnly + "'");
            try
            {
                Images.UseDisks(source, Path.Combine(readOnly, "clone.img"));
                Assert.Equal(-1, new DriveClonner("PHYSICALDRIVE0", "PHYSICALDRIVE1", new Label()).CloneDisk(new Label(), new TextBox(), new ProgressBar(), false, 0, new ListBox()));
            }
            finally
            {
                Images.Run("umount '" + readOnly + "'");
            }
        }
    }
}
