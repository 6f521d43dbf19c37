/*
 * Sets one currency's displayed amount, unless that currency is mid-transition on the widget.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    public class UpdateCurrencySignal : Signal<ERewardType, int>
    {
    }
}
