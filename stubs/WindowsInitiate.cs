// Stand-in for WindowsInitiate, the maker's Windows helper library: the drive letters of the
// Windows installations of this machine, which has none.
namespace WindowsInitiate
{
    public static class Initiate
    {
        public static string GetWindowsDrives()
        {
            return "";
        }
    }
}
