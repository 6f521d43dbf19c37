/*
 * A serializable result for one purchased product: the product and transaction ids, a tracking
 * price, the granted reward, and the test and error flags.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
    [Serializable]
    public class BackendIAPResult {

        public string productId;
        public string transactionId;
        public float trackingPrice;
        public BackendRewardResult reward;
        public bool isTestPayment;
        public bool error;
        
    }
}
