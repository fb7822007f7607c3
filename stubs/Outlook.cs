// Stand-in for Microsoft.Office.Interop.Outlook, the interface of the Outlook program (a host
// program this machine lacks): the members this suite uses. A store added with AddStore(path) is a
// tree of directories at that path (its folders; an EntryID is the folder's path), and Move writes
// a mail there as an .eml file (through MimeKit).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlDefaultFolders
    {
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderTasks = 13
    }

    public interface Application
    {
        NameSpace GetNamespace(string Type);
        object CreateItem(OlItemType ItemType);
        void Quit();
    }

    public class ApplicationClass : Application
    {
        private readonly NameSpace session = new NameSpace();

        public NameSpace GetNamespace(string Type) => session;

        public object CreateItem(OlItemType ItemType) => new MailItem();

        public void Quit() { }
    }

    public class NameSpace
    {
        private readonly List<string> stores = new List<string>();

        /// <summary>The root folders of the stores, in the order they were added.</summary>
        public Folders Folders => new Folders(null, stores);

        public void AddStore(object Store)
        {
            string path = Path.GetFullPath((string)Store);
            Directory.CreateDirectory(path);
            if (!stores.Contains(path))
                stores.Add(path);
        }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore)
        {
            if (!Directory.Exists(EntryIDFolder))
                throw new DirectoryNotFoundException(EntryIDFolder);
            return new MAPIFolder(EntryIDFolder);
        }
    }

    public class Folders
    {
        private readonly string parent;
        private readonly List<string> paths;
        private int current;

        internal Folders(string parent, IEnumerable<string> paths)
        {
            this.parent = parent;
            this.paths = paths.ToList();
        }

        public int Count => paths.Count;

        public MAPIFolder GetFirst() => Item(current = 0);

        public MAPIFolder GetNext() => Item(++current);

        public MAPIFolder GetLast() => Item(current = paths.Count - 1);

        public MAPIFolder Add(string Name, object Type)
        {
            string path = Path.Combine(parent, Name);
            Directory.CreateDirectory(path);
            paths.Add(path);
            return new MAPIFolder(path);
        }

        private MAPIFolder Item(int index) => index >= 0 && index < paths.Count ? new MAPIFolder(paths[index]) : null;
    }

    public class MAPIFolder
    {
        internal MAPIFolder(string path)
        {
            EntryID = path;
        }

        public string EntryID { get; }

        public string Name => Path.GetFileName(EntryID);

        public Folders Folders => new Folders(EntryID, Directory.GetDirectories(EntryID).OrderBy(path => path));
    }

    public class MailItem
    {
        public string BCC { get; set; }
        public string CC { get; set; }
        public string To { get; set; }
        public string SentOnBehalfOfName { get; set; }
        public string Subject { get; set; }
        public string HTMLBody { get; set; }
        public Attachments Attachments { get; } = new Attachments();

        /// <summary>Writes the mail into the folder as the next numbered .eml file.</summary>
        public object Move(MAPIFolder DestFldr)
        {
            MimeMessage message = new MimeMessage();
            AddAddresses(message.From, SentOnBehalfOfName);
            AddAddresses(message.To, To);
            AddAddresses(message.Cc, CC);
            AddAddresses(message.Bcc, BCC);
            message.Subject = Subject ?? "";
            BodyBuilder body = new BodyBuilder { HtmlBody = HTMLBody };
            foreach (KeyValuePair<string, byte[]> attachment in Attachments.Files)
                body.Attachments.Add(attachment.Key, attachment.Value);
            message.Body = body.ToMessageBody();
            message.WriteTo(Path.Combine(DestFldr.EntryID, Directory.GetFiles(DestFldr.EntryID, "*.eml").Length + 1 + ".eml"));
            return this;
        }

        private static void AddAddresses(InternetAddressList list, string addresses)
        {
            if (!string.IsNullOrEmpty(addresses) && InternetAddressList.TryParse(addresses, out InternetAddressList parsed))
                list.AddRange(parsed);
        }
    }

    public class Attachments
    {
        internal readonly List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();

        /// <summary>Attaches the file at Source (its name and its bytes as they are now).</summary>
        public void Add(object Source, object Type, object Position, object DisplayName)
        {
            Files.Add(new KeyValuePair<string, byte[]>(Path.GetFileName((string)Source), File.ReadAllBytes((string)Source)));
        }
    }

    public interface ContactItem
    {
        object Move(MAPIFolder DestFldr);
    }

    public interface AppointmentItem
    {
        object Move(MAPIFolder DestFldr);
    }

    public interface NoteItem
    {
        object Move(MAPIFolder DestFldr);
    }

    public interface TaskItem
    {
        object Move(MAPIFolder DestFldr);
    }

    public enum OlGender
    {
        olUnspecified = 0,
        olFemale = 1,
        olMale = 2
    }

    public enum OlTaskStatus
    {
        olTaskNotStarted = 0,
        olTaskInProgress = 1,
        olTaskComplete = 2,
        olTaskWaiting = 3,
        olTaskDeferred = 4
    }

    public enum OlImportance
    {
        olImportanceLow = 0,
        olImportanceNormal = 1,
        olImportanceHigh = 2
    }

    public enum OlBusyStatus
    {
        olFree = 0,
        olTentative = 1,
        olBusy = 2,
        olOutOfOffice = 3,
        olWorkingElsewhere = 4
    }
}
