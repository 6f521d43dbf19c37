/*
 * Signal that delivers an ArenaDefinition as its payload to its listeners.
 */
using GameUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena
{
    public class ArenaCreatedSignal : Signal<ArenaDefinition>, ISignal
    {
    }
}
