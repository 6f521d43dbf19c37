/*
 * Carries CurrencyAnimationData, which the currency bar controller forwards to its widget's
 * collect animator.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    public class AnimateCurrencyCollectionSignal : Signal<CurrencyAnimationData>
    {
    }
}
