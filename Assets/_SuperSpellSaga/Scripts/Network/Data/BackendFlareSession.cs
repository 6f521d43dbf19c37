/*
 * Serializable session record: session id, IP-derived country and its user.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

    [Serializable]
    public class BackendFlareSession {

        public string sessionId;

        public string countryFromIp;

        public BackendFlareUser user;

    }
}
