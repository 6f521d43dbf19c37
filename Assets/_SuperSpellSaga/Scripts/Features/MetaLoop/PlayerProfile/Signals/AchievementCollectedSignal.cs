/*
 * Declares a signal whose payload is a player stat type and an int. It adds no members to its base
 * Signal.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using UnityUtilities.Communication.Signals.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals
{
    public class AchievementCollectedSignal : Signal<EPlayerStatTypes,int>
    {
    
    }
}
