/*
 * Signal type that carries two shop packages as its arguments.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Signals
{
    public class ReplaceShopPackageSignal : Signal<IShopPackage, IShopPackage>
    { }
}
