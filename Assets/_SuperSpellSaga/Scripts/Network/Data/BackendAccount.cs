/*
 * Serializable account record with linked login ids, plus account level and status, all kept as
 * strings.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendAccount
    {
        public string facebookEmail;
        public string gameCenterId;
        public string googleId;
        public string accountLevel;
        public string accountStatus;
    }
}
