using Microsoft.Win32.SafeHandles;


namespace Recovery.Partitions

{
    /// <summary>
    /// Empty class with only a constructor.
    /// </summary>
    class WinPartitions
    {
        public WinPartitions()
        {
        }
    }
}
