/*
 * Declares a signal whose dispatches carry a single Reward value.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals
{
    public class UserModificationReceivedSignal : Signal<Reward>
    {
    }
}
