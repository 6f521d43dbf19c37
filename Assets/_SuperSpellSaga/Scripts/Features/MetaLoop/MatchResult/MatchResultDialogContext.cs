/*
 * Carries the data MatchResultDialog reads when it opens. MatchResult selects the widget,
 * GameMode.WithRewards decides whether a reward is shown, and Hero goes to the intro.
 * ResultShownCallback runs when the widget reports it has finished.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.EndBehavior;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Galbezo.Scripts.Scenegraph.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class MatchResultDialogContext : IDialogContext
    {
        public EMatchResults MatchResult { get; set; }
        public IGameMode GameMode { get; set; }
        public Hero Hero { get; set; }
        public Action ResultShownCallback;
    }
}
