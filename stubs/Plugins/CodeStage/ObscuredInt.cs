// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredInt): a plain int wrapper with the conversions and operators the game uses.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable, IFormattable
    {
        private int value;

        private ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        /// <summary>
        /// Hands back the stored int unchanged. The toolkit decrypts here and, while the cheating
        /// detector runs, checks the result against a decoy copy, so no tampering is ever reported
        /// through this stub.
        /// </summary>
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static implicit operator ObscuredFloat(ObscuredInt value) { return value.value; }

        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.value + 1); }
        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.value - 1); }
        public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a.value == b.value; }
        public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a.value != b.value; }

        /// <summary>The plain value; the stand-in keeps it unencrypted.</summary>
        public int GetDecrypted() { return value; }

        /// <summary>Picks a new encryption key in the original; a plain value has none to change.</summary>
        public void RandomizeCryptoKey() { }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredInt) return value == ((ObscuredInt)obj).value;
            if (obj is int) return value == (int)obj;
            return false;
        }

        public bool Equals(ObscuredInt obj) { return value == obj.value; }
        public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredInt) return value.CompareTo(((ObscuredInt)obj).value);
            if (obj is int) return value.CompareTo((int)obj);
            throw new ArgumentException("Argument must be int or ObscuredInt");
        }

        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
