/*
 * Unlocks a feature when the user has collected keys, or when at least one hero that isn't locked
 * has zero keys; otherwise it reports LOCKED.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Entities;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Barriers
{
    public class HeroKeyFeatureBarrier : IFeatureBarrier
    {
        public EFeatureStatus GetFeatureStatus(User user)
        {
            if (user.HasCollectedKeys || HasHeroWithoutKeys())
                return EFeatureStatus.UNLOCKED;
            return EFeatureStatus.LOCKED;
        }

        private bool HasHeroWithoutKeys()
        {
            // Heroes come from the global game state's user, not from the user passed to
            // GetFeatureStatus.
            IGameState gameState = GlobalContext.GetModel<IGameState>();
            System.Collections.Generic.List<Hero> heroes = gameState.User.HeroStorage.GetHeroes();

            foreach (Hero hero in heroes)
            {
                // Locked heroes are skipped. Example: two unlocked heroes with 2 and 0 keys give
                // true; if only the 0-key hero is locked, the result is false.
                if (hero.IsLocked())
                    continue;
                if (hero.Keys == 0)
                    return true;
            }

            return false;
        }
    }
}
