using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.Saving
{
    #region FOLDER STORE 
    /// <summary>
    /// COM interface for one folder's message store. The vtable order must match, so entries must
    /// not be reordered.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E70C92AC-4BFD-11d1-8A95-00C04FB951F3")]
    public interface FolderStore
    {
        [PreserveSig] int GetFolderProperties(uint dwReserved, ref FolderProperties pProps);
        [PreserveSig] int GetMessageProperties(uint dwMessageId, uint dwFlags, ref MessageProperties pProps);
        [PreserveSig] int FreeMessageProperties(ref MessageProperties pProps);
        [PreserveSig] int DeleteMessages(int param1, uint dwReserved, int param2);
        [PreserveSig] int SetLanguage(uint dwLanguage, uint dwReserved, int param1);
        [PreserveSig] int MarkMessagesAsRead(int param1, uint dwReserved, int param2);
        [PreserveSig] int SetFlags(int param1, uint dwState, uint dwStatemask, int param4);
        [PreserveSig] int OpenMessage(uint dwMessageId, int param1, int param2);
        [PreserveSig] int SaveMessage(int param1, int param2, uint dwMsgFlags, int param3);
        [PreserveSig] int BatchLock(uint dwReserved, int param1);
        [PreserveSig] int BatchFlush(uint dwReserved, int param1);
        [PreserveSig] int BatchUnlock(uint dwReserved, int param1);
        /// <summary>
        /// Creates a stream to write a message into, and returns an ID that is needed later by
        /// CommitStream.
        /// </summary>
        [PreserveSig] int CreateStream(uint param1, uint dwReserved, out MessageStream stream, out uint param3);

        [PreserveSig] int CommitStream(uint param1, uint dwFlags, uint dwFlags1, MessageStream stream, uint messageID, MessageStream s);
        
        [PreserveSig] int RegisterNotification(ulong dwReserved, int param1);
        [PreserveSig] int UnregisterNotification(uint dwReserved, int param1);
        [PreserveSig] int Compact(uint dwReserved);

        // While enumerating mails, it puts the results in pProps.
        // you have to tell the size of pProps by setting pProps.mpSize = (uint) Marshal.SizeOf(pProps)
        [PreserveSig] int GetFirstMessage(uint dwFlags, uint dwMsgFlags, uint dwMsgIdFirst, ref MessageProperties pProps, ref IDStore phEnum); // STORE_XXX flags

        /// <summary>
        /// Continues the enumeration started by GetFirstMessage; the handle must then be released
        /// with GetMessageClose.
        /// </summary>
        [PreserveSig] int GetNextMessage(IDStore hEnum, uint dwFlags, ref MessageProperties pProps);
        [PreserveSig] int GetMessageClose(IDStore hEnum);
    }
    #endregion
}
