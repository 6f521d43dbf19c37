// Stand-in for BouncyCastle (Org.BouncyCastle.Asn1): an object identifier ("1.2.250.1...") and its DER encoding.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Org.BouncyCastle.Asn1
{
    public class DerObjectIdentifier : Asn1Object
    {
        private const int ObjectIdentifierTag = 0x06;

        private readonly string identifier;

        public DerObjectIdentifier(string identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }
            if (!IsValid(identifier))
            {
                throw new FormatException("string " + identifier + " not an OID");
            }
            this.identifier = identifier;
        }

        public string Id
        {
            get { return identifier; }
        }

        public override string ToString()
        {
            return identifier;
        }

        internal override void Encode(DerOutputStream derOut)
        {
            derOut.WriteEncoded(ObjectIdentifierTag, GetContents());
        }

        protected override bool Asn1Equals(Asn1Object asn1Object)
        {
            DerObjectIdentifier other = asn1Object as DerObjectIdentifier;
            return other != null && identifier == other.identifier;
        }

        protected override int Asn1GetHashCode()
        {
            return identifier.GetHashCode();
        }

        /// <summary>The first two arcs go into one value (40 * first + second); every value is
        /// written base 128, high bit set on all but the last byte.</summary>
        private byte[] GetContents()
        {
            string[] arcs = identifier.Split('.');
            List<byte> contents = new List<byte>();
            System.Numerics.BigInteger first = System.Numerics.BigInteger.Parse(arcs[0], CultureInfo.InvariantCulture) * 40
                                               + System.Numerics.BigInteger.Parse(arcs[1], CultureInfo.InvariantCulture);
            WriteBase128(contents, first);
            for (int i = 2; i < arcs.Length; i++)
            {
                WriteBase128(contents, System.Numerics.BigInteger.Parse(arcs[i], CultureInfo.InvariantCulture));
            }
            return contents.ToArray();
        }

        private static void WriteBase128(List<byte> output, System.Numerics.BigInteger value)
        {
            List<byte> groups = new List<byte>();
            do
            {
                groups.Add((byte)(int)(value & 0x7F));
                value >>= 7;
            }
            while (value > 0);

            for (int i = groups.Count - 1; i >= 0; i--)
            {
                output.Add(i > 0 ? (byte)(groups[i] | 0x80) : groups[i]);
            }
        }

        /// <summary>At least two arcs of digits; the first is 0, 1 or 2, and under 0 or 1 the second is below 40.</summary>
        private static bool IsValid(string identifier)
        {
            string[] arcs = identifier.Split('.');
            if (arcs.Length < 2)
            {
                return false;
            }
            foreach (string arc in arcs)
            {
                if (arc.Length == 0)
                {
                    return false;
                }
                foreach (char c in arc)
                {
                    if (c < '0' || c > '9')
                    {
                        return false;
                    }
                }
            }
            if (arcs[0].Length != 1 || arcs[0][0] > '2')
            {
                return false;
            }
            if (arcs[0][0] < '2')
            {
                int second;
                if (!int.TryParse(arcs[1], NumberStyles.None, CultureInfo.InvariantCulture, out second) || second >= 40)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
