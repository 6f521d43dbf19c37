/*
 * Serializable product list plus a string-to-string placement map.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data.FlareSDK {

    [Serializable]
    public class FlareInAppProducts {

        public List<FlareProduct> products;

        public Dictionary<string, string> placement;

    }
}
