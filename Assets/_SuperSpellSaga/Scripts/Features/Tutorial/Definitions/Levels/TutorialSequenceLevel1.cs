/*
 * Builds the scripted step list for the first tutorial level as a C# iterator, so the code between
 * two yields runs only when the caller advances the enumerator. It first turns off automatic wave
 * spawning, pauses the bot and blocks player input. It then plays the opening dialogue once the
 * match is running. After that it repeats a pattern: spawn a wave, wait, show a grid path, wait
 * for the player's cast, then either wait for damage or let the bot attack through
 * BotInputTutorialStep. Both players are looked up once and shared by the wait-for-damage steps,
 * and the sequence ends with a RunFinalAttackLogic loop that continues until the opponent is
 * killed.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Levels
{
    /// <summary>
    /// CreateAssetMenu lets this sequence be created as an asset from the editor's Create menu
    /// under the given path.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialSequence_Level1", menuName = "SuperSpellSaga/Tutorial/Level 1")]
    public class TutorialSequenceLevel1 : ATutorialSequenceDefinition
    {
        /// <summary>
        /// Dialogue step assigned in the inspector; its start condition is attached at run time in
        /// GetTutorialSteps rather than serialized.
        /// </summary>
        [SerializeField]
        private DialogueTutorialStep openingDialogue;

        /// <summary>
        /// Yielded after the bot's long attack has damaged the local player, with no start
        /// condition set here.
        /// </summary>
        [SerializeField]
        private DialogueTutorialStep finalDialogue;
        
        public override IEnumerable<ITutorialStep> GetTutorialSteps(
            ITutorialController controller)
        {
            // Because this method is an iterator, both players are resolved when enumeration
            // begins, not when GetTutorialSteps is called.
            SuperSpellPlayer localPlayer = GlobalContext
                .GetModel<IPlayerModel>().GetLocalPlayer();
            SuperSpellPlayer opponent =
                GlobalContext.GetService<PlayerService>()
                    .GetOpponentOfLocalPlayer();

            yield return new SetAutoWaveSpawningTutorialStep(false);
            yield return new SetBotPauseTutorialStep(true);
            yield return new SetPlayerInputAllowedTutorialStep(false);  // because initially the game is paused
            
            // The condition is set on the serialized step object just before it is yielded, so the
            // dialogue waits until the match state reports it is running.
            openingDialogue.SetStartDialogueCondition(() => GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning);
            yield return openingDialogue;
            yield return new SetGridSpellDetailsEnabledTutorialStep(false);
            
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(2.0f);
            yield return CustomTutorialStep.Create(
                () =>
                {
                    GlobalContext.GetSignal<SetLevelUpAnimationEnabledSignal>().Dispatch(false);
                });

            // Input is enabled and the hint path is dispatched in the same step, so the path
            // appears at the moment the player is allowed to act; this path visits five cells from
            // (1,1) to (3,1).
            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(true);
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                {
                    new GridCoordinates(1, 1),
                    new GridCoordinates(1, 0),
                    new GridCoordinates(2, 0),
                    new GridCoordinates(3, 0),
                    new GridCoordinates(3, 1)
                }, 1.5f, 0.0f));
            });
            
            GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(false);
            
            // The arrow is hidden only after a cast is detected, and the opponent's damage is
            // awaited before the next wave.
            yield return new WaitForSpellCastTutorialStep();
            yield return new HideGridArrowTutorialStep();
            yield return new WaitForPlayerDamagedTutorialStep(opponent);
            
            yield return new DelayTutorialStep(1.0f);
            
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(1.5f);

            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(true);
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                {
                    new GridCoordinates(1, 0),
                    new GridCoordinates(1, 1),
                }, 1.5f, 0.0f));
            });
            
            yield return new WaitForSpellCastTutorialStep();
            yield return new HideGridArrowTutorialStep();
            
            // The bot traces a three-cell path starting at (1,1), and the sequence then waits for
            // a block.
            yield return new BotInputTutorialStep(0,
                new GridCoordinates(1, 1),
                new GridCoordinates(1, 0),
                new GridCoordinates(2, 0));
            
            yield return new WaitForBlockTutorialStep();
            
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(1.0f);

            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(true);
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                {
                    new GridCoordinates(0, 0),
                    new GridCoordinates(1, 0),
                    new GridCoordinates(2, 0),
                    new GridCoordinates(2, 1)
                }, 1.5f, 0.0f));
            });
            
            yield return new WaitForSpellCastTutorialStep();
            yield return new HideGridArrowTutorialStep();
            // Player input is turned off before the bot's twelve-cell input, and the sequence
            // resumes only once the local player has been damaged.
            yield return new SetPlayerInputAllowedTutorialStep(false);

            // The inline comments give the direction of each move along the twelve-cell path from
            // (3,0) to (0,0).
            yield return new BotInputTutorialStep(0.025f,
                new GridCoordinates(3, 0), // right
                new GridCoordinates(3, 1), // up
                new GridCoordinates(3, 2),
                new GridCoordinates(3, 3),
                new GridCoordinates(2, 3), 
                new GridCoordinates(2, 2),
                new GridCoordinates(2, 1),
                new GridCoordinates(2, 0),
                new GridCoordinates(1, 0), // left
                new GridCoordinates(1, 1), // up
                new GridCoordinates(0, 1), // left
                new GridCoordinates(0, 0)); // down
            
            yield return new WaitForPlayerDamagedTutorialStep(localPlayer);
            yield return new DelayTutorialStep(1.5f);
            yield return finalDialogue;
            
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(1.5f);
            
            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(true);
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                {
                    new GridCoordinates(0, 0),
                    new GridCoordinates(0, 1),
                }, 1.5f, 0.0f));
            });
            
            yield return new WaitForSpellCastTutorialStep();
            yield return new HideGridArrowTutorialStep();

            // A shorter three-cell bot input, whose first argument is 0.25f here instead of
            // 0.025f; the local player's damage is awaited next.
            yield return new BotInputTutorialStep(0.25f, 
                new GridCoordinates(1, 0), 
                new GridCoordinates(0, 0),
                new GridCoordinates(0, 1));
            
            yield return new WaitForPlayerDamagedTutorialStep(localPlayer);
            // The final loop is wrapped in a single grouped step, so grid spell details are
            // re-enabled only once the controller moves past it.
            yield return new GroupedTutorialStep(RunFinalAttackLogic(localPlayer, opponent));
            
            yield return new SetGridSpellDetailsEnabledTutorialStep(true);
        }

        /// <summary>
        /// Repeats attack rounds while the opponent is alive; because the check comes at the top of
        /// the loop, it runs zero rounds if the opponent is already killed. Each round executes the
        /// steps directly and yields their results in a fixed order: spawn, wait 1.5 s, show a
        /// four-cell path along (0,0)–(3,0), allow input, wait for a cast, hide the arrow, block
        /// input, then wait for opponent damage.
        /// </summary>
        private IEnumerator RunFinalAttackLogic(SuperSpellPlayer localPlayer, SuperSpellPlayer opponent)
        {
            while (!opponent.IsKilled)
            {
                yield return new SpawnNextWaveTutorialStep().Execute(null);
                yield return new DelayTutorialStep(1.5f).Execute(null);
                
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                {
                    new GridCoordinates(0, 0),
                    new GridCoordinates(1, 0),
                    new GridCoordinates(2, 0),
                    new GridCoordinates(3, 0),
                }, 1.5f, 0.0f));
                
                yield return new SetPlayerInputAllowedTutorialStep(true).Execute(null);
                yield return new WaitForSpellCastTutorialStep().Execute(null);
                yield return new HideGridArrowTutorialStep().Execute(null);
                yield return new SetPlayerInputAllowedTutorialStep(false).Execute(null);
                yield return new WaitForPlayerDamagedTutorialStep(opponent).Execute(null);
                yield return new DelayTutorialStep(1.0f).Execute(null);
            }
        }
    }
}
