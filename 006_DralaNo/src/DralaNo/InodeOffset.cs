/*
 * Identifies a position by an lba plus an offset and gives it value equality, hashing and an
 * ordering, so positions can be compared, sorted or used as keys consistently.
 */
using System;

namespace DralaNo
{
    public struct InodeOffset : IComparable
    {
        public ulong lba;
        public int offset;

        /// <summary>
        /// Compares the fields directly, and agrees with CompareTo, which returns 0 exactly when
        /// both fields match.
        /// </summary>
        public static bool operator ==(InodeOffset obj1, InodeOffset obj2)
        {
            return (obj1.lba == obj2.lba && obj1.offset == obj2.offset);
        }

        public static bool operator <(InodeOffset obj1, InodeOffset obj2)
        {
            return obj1.CompareTo(obj2) < 0;
        }

        public static bool operator >(InodeOffset obj1, InodeOffset obj2)
        {
            return obj1.CompareTo(obj2) > 0;
        }

        public static bool operator !=(InodeOffset obj1, InodeOffset obj2)
        {
            return !(obj1 == obj2);
        }

        /// <summary>
        /// Orders by lba first and looks at offset only when lba values tie; for example (lba 5,
        /// offset 9) sorts before (lba 6, offset 0). The cast throws for null or another type.
        /// </summary>
        public int CompareTo(object obj)
        {
            InodeOffset tmp = (InodeOffset)obj;
            if (this.lba == tmp.lba)
            {
                if (this.offset == tmp.offset) return 0;
                if (this.offset > tmp.offset) return 1;
                if (this.offset < tmp.offset) return -1;
            }
            if (this.lba > tmp.lba) return 1;
            if (this.lba < tmp.lba) return -1;
            return -1;
        }

        private bool Equals(InodeOffset other)
        {
            return other.lba == lba && other.offset == offset;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // Exact type check means only a boxed InodeOffset can compare equal.
            if (obj.GetType() != typeof(InodeOffset)) return false;
            return Equals((InodeOffset)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying lba by 397 before the XOR spreads its bits so nearby pairs rarely
                // collide; unchecked lets the product wrap rather than throw.
                return (lba.GetHashCode() * 397) ^ offset.GetHashCode();
            }
        }
    }
}
