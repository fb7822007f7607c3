using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Writes an Outlook Express folder file (DBX) as the suite's reader reads it: a file header that
    /// starts with the magic, then each message in blocks of 0x210 bytes (the block's own offset,
    /// the body size 0x200, the bytes used, the next block's offset or 0, the body).
    /// </summary>
    public static class DbxWriter
    {
        public static byte[] Write(params string[] messages)
        {
            MemoryStream file = new MemoryStream();
            byte[] header = new byte[0x24BC];
            new byte[] { 0xCF, 0xAD, 0x12, 0xFE, 0xC5, 0xFD, 0x74, 0x6F }.CopyTo(header, 0);
            file.Write(header, 0, header.Length);
            foreach (string message in messages)
            {
                byte[] data = Encoding.ASCII.GetBytes(message);
                for (int at = 0; at < data.Length; at += 0x200)
                {
                    int used = Math.Min(0x200, data.Length - at), self = (int)file.Length;
                    byte[] block = new byte[0x210];
                    BitConverter.GetBytes(self).CopyTo(block, 0);
                    BitConverter.GetBytes(0x200).CopyTo(block, 4);
                    BitConverter.GetBytes(used).CopyTo(block, 8);
                    BitConverter.GetBytes(at + used < data.Length ? self + 0x210 : 0).CopyTo(block, 12);
                    Array.Copy(data, at, block, 16, used);
                    file.Write(block, 0, block.Length);
                }
            }
            return file.ToArray();
        }
    }

    /// <summary>
    /// Writes an address book (WAB) as the suite's reader reads it: each contact is a record flag,
    /// the record marker 01 00 00 00, 24 bytes, the property tags, then each tag again with its value
    /// (strings in UTF-16 with their byte length; lists with a count, a length and length-prefixed
    /// strings; times as FILETIMEs).
    /// </summary>
    public static class WabWriter
    {
        public class Contact
        {
            public string DisplayName, FirstName, LastName, BusinessPhone, HomePhone;
            public string[] Emails;
            public DateTime Created;
        }

        public static byte[] Write(params Contact[] contacts)
        {
            MemoryStream file = new MemoryStream();
            file.Write(new byte[64], 0, 64);
            foreach (Contact contact in contacts)
            {
                List<KeyValuePair<uint, byte[]>> props = new List<KeyValuePair<uint, byte[]>>
                {
                    Text(0x3001001F, contact.DisplayName), Text(0x3A06001F, contact.FirstName), Text(0x3A11001F, contact.LastName),
                    Text(0x3003001F, contact.Emails[0]), Text(0x3A08001F, contact.BusinessPhone), Text(0x3A09001F, contact.HomePhone),
                    List(0x3A56101F, contact.Emails), Time(0x30070040, contact.Created)
                };
                BinaryWriter record = new BinaryWriter(file);
                record.Write(2);
                record.Write(1);
                record.Write(new byte[24]);
                props.ForEach(p => record.Write(p.Key));
                props.ForEach(p => { record.Write(p.Key); record.Write(p.Value); });
            }
            file.Write(new byte[64], 0, 64);
            return file.ToArray();
        }

        static byte[] Unicode(string text)
        {
            return Encoding.Unicode.GetBytes(text + "\0");
        }

        static byte[] Sized(byte[] data)
        {
            MemoryStream value = new MemoryStream();
            value.Write(BitConverter.GetBytes(data.Length), 0, 4);
            value.Write(data, 0, data.Length);
            return value.ToArray();
        }

        static KeyValuePair<uint, byte[]> Text(uint tag, string text)
        {
            return new KeyValuePair<uint, byte[]>(tag, Sized(Unicode(text)));
        }

        static KeyValuePair<uint, byte[]> List(uint tag, string[] texts)
        {
            MemoryStream blob = new MemoryStream();
            foreach (string text in texts)
            {
                byte[] item = Sized(Unicode(text));
                blob.Write(item, 0, item.Length);
            }
            byte[] value = Sized(blob.ToArray());
            byte[] counted = new byte[4 + value.Length];
            BitConverter.GetBytes(texts.Length).CopyTo(counted, 0);
            value.CopyTo(counted, 4);
            return new KeyValuePair<uint, byte[]>(tag, counted);
        }

        static KeyValuePair<uint, byte[]> Time(uint tag, DateTime time)
        {
            return new KeyValuePair<uint, byte[]>(tag, Sized(BitConverter.GetBytes(time.ToFileTimeUtc())));
        }
    }
}
