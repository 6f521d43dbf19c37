/*
 * Serializable pair of a platform user id and a password.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

    [Serializable]
    public class BackendFlareUser {

        public string platformUserId;

        public string password;

    }

}
