using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Writes small PST files after the published MS-PST format, ANSI or Unicode, plain or with
    /// an encoding (permute or cyclic): the header, the blocks (heap-on-node property contexts, an attachment
    /// table context, sub-node blocks) with their trailers, and the leaf pages of the node B-tree.
    /// </summary>
    public class PstWriter
    {
        public struct Prop
        {
            public ushort Id, Type;
            public byte[] Value;
            public bool External;
        }

        public readonly bool Unicode;
        private readonly int crypt;
        private readonly Func<byte[], long, byte[]> encode;
        private readonly MemoryStream file = new MemoryStream();
        private readonly List<long[]> nodes = new List<long[]>();
        private long nextBid = 4;

        /// <summary>crypt is the header's bCryptMethod; encode encodes a data block (with its identifier) that way.</summary>
        public PstWriter(bool unicode, int crypt, Func<byte[], long, byte[]> encode)
        {
            Unicode = unicode;
            this.crypt = crypt;
            this.encode = encode;
            file.SetLength(0x4400);
        }

        #region properties
        public Prop Str(ushort id, string value)
        {
            return new Prop { Id = id, Type = (ushort)(Unicode ? 0x1F : 0x1E), Value = Unicode ? Encoding.Unicode.GetBytes(value) : Encoding.GetEncoding(28591).GetBytes(value) };
        }

        public static Prop Int(ushort id, int value)
        {
            return new Prop { Id = id, Type = 0x03, Value = BitConverter.GetBytes(value) };
        }

        public static Prop Time(ushort id, DateTime utc)
        {
            return new Prop { Id = id, Type = 0x40, Value = BitConverter.GetBytes(utc.ToFileTimeUtc()) };
        }

        public static Prop Bin(ushort id, byte[] value)
        {
            return new Prop { Id = id, Type = 0x102, Value = value };
        }

        /// <summary>A value kept in a sub-node of the message (its node identifier stands in the table).</summary>
        public static Prop Ext(ushort id, ushort type, int subNode)
        {
            return new Prop { Id = id, Type = type, Value = BitConverter.GetBytes(subNode), External = true };
        }
        #endregion

        #region heap-on-node
        private static int Hid(int index)
        {
            return index << 5;
        }

        //A heap-on-node of one block: header, the items, then the page map
        private static byte[] HeapOnNode(byte clientSignature, int userRoot, List<byte[]> items)
        {
            MemoryStream heap = new MemoryStream();
            heap.Write(new byte[12], 0, 12);
            List<int> starts = new List<int>();
            foreach (byte[] item in items)
            {
                starts.Add((int)heap.Length);
                heap.Write(item, 0, item.Length);
            }
            int pageMap = (int)heap.Length;
            starts.Add(pageMap);
            heap.Write(BitConverter.GetBytes((ushort)items.Count), 0, 2);
            heap.Write(BitConverter.GetBytes((ushort)0), 0, 2);
            foreach (int start in starts)
                heap.Write(BitConverter.GetBytes((ushort)start), 0, 2);
            byte[] data = heap.ToArray();
            BitConverter.GetBytes((ushort)pageMap).CopyTo(data, 0);
            data[2] = 0xEC;
            data[3] = clientSignature;
            BitConverter.GetBytes(Hid(userRoot)).CopyTo(data, 4);
            return data;
        }

        private static byte[] BthHeader(byte keySize, byte entrySize, int rootIndex)
        {
            byte[] header = { 0xB5, keySize, entrySize, 0, 0, 0, 0, 0 };
            BitConverter.GetBytes(Hid(rootIndex)).CopyTo(header, 4);
            return header;
        }

        /// <summary>A property context: a BTH of (id, type, value or heap item), values longer than 4 bytes as heap items.</summary>
        public static byte[] PropertyContext(params Prop[] props)
        {
            List<byte[]> items = new List<byte[]> { BthHeader(2, 6, 2), null };
            MemoryStream records = new MemoryStream();
            foreach (Prop prop in props.OrderBy(p => p.Id))
            {
                records.Write(BitConverter.GetBytes(prop.Id), 0, 2);
                records.Write(BitConverter.GetBytes(prop.Type), 0, 2);
                if (prop.Type == 0x03 || prop.Type == 0x0B || prop.External)
                    records.Write(prop.Value, 0, 4);
                else
                {
                    items.Add(prop.Value);
                    records.Write(BitConverter.GetBytes(Hid(items.Count)), 0, 4);
                }
            }
            items[1] = records.ToArray();
            return HeapOnNode(0xBC, 1, items);
        }

        /// <summary>An attachment table context whose rows are the attachments' sub-nodes (PidTagLtpRowId).</summary>
        public static byte[] AttachmentTable(params int[] rowIds)
        {
            byte[] info = new byte[22 + 16];
            info[0] = 0x7C;
            info[1] = 2;
            foreach (int i in new[] { 0, 1, 2 })
                BitConverter.GetBytes((ushort)8).CopyTo(info, 2 + i * 2);
            BitConverter.GetBytes((ushort)9).CopyTo(info, 8);
            BitConverter.GetBytes(Hid(1)).CopyTo(info, 10);
            BitConverter.GetBytes(Hid(4)).CopyTo(info, 14);
            byte[][] columns = { new byte[] { 0x03, 0x00, 0xF2, 0x67, 0, 0, 4, 0 }, new byte[] { 0x03, 0x00, 0xF3, 0x67, 4, 0, 4, 1 } };
            columns[0].CopyTo(info, 22);
            columns[1].CopyTo(info, 30);
            MemoryStream index = new MemoryStream(), rows = new MemoryStream();
            for (int row = 0; row < rowIds.Length; row++)
            {
                index.Write(BitConverter.GetBytes(rowIds[row]), 0, 4);
                index.Write(BitConverter.GetBytes(row), 0, 4);
                rows.Write(BitConverter.GetBytes(rowIds[row]), 0, 4);
                rows.Write(BitConverter.GetBytes(1), 0, 4);
                rows.WriteByte(0xC0);
            }
            return HeapOnNode(0x7C, 2, new List<byte[]> { BthHeader(4, 4, 3), info, index.ToArray(), rows.ToArray() });
        }
        #endregion

        #region blocks and nodes
        /// <summary>Writes a block, 64-byte aligned, with its trailer; data blocks are encoded when the file is.</summary>
        public long Block(byte[] data, bool isInternal = false)
        {
            long bid = nextBid | (isInternal ? 2 : 0);
            nextBid += 4;
            int trailerSize = Unicode ? 16 : 12;
            long at = (file.Length + 63) / 64 * 64;
            byte[] stored = !isInternal && encode != null ? encode(data, bid) : data;
            byte[] block = new byte[(data.Length + trailerSize + 63) / 64 * 64];
            stored.CopyTo(block, 0);
            int trailer = block.Length - trailerSize;
            BitConverter.GetBytes((ushort)data.Length).CopyTo(block, trailer);
            BitConverter.GetBytes(Signature(at, bid)).CopyTo(block, trailer + 2);
            if (Unicode)
                BitConverter.GetBytes(bid).CopyTo(block, trailer + 8);
            else
                BitConverter.GetBytes((uint)bid).CopyTo(block, trailer + 4);
            file.SetLength(at);
            file.Position = at;
            file.Write(block, 0, block.Length);
            return bid;
        }

        /// <summary>A sub-node block (SLBLOCK): each sub-node, its data block and, if given, its own sub-node block.</summary>
        public long SubNodes(params long[][] entries)
        {
            MemoryStream block = new MemoryStream();
            block.WriteByte(0x02);
            block.WriteByte(0);
            block.Write(BitConverter.GetBytes((ushort)entries.Length), 0, 2);
            if (Unicode)
                block.Write(new byte[4], 0, 4);
            foreach (long[] entry in entries.OrderBy(e => e[0]))
                foreach (long value in new[] { entry[0], entry[1], entry.Length > 2 ? entry[2] : 0L })
                    block.Write(Unicode ? BitConverter.GetBytes(value) : BitConverter.GetBytes((uint)value), 0, Unicode ? 8 : 4);
            return Block(block.ToArray(), true);
        }

        /// <summary>A node of the node B-tree: its data block, its sub-node block and its parent node.</summary>
        public void Node(long nid, long bidData, long bidSub, long nidParent)
        {
            nodes.Add(new[] { nid, bidData, bidSub, nidParent });
        }

        public static ushort Signature(long offset, long bid)
        {
            ulong value = (ulong)offset ^ (ulong)bid;
            return (ushort)((ushort)(value >> 16) ^ (ushort)value);
        }

        /// <summary>The file: the leaf pages of the node B-tree after the blocks, and the header.</summary>
        public byte[] Save()
        {
            int entrySize = Unicode ? 32 : 16, entriesEnd = Unicode ? 488 : 496, perPage = entriesEnd / entrySize;
            List<long[]> sorted = nodes.OrderBy(n => n[0]).ToList();
            for (int first = 0; first < sorted.Count; first += perPage)
            {
                long at = (file.Length + 511) / 512 * 512;
                byte[] page = new byte[512];
                List<long[]> part = sorted.Skip(first).Take(perPage).ToList();
                for (int i = 0; i < part.Count; i++)
                {
                    int entry = i * entrySize;
                    if (Unicode)
                    {
                        BitConverter.GetBytes(part[i][0]).CopyTo(page, entry);
                        BitConverter.GetBytes(part[i][1]).CopyTo(page, entry + 8);
                        BitConverter.GetBytes(part[i][2]).CopyTo(page, entry + 16);
                        BitConverter.GetBytes((uint)part[i][3]).CopyTo(page, entry + 24);
                    }
                    else
                        for (int k = 0; k < 4; k++)
                            BitConverter.GetBytes((uint)part[i][k]).CopyTo(page, entry + k * 4);
                }
                page[entriesEnd] = (byte)part.Count;
                page[entriesEnd + 1] = (byte)perPage;
                page[entriesEnd + 2] = (byte)entrySize;
                int trailer = Unicode ? 496 : 500;
                long bid = nextBid;
                nextBid += 4;
                page[trailer] = page[trailer + 1] = 0x81;
                BitConverter.GetBytes(Signature(at, bid)).CopyTo(page, trailer + 2);
                if (Unicode)
                    BitConverter.GetBytes(bid).CopyTo(page, trailer + 8);
                else
                    BitConverter.GetBytes((uint)bid).CopyTo(page, trailer + 4);
                file.SetLength(at);
                file.Position = at;
                file.Write(page, 0, page.Length);
            }
            byte[] bytes = file.ToArray();
            Encoding.ASCII.GetBytes("!BDN").CopyTo(bytes, 0);
            Encoding.ASCII.GetBytes("SM").CopyTo(bytes, 8);
            BitConverter.GetBytes((ushort)(Unicode ? 23 : 14)).CopyTo(bytes, 10);
            BitConverter.GetBytes((ushort)19).CopyTo(bytes, 12);
            bytes[14] = bytes[15] = 1;
            BitConverter.GetBytes((long)bytes.Length).CopyTo(bytes, Unicode ? 0xB8 : 0xA8);
            bytes[Unicode ? 0x201 : 0x1CD] = (byte)crypt;
            return bytes;
        }
        #endregion

        /// <summary>
        /// Compressed RTF (LZFu) of the text, with references into the preset dictionary and into
        /// what was written before.
        /// </summary>
        public static byte[] CompressRtf(string rtf)
        {
            const string preset = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript " +
                "\\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";
            byte[] dictionary = new byte[4096];
            Encoding.ASCII.GetBytes(preset).CopyTo(dictionary, 0);
            int write = preset.Length, filled = preset.Length;
            byte[] input = Encoding.ASCII.GetBytes(rtf);
            MemoryStream output = new MemoryStream();
            int pos = 0;
            bool ended = false;
            while (!ended)
            {
                byte control = 0;
                MemoryStream tokens = new MemoryStream();
                for (int bit = 0; bit < 8; bit++)
                {
                    if (pos >= input.Length)
                    {
                        // The end: a reference to the write position
                        control |= (byte)(1 << bit);
                        tokens.WriteByte((byte)(write >> 4));
                        tokens.WriteByte((byte)((write & 0x0F) << 4));
                        ended = true;
                        break;
                    }
                    int bestLength = 0, bestOffset = 0;
                    for (int start = 0; start < filled; start++)
                    {
                        if (start == write)
                            continue;
                        int length = 0;
                        while (length < 17 && pos + length < input.Length && dictionary[(start + length) % 4096] == input[pos + length] && (start + length) % 4096 != write)
                            length++;
                        if (length > bestLength)
                        {
                            bestLength = length;
                            bestOffset = start;
                        }
                    }
                    int count = bestLength >= 2 ? bestLength : 1;
                    if (bestLength >= 2)
                    {
                        control |= (byte)(1 << bit);
                        tokens.WriteByte((byte)(bestOffset >> 4));
                        tokens.WriteByte((byte)(((bestOffset & 0x0F) << 4) | (bestLength - 2)));
                    }
                    else
                        tokens.WriteByte(input[pos]);
                    for (int i = 0; i < count; i++)
                    {
                        dictionary[write] = input[pos + i];
                        write = (write + 1) % 4096;
                        filled = Math.Min(4096, filled + 1);
                    }
                    pos += count;
                }
                output.WriteByte(control);
                tokens.WriteTo(output);
            }
            byte[] body = output.ToArray();
            byte[] result = new byte[16 + body.Length];
            BitConverter.GetBytes(body.Length + 12).CopyTo(result, 0);
            BitConverter.GetBytes(input.Length).CopyTo(result, 4);
            Encoding.ASCII.GetBytes("LZFu").CopyTo(result, 8);
            body.CopyTo(result, 16);
            return result;
        }
    }
}
