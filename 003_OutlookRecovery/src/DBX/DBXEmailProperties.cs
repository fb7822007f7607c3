using System.Collections.Generic;

namespace OutlookRecovery.DBX
{
    /// <summary>
    /// This structure holds email information
    /// </summary>
    public struct DBXEmailProperties
    {
        public string from;
        public string to;
        public string subject;
        public string body;
        public List<string> attachmentNames;
    }
}
