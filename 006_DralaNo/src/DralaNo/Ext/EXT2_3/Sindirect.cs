using System;
using System.Runtime.InteropServices;

namespace DralaNo.Ext.EXT2_3
{
    public struct Sindirect
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public UInt32[] Add;
        public unsafe Sindirect(byte[] buffer)
        {
            if (buffer == null)
            {
                Add = new UInt32[0];
            }
            else
            {
                // Leftover bytes past a multiple of four are dropped; a 4096-byte block gives 1024
                // addresses.
                Add = new UInt32[buffer.Length / 4];
                fixed (byte* b = buffer)
                {
                    byte* _ptr = b;
                    for (int i = 0; i < buffer.Length / 4; i++, _ptr += 4)
                    {
                        // Uses host byte order; ext2 stores addresses little-endian.
                        Add[i] = *((UInt32*)_ptr);
                    }
                }
            }
        }
    }
}
