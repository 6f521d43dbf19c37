/*
 * Declares a signal whose dispatches carry a single Hero as payload.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals
{
    public class SpellDeckUpdatedSignal : Signal<Hero>
    {
        
    }
}
