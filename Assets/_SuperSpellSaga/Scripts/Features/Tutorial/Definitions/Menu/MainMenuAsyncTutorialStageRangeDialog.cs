/*
 * Starts an asynchronous main-menu tutorial while the player's map progress lies within a stage
 * range, and allows skipping once progress passes the end of that range. Progress is the current
 * stage's MapPoints plus the user's StagePoints, computed the same way in both checks.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Stage Range Dialog")]
    public class MainMenuAsyncTutorialStageRangeDialog : AMainMenuAsyncTutorial
    {
        [SerializeField] private StageDefinition startStage;
        [SerializeField] private StageDefinition endStage;

        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null)
            {
                return false;
            }

            var visitedMapPoints = user.StagePoints + GlobalContext.GetService<MapProgressService>().GetCurrentStage().MapPoints;
            // Take a start MapPoints of 200 and an end stage with MapPoints 500 and Points 50. A
            // player at MapPoints 480 with 30 points has 510 and qualifies; exactly 550 still
            // qualifies, and 551 does not. A null endStage leaves the range open at the top.
            if (visitedMapPoints >= this.startStage.MapPoints &&
                (this.endStage == null || visitedMapPoints <= (this.endStage.MapPoints + this.endStage.Points)))
            {
                return true;
            }

            return false;
        }

        public override bool CanBeSkipped()
        {
            // Without an endStage the range has no end, so the tutorial is never skippable.
            if (this.endStage != null)
            {
                var user = GlobalContext.GetModel<IGameState>().User;
                if (user == null)
                {
                    return false;
                }

                var visitedMapPoints = user.StagePoints + GlobalContext.GetService<MapProgressService>().GetCurrentStage().MapPoints;
                if (visitedMapPoints > this.endStage.Points + this.endStage.MapPoints)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
