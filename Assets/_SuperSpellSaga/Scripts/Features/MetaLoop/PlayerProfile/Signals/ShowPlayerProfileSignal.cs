/*
 * Declares a signal whose payload is a string and an EPlayerProfileTabs value. It adds no members
 * of its own to its base Signal.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Common;
using UnityUtilities.Communication.Signals.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals
{
    public class ShowPlayerProfileSignal : Signal<string, EPlayerProfileTabs>
    {
    
    }
}
