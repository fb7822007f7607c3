using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// A single 4-byte heap reference to the B5 header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _9C_TableHeader
    {
        /// <summary>
        /// 0xB5 reference in the LocalDescriptors<br />
        /// so this one should be HID with data of B5 at its head
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 _B5_tableHeaderIndexReference;
    }
}
