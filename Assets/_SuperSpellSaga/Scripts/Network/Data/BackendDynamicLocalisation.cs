/*
 * Serializable localised text entry identified by key, version and language.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendDynamicLocalisation
    {
        public string key;
        public string version;
        public string language;
        public string text;
    }
}
