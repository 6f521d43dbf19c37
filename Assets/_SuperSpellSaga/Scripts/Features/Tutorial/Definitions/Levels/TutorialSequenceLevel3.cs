/*
 * Builds the third tutorial level as an iterator of steps for the tutorial controller. Because it
 * is an iterator, its body runs only as the sequence is enumerated. That body includes the player
 * lookups, the dialogue condition and the progress-panel instantiation.
 * TutorialController.RegisterSteps enumerates a sequence fully when it registers it, so these run
 * then and not when each step executes. The level first freezes waves, the bot and input, then
 * plays the dialogue and the progress panel. It then guides a spell cast and a shield cast, each
 * on its own wave, shows a scripted bot move and a last hint, and returns to normal play until
 * either player dies.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Levels
{
    /// <summary>
    /// Lets this definition be created as an asset from the editor's Create menu; the serialized
    /// fields below are filled in on that asset.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialSequence_Level3", menuName = "SuperSpellSaga/Tutorial/Level 3")]
    public class TutorialSequenceLevel3 : ATutorialSequenceDefinition
    {
        /// <summary>
        /// Asset path of the panel shared by all three guided hints in this level.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPath;

        /// <summary>
        /// Serialized step instance; its start condition is replaced every time the steps are
        /// built.
        /// </summary>
        [SerializeField]
        private DialogueTutorialStep openingDialogue;

        /// <summary>
        /// Path of the progress step; it is loaded and then instantiated, so Configure changes a
        /// copy and not the loaded asset.
        /// </summary>
        [SerializeField, AssetPath(typeof(ShowTutorialProgressTutorialStep))]
        private string showTutorialProgressPrefab;

        [SerializeField, AssetPath(typeof(ShowTutorialProgressTutorialStep))]
        private string showTutorialStep;

        /// <summary>
        /// Context panel for the first (spell) hint.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string spellHintPanelPrefab;

        /// <summary>
        /// Context panel for the second (shield) hint, which has no image.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string castShieldContextPrefab;

        /// <summary>
        /// Image shown with the first hint.
        /// </summary>
        [SerializeField, AssetPath(typeof(RectTransform))]
        private string elementsImagePrefab;

        /// <summary>
        /// The controller argument is captured by the completion callback of the shield hint below.
        /// </summary>
        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controllers)
        {
            var _ = new object();
            // Both players are looked up once, when enumeration begins, and shared by the shield
            // condition and WaitForMatchEnd.
            var localPlayer = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            var opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();

            // With automatic waves, the bot and input all off, only the scripted steps below
            // advance the match.
            yield return new SetAutoWaveSpawningTutorialStep(false);
            yield return new SetBotPauseTutorialStep(true);
            yield return new SetPlayerInputAllowedTutorialStep(false);

            // Holds the dialogue back until the match state reports it is running.
            openingDialogue.SetStartDialogueCondition(() => GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning);
            yield return openingDialogue;

            // Grid spell details stay hidden through the guided part and are turned back on only
            // after the match ends.
            yield return new SetGridSpellDetailsEnabledTutorialStep(false);
            var showTutorialStep =
                Object.Instantiate(
                    GlobalContext.GetService<AssetLoadingService>().LoadAsset<ShowTutorialProgressTutorialStep>(showTutorialProgressPrefab));
            showTutorialStep.Configure("tutorial_lvl3_title",2);
            yield return showTutorialStep;

            // Each guided wave follows the same pattern: spawn, wait 1.5 s, show a path animation,
            // then the hint.
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(1.5f);

            // Animates the path from cell (1, 1) to (1, 0) for the spell hint.
            yield return CustomTutorialStep.Create(() => { GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new[] { new GridCoordinates(1, 1), new GridCoordinates(1, 0) }, 1f, 3f)); });
            //spell
            yield return new GuidedUiTutorialStep(uiPanelPath, "tutorial_lvl3_hint1_title", "tutorial_lvl3_hint1_text", spellHintPanelPrefab, elementsImagePrefab,IsCastingSpell);
            // Input is off again once the spell hint completes, and a 2.5 s pause follows before
            // the shield wave.
            yield return new SetPlayerInputAllowedTutorialStep(false);
            yield return new DelayTutorialStep(2.5f);

            //shield
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(1.5f);

            // Animates a three-cell path from (0, 2) through (0, 1) to (0, 0) for the shield hint.
            yield return CustomTutorialStep.Create(() => { GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new[] { new GridCoordinates(0, 2), new GridCoordinates(0, 1), new GridCoordinates(0, 0) }, 1f, 1f)); });
            // The hint counts as done at any stage of a cast: a spell queued, being cast, or
            // already active as an effect on the local player.
            yield return new GuidedUiTutorialStep(uiPanelPath, "tutorial_lvl3_hint2_title", "tutorial_lvl3_hint2_text", castShieldContextPrefab,null,
                                                  () => GlobalContext.GetModel<IActiveSpellEffectModel>()
                                                                     .HasActiveSpellEffect(localPlayer)
                                                 || GlobalContext.GetModel<IMatchCastModel>()
                                                                  .GetCastingSpell(localPlayer) != null
                                                 || GlobalContext.GetModel<IMatchCastModel>()
                                                                  .GetNextQueuedSpell(localPlayer) != null, () => new SetPlayerInputAllowedTutorialStep(true).Execute(controllers));
            
            // After the shield hint, the path arrow is removed and the bot plays a scripted move
            // from (1, 0) to (0, 0) on a new wave.
            yield return new HideGridArrowTutorialStep();
            yield return new SpawnNextWaveTutorialStep();
            yield return new BotInputTutorialStep(0.01f, new GridCoordinates(1, 0), new GridCoordinates(0, 0));
            // Gives the bot move 4.5 s to play out before the final wave.
            yield return new DelayTutorialStep(4.5f);

            //bot
            yield return new SpawnNextWaveTutorialStep();
            // Last hint, with no context panel, image or completion condition.
            yield return new GuidedUiTutorialStep(uiPanelPath, "tutorial_lvl3_hint3_title", "tutorial_lvl3_hint3_text");
            
            // Back to normal play: automatic waves and the bot resume.
            yield return new SetAutoWaveSpawningTutorialStep(true);
            yield return new SetBotPauseTutorialStep(false);

            // Wraps WaitForMatchEnd as a step, so no later step runs until one player is killed.
            yield return new GroupedTutorialStep(WaitForMatchEnd(localPlayer, opponent));
            yield return new SetGridSpellDetailsEnabledTutorialStep(true);
        }

        /// <summary>
        /// Polls once per frame and ends when either player is killed; if one is already dead, it
        /// ends at once without waiting a frame.
        /// </summary>
        private IEnumerator WaitForMatchEnd(SuperSpellPlayer localPlayer, SuperSpellPlayer opponent)
        {
            while (!opponent.IsKilled && !localPlayer.IsKilled)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Looks the local player up on every call; it is true only while a spell is being cast, so
        /// a queued or finished spell does not count.
        /// </summary>
        private bool IsCastingSpell()
        {
            var localPlayer = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            return GlobalContext.GetModel<IMatchCastModel>().GetCastingSpell(localPlayer) != null;
        }
    }
}
