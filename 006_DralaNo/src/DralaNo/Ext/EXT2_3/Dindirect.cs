using System;

using System.Runtime.InteropServices;

namespace DralaNo.Ext.EXT2_3
{
    /// <summary>
    /// Splits a raw block into 32-bit block addresses. A null buffer gives an empty array.
    /// </summary>
    public struct Dindirect
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public readonly UInt32[] Add;

        unsafe public Dindirect(byte[] buffer)
        {
            if (buffer == null)
            {
                this.Add = new UInt32[0];
                return;
            }

            // Any trailing bytes beyond a multiple of 4 are ignored.
            this.Add = new UInt32[buffer.Length / 4];
            fixed (byte* pb__ = buffer)
            {
                byte* pb_ = pb__;
                for (int i = 0; i < (buffer.Length / 4); i++, pb_ += 4)
                {
                    this.Add[i] = *(UInt32*)pb_;
                }
            }
        }
    }
}
