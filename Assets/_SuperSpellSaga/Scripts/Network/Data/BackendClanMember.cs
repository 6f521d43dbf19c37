/*
 * Serializable clan member entry with tag, score object, level and spell point request.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendClanMember
    {
        public string tag;
        public BackendPlayerScore scoreObject;
        public int level;
        public BackendSpellPointRequest spellPointRequest;
    }
}
