/*
 * Builds the scripted step list for the second tutorial level in the same iterator style as level
 * 1. It adds UI loaded from asset paths: a progress step instantiated from a prefab, and guided
 * hint panels identified by localization-style keys, some with context panels or an execution
 * callback that shows a grid path. Input and waves are controlled step by step. WaitForCast polls
 * the cast model through IsCastingSpell, RunNextWave's steps are spliced into the main sequence
 * with foreach, and RunFinalAttackLogic repeats attack rounds inside a GroupedTutorialStep until
 * the opponent is killed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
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
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Levels
{
    [CreateAssetMenu(fileName = "TutorialSequence_Level2", menuName = "SuperSpellSaga/Tutorial/Level 2")]
    public class TutorialSequenceLevel2 : ATutorialSequenceDefinition
    {
        /// <summary>
        /// Asset path of the panel used as the first argument to every GuidedUiTutorialStep in this
        /// level.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;
        
        [SerializeField]
        private DialogueTutorialStep openingDialogue;
        
        /// <summary>
        /// Context panel passed only to the first hint, the one keyed to the opponent.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string opponentHintUI;

        /// <summary>
        /// Context panel passed only to the second hint, the one whose listener shows the spell
        /// path.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string spellHintUiPanelPrefab;

        /// <summary>
        /// Loaded through AssetLoadingService and instantiated each time the sequence runs.
        /// </summary>
        [SerializeField, AssetPath(typeof(ShowTutorialProgressTutorialStep))]
        private string showTutorialProgressPrefab;
        
        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            SuperSpellPlayer localPlayer = GlobalContext
                .GetModel<IPlayerModel>().GetLocalPlayer();
            SuperSpellPlayer opponent =
                GlobalContext.GetService<PlayerService>()
                    .GetOpponentOfLocalPlayer();

            yield return new SetAutoWaveSpawningTutorialStep(false);
            yield return new SetBotPauseTutorialStep(true);
            yield return new SetPlayerInputAllowedTutorialStep(false);  // because initially the game is paused
            
            openingDialogue.SetStartDialogueCondition(() => GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning);
            yield return openingDialogue;
            yield return new SetGridSpellDetailsEnabledTutorialStep(false);

            // Instantiate clones the loaded asset, so Configure changes the copy and leaves the
            // loaded asset as it is.
            var progressStep = Object.Instantiate(GlobalContext.GetService<AssetLoadingService>()
                .LoadAsset<ShowTutorialProgressTutorialStep>(showTutorialProgressPrefab));
            progressStep.Configure("tutorial_lvl2_title", 1);
            yield return progressStep;
            
            yield return new DelayTutorialStep(0.5f);
            yield return CustomTutorialStep.Create(
                () =>
                {
                    GlobalContext.GetSignal<SetLevelUpAnimationEnabledSignal>().Dispatch(false);
                });

            yield return new GuidedUiTutorialStep(uiPanelPrefab, 
                "tutorial_lvl2_hint1_title", 
                "tutorial_lvl2_hint1_text",
                opponentHintUI);

            yield return new SetPlayerInputAllowedTutorialStep(false);
            yield return new SpawnNextWaveTutorialStep();
            
            yield return new DelayTutorialStep(1.5f);
            // The two nulls fill the optional arguments so the named executionListener can be set;
            // the listener dispatches a three-cell path from (1,1) to (2,0) when the step runs.
            yield return new GuidedUiTutorialStep(uiPanelPrefab, 
                "tutorial_lvl2_hint2_title", 
                "tutorial_lvl2_hint2_text",
                spellHintUiPanelPrefab, 
                null, 
                null,
                executionListener: () =>
                {
                    GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                    {
                        new GridCoordinates(1, 1),
                        new GridCoordinates(2, 1),
                        new GridCoordinates(2, 0),
                    }, 1.0f, 5.0f));
                });
            
            // Continues as soon as the cast model reports a spell being cast for the local player,
            // not when the cast ends; the arrow is then hidden and input blocked.
            yield return new GroupedTutorialStep(WaitForCast());
            yield return new HideGridArrowTutorialStep();
            yield return new SetPlayerInputAllowedTutorialStep(false);
            
            yield return new WaitForPlayerDamagedTutorialStep(opponent);
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(1.5f);
            // Shows a five-cell path before the third hint panel appears.
            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                {
                    new GridCoordinates(0, 0),
                    new GridCoordinates(0, 1),
                    new GridCoordinates(1, 1),
                    new GridCoordinates(2, 1),
                    new GridCoordinates(2, 0),
                }, 1.0f, 2.0f));
            });
            
            yield return new GuidedUiTutorialStep(uiPanelPrefab, 
                "tutorial_lvl2_hint3_title", 
                "tutorial_lvl2_hint3_text");

            // RunNextWave's steps are yielded one by one into this sequence; the lambda runs as
            // its OnSpawnWave callback and shows a three-cell path from (3,2) to (3,0) after that
            // wave spawns.
            foreach (var step in RunNextWave(localPlayer, opponent, () =>
            {
                GlobalContext.GetSignal<ShowGridPathSignal>()
                    .Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                    {
                        new GridCoordinates(3, 2),
                        new GridCoordinates(3, 1),
                        new GridCoordinates(3, 0),
                    }, 1.0f, 0.5f));
            }))
            {
                yield return step;
            }
            yield return new SetPlayerInputAllowedTutorialStep(true);
            yield return new SetPlayerInputAllowedTutorialStep(false);
            
            yield return new WaitForPlayerDamagedTutorialStep(opponent);
            yield return new DelayTutorialStep(1.0f);
            
            // repeat the final attack until the opponent is killed
            yield return new GroupedTutorialStep(RunFinalAttackLogic(controller, localPlayer, opponent));
        }

        /// <summary>
        /// Checks IsCastingSpell and yields null between checks until it returns true; if a spell
        /// is already being cast, it ends without yielding.
        /// </summary>
        private IEnumerator WaitForCast()
        {
            bool isCastingSpell = false;

            while (!isCastingSpell)
            {
                isCastingSpell = IsCastingSpell();
                if (!isCastingSpell)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Same loop as level 1, but each round shows a two-cell path from (0,0) to (0,1) and has
        /// no HideGridArrow step; it runs zero rounds if the opponent is already killed.
        /// </summary>
        private IEnumerator RunFinalAttackLogic(ITutorialController controller, SuperSpellPlayer localPlayer, SuperSpellPlayer opponent)
        {
            while (!opponent.IsKilled)
            {
                yield return new SpawnNextWaveTutorialStep().Execute(null);
                yield return new DelayTutorialStep(1.5f).Execute(null);
                
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new GridCoordinates[]
                {
                    new GridCoordinates(0, 0),
                    new GridCoordinates(0, 1),
                }, 1.0f, 3.0f));
                
                yield return new SetPlayerInputAllowedTutorialStep(true).Execute(null);
                yield return new WaitForSpellCastTutorialStep().Execute(null);
                yield return new SetPlayerInputAllowedTutorialStep(false).Execute(null);
                yield return new WaitForPlayerDamagedTutorialStep(opponent).Execute(null);
                yield return new DelayTutorialStep(1.0f).Execute(null);
            }
        }

        /// <summary>
        /// Waits for the player's cast, blocks input, waits for opponent damage, then spawns the
        /// next wave. The callback is wrapped in a CustomTutorialStep so it runs at that point in
        /// the sequence rather than when the iterator is built. With the default null, the
        /// null-conditional call makes that step do nothing.
        /// </summary>
        private IEnumerable<ITutorialStep> RunNextWave(SuperSpellPlayer localPlayer, SuperSpellPlayer opponent, Action OnSpawnWave = null)
        {
            yield return new WaitForSpellCastTutorialStep();
            yield return new HideGridArrowTutorialStep();
            yield return new SetPlayerInputAllowedTutorialStep(false);
            
            yield return new WaitForPlayerDamagedTutorialStep(opponent);
            yield return new DelayTutorialStep(0.5f);
            
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(1.5f);
            
            yield return CustomTutorialStep.Create(() =>
            {
                OnSpawnWave?.Invoke();
            });
            
            // IsCastingSpell is passed as a method-group predicate to this hint step, the only
            // guided step here that receives one.
            yield return new GuidedUiTutorialStep(uiPanelPrefab, 
                "tutorial_lvl2_hint5_title", 
                "tutorial_lvl2_hint5_text",
                null,
                null,
                IsCastingSpell);
        }

        /// <summary>
        /// Reads the local player again on each call and reports true while the cast model returns
        /// a non-null casting spell for that player.
        /// </summary>
        private bool IsCastingSpell()
        {
            SuperSpellPlayer localPlayer = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            return GlobalContext.GetModel<IMatchCastModel>().GetCastingSpell(localPlayer) != null;
        }
    }
}
