/*
 * Signal type whose dispatches carry a SharedSpellDeck as their payload.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck
{
    public class ShowSpellDeckSignal : Signal<SharedSpellDeck>
    {
    }
}
