// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredFloat): a plain float wrapper with the conversions and operators the game uses.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable, IFormattable
    {
        private float value;

        private ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        /// <summary>
        /// Returns the field as it is. The toolkit decrypts the value at this point, and while
        /// ObscuredCheatingDetector runs it compares the value with a decoy copy, so no detection
        /// can come from this stub.
        /// </summary>
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.value + 1f); }
        public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.value - 1f); }
        public static bool operator ==(ObscuredFloat a, ObscuredFloat b) { return a.value == b.value; }
        public static bool operator !=(ObscuredFloat a, ObscuredFloat b) { return a.value != b.value; }

        /// <summary>Picks a new encryption key in the original; a plain value has none to change.</summary>
        public void RandomizeCryptoKey() { }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredFloat) return value.Equals(((ObscuredFloat)obj).value);
            if (obj is float) return value.Equals((float)obj);
            return false;
        }

        public bool Equals(ObscuredFloat obj) { return value.Equals(obj.value); }
        public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredFloat) return value.CompareTo(((ObscuredFloat)obj).value);
            if (obj is float) return value.CompareTo((float)obj);
            throw new ArgumentException("Argument must be float or ObscuredFloat");
        }

        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
