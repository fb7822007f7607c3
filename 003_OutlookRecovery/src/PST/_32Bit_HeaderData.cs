using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.PST
{
    /// <summary>
    /// Pack = 1 header of the 32-bit file. The field order must match the file exactly, because the
    /// offsets of the descriptor and offset index roots depend on it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _32Bit_HeaderData
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 nextItemPointer;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 nextItemBackPointer;

        /// <summary>
        /// No value in Outlook 2003 tested. But cannot confirm.
        /// </summary>
        private Int32 unused0;

        /// <summary>
        /// No value in Outlook 2003 tested. But cannot confirm.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=128)]
        private byte[] unused;

        /// <summary>
        /// No value in Outlook 2003 tested. But cannot confirm.
        /// </summary>
        private Int32 unused1;

        /// <summary>
        /// The signed 32-bit fields cap the offsets this layout can express at about 2 GB.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 totalFileSize;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 lastDataAllocationTableOffset;

        private Int32 unused2;

        private Int32 unused3;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 descriptorItemsBackPointer;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 descriptorItemsFileOffset;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 offsetItemsBackPointer;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 offsetItemsFileOffset;

        private Int32 unused4;

        /// <summary>
        /// there are value ranging from 0 - 255
        /// in this array
        /// first 64 bytes starts with 23 trend downwards
        /// and last 64 bytes starts with 255 downwards
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=128)]
        private byte[] unused5;

        /// <summary>
        /// there are value ranging from 0 - 255
        /// in this array
        /// starts with 255 downwards
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=128)]
        private byte[] unused6;

        /// <summary>
        /// The sentinel byte sits directly before the encryption type byte.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte senitinal;
    
        /// <summary>
        /// This describes the encryption type applied.
        /// Describes whether the PST is simple compressed, high compressed
        /// or no encryption applied.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public byte encryptionType;

        private Int16 unused7;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
        private byte[] unused8;
    }
}
