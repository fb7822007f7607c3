using System;
using System.Runtime.InteropServices;

namespace OutlookRecovery.Saving
{
    /// <summary>
    /// this is used with <see cref="FolderStore.GetFirstMessage"/> method.
    /// </summary>
    public struct MessageProperties
    {
        public uint mpSize;

        public uint mpReserved;

        /// <summary>
        /// the receiver should keep ID and Stream objects unchanged
        /// </summary>
        public uint mpMessageId;

        /// <summary>
        /// language id for the message (1033 for en-us)
        /// </summary>
        public uint mpLanguage;

        /// <summary>
        /// this is combination of MSGSTATE_XXX
        /// </summary>
        public uint mpState;

        /// <summary>
        /// this is combination of MSGFLAG_XXX
        /// </summary>
        public uint mpMessage;

        /// <summary>
        /// MessagePriority enum
        /// </summary>
        public uint mpPriority;

        public System.Runtime.InteropServices.ComTypes.FILETIME mpRecievedTime;

        public System.Runtime.InteropServices.ComTypes.FILETIME mpSentTime;

        public string mpSubject;

        public string mpToString;

        public string mpFromString;

        public string mpSubjectString;

        /// <summary>
        /// this is combination of MSGFLAG_XXX
        /// </summary>
        public uint mpFlag;

        /// <summary>
        /// IUnknown member of IStream, read MS doc for more info
        /// </summary>
        [MarshalAs(UnmanagedType.IUnknown)]
        public MessageStream mpStream;
    }
}
