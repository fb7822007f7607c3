// Stand-in for CDO, the Windows COM message objects: the members that the mail readers call,
// handing the MIME parsing and writing on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Utils;

namespace CDO
{
    public class Message
    {
        internal MimeMessage mime = new MimeMessage();

        public DataSource DataSource
        {
            get { return new DataSource(this); }
        }

        public BodyParts Attachments
        {
            get { return new BodyParts(this); }
        }

        public string From
        {
            get { return mime.From.ToString(); }
            set { SetAddresses(mime.From, value); }
        }

        public string To
        {
            get { return mime.To.ToString(); }
            set { SetAddresses(mime.To, value); }
        }

        public string CC
        {
            get { return mime.Cc.ToString(); }
            set { SetAddresses(mime.Cc, value); }
        }

        public string BCC
        {
            get { return mime.Bcc.ToString(); }
            set { SetAddresses(mime.Bcc, value); }
        }

        public string ReplyTo
        {
            get { return mime.ReplyTo.ToString(); }
            set { SetAddresses(mime.ReplyTo, value); }
        }

        public string Sender
        {
            get { return mime.Sender == null ? "" : mime.Sender.ToString(); }
            set { mime.Sender = string.IsNullOrEmpty(value) ? null : MailboxAddress.Parse(value); }
        }

        public string Subject
        {
            get { return mime.Subject ?? ""; }
            set { mime.Subject = value; }
        }

        public string TextBody
        {
            get { return mime.TextBody ?? ""; }
            set { Rebuild(value, mime.HtmlBody, mime.Attachments); }
        }

        public string HTMLBody
        {
            get { return mime.HtmlBody ?? ""; }
            set { Rebuild(mime.TextBody, value, mime.Attachments); }
        }

        /// <summary>The time of the Date header, in this machine's local time.</summary>
        public DateTime SentOn
        {
            get { return mime.Headers.Contains(HeaderId.Date) ? mime.Date.LocalDateTime : DateTime.MinValue; }
        }

        /// <summary>The time the last server that received the message put in its Received header, in this machine's local time.</summary>
        public DateTime ReceivedTime
        {
            get
            {
                string received = mime.Headers[HeaderId.Received];
                DateTimeOffset date;
                if (received != null && DateUtils.TryParse(received.Substring(received.LastIndexOf(';') + 1), out date))
                    return date.LocalDateTime;
                return DateTime.MinValue;
            }
        }

        public void AddAttachment(string fileName)
        {
            List<MimeEntity> attachments = mime.Attachments.ToList();
            attachments.Add(new BodyBuilder().Attachments.Add(fileName));
            Rebuild(mime.TextBody, mime.HtmlBody, attachments);
        }

        /// <summary>The whole message as MIME text, from its start.</summary>
        public ADODB.Stream GetStream()
        {
            return new ADODB.Stream(ToBytes((options, data) => mime.WriteTo(options, data)));
        }

        internal static byte[] ToBytes(Action<FormatOptions, System.IO.Stream> write)
        {
            FormatOptions options = FormatOptions.Default.Clone();
            options.NewLineFormat = NewLineFormat.Dos;
            using (MemoryStream data = new MemoryStream())
            {
                write(options, data);
                return data.ToArray();
            }
        }

        internal void Load(byte[] data)
        {
            mime = MimeMessage.Load(new MemoryStream(data));
        }

        internal void Rebuild(string text, string html, IEnumerable<MimeEntity> attachments)
        {
            BodyBuilder builder = new BodyBuilder();
            builder.TextBody = text;
            builder.HtmlBody = html;
            foreach (MimeEntity attachment in attachments.ToList())
                builder.Attachments.Add(attachment);
            mime.Body = builder.ToMessageBody();
        }

        private static void SetAddresses(InternetAddressList list, string value)
        {
            list.Clear();
            if (!string.IsNullOrEmpty(value))
                list.AddRange(InternetAddressList.Parse(value));
        }
    }

    public class DataSource
    {
        private Message owner;

        internal DataSource(Message owner)
        {
            this.owner = owner;
        }

        /// <summary>Loads the message from an ADODB stream (interfaceName "_Stream").</summary>
        public void OpenObject(object source, string interfaceName)
        {
            owner.Load(((ADODB.Stream)source).ToArray());
        }
    }

    /// <summary>The attachments of a message, counted from 1.</summary>
    public class BodyParts
    {
        private Message owner;

        internal BodyParts(Message owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return owner.mime.Attachments.Count(); }
        }

        public IBodyPart this[int index]
        {
            get { return new BodyPart(owner.mime.Attachments.ElementAt(index - 1)); }
        }

        public void DeleteAll()
        {
            owner.Rebuild(owner.mime.TextBody, owner.mime.HtmlBody, new MimeEntity[0]);
        }
    }

    public interface IBodyPart
    {
        string FileName { get; }

        /// <summary>The part as it stands in the message, headers and encoded content.</summary>
        ADODB.Stream GetStream();

        /// <summary>The part's content, decoded.</summary>
        ADODB.Stream GetDecodedContentStream();
    }

    internal class BodyPart : IBodyPart
    {
        private MimeEntity entity;

        internal BodyPart(MimeEntity entity)
        {
            this.entity = entity;
        }

        public string FileName
        {
            get { return entity.ContentDisposition?.FileName ?? entity.ContentType.Name ?? ""; }
        }

        public ADODB.Stream GetStream()
        {
            return new ADODB.Stream(Message.ToBytes((options, data) => entity.WriteTo(options, data)));
        }

        public ADODB.Stream GetDecodedContentStream()
        {
            MimePart part = entity as MimePart;
            if (part == null)
                return new ADODB.Stream(Message.ToBytes((options, data) => ((MessagePart)entity).Message.WriteTo(options, data)));
            using (MemoryStream data = new MemoryStream())
            {
                part.Content.DecodeTo(data);
                return new ADODB.Stream(data.ToArray());
            }
        }
    }
}
