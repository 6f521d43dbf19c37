/*
 * Signal carrying whether the player chose to rate the game.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.GameRating
{
    public class GameRatingResponseSignal : Signal<bool> { }
}
