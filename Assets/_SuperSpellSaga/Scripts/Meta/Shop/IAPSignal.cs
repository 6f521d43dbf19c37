/*
 * Signal carrying store data, the store product and the package bought.
 */
using UnityEngine.Purchasing;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  public class IAPSignal : Signal<IAPData, Product, IIAPPackage>
  {
  }
}
