/*
 * Signal whose payload is the player who lacked mana to cast.
 */
using UnityEngine;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Signals
{
    public class NoManaForSpellCastSignal : Signal<SuperSpellPlayer>
    {
    }
}
