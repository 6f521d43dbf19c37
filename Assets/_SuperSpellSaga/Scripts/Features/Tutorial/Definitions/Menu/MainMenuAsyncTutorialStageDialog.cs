/*
 * Decides when a stage-bound asynchronous main-menu tutorial may start and when it may be skipped.
 * Both checks read the user from the global game state and return false when no user is loaded. It
 * starts while the player's current stage is the configured one, and it becomes skippable once the
 * player's current stage lies further along the map.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Stage Dialog")]
    public class MainMenuAsyncTutorialStageDialog : AMainMenuAsyncTutorial
    {
        [SerializeField] private StageDefinition stage;
        /// <summary>
        /// When true, starting also requires the user's points to reach the stage's Points. With
        /// Points 100, StagePoints 80 keeps the tutorial waiting and 100 lets it start.
        /// </summary>
        [SerializeField] private ObscuredBool hasStageCompleted;

        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null)
            {
                return false;
            }

            if (user.StageDefinitionId.Value == (int)stage.Id)
            {
                if (!hasStageCompleted || user.StagePoints >= stage.Points)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool CanBeSkipped()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null)
            {
                return false;
            }

            var db = GlobalContext.GetModel<GameDatabaseModel>().Database;
            var usersCurrentStage = db.GetStageDefinition(user.StageDefinitionId.Value);

            // A current stage id that the database does not resolve yields null and keeps the
            // tutorial unskippable.
            if (usersCurrentStage != null && usersCurrentStage.MapPoints > stage.MapPoints)
            {
                return true;
            }

            return false;
        }
    }
}
