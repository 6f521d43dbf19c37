// Stand-in for BouncyCastle (Org.BouncyCastle.Asn1): a primitive ASN.1 value that can write its DER form.
namespace Org.BouncyCastle.Asn1
{
    public abstract class Asn1Object : IAsn1Convertible
    {
        public Asn1Object ToAsn1Object()
        {
            return this;
        }

        /// <summary>Writes the tag, length and contents of this value.</summary>
        internal abstract void Encode(DerOutputStream derOut);

        protected abstract bool Asn1Equals(Asn1Object asn1Object);

        protected abstract int Asn1GetHashCode();

        public bool CallAsn1Equals(Asn1Object obj)
        {
            return Asn1Equals(obj);
        }

        public int CallAsn1GetHashCode()
        {
            return Asn1GetHashCode();
        }
    }
}
