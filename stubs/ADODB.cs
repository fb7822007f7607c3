// Stand-in for ADODB, the Windows COM data-access library: the Stream that the mail readers
// call, held in memory.
using System.IO;

namespace ADODB
{
    public enum StreamTypeEnum
    {
        adTypeBinary = 1
    }

    public enum SaveOptionsEnum
    {
        adSaveCreateOverWrite = 2
    }

    public class Stream
    {
        private MemoryStream data = new MemoryStream();

        public StreamTypeEnum Type { get; set; }

        public Stream()
        {
        }

        internal Stream(byte[] bytes)
        {
            data.Write(bytes, 0, bytes.Length);
            data.Position = 0;
        }

        public int Position
        {
            get { return (int)data.Position; }
            set { data.Position = value; }
        }

        public int Size
        {
            get { return (int)data.Length; }
        }

        public void Open()
        {
            data.SetLength(0);
        }

        public void Write(byte[] buffer)
        {
            data.Write(buffer, 0, buffer.Length);
        }

        /// <summary>Reads up to cb bytes from the position into pv, as an IStream does.</summary>
        public int Read(byte[] pv, ulong cb, out ulong pcbRead)
        {
            pcbRead = (ulong)data.Read(pv, 0, (int)cb);
            return 0;
        }

        public void Flush()
        {
        }

        public void Close()
        {
        }

        public void SaveToFile(string fileName, SaveOptionsEnum options)
        {
            File.WriteAllBytes(fileName, data.ToArray());
        }

        internal byte[] ToArray()
        {
            return data.ToArray();
        }
    }
}
