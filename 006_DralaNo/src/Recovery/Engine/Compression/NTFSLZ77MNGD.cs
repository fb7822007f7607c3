using System;

namespace Recovery.Engine.Compression
{
	/// <summary>
	/// Decompresses NTFS compressed data (LZNT1): a run of chunks, each with a 2-byte header
	/// (bits 0-11: chunk size - 3; bit 15: compressed) that stands for up to 4096 bytes.
	/// </summary>
	public class NTFSLZ77MNGD
	{
		private const int ChunkSize = 4096;

		/// <summary>The first size bytes that data decompresses to; what the chunks leave out reads as zeros.</summary>
		public byte[] Decompress(byte[] data, int size)
		{
			byte[] output = new byte[size];
			int pos = 0, outpos = 0;
			while (pos + 2 <= data.Length && outpos < size)
			{
				int header = data[pos] | data[pos + 1] << 8;
				if (header == 0)
					break;
				int end = Math.Min(pos + (header & 0x0FFF) + 3, data.Length);
				pos += 2;
				int chunk_start = outpos;
				if ((header & 0x8000) == 0)
				{
					int count = Math.Min(Math.Min(end - pos, ChunkSize), size - outpos);
					Buffer.BlockCopy(data, pos, output, outpos, count);
					outpos += count;
				}
				else
					while (pos < end && outpos < size)
					{
						byte flags = data[pos++];
						for (int bit = 0; bit < 8 && pos < end && outpos < size; bit++, flags >>= 1)
						{
							if ((flags & 1) == 0)
							{
								output[outpos++] = data[pos++];
								continue;
							}
							if (pos + 2 > end)
								break;
							int token = data[pos] | data[pos + 1] << 8;
							pos += 2;
							// The offset takes as many bits as the bytes written in this chunk need (4 at least).
							int offset_bits = 4;
							for (int p = outpos - chunk_start - 1; p >= 0x10; p >>= 1)
								offset_bits++;
							int offset = (token >> (16 - offset_bits)) + 1;
							int length = (token & (0xFFFF >> offset_bits)) + 3;
							for (int i = 0; i < length && outpos < size; i++, outpos++)
								output[outpos] = output[outpos - offset];
						}
					}
				pos = end;
			}
			return output;
		}
	}
}
