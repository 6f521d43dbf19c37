/*
 * Purchase response holding a test-payment flag and a result list, which the constructor starts
 * empty rather than null.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    public class IAPResponse
    {
        public bool TestPayment { get; set; }
        public List<IAPResult> IAPResultList { get; set; }

        public IAPResponse()
        {
            IAPResultList = new List<IAPResult>();
        }
    }
}
