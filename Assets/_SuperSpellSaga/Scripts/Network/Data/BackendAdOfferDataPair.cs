/*
 * Serializable pair of a reward definition id and its remaining time.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendAdOfferDataPair
    {
        public int rewardDefinitionId;
        public int timeLeft;
    }
}
