using System.Collections;

namespace Recovery.FileSystems
{
    /// <summary>
    /// The machines whose disks are read: this one ("localhost") and remote ones, each with the
    /// Socket or SerialPortDataReader that reaches it.
    /// </summary>
    public class Machine
    {
        public static SortedList Connections = new SortedList();

        public static object GetCommunicationObject(string machine)
        {
            return machine == null ? null : Connections[machine];
        }

        public static string GetMachineString(string machine)
        {
            return "//" + machine;
        }
    }
}
