/*
 * Builds the fourth tutorial level's steps. The opening matches the earlier levels: it freezes
 * waves, the bot and input, then plays the dialogue and the progress panel. It then shows two
 * category hints and turns waves back on. Three rounds of level-up guidance built by
 * ScheduleLevelupGuidance follow, taking the local player to levels 2, 3 and 4 after 1, 2 and 2
 * casts. Each round waits for the casts and grants just enough XP for the next level. It then
 * pauses waves and the bot to show a hint and resumes play. The local player is resolved once and
 * shared by all three rounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Levels
{
    [CreateAssetMenu(fileName = "TutorialSequence_Level4", menuName = "SuperSpellSaga/Tutorial/Level 4")]
    public class TutorialSequenceLevel4 : ATutorialSequenceDefinition
    {
        /// <summary>
        /// Panel used by every guided hint here, including those built inside
        /// ScheduleLevelupGuidance, which reads this field directly.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;

        [SerializeField]
        private DialogueTutorialStep openingDialogue;

        [SerializeField, AssetPath(typeof(ShowTutorialProgressTutorialStep))]
        private string showTutorialProgressPrefab;

        /// <summary>
        /// Context panel used for all five hints in this level.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string contextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string spellCategoryContextPrefab;

        /// <summary>
        /// Image shown with both opening category hints.
        /// </summary>
        [SerializeField, AssetPath(typeof(RectTransform))]
        private string allCategoriesImagePrefab;

        /// <summary>
        /// Each of these three images goes with one level-up round: advanced for level 2, elite for
        /// level 3, ultimate for level 4.
        /// </summary>
        [SerializeField, AssetPath(typeof(RectTransform))]
        private string advancedImagePrefab;

        [SerializeField, AssetPath(typeof(RectTransform))]
        private string eliteImagePrefab;

        [SerializeField, AssetPath(typeof(RectTransform))]
        private string ultimateImagePrefab;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            var _ = new object();
            // Resolved once when enumeration begins and passed into every level-up round.
            var localPlayer = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            var opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();

            yield return new SetAutoWaveSpawningTutorialStep(false);
            yield return new SetBotPauseTutorialStep(true);
            yield return new SetPlayerInputAllowedTutorialStep(false);

            openingDialogue.SetStartDialogueCondition(() => GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning);
            yield return openingDialogue;

            yield return new SetGridSpellDetailsEnabledTutorialStep(false);
            var showTutorialStep =
                Object.Instantiate(
                    GlobalContext.GetService<AssetLoadingService>().LoadAsset<ShowTutorialProgressTutorialStep>(showTutorialProgressPrefab));
            // The progress step is a fresh instance, so this configuration does not touch the
            // loaded asset.
            showTutorialStep.Configure("tutorial_lvl4_title", 3);
            yield return showTutorialStep;

            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(.5f);

            // Two hints in a row with the same panel and image; only the text keys differ.
            yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_lvl4_hint1_title", "tutorial_lvl4_hint1_text", contextPrefab, allCategoriesImagePrefab);
            yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_lvl4_hint2_title", "tutorial_lvl4_hint2_text", contextPrefab, allCategoriesImagePrefab);

            // One wave is spawned by hand before automatic spawning is switched back on for the
            // level-up rounds.
            yield return new SpawnNextWaveTutorialStep();
            yield return new SetAutoWaveSpawningTutorialStep(true);

            // Re-yields each step from the helper, so a round's steps sit in this sequence in
            // order, between the steps before and after it.
            foreach (var step in ScheduleLevelupGuidance(localPlayer: localPlayer,
                                                         nextLevel: 2,
                                                         expectedCasts: 1,
                                                         title: "tutorial_lvl4_hint3_title",
                                                         text: "tutorial_lvl4_hint3_text",
                                                         textImage: advancedImagePrefab))
            {
                yield return step;
            }

            foreach (var step in ScheduleLevelupGuidance(localPlayer: localPlayer,
                                                         nextLevel: 3,
                                                         expectedCasts: 2,
                                                         title: "tutorial_lvl4_hint4_title",
                                                         text: "tutorial_lvl4_hint4_text",
                                                         textImage: eliteImagePrefab))
            {
                yield return step;
            }

            foreach (var step in ScheduleLevelupGuidance(localPlayer: localPlayer,
                                                         nextLevel: 4,
                                                         expectedCasts: 2,
                                                         title: "tutorial_lvl4_hint5_title",
                                                         text: "tutorial_lvl4_hint5_text",
                                                         textImage: ultimateImagePrefab))
            {
                yield return step;
            }
            // Grid spell details come back only after the last level-up round.
            yield return new SetGridSpellDetailsEnabledTutorialStep(true);
        }

        /// <summary>
        /// Example: nextLevel 3 with expectedCasts 2 yields two pairs of a cast wait and a 0.5 s
        /// delay, then the level-up step, then nine fixed steps, 14 in all. With expectedCasts 0,
        /// the level-up step comes first.
        /// </summary>
        private IEnumerable<ITutorialStep> ScheduleLevelupGuidance(SuperSpellPlayer localPlayer, int nextLevel, int expectedCasts, string title, string text, TutorialUiContextPanelScript context = null, string textImage = null)
        {
            for (var i = 0; i < expectedCasts; ++i)
            {
                yield return new WaitForSpellCastTutorialStep(true);
                yield return new DelayTutorialStep(.5f);
            }

            // Runs LevelUpLocalPlayer as one step, so the XP grant happens in the step order,
            // after the required casts.
            yield return new GroupedTutorialStep(LevelUpLocalPlayer(localPlayer, nextLevel));

            // Waves and the bot are paused before the 1.5 s delay; input is cut only after it, and
            // then a wave is spawned for the hint.
            yield return new SetAutoWaveSpawningTutorialStep(false);
            yield return new SetBotPauseTutorialStep(true);
            yield return new DelayTutorialStep(1.5f);
            yield return new SetPlayerInputAllowedTutorialStep(false);
            yield return new SpawnNextWaveTutorialStep();
            yield return new GuidedUiTutorialStep(uiPanelPrefab, title, text, contextPrefab, textImage);
            yield return new DelayTutorialStep(.25f);
            // After a short delay, automatic waves and the bot resume, ready for the next round's
            // casts.
            yield return new SetAutoWaveSpawningTutorialStep(true);
            yield return new SetBotPauseTutorialStep(false);
        }

        /// <summary>
        /// Waits one frame, then grants XP only if the player is still below the target level. A
        /// player who already levelled up through play gets nothing. For example, at level 2 with
        /// target 2, no XP is granted.
        /// </summary>
        private IEnumerator LevelUpLocalPlayer(SuperSpellPlayer localPlayer, int nextLevel)
        {
            yield return null;
            if (localPlayer.Level < nextLevel)
            {
                // Grants exactly the XP the player still needs for the next level-up, converted to
                // the obscured integer type EarnXp takes.
                localPlayer.EarnXp((ObscuredInt)localPlayer.GetRemainingRequiredXpForLevelUp());
            }
        }

        private IEnumerator WaitForLevelUp(SuperSpellPlayer player)
        {
            int currentLevel = player.Level;
            while (currentLevel >= player.Level)
            {
                yield return null;
            }
        }
    }
}
