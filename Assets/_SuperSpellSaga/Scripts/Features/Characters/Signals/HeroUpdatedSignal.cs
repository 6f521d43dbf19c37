/*
 * Signal that carries a Hero as its payload, for listeners reacting to hero updates.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using GameUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Signals
{
    public class HeroUpdatedSignal : Signal<Hero>, ISignal
    {
    }
}
