// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredLong): a plain long wrapper with the conversions and operators the game uses.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable, IFormattable
    {
        private long value;

        private ObscuredLong(long value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        /// <summary>
        /// Gives the raw long. The toolkit decrypts the value at this point and, while the detector
        /// runs, checks it against a decoy copy, a check this stub never makes.
        /// </summary>
        public static implicit operator long(ObscuredLong value) { return value.value; }

        public static ObscuredLong operator ++(ObscuredLong input) { return new ObscuredLong(input.value + 1); }
        public static ObscuredLong operator --(ObscuredLong input) { return new ObscuredLong(input.value - 1); }
        public static bool operator ==(ObscuredLong a, ObscuredLong b) { return a.value == b.value; }
        public static bool operator !=(ObscuredLong a, ObscuredLong b) { return a.value != b.value; }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredLong) return value == ((ObscuredLong)obj).value;
            if (obj is long) return value == (long)obj;
            return false;
        }

        public bool Equals(ObscuredLong obj) { return value == obj.value; }
        public int CompareTo(ObscuredLong other) { return value.CompareTo(other.value); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredLong) return value.CompareTo(((ObscuredLong)obj).value);
            if (obj is long) return value.CompareTo((long)obj);
            throw new ArgumentException("Argument must be long or ObscuredLong");
        }

        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
