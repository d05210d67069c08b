/*
 * Immutable two-item pair with value equality. The == operator compares both items with Equals,
 * and Equals accepts only an object of exactly the same closed type before deferring to ==. The
 * hash combines both item hashes, so equal pairs hash alike and the pair can serve as a dictionary
 * key. Unpack passes both items to a delegate.
 */
using System;

namespace Twople
{
    public sealed class Tuple<T1, T2>
    {
        private readonly T1 item1;
        private readonly T2 item2;

        public Tuple(T1 item1, T2 item2)
        { this.item1 = item1; this.item2 = item2; }

        public T1 Item1 { get { return this.item1; } }
        public T2 Item2 { get { return this.item2; } }

        public override string ToString() { return string.Format("Tuple({0}, {1})", this.Item1, this.Item2); }

        public override int GetHashCode()
        {
            // Item hashes of 1 and 2 give 17*23+1 = 392, then 392*23+2 = 9018.
            int hash = 17;
            hash = hash * 23 + item1.GetHashCode();
            hash = hash * 23 + item2.GetHashCode();
            return hash;
        }

        public override bool Equals(object o)
        {
            if (o == null || o.GetType() != typeof(Tuple<T1, T2>))
            {
                return false;
            }
            var other = (Tuple<T1, T2>)o;

            return this == other;
        }

        public static bool operator ==(Tuple<T1, T2> a, Tuple<T1, T2> b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                // Two null references count as equal, while a null and a non-null pair do not.
                return ReferenceEquals(a, null) && ReferenceEquals(b, null);
            }

            return a.item1.Equals(b.item1) && a.item2.Equals(b.item2);
        }

        public static bool operator !=(Tuple<T1, T2> a, Tuple<T1, T2> b)
        {
            return !(a == b);
        }

        public void Unpack(Action<T1, T2> unpackerDelegate)
        {
            unpackerDelegate(this.Item1, this.Item2);
        }
    }
}
