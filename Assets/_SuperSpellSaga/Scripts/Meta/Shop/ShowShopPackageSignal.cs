/*
 * Signal carrying an ERewardType and an int value together.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    public class ShowShopPackageSignal : Signal<ERewardType,int>
    {
    }
}
