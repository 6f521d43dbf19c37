/*
 * Holds the reward granted by a purchase and a test-payment flag.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

    public class APResponse {

        public Reward Reward;

        public bool TestPayment;

    }

}
