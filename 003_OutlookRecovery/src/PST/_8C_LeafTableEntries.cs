using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// This structure holds Leaf Node Entry
    /// for prefix magic 8C
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _8C_LeafTableEntries
    {
        [MarshalAs(UnmanagedType.I8)]
        public Int64 identfier;
        
        [MarshalAs(UnmanagedType.I4)]
        public Int32 descriptorIdentifier;
    }
}
