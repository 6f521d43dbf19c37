/*
 * Animates the move from one stage to another. A coroutine scrolls to the previous stage, plays
 * its finish or lock animation, marks the stages between the two as completed or failed, scrolls
 * to the new stage, unlocks it and animates its points. The step stays Running until the new
 * stage's point animation calls back. Each widget is taken through its ReferenceAccessor with the
 * step as anchor and released right after use. Skip stops the coroutine and the scrolling, writes
 * the end states directly and jumps the scroller to the new stage.
 */
using System;
using System.Collections;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Coroutines.api;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class StageUnlockedMapRewardStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public AreaWorldWidget WorldWidget;

            public float TransitionDelay = 1f;
            public float TransitionDuration = 1f;
            public float UnlockDuration = 1f;
        }

        [Serializable]
        public class Data
        {
            public int AreaId;
            public int PreviousStageId;
            public int PreviousStagePoints;
            public int NewStageId;
            public int StagePoints;
            public bool StageLost;
        }

        private readonly ICoroutineHandler coroutineHandler;
        private readonly Config config;
        private readonly Data data;

        private EStepStates state;
        /// <summary>
        /// The coroutine handle, kept so Skip can stop Execute partway.
        /// </summary>
        private Coroutine routine;

        public StageUnlockedMapRewardStep(ICoroutineHandler coroutineHandler, Config config, Data data)
        {
            this.coroutineHandler = coroutineHandler;
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            state = EStepStates.Running;
            routine = coroutineHandler.StartCoroutine(Execute());
        }

        /// <summary>
        /// With the default config the three waits add up to 3 seconds before the point animation
        /// starts: TransitionDelay 1, TransitionDuration 1 and UnlockDuration 1.
        /// </summary>
        private IEnumerator Execute()
        {
            var hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;

            // scroll to previous stage
            config.WorldWidget.Scroller.ScrollToStage(data.PreviousStageId, ScrollParams.Instant());

            // fail / finish previous area widget
            var previousStage = config.WorldWidget.WorldLookUp.GetStage(data.PreviousStageId);
            var previousStageWidget = previousStage.WidgetAccessor.GetAccess(this);
            previousStageWidget.SetState(EMapStageStates.Active);
            previousStageWidget.UpdateHero(hero);
            previousStageWidget.SetCurrentStagePoints(data.PreviousStagePoints);

            if (data.StageLost)
            {
                previousStageWidget.PlayLockAnimation();
            }
            else
            {
                previousStageWidget.PlayFinishAnimation();
            }

            previousStage.WidgetAccessor.ReleaseAccess(this);

            // update all widgets in between
            UpdateTagesInBetween(data.StageLost ? EMapStageStates.Failed : EMapStageStates.Completed);

            // Pauses after the previous stage's animation starts and before the scroll to the new
            // stage.
            yield return new WaitForSeconds(config.TransitionDelay);

            // scroll to next stage
            config.WorldWidget.Scroller.ScrollToStage(data.NewStageId, ScrollParams.Create(config.TransitionDuration));

            // The wait equals the scroll duration passed above, so the unlock plays once the
            // scroll has had that long.
            yield return new WaitForSeconds(config.TransitionDuration);

            // update / unlock new stage widget
            GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(EPlayerStatTypes.EndgameProgress);

            var newStage = config.WorldWidget.WorldLookUp.GetStage(data.NewStageId);
            var newStageWidget = newStage.WidgetAccessor.GetAccess(this);

            // After a lost stage, the new stage starts from its definition's Points, otherwise
            // from 0. For example, with a definition worth 100 and StagePoints of 40, a loss
            // animates 100 to 40 and a win animates 0 to 40.
            var startingPoints = data.StageLost ? newStage.Definition.Points : 0;
            newStageWidget.SetCurrentStagePoints(startingPoints);
            newStageWidget.PlayUnlockAnimation();

            yield return new WaitForSeconds(config.UnlockDuration);

            // The animation counts as a loss when the stage was lost or the points fell. For
            // example, PreviousStagePoints 60 and StagePoints 50 count as a loss even when
            // StageLost is false.
            var isLoss = data.StageLost || data.PreviousStagePoints > data.StagePoints;
            newStageWidget.AnimateStagePoints(isLoss, startingPoints, data.StagePoints, OnStagePointAnimationFinished);

            newStage.WidgetAccessor.ReleaseAccess(this);
        }

        private void OnStagePointAnimationFinished()
        {
            state = EStepStates.Finished;
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            return state;
        }

        /// <summary>
        /// The routine is stopped first so Execute cannot write states after Skip has set the final
        /// ones. Scrolling is stopped before the instant jump at the end.
        /// </summary>
        public bool Skip()
        {
            if (routine != null)
            {
                coroutineHandler.StopCoroutine(routine);
            }

            config.WorldWidget.Scroller.StopScrolling();

            // update widgets
            MapStageComponent previousStage = config.WorldWidget.WorldLookUp.GetStage(data.PreviousStageId);
            previousStage.WidgetAccessor.GetAccess(this).SetState(data.StageLost ? EMapStageStates.Failed : EMapStageStates.Completed);
            previousStage.WidgetAccessor.ReleaseAccess(this);

            var newStage = config.WorldWidget.WorldLookUp.GetStage(data.NewStageId);
            var newStageWidget = newStage.WidgetAccessor.GetAccess(this);
            newStageWidget.SetState(EMapStageStates.Active);
            newStageWidget.SetCurrentStagePoints(data.StagePoints);
            newStage.WidgetAccessor.ReleaseAccess(this);

            UpdateTagesInBetween(data.StageLost ? EMapStageStates.Failed : EMapStageStates.Completed);

            config.WorldWidget.Scroller.ScrollToStage(data.NewStageId, ScrollParams.Instant());

            return true;
        }
        
        /// <summary>
        /// Sets the state of every stage strictly between the previous and the new stage in the
        /// area's stage order, in either direction, because Min and Max order the two indices. For
        /// example, indices 2 and 5 give start 3 and end 4, so stages 3 and 4 change. Adjacent
        /// indices 2 and 3 give start 3 and end 2, so the loop does not run.
        /// </summary>
        private void UpdateTagesInBetween(EMapStageStates state)
        {
            var areaDefinition = GlobalContext.GetService<MapProgressService>().GetAreaDefinition(data.AreaId);
            var previousStageIndex = areaDefinition.Stages.FindIndex(stage => (int)stage.Id == data.PreviousStageId);
            var newStageIndex = areaDefinition.Stages.FindIndex(stage => (int)stage.Id == data.NewStageId);

            var start = Mathf.Min(previousStageIndex, newStageIndex) + 1;
            var end = Mathf.Max(previousStageIndex, newStageIndex) - 1;

            // if stage late season rewards are completed, the announcement widget is shown next to the last stage and this logic breakes
            if (areaDefinition.Stages.IsIndexInRange(start) && areaDefinition.Stages.IsIndexInRange(end))
            {
                // The parameter named state hides the step's own state field, so this loop never
                // changes the step's Running or Finished status.
                for (var i = start; i <= end; i++)
                {
                    var definition = areaDefinition.Stages[i];
                    var stage = config.WorldWidget.WorldLookUp.GetStage((int)definition.Id);

                    // fail middle stages there might be
                    stage.WidgetAccessor.GetAccess(this).SetState(state);
                    stage.WidgetAccessor.ReleaseAccess(this);
                }
            }
        }
    }
}
