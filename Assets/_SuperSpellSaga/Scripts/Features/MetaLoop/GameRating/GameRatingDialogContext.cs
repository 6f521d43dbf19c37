/*
 * Carries the callback that GameRatingDialog invokes with true when the player rates and false
 * otherwise.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.GameRating
{
    public class GameRatingDialogContext : IDialogContext
    {
        public Action<bool> Callback;
    }
}
