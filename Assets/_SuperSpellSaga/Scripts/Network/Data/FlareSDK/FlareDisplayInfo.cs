/*
 * Serializable display data for a product, holding one icon string.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data.FlareSDK {

    [Serializable]
    public class FlareDisplayInfo {
        public string icon;
    }

}
