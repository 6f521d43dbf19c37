/*
 * Defines a tutorial asset that becomes ready once the configured hero is present and unlocked. It
 * can be skipped only when it is ready and one of two things holds. Either that hero already has
 * progress (level above 1 or any XP), or the number of unlocked heroes exceeds a positive
 * maxUnlockHeroCount. Subclasses inherit both fields and both checks.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Hero Unlock Dialog")]
    public class MainMenuAsyncTutorialHeroUnlockedDialog : AMainMenuAsyncTutorial
    {
        // PRIVATE MEMBERS

        [SerializeField]
        protected CharacterDefinition hero;

        /// <summary>
        /// Stored as an ObscuredInt. Any value of 0 or below, including the default -1, turns off
        /// the count rule in CanBeSkipped.
        /// </summary>
        [SerializeField]
        protected ObscuredInt maxUnlockHeroCount = -1;

        // ITutorialSequenceDefinition

        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null)
            {
                return false;
            }

            foreach (var hero in user.HeroStorage.GetHeroes())
            {
                if (hero.Definition.Id == this.hero.Id && !hero.IsLocked())
                {
                    return true;
                }
            }

            return false;
        }

        public override bool CanBeSkipped()
        {
            if(!this.IsReadyToStart())
            {
                return false;
            }

            var user = GlobalContext.GetModel<IGameState>().User;

            if (user == null)
            {
                return false;
            }

            var unlockedCount = 0;

            foreach (var hero in user.HeroStorage.GetHeroes())
            {
                if (!hero.IsLocked())
                {
                    unlockedCount++;
                }

                if (hero.Definition.Id == this.hero.Id)
                {
                    if (hero.Level > 1 || hero.Xp > 0)
                    {
                        return true;
                    }
                }
            }

            // Example: with a limit of 3, four unlocked heroes cause a skip and three do not. The
            // count may stop early if the hero-progress check returns first.
            if (this.maxUnlockHeroCount > 0 && unlockedCount > this.maxUnlockHeroCount)
            {
                return true;
            }

            return false;
        }
    }
}
