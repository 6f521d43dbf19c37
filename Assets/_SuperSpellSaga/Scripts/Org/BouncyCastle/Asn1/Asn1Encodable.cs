/*
 * Base for ASN.1-encodable objects. Subclasses supply ToAsn1Object and inherit encoding, equality
 * and hashing defined on that ASN.1 form. GetEncoded writes into a memory buffer through
 * Asn1OutputStream, or through DerOutputStream when "DER" is asked for.
 */
using System;
using System.IO;

namespace Org.BouncyCastle.Asn1
{
    /// <summary>Base class for the java classes in Org.BouncyCastle.Asn1.X509</summary>
    public abstract class Asn1Encodable
		: IAsn1Convertible
	{
		public const string Der = "DER";
		public const string Ber = "BER";

		public abstract Asn1Object ToAsn1Object();

		protected Asn1Encodable()
		{
		}

		public byte[] GetEncoded()
		{
            MemoryStream bOut = new MemoryStream();
			Asn1OutputStream aOut = new Asn1OutputStream(bOut);

            aOut.WriteObject(this);

			return bOut.ToArray();
        }

        public byte[] GetEncoded(string encoding)
        {
			// Any name other than exactly "DER", "BER" included, falls back to the default stream.
			if (encoding.Equals(Der))
            {
                MemoryStream bOut = new MemoryStream();
                DerOutputStream dOut = new DerOutputStream(bOut);

                dOut.WriteObject(this);

                return bOut.ToArray();
            }

			return this.GetEncoded();
        }

        /// <summary>
        /// An IOException during DER encoding becomes a null result, so callers must check for
        /// null.
        /// </summary>
        public byte[] GetDerEncoded()
        {
            try
            {
                return GetEncoded(Der);
            }
            catch (IOException)
            {
                return null;
            }
        }

		public sealed override int GetHashCode()
		{
			return ToAsn1Object().CallAsn1GetHashCode();
		}

		public sealed override bool Equals(object obj)
		{
			if (obj == (object)this)
				return true;

			IAsn1Convertible other = obj as IAsn1Convertible;
			if (other == null)
				return false;

			Asn1Object o1 = ToAsn1Object();
			Asn1Object o2 = other.ToAsn1Object();

			// Equal when both ASN.1 forms are the same reference or compare equal. Both methods
			// are sealed, so subclasses keep equality and hash code consistent.
			return (o1 == o2) || o1.CallAsn1Equals(o2);
		}
	}
}
