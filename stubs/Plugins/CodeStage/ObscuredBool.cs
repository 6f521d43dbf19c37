// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredBool): a plain bool wrapper with the conversions and operators the game uses.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// The bool is held in plain form, so it converts, compares, hashes and prints just as a bool
    /// does, while the Anti-Cheat Toolkit type keeps its value encrypted in memory.
    /// </summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IComparable<ObscuredBool>, IComparable
    {
        private bool value;

        private ObscuredBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public static bool operator ==(ObscuredBool a, ObscuredBool b) { return a.value == b.value; }
        public static bool operator !=(ObscuredBool a, ObscuredBool b) { return a.value != b.value; }

        /// <summary>Picks a new encryption key in the original; a plain value has none to change.</summary>
        public void RandomizeCryptoKey() { }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredBool) return value == ((ObscuredBool)obj).value;
            if (obj is bool) return value == (bool)obj;
            return false;
        }

        public bool Equals(ObscuredBool obj) { return value == obj.value; }
        public int CompareTo(ObscuredBool other) { return value.CompareTo(other.value); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredBool) return value.CompareTo(((ObscuredBool)obj).value);
            if (obj is bool) return value.CompareTo((bool)obj);
            throw new ArgumentException("Argument must be bool or ObscuredBool");
        }

        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}
