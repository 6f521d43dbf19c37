/*
 * Builds the fifth tutorial level. It disables input and wave spawning and pauses the match under
 * a private anchor object. It then turns grid spell details on and plays the opening dialogue and
 * the progress panel. Finally it spawns a wave, restores spawning and input, and unpauses with the
 * same anchor. Unlike levels 3 and 4, it does not touch the bot and has no guided hints.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Levels
{
    [CreateAssetMenu(fileName = "TutorialSequence_Level5", menuName = "SuperSpellSaga/Tutorial/Level 5")]
    public class TutorialSequenceLevel5 : ATutorialSequenceDefinition
    {
        [SerializeField] private DialogueTutorialStep openingDialogue;

        [SerializeField, AssetPath(typeof(ShowTutorialProgressTutorialStep))]
        private string showTutorialProgressPrefab;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // The same object is handed to the pause step and the unpause step, tying the two
            // together.
            var pauseAnchor = new object();
            yield return new SetPlayerInputAllowedTutorialStep(false);
            yield return new SetAutoWaveSpawningTutorialStep(false);

            yield return new PauseMatchTutorialStep(pauseAnchor);

            // Spell details are enabled from the start here, unlike the earlier levels, which turn
            // them on only at the end.
            yield return new SetGridSpellDetailsEnabledTutorialStep(true);
            openingDialogue.SetStartDialogueCondition(() => GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning);
            yield return openingDialogue;

            // A fresh instance of the loaded progress step, so Configure changes the copy only.
            var showTutorialStep =
                Object.Instantiate(
                    GlobalContext.GetService<AssetLoadingService>().LoadAsset<ShowTutorialProgressTutorialStep>(showTutorialProgressPrefab));
            showTutorialStep.Configure("tutorial_lvl5_title", 4);
            yield return showTutorialStep;

            // The wave is spawned and input restored while the match is still paused; the unpause
            // is the last step.
            yield return new SpawnNextWaveTutorialStep();
            yield return new SetAutoWaveSpawningTutorialStep(true);
            yield return new SetPlayerInputAllowedTutorialStep(true);

            yield return new UnPauseMatchTutorialStep(pauseAnchor);
        }
    }
}
