/*
 * Scripts the short tutorial as a lazily yielded list of steps. It first turns off automatic
 * waves, pauses the bot and blocks input, then waits for the match and spawns a wave. Two guided
 * UI steps follow, copied from the same template. Each one shows a path on the grid and closes
 * once the local player starts a spell chain; between them the script waits for the opponent to
 * take damage and spawns another wave. At the end, automatic waves and the bot come back on.
 * Because this is an iterator, code between yields runs only when the controller asks for the next
 * step.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Levels
{
    [CreateAssetMenu(
        fileName = "Tutorial_Short",
        menuName = "SuperSpellSaga/Tutorial/Short Sequence")]
    public class ShortTutorialSequence : ATutorialSequenceDefinition
    {
        [SerializeField] UITutorialStep tutorialUIStep;
        [SerializeField] UITutorialStepSubstep subStep2;
        [SerializeField] UITutorialStepSubstep subStep3;

        public override IEnumerable<Tutorial.api.ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // This runs on the first MoveNext, not when GetTutorialSteps is called, so the local
            // player must already exist by then.
            var localPlayer = GlobalContext.GetModel<Common.api.IPlayerModel>().GetLocalPlayer();
            yield return new SetAutoWaveSpawningTutorialStep(false);
            yield return new SetBotPauseTutorialStep(true);
            yield return new SetPlayerInputAllowedTutorialStep(false);
            
            yield return new WaitForMatchStartTutorialStep();
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(2f);

         
            // Instantiate gives a fresh copy of the serialized step, so SetPreCloseStep and
            // SetSubSteps leave the template asset untouched. The substeps are not copied, so
            // OnStartAction is assigned on the referenced objects themselves.
            var uiStep = Instantiate(tutorialUIStep); 
            uiStep.SetPreCloseStep(new WaitForSpellChainStartTutorialStep(localPlayer));
            // When the substep starts, input is enabled again after being blocked above, and the
            // six-cell path is shown.
            subStep2.OnStartAction = (() =>
            {
                GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(true);
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new[]
                {
                    new GridCoordinates(1, 2),
                    new GridCoordinates(1, 1),
                    new GridCoordinates(1, 0),
                    new GridCoordinates(2, 0),
                    new GridCoordinates(3, 0),
                    new GridCoordinates(3, 1),
                }, 1f));
            });
            uiStep.SetSubSteps(subStep2);

            yield return uiStep; 
            
            yield return new WaitForSpellCastTutorialStep();
            // Input is blocked again after the first cast so the player cannot act while the
            // script waits for the opponent to be damaged.
            yield return new SetPlayerInputAllowedTutorialStep(false);
            
            // The opponent is resolved only when iteration reaches this point.
            var opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
            
            yield return new WaitForPlayerDamagedTutorialStep(opponent);
            yield return new SpawnNextWaveTutorialStep();
            yield return new DelayTutorialStep(2f);
            // Input is re-enabled before the second guided step. That step's start action also
            // dispatches the input-allowed signal.
            yield return new SetPlayerInputAllowedTutorialStep(true);

            
            // The second lesson shows a longer, nine-cell path.
            subStep3.OnStartAction = (() =>
            {
                GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(true);
                GlobalContext.GetSignal<ShowGridPathSignal>().Dispatch(new GridPathAnimationVO(new[]
                {
                    new GridCoordinates(0, 2),
                    new GridCoordinates(0, 1),
                    new GridCoordinates(0, 0),
                    new GridCoordinates(1, 0),
                    new GridCoordinates(2, 0),
                    new GridCoordinates(3, 0),
                    new GridCoordinates(3, 1),
                    new GridCoordinates(2, 1),
                    new GridCoordinates(2, 2),
                }, 2f));
            });
            // A second, separate copy of the same template is made so the first step's pre-close
            // step and substeps are not reused.
            UITutorialStep uiStep2 = Instantiate(tutorialUIStep);
            uiStep2.SetPreCloseStep(new WaitForSpellChainStartTutorialStep(localPlayer));
            uiStep2.SetSubSteps(subStep3);

            yield return uiStep2;
            
            yield return new WaitForSpellCastTutorialStep();
            // These final steps undo the bot pause and the auto-wave switch from the start. Input
            // stays enabled from the earlier step.
            yield return new HideGridArrowTutorialStep();
            yield return new SetAutoWaveSpawningTutorialStep(true);
            yield return new SetBotPauseTutorialStep(false);
        }
    }
}
