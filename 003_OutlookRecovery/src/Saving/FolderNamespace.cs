using System;
using System.Text;
using System.Runtime.InteropServices;

namespace OutlookRecovery.Saving
{
    #region FOLDER NAMESPACE
    /// <summary>
    /// COM interface for the folder store namespace. The method order defines the vtable, so
    /// entries must never be reordered, removed or inserted.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E70C92AA-4BFD-11d1-8A95-00C04FB951F3")]
    public interface FolderNamespace
    {
        // IFolderStoreNamespace Methods

        [PreserveSig] int Initialize(int folder_id, int flags);
        /// <summary>
        /// The caller must supply a StringBuilder with capacity cchMaxPath.
        /// </summary>
        [PreserveSig][return: MarshalAs(UnmanagedType.I4)] int GetDirectory([Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder pszPath,[In, MarshalAs(UnmanagedType.I4)] int cchMaxPath);
        [PreserveSig] int OpenSpecialFolder(SpecialFolder sfType, uint dwReserved, [Out, MarshalAs(UnmanagedType.Interface)] out FolderStore ppFolder);
        [PreserveSig] int OpenFolder(int storeFolderID, uint dwReserved, [Out, MarshalAs(UnmanagedType.Interface)] out FolderStore ppFolder);
        /// <summary>
        /// Without PreserveSig, a failing HRESULT is thrown as an exception instead of being
        /// returned.
        /// </summary>
        int CreateFolder(
            int storeFolderID,
            [MarshalAs(UnmanagedType.LPStr)] string pszName,
            uint dwReserved,
            out int pdwFolderID);
        /// <summary>
        /// The uint parameters are marshalled as I4, so values above int.MaxValue reach the native
        /// side with the same bits.
        /// </summary>
        [PreserveSig] int RenameFolder([In, MarshalAs(UnmanagedType.I4)] uint storeFolderID, [In, MarshalAs(UnmanagedType.I4)] uint Reserved, [In] string NewName);
        [PreserveSig] int MoveFolder(int param1, int param2, int param3);
        [PreserveSig] int DeleteFolder(int param1, int param2);
        [PreserveSig] int GetFolderProperties(int storeFolderID, uint reserved, ref FolderProperties props);
        [PreserveSig] int CopyMoveMessages(int p1, int p2, int p3, int p4, int p5, int p6);
        [PreserveSig] int RegisterNotification(int p1, int p2);
        [PreserveSig] int UnregisterNotification(int p1, int p2);
        [PreserveSig] int CompactAll(int p1);

        /// <summary>
        /// Starts a subfolder enumeration. The handle returned in phEnum must be passed to
        /// GetNextSubFolder and released with GetSubFolderClose.
        /// </summary>
        [PreserveSig] int GetFirstSubFolder(int storeFolderID, ref FolderProperties props, ref IDStore phEnum);
        [PreserveSig] int GetNextSubFolder(IDStore hEnum, ref FolderProperties props);
        [PreserveSig] int GetSubFolderClose(IDStore hEnum);
    }
    #endregion

    #region FOLDER PROPERTIES
    /// <summary>
    /// The caller sets cbSize to Marshal.SizeOf of this struct before each call. The name is a
    /// fixed 256-character inline buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FolderProperties
    {
        [MarshalAs(UnmanagedType.I4)] 
        public uint cbSize;
        [MarshalAs(UnmanagedType.I4)] 
        public int folderID;
        [MarshalAs(UnmanagedType.I4)] 
        public int subFolders;
        [MarshalAs(UnmanagedType.I4)]
        public SpecialFolder sfType;
        [MarshalAs(UnmanagedType.I4)] 
        public uint unread;
        [MarshalAs(UnmanagedType.I4)] 
        public uint message;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
        public string name;
    }
    #endregion
}
