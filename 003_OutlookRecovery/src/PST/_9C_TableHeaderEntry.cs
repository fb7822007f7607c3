using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// This struct has no StructLayout attribute, so sequential layout with default packing
    /// applies. It is a 16-byte GUID followed by a 4-byte descriptor identifier.
    /// </summary>
    public struct _9C_TableHeaderEntry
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
        /// Descriptor Identifier related to HID of type a3, a4, a5, a6, 6C, 7C, 8C, 9C and so on
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 descriptorIdentifier;
    }
}
