/*
 * Signal type with no payload.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.GameRating
{
    public class RateGameSignal : Signal { }
}
