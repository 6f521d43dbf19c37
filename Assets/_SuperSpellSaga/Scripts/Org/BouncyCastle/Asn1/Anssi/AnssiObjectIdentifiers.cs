/*
 * Holds the ANSSI FRP256v1 curve identifier as a static DerObjectIdentifier.
 */
namespace Org.BouncyCastle.Asn1.Anssi
{
    /// <summary>
    ///  OIDs from https://www.ssi.gouv.fr/uploads/2014/11/anssi-guide-suites_alogorithmiques-v1.2.pdf
    /// </summary>
    public sealed class AnssiObjectIdentifiers
    {
        /// <summary>
        /// Private, so the class only serves its static constant.
        /// </summary>
        private AnssiObjectIdentifiers()
        {
        }

        // 1.2.250.1.223.101.256.1
        public static readonly DerObjectIdentifier FRP256v1 = new DerObjectIdentifier("1.2.250.1.223.101.256.1");
    }
}
