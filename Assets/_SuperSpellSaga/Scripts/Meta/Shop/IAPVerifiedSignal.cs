using UnityEngine.Purchasing;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  /// <summary>
  /// Raised once the backend has verified a store purchase: the verification result, the store
  /// product, the package bought and whether it was a test payment.
  /// </summary>
  public class IAPVerifiedSignal : Signal<IAPResult, Product, IIAPPackage, bool>
  {
  }
}
