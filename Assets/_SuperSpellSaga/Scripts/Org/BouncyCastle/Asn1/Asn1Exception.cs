/*
 * ASN.1 error type derived from IOException, so any catch of IOException also catches it.
 */
using System;

namespace Org.BouncyCastle.Asn1
{
    [Serializable]
    public class Asn1Exception
        : System.IO.IOException
    {
        public Asn1Exception()
            : base()
        {
        }

        public Asn1Exception(
            string message)
            : base(message)
        {
        }


        public Asn1Exception(
            string message,
            Exception exception)
            : base(message, exception)
        {
        }
    }
}
