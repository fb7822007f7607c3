/*
 * Defines a key pairing an inode number with a block number, ordered first by inode and then by
 * block. CompareTo and the comparison operators all apply this same rule, so sorting and direct
 * comparisons agree.
 */
using System;

namespace DralaNo.ReiserFS
{
    public struct InodeOffset : IComparable
    {
        public UInt64 inodeNumber;
        public UInt64 blockNumber;

        /// <summary>
        /// Orders by inode number, then by block number; e.g. (5,2) against (5,7) gives -1, and
        /// (6,0) against (5,9) gives 1. The cast throws for null or a non-InodeOffset argument.
        /// </summary>
        public int CompareTo(object obj)
        {
            InodeOffset tmp = (InodeOffset)obj;
            if (this.inodeNumber == tmp.inodeNumber)
            {
                if (this.blockNumber == tmp.blockNumber)
                    return 0;
                else if (this.blockNumber > tmp.blockNumber)
                    return 1;
                else if (this.blockNumber < tmp.blockNumber)
                    return -1;
            }

            // Reached only when inode numbers differ, since every equal-inode case returned above.
            if (this.inodeNumber > tmp.inodeNumber)
                return 1;
            else
                return -1;
        }

        /// <summary>
        /// Compares both fields, consistent with CompareTo returning 0.
        /// </summary>
        public static bool operator ==(InodeOffset obj1, InodeOffset obj2)
        {
            return ((obj1.inodeNumber == obj2.inodeNumber) && (obj1.blockNumber == obj2.blockNumber));
        }
        public static bool operator !=(InodeOffset obj1, InodeOffset obj2)
        {
            return !(obj1 == obj2);
        }

        public static bool operator <(InodeOffset obj1, InodeOffset obj2)
        {
            if (obj1.inodeNumber == obj2.inodeNumber)
            {
                if (obj1.blockNumber == obj2.blockNumber)
                    return false;
                else if (obj1.blockNumber < obj2.blockNumber)
                    return true;
                else if (obj1.blockNumber > obj2.blockNumber)
                    return false;
            }
            return obj1.inodeNumber < obj2.inodeNumber;
        }

        public static bool operator >(InodeOffset obj1, InodeOffset obj2)
        {
            if (obj1.inodeNumber == obj2.inodeNumber)
            {
                if (obj1.blockNumber == obj2.blockNumber)
                    return false;
                else if (obj1.blockNumber < obj2.blockNumber)
                    return false;
                else if (obj1.blockNumber > obj2.blockNumber)
                    return true;
            }
            return obj1.inodeNumber > obj2.inodeNumber;
        }

        /// <summary>
        /// Formats as inode,block, e.g. 5,2; because it hides Object.ToString, calls through object
        /// or a boxed value use the default.
        /// </summary>
        public new string ToString()
        {
            return string.Format("{0},{1}", inodeNumber, blockNumber);
        }
    }
}
