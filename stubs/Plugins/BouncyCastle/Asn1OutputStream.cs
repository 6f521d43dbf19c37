// Stand-in for BouncyCastle (Org.BouncyCastle.Asn1): the general ASN.1 writer; for the primitive
// values of the stand-in its encoding is the DER one.
using System.IO;

namespace Org.BouncyCastle.Asn1
{
    public class Asn1OutputStream : DerOutputStream
    {
        public Asn1OutputStream(Stream output)
            : base(output)
        {
        }
    }
}
