/*
 * Serializable set of clan changes. status starts at -1, while requiredScore defaults to 0.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendClanModifyData
    {
        public BackendClanIcon icon;
        public string description;
        public string region;
        public int requiredScore;
        public int status = -1;
    }
}
