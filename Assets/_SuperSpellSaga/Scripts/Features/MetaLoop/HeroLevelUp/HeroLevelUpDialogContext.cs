/*
 * Carries the hero the level-up dialog displays and an optional callback that the dialog invokes
 * when its hide state ends.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroLevelUp
{
    public class HeroLevelUpDialogContext : IDialogContext
    {
        public Hero Character { get; set; }
        public Action ClosedCallback;
    }
}
