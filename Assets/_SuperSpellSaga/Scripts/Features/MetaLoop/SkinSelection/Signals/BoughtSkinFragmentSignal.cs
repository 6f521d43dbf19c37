/*
 * A signal carrying the Reward of a completed skin fragment purchase; SkinDialog dispatches it
 * after each successful buy.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection.Signals
{
    public class BoughtSkinFragmentSignal : Signal<Reward>
    {
    }
}
