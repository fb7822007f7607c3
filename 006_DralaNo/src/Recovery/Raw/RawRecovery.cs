using System.Collections.Generic;

namespace Recovery.Raw
{
    /// <summary>
    /// The raw part of a file-system scan: it looks at the start of every sector that the scan
    /// reads for the header of a mail file (PST, DBX), and keeps the sectors where one starts.
    /// </summary>
    public class RawRecovery
    {
        private static readonly byte[][] Signatures =
        {
            new byte[] { 0x21, 0x42, 0x44, 0x4E },  // PST: "!BDN"
            new byte[] { 0xCF, 0xAD, 0x12, 0xFE },  // DBX
        };

        /// <summary>The sector numbers, counted over all buffers scanned, where a mail file starts.</summary>
        public List<long> FoundSectors = new List<long>();

        private long sectors_scanned = 0;

        public void Raw_Recovery_With_Advanced_Scan(byte[] buffer)
        {
            for (int offset = 0; offset + 4 <= buffer.Length; offset += 512, sectors_scanned++)
                foreach (byte[] signature in Signatures)
                    if (buffer[offset] == signature[0] && buffer[offset + 1] == signature[1] &&
                        buffer[offset + 2] == signature[2] && buffer[offset + 3] == signature[3])
                        FoundSectors.Add(sectors_scanned);
        }
    }
}
