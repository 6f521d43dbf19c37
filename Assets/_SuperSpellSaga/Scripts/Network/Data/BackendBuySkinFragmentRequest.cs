/*
 * Serializable payload with a hero id, a skin id and an amount.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendBuySkinFragmentRequest
    {
        public string heroId;
        public int skinId;
        public int amount;
    }
}
