/*
 * Signal that carries a list of IAP packages.
 */
using System.Collections.Generic;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
  public class LoadedIAPPackages : Signal<List<IIAPPackage>>
  {
  }
}
