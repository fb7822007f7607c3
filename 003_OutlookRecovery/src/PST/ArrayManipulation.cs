/*
 * Wraps a byte array with a read position for parsing file structures. Reads copy bytes or
 * little-endian numbers starting at the position. Some overloads advance the position and some
 * only peek, depending on a flag. Reads that fail the bounds checks return zero-filled arrays or 0
 * instead of throwing.
 */
using System;

namespace OutlookRecovery.PST
{
    public class ArrayManipulation
    {
        /// <summary>
        /// Constructor of the ArrayManipulation
        /// </summary>
        /// <param name="array">the bytes array to manipulate</param>
        public ArrayManipulation(byte[] array)
        {
            this.array = array;
            this.offset = 0;
            length = array.Length;
        }

        /// <summary>
        /// public readable array offset property
        /// </summary>
        public long Position
        {
            get
            {
                return this.offset;
            }
            // Negative values are clamped to 0. There is no upper bound, and a position past the
            // end makes later reads return zeros or 0.
            set
            {
                offset = value;
                if (value < 0)
                {
                    offset = 0;
                }
            }
        }

        /// <summary>
        /// With flag set it reads one byte and advances; otherwise it peeks.
        /// </summary>
        public byte ReadByte(bool flag)
        {
            if (flag)
                return (array[offset++]);
            else
                return (array[offset]);
        }

        /// <summary>
        /// Copies only when the whole range fits, and leaves the position unchanged otherwise.
        /// Example: length 10, position 8, size 4: 12 &gt; 10, so four zero bytes come back.
        /// </summary>
        public byte[] ReadBytes(int size)
        {
            byte[] value = new byte[size];
            if (offset + size <= array.Length)
            {
                int index = Convert.ToInt32(offset);
                Array.Copy(array, index, value, 0, size);
                offset += size;
                return value;
            }
            return value;
        }

        /// <summary>
        /// Copies from the given index and leaves the position unchanged.
        /// </summary>
        public byte[] ReadBytes(int size, int index)
        {
            byte[] value = new byte[size];
            if (offset < array.Length)
            {
                Array.Copy(array, index, value, 0, size);
                return value;
            }
            return value;
        }

        /// <summary>
        /// Advances by size only when flag is set.
        /// </summary>
        public byte[] ReadBytes(int size, bool flag)
        {
            if (flag)
            {
                byte[] value = new byte[size];
                if (offset < array.Length)
                {
                    Array.Copy(array, offset, value, 0, size);
                    offset += size;
                    return value;
                }
                return value;
            }
            else
            {
                byte[] value = new byte[size];
                if (offset < array.Length)
                {
                    Array.Copy(array, offset, value, 0, size);
                    return value;
                }
                return value;
            }
        }

        /// <summary>
        /// BitConverter.ToInt32 needs at least four bytes in value. With flag set the position
        /// moves by 4. It returns 0 when the position is at or past the end.
        /// </summary>
        public int ReadNumber(int size, bool flag)
        {
            if (flag)
            {
                byte[] value = new byte[size];
                if (offset < array.Length)
                {
                    Array.Copy(array, offset, value, 0, size);
                    offset += 4;
                    return BitConverter.ToInt32(value, 0);
                }
                return 0;
            }
            else
            {
                byte[] value = new byte[size];
                if (offset < array.Length)
                {
                    Array.Copy(array, offset, value, 0, size);
                    return BitConverter.ToInt32(value, 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// The 64-bit counterpart: it reads eight bytes with BitConverter.ToInt64 and advances by 8
        /// when flag is set.
        /// </summary>
        public long ReadNumber(long size, bool flag)
        {
            if (flag)
            {
                byte[] value = new byte[size];
                if (offset < array.Length)
                {
                    Array.Copy(array, offset, value, 0, (int)size);
                    offset += 8;
                    return BitConverter.ToInt64(value, 0);
                }
                return 0;
            }
            else
            {
                byte[] value = new byte[size];
                if (offset < array.Length)
                {
                    Array.Copy(array, offset, value, 0, (int)size);
                    return BitConverter.ToInt64(value, 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// The array is public. length is captured once in the constructor.
        /// </summary>
        public byte[] array;
        private long offset;
        private int length;
    }
}
