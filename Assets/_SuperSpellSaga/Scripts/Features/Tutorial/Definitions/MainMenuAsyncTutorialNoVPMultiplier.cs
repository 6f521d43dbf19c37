/*
 * Main-menu async tutorial asset that adds a start condition based on the local user's victory
 * point multiplier and score. Its step order comes entirely from AMainMenuAsyncTutorial.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Events;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/No VP Multiplier")]
    public class MainMenuAsyncTutorialNoVPMultiplier : AMainMenuAsyncTutorial
    {
        /// <summary>
        /// Optional stage whose MapPoints act as a score threshold; when it is null, the score
        /// check in IsReadyToStart is skipped.
        /// </summary>
        [SerializeField] private StageDefinition blockStageDefinition;

        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            // No user model means the tutorial cannot start yet.
            if (user == null)
            {
                return false;
            }

            // A multiplier above 2 blocks the tutorial outright; 2.5 returns false, while exactly
            // 2 passes this check.
            if (user.VictoryPointMultiplier.Value > 2)
            {
                return false;
            }

            // Only a multiplier of at most 1.01 is held back by score; e.g. MapPoints 500 with
            // score 300 returns false. Multipliers between 1.01 and 2 skip this check.
            if (user.VictoryPointMultiplier.Value <= 1.01f && blockStageDefinition != null && blockStageDefinition.MapPoints > user.Score.Score.Value)
            {
                return false;
            }

            return true;
        }
    }
}
