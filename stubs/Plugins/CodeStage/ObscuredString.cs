// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredString): a plain string wrapper with the conversions and operators the game uses.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IComparable
    {
        private readonly string value;

        private ObscuredString(string value)
        {
            this.value = value;
        }

        public int Length { get { return value.Length; } }

        /// <summary>The plain value; the stand-in keeps it unencrypted.</summary>
        public string GetDecrypted() { return value; }

        public string[] Split(params char[] separator) { return value.Split(separator); }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            // Gives the stored string unchanged. The toolkit decrypts at this point and, while the
            // detector runs, compares the result with a decoy copy, which never happens here.
            return ReferenceEquals(value, null) ? null : value.value;
        }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            return string.Equals((string)a, (string)b);
        }

        public static bool operator !=(ObscuredString a, ObscuredString b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredString) return value == ((ObscuredString)obj).value;
            if (obj is string) return value == (string)obj;
            return false;
        }

        public bool Equals(ObscuredString other) { return !ReferenceEquals(other, null) && value == other.value; }
        public int CompareTo(ObscuredString other) { return string.CompareOrdinal(value, ReferenceEquals(other, null) ? null : other.value); }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            if (obj is ObscuredString) return CompareTo((ObscuredString)obj);
            if (obj is string) return CompareTo((string)obj);
            throw new ArgumentException("Argument must be string or ObscuredString");
        }

        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value; }
    }
}
