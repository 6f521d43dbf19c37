/*
 * Runs the new-max-rank presentation by driving an animator and reacting to the events it raises.
 * StartStep subscribes three handlers, sets the headline with the hero's name and shows the team
 * bonus objects. It then resets rank and bonus to their previous values and triggers the
 * max-rank-up animation. The animator events later switch to the new rank, reveal the bonus widget
 * and animate the bonus. UpdateStep runs an inner AnimationStateStep. Once that reports Finished,
 * it waits a further TeamBonusUpdateDuration, then unsubscribes the handlers and finishes. The
 * step cannot be skipped.
 */
using System;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class ShowNewMaxRankStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public MapProgressResultAnimator Animator;
            public LocalizedTextComponent HeroRankTxt;
            public LocalizedTextComponent HeadLineTxt;
            public MatchResultTeamBonusWidget TeamBonusWidget;
            public GameObject TeamBonusGeometry;
            public float TeamBonusUpdateDuration = 0.5f;
        }

        [Serializable]
        public struct Data
        {
            public int PreviousRank;
            public int NewRank;
            public float PreviousTeamBonus;
            public float NewTeamBonus;
            public Hero Hero;
        }

        /// <summary>
        /// Time accumulated after the inner step first reported Finished. It is reset in StartStep.
        /// </summary>
        private float endDelay;
        /// <summary>
        /// Created anew in each StartStep, so UpdateStep must not be called before StartStep.
        /// </summary>
        private ISequenceStep baseStep;

        private readonly Data data;
        private readonly Config config;

        public ShowNewMaxRankStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            // The handlers stay subscribed until CleanUp runs when the step finishes.
            config.Animator.AddEventListener(MapProgressResultAnimator.AnimatorEvents.ShowTeamBonusWidget,
                OnShowTeamBonus);
            config.Animator.AddEventListener(MapProgressResultAnimator.AnimatorEvents.UpdateHeroRank,
                OnUpdateHeroRank);
            config.Animator.AddEventListener(MapProgressResultAnimator.AnimatorEvents.UpdateTeamBonus,
                UpdateTeamBonus);
            config.HeadLineTxt.SetText(new LocalizedText("label_newMaxRank_matchResult",
                new LocalizedText(data.Hero.Definition.Details.CharacterName)));
            config.TeamBonusGeometry.SetActive(true);
            // Built and started before ShowMaxRankUp is called, so the inner step exists before
            // the animation is triggered.
            baseStep = new AnimationStateStep(config.Animator.Animator, 0,
                MapProgressResultAnimator.States.MaxRankUp);
            baseStep.StartStep();
            endDelay = 0;
            // The previous values are shown first so that the animator events can move them to the
            // new ones.
            SetRank(data.PreviousRank);
            config.TeamBonusWidget.SetBonus(data.PreviousTeamBonus);
            config.Animator.ShowMaxRankUp();
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            if (baseStep.UpdateStep(deltaTime) == EStepStates.Finished)
            {
                // The delta of the frame in which the inner step finished also counts. For
                // example, with the default 0.5 and 0.1 second frames, the step ends around the
                // fifth such update, which leaves the 0.5 second bonus tween time to complete.
                endDelay += deltaTime;
                if (endDelay < config.TeamBonusUpdateDuration)
                    return EStepStates.Running;

                // This is the only place the handlers are removed.
                CleanUp();
                return EStepStates.Finished;
            }

            return EStepStates.Running;
        }

        private void CleanUp()
        {
            config.Animator.RemoveEventListener(MapProgressResultAnimator.AnimatorEvents.ShowTeamBonusWidget,
                OnShowTeamBonus);
            config.Animator.RemoveEventListener(MapProgressResultAnimator.AnimatorEvents.UpdateHeroRank,
                OnUpdateHeroRank);
            config.Animator.RemoveEventListener(MapProgressResultAnimator.AnimatorEvents.UpdateTeamBonus,
                UpdateTeamBonus);
        }

        public bool Skip()
        {
            return false;
        }

        private void SetRank(int rank)
        {
            config.HeroRankTxt.SetText(new LocalizedNumber(rank));
        }

        private void OnUpdateHeroRank()
        {
            SetRank(data.NewRank);
            // Asks the achievement service to re-evaluate the hero-rank stat at the moment the new
            // rank is shown.
            GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(EPlayerStatTypes.HeroRankReached);
        }

        private void UpdateTeamBonus()
        {
            // Uses the same duration as the wait in UpdateStep, with linear easing rather than a
            // configured ease.
            config.TeamBonusWidget.AnimateChange(data.PreviousTeamBonus, data.NewTeamBonus,
                config.TeamBonusUpdateDuration, DG.Tweening.Ease.Linear);
        }

        private void OnShowTeamBonus()
        {
            config.TeamBonusWidget.SetVisible(true, false);
        }
    }
}
