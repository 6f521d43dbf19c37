// Stand-in for BestHTTP's bundled TLS (BouncyCastle): the fatal-alert failure type the game checks for.
using System;

namespace BestHTTP.SecureProtocol.Org.BouncyCastle.Crypto.Tls
{
    public class TlsFatalAlert : Exception
    {
        private readonly byte alertDescription;

        public TlsFatalAlert(byte alertDescription)
            : base("TLS fatal alert: " + alertDescription)
        {
            this.alertDescription = alertDescription;
        }

        public virtual byte AlertDescription
        {
            get { return alertDescription; }
        }
    }
}
