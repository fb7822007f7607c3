/*
 * Holds a directory entry's child inode number, name and parent inode number, and orders entries
 * by child inode number alone.
 */
using System;

namespace DralaNo.ReiserFS
{
    public struct ChildData : IComparable
    {
        /// <summary>
        /// the Inode Number
        /// </summary>
        public ulong ChildInodeNumber;
        /// <summary>
        /// Name of the folder or file
        /// </summary>
        public string Name;
        public ulong ParnetInodeNumber;


        /// <summary>
        /// Name and parent are ignored, so entries with the same child inode compare equal; obj
        /// must be a ChildData or the cast throws.
        /// </summary>
        public int CompareTo(Object obj)
        {
            ChildData tData = (ChildData)obj;
            if (ChildInodeNumber == tData.ChildInodeNumber)
                return 0;
            else if (ChildInodeNumber > tData.ChildInodeNumber)
                return 1;
            else if (ChildInodeNumber < tData.ChildInodeNumber)
                return -1;
            return 0;
        }

    }
}
