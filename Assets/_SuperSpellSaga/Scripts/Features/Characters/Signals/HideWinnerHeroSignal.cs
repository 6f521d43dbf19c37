/*
 * Payload-free signal; only the arena projector that won the match hides its hero on it.
 */
using GameUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Signals
{
    public class HideWinnerHeroSignal : Signal, ISignal
    {
    }
}
