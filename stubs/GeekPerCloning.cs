// Stand-in for GeekPerCloning, the maker's clone-image library (not available): the members this suite calls.
using GeekInitiate;

namespace GeekPerCloning
{
    /// <summary>The part of a clone image that a reader shows, and the image's partitions.</summary>
    public class ImageReaderVolume
    {
        public long StartSector;
        public long SectorCount;
        public CloneImage GeekImage = new CloneImage();
    }

    public class CloneImage
    {
        public CloneImageInfo ImageInfo = new CloneImageInfo();
    }

    public class CloneImageInfo
    {
        public PartitionInfo[] LogicalDrive = new PartitionInfo[0];
    }
}
