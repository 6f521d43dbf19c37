/*
 * Condition asset that passes when the local user's hero with the configured id has at least the
 * required level, reading the global game state on each check.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets.GameToolBox.UnityUtilities.Conditions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Conditions
{
    [CreateAssetMenu(fileName = "Condition_HeroLevel", menuName = "SuperSpellSaga/Meta/Conditions/Hero Level")]
    public class HeroLevelConditionDefinition : ConditionDefinition
    {
        [SerializeField]
        private int heroId;

        [SerializeField]
        private int requiredLevel;

        public override bool IsFullfilled()
        {
            IGameState gameState = GlobalContext.GetModel<IGameState>();
            Characters.Models.Hero hero = gameState.User.HeroStorage.GetHero(heroId);
            // A hero the user does not have comes back null and fails; with requiredLevel 5, a
            // level 5 hero passes and level 4 fails.
            return hero != null && hero.Level >= requiredLevel;
        }
    }
}
