using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// An 18-byte entry: a 16-byte GUID followed by a 2-byte value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _6C_B5_TableHeaderEntry
    {
        /// <summary>
        /// 0x35 | 0xB5 GUID sequence. 
        /// Further detail is required  to ascertain its usage.<br/>
        /// This could be a reference for MAPI data.<br/>
        /// MAPI GUID is different from this one, more individual.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] GUID;
    
        /// <summary>
        /// This might depict reference ID of MAPI data from MAPI GUID identifier or just on its own.
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public Int16 unknown;
    }
}
