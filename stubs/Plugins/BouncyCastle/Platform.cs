// Stand-in for BouncyCastle (Org.BouncyCastle.Utilities): the collection factory the ASN.1 classes use.
using System.Collections;

namespace Org.BouncyCastle.Utilities
{
    public static class Platform
    {
        public static IList CreateArrayList()
        {
            return new ArrayList();
        }
    }
}
