// Stand-in for the Outlook Express message store, a COM server of Windows that this machine lacks.
// Its folders are directories and its messages numbered .eml files under the folder that the
// setting RECOVERY_OE_STORE names (by default "Outlook Express" in the local application data
// folder); folder 0 is that folder. It implements OutlookRecovery's FolderNamespace, FolderStore
// and MessageStream, so it is built into OutlookRecovery (OutlookRecovery.csproj). Members the
// suite never calls return E_NOTIMPL or throw NotImplementedException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace OutlookRecovery.Saving
{
    public class OutlookExpressStore : FolderNamespace
    {
        private const int E_NOTIMPL = unchecked((int)0x80004001);
        private const int S_FALSE = 1;

        // A folder's id is its index here.
        private readonly List<string> folders = new List<string>();
        private readonly List<IEnumerator<string>> enumerations = new List<IEnumerator<string>>();

        public int Initialize(int folder_id, int flags)
        {
            string root = Environment.GetEnvironmentVariable("RECOVERY_OE_STORE");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Outlook Express");
            Directory.CreateDirectory(root);
            folders.Clear();
            folders.Add(Path.GetFullPath(root));
            return 0;
        }

        public int GetFolderProperties(int storeFolderID, uint reserved, ref FolderProperties props)
        {
            Fill(folders[storeFolderID], ref props);
            return 0;
        }

        public int CreateFolder(int storeFolderID, string pszName, uint dwReserved, out int pdwFolderID)
        {
            string path = Path.Combine(folders[storeFolderID], pszName);
            Directory.CreateDirectory(path);
            pdwFolderID = Id(path);
            return 0;
        }

        public int OpenFolder(int storeFolderID, uint dwReserved, out FolderStore ppFolder)
        {
            ppFolder = new Folder(folders[storeFolderID]);
            return 0;
        }

        public int GetFirstSubFolder(int storeFolderID, ref FolderProperties props, ref IDStore phEnum)
        {
            enumerations.Add(Directory.GetDirectories(folders[storeFolderID]).OrderBy(path => path).GetEnumerator());
            phEnum.num = (uint)(enumerations.Count - 1);
            return GetNextSubFolder(phEnum, ref props);
        }

        public int GetNextSubFolder(IDStore hEnum, ref FolderProperties props)
        {
            IEnumerator<string> subFolders = enumerations[(int)hEnum.num];
            if (!subFolders.MoveNext())
                return S_FALSE;
            Fill(subFolders.Current, ref props);
            return 0;
        }

        public int GetSubFolderClose(IDStore hEnum) => 0;

        private int Id(string path)
        {
            if (!folders.Contains(path))
                folders.Add(path);
            return folders.IndexOf(path);
        }

        private void Fill(string path, ref FolderProperties props)
        {
            props.folderID = Id(path);
            props.name = Path.GetFileName(path);
            props.subFolders = Directory.GetDirectories(path).Length;
            props.message = (uint)Directory.GetFiles(path, "*.eml").Length;
            props.sfType = SpecialFolder.FolderNotSpecial;
        }

        public int GetDirectory(StringBuilder pszPath, int cchMaxPath) => E_NOTIMPL;
        public int OpenSpecialFolder(SpecialFolder sfType, uint dwReserved, out FolderStore ppFolder) { ppFolder = null; return E_NOTIMPL; }
        public int RenameFolder(uint storeFolderID, uint Reserved, string NewName) => E_NOTIMPL;
        public int MoveFolder(int param1, int param2, int param3) => E_NOTIMPL;
        public int DeleteFolder(int param1, int param2) => E_NOTIMPL;
        public int CopyMoveMessages(int p1, int p2, int p3, int p4, int p5, int p6) => E_NOTIMPL;
        public int RegisterNotification(int p1, int p2) => E_NOTIMPL;
        public int UnregisterNotification(int p1, int p2) => E_NOTIMPL;
        public int CompactAll(int p1) => E_NOTIMPL;

        /// <summary>One folder: a message is written by CreateStream, Write and CommitStream.</summary>
        private class Folder : FolderStore
        {
            private readonly string path;

            public Folder(string path)
            {
                this.path = path;
            }

            public int CreateStream(uint param1, uint dwReserved, out MessageStream stream, out uint param3)
            {
                stream = new Message();
                param3 = (uint)Directory.GetFiles(path, "*.eml").Length + 1;
                return 0;
            }

            public int CommitStream(uint param1, uint dwFlags, uint dwFlags1, MessageStream stream, uint messageID, MessageStream s)
            {
                File.WriteAllBytes(Path.Combine(path, messageID + ".eml"), ((Message)stream).Data.ToArray());
                return 0;
            }

            public int GetFolderProperties(uint dwReserved, ref FolderProperties pProps) => E_NOTIMPL;
            public int GetMessageProperties(uint dwMessageId, uint dwFlags, ref MessageProperties pProps) => E_NOTIMPL;
            public int FreeMessageProperties(ref MessageProperties pProps) => E_NOTIMPL;
            public int DeleteMessages(int param1, uint dwReserved, int param2) => E_NOTIMPL;
            public int SetLanguage(uint dwLanguage, uint dwReserved, int param1) => E_NOTIMPL;
            public int MarkMessagesAsRead(int param1, uint dwReserved, int param2) => E_NOTIMPL;
            public int SetFlags(int param1, uint dwState, uint dwStatemask, int param4) => E_NOTIMPL;
            public int OpenMessage(uint dwMessageId, int param1, int param2) => E_NOTIMPL;
            public int SaveMessage(int param1, int param2, uint dwMsgFlags, int param3) => E_NOTIMPL;
            public int BatchLock(uint dwReserved, int param1) => E_NOTIMPL;
            public int BatchFlush(uint dwReserved, int param1) => E_NOTIMPL;
            public int BatchUnlock(uint dwReserved, int param1) => E_NOTIMPL;
            public int RegisterNotification(ulong dwReserved, int param1) => E_NOTIMPL;
            public int UnregisterNotification(uint dwReserved, int param1) => E_NOTIMPL;
            public int Compact(uint dwReserved) => E_NOTIMPL;
            public int GetFirstMessage(uint dwFlags, uint dwMsgFlags, uint dwMsgIdFirst, ref MessageProperties pProps, ref IDStore phEnum) => E_NOTIMPL;
            public int GetNextMessage(IDStore hEnum, uint dwFlags, ref MessageProperties pProps) => E_NOTIMPL;
            public int GetMessageClose(IDStore hEnum) => E_NOTIMPL;
        }

        /// <summary>A message being written.</summary>
        private class Message : MessageStream
        {
            public readonly MemoryStream Data = new MemoryStream();

            public int Write(byte[] pv, int cb, out int pcbWritten)
            {
                Data.Write(pv, 0, cb);
                pcbWritten = cb;
                return 0;
            }

            public int Read(byte[] pv, ulong cb, out ulong pcbRead) { pcbRead = 0; return E_NOTIMPL; }
            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) => throw new NotImplementedException();
            public void SetSize(long libNewSize) => throw new NotImplementedException();
            public void CopyTo(MessageStream stream, long cb, IntPtr pcbRead, IntPtr pcbWritten) => throw new NotImplementedException();
            public void Commit(int grfCommitFlags) => throw new NotImplementedException();
            public void Revert() => throw new NotImplementedException();
            public void LockRegion(long libOffset, long cb, int dwLockType) => throw new NotImplementedException();
            public void UnlockRegion(long libOffset, long cb, int dwLockType) => throw new NotImplementedException();
            public void Stat(out STATSTG pstatstg, int grfStatFlag) => throw new NotImplementedException();
            public void Clone(out MessageStream stream) => throw new NotImplementedException();
        }
    }
}
