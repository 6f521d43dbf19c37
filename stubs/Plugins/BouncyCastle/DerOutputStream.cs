// Stand-in for BouncyCastle (Org.BouncyCastle.Asn1): writes ASN.1 objects in DER form to a stream.
using System.IO;

namespace Org.BouncyCastle.Asn1
{
    public class DerOutputStream
    {
        private readonly Stream output;

        public DerOutputStream(Stream output)
        {
            this.output = output;
        }

        /// <summary>Writes the object's DER encoding; null writes the DER NULL value.</summary>
        public virtual void WriteObject(IAsn1Convertible obj)
        {
            if (obj == null)
            {
                WriteEncoded(0x05, new byte[0]);
                return;
            }
            obj.ToAsn1Object().Encode(this);
        }

        internal void WriteEncoded(int tag, byte[] contents)
        {
            output.WriteByte((byte)tag);
            WriteLength(contents.Length);
            output.Write(contents, 0, contents.Length);
        }

        /// <summary>Short form below 128; otherwise 0x80 + the count of length bytes, then the
        /// length big-endian.</summary>
        private void WriteLength(int length)
        {
            if (length < 128)
            {
                output.WriteByte((byte)length);
                return;
            }

            int size = 0;
            for (int value = length; value > 0; value >>= 8)
            {
                size++;
            }
            output.WriteByte((byte)(0x80 | size));
            for (int shift = (size - 1) * 8; shift >= 0; shift -= 8)
            {
                output.WriteByte((byte)(length >> shift));
            }
        }
    }
}
