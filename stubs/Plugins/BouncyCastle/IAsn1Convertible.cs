// Stand-in for BouncyCastle (Org.BouncyCastle.Asn1): something that can give its ASN.1 object.
namespace Org.BouncyCastle.Asn1
{
    public interface IAsn1Convertible
    {
        Asn1Object ToAsn1Object();
    }
}
