using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.Saving
{
    /// <summary>
    /// user-defined IStream interface used to supply HTML, RTF, Attachment contents.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0000000C-0000-0000-C000-000000000046")]
    public interface MessageStream
    {
        /// <summary>
        /// Read and Write return HRESULTs directly; the other methods throw on a failing HRESULT.
        /// </summary>
        [PreserveSig]
        int Read(
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
			byte[] pv, ulong cb, out ulong pcbRead);
        [PreserveSig]
        int Write(
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] 
			byte[] pv, int cb, out int pcbWritten);
        void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition);
        void SetSize(long libNewSize);
        void CopyTo(MessageStream stream,
            long cb, IntPtr pcbRead, IntPtr pcbWritten);
        void Commit(int grfCommitFlags);
        void Revert();
        void LockRegion(long libOffset,
            long cb, int dwLockType);
        void UnlockRegion(long libOffset,
            long cb, int dwLockType);
        void Stat(out STATSTG pstatstg, int grfStatFlag);
        void Clone(out MessageStream stream);
    }
}
