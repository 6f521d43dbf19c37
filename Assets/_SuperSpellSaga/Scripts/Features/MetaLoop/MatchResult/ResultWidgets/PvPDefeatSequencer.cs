/*
 * Builds and runs the defeat result sequence. StartSequence compares an old and a new profile
 * snapshot. It queues a stage-points loss block only when points went down and a rank-down block
 * only when the rank value went down. Each block is an animator trigger, its visual step, and a
 * wait for the Idle state. The sequence then triggers the continue state and waits on it. Update
 * ticks the sequencer each frame while it runs, Skip forwards to the sequencer, and the caller's
 * callback is attached to the sequence's finish event.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP.Steps.Victory;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencing;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencing.Steps;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Coroutines.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.ResultWidgets
{
    public class PvPDefeatSequencer : MonoBehaviour, ICoroutineHandler
    {
        /// <summary>
        /// The trigger strings are Animator parameter names, not state names. The step timings are
        /// defaults that serialized values can override.
        /// </summary>
        [System.Serializable]
        private class Config
        {
            public string TriggerLoseStagePoints = "LoseStagePoints";
            public string TriggerRankDown = "RankDown";
            public string TriggerShowContinue = "ShowContinue";
            public ShowRankDownStep.Config RankDown = new ShowRankDownStep.Config { Delay = 1f, Duration = 1.5f };
            public ShowLoseStagePointsStep.Config LoseStagePoints = new ShowLoseStagePointsStep.Config { Delay = 0.4f, Duration = 1f };
        }

        [SerializeField] private PvPDefeatComponentRefs components;
        [SerializeField] private Config config;
        
        private Sequencer sequencer;
        
        /// <summary>
        /// False before the first StartSequence and after the sequence stops running.
        /// </summary>
        public bool IsRunning => sequencer != null && sequencer.IsRunning;
        
        public void StartSequence(PlayerProfileSnapshot newSnapshot, PlayerProfileSnapshot oldSnapshot, System.Action callback)
        {
            var animator = components.Animator.Animator;
            // Each call creates a new Sequencer and replaces the field, so Update and Skip no
            // longer reach the previous one.
            sequencer = new Sequencer();
            sequencer.OnSequenceFinished += callback;
            
            // The widgets start from the old rank and from zero points, because the loss step
            // counts down from zero.
            components.HeroRankWidget.SetRank(oldSnapshot.Hero.Rank);
            components.StagePointsWidget.SetAmount(0);
            
            // Points lost as a positive number. For example, old 120 and new 90 give 30, and the
            // loss step then animates 0 to -30.
            var pointLoseAmount = oldSnapshot.WorldState.StagePoints - newSnapshot.WorldState.StagePoints;
            
            // The first step waits for Idle so that no trigger is set while the intro state is
            // still playing.
            sequencer.AddStep(new WaitForAnimationStateStep(animator, 0, PvPDefeatAnimator.States.Idle));

            if (pointLoseAmount > 0)
            {
                var loseStagePointsData = new ShowLoseStagePointsStep.Data
                {
                    OldPoints = 0,
                    NewPoints = pointLoseAmount * -1
                };
                sequencer.AddStep(new AnimationTriggerStep(animator, config.TriggerLoseStagePoints));
                sequencer.AddStep(new ShowLoseStagePointsStep(components, config.LoseStagePoints, loseStagePointsData));
                sequencer.AddStep(new WaitForAnimationStateStep(animator, 0, PvPDefeatAnimator.States.Idle));
            }

            // The rank-down block is queued only when the new rank value is smaller than the old
            // one. An equal or higher value skips it.
            if (newSnapshot.Hero.Rank < oldSnapshot.Hero.Rank)
            {
                var rankDownData = new ShowRankDownStep.Data
                {
                    PreviousRank = oldSnapshot.Hero.Rank,
                    NewRank = newSnapshot.Hero.Rank,
                };
                sequencer.AddStep(new AnimationTriggerStep(animator, config.TriggerRankDown));
                sequencer.AddStep(new ShowRankDownStep(components, config.RankDown, rankDownData));
                sequencer.AddStep(new WaitForAnimationStateStep(animator, 0, PvPDefeatAnimator.States.Idle));
            }

            // This trigger step stays Running until layer 0 is in ShowContinue, unlike the earlier
            // triggers, which finish on their first update.
            sequencer.AddStep(new AnimationTriggerStep(animator, config.TriggerShowContinue, new StepStateWaitData(0, PvPDefeatAnimator.States.ShowContinue)));
            sequencer.AddStep(new WaitForAnimationStateStep(animator, 0, PvPDefeatAnimator.States.ShowContinue));
            
            sequencer.Start();
        }

        public void Skip()
        {
            if (sequencer != null && sequencer.IsRunning)
            {
                sequencer.SkipSteps();
            }
        }

        /// <summary>
        /// The sequence is advanced by this MonoBehaviour's frame time, so it pauses while the
        /// component is disabled.
        /// </summary>
        void Update()
        {
            if (sequencer != null && sequencer.IsRunning)
            {
                sequencer.Update(Time.deltaTime);
            }
        }

        /// <summary>
        /// Forwards the coroutine handler calls to this MonoBehaviour's own coroutine methods.
        /// </summary>
        Coroutine ICoroutineHandler.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        void ICoroutineHandler.StopCoroutine(Coroutine routine)
        {
            StopCoroutine(routine);
        }
    }
}
