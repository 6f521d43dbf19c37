using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    /// <summary>
    /// Shop service is initialized
    /// </summary>
    public class ShopServiceInitialized : Signal
    {
    }
}
