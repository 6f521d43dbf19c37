/*
 * Presents hero rune rewards one hero at a time, driven by an Animator. SetRewards queues only
 * rewards that did not unlock their hero. ShowRewards dequeues the first one, fills in model,
 * name, subtitle and progress, and sets IsVisible. Event_ShowProgress tweens the progress bar, and
 * leaving the Show state moves the widget to Idle. A pointer press or Step then advances the
 * phases. Leaving the Hide state shows the next queued hero, and an empty queue calls Finish.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityUtilities.Animation;
using AnimationEvents = UnityUtilities.Animation.AnimationEvents;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    public class HeroRunesRewardWidget : RewardWidget<HeroRunesReward>, IPointerDownHandler
    {
        private static class AnimatorParameters
        {
            public static readonly int ShowState = Animator.StringToHash("Show");
            public static readonly int HideState = Animator.StringToHash("Hide");
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");
        }

        [SerializeField] private Animator animator;
        [SerializeField] private LocalizedTextComponent heroNameTxt;
        [SerializeField] private LocalizedTextComponent heroSubtitleTxt;
        [SerializeField] private LocalizedTextComponent unlockProgressTxt;
        [SerializeField] private ProgressBar oldProgressBar;
        [SerializeField] private ProgressBar newProgressBar;
        [SerializeField] private HeroAnchor heroAnchor;
        [SerializeField] private Ease progressEase;
        [SerializeField] private float progressDuration;

        /// <summary>
        /// Rewards still to present, in the order SetRewards received them.
        /// </summary>
        private Queue<HeroRunesReward> remainingShardRewards;
        /// <summary>
        /// Set when the player skipped the show phase, so the following hide also jumps to its end
        /// instead of playing out.
        /// </summary>
        private bool skipOutro = false;
        /// <summary>
        /// Decides what Step does. It is None until the first hero is shown, and in None a press
        /// has no effect.
        /// </summary>
        [NonSerialized] private EStates currentState = EStates.None;

        /// <summary>
        /// One text object reused for every hero. UpdateProgress changes its percentage and
        /// refreshes the component instead of assigning new text.
        /// </summary>
        private LocalizedPercentage unlockProgressText;
        private ProgressAnimation progressAnimation;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            remainingShardRewards = new Queue<HeroRunesReward>();
            // These two state-left callbacks move the state machine forward. Leaving Show ends the
            // show phase, and leaving Hide advances to the next hero.
            animator.AddEventListener(AnimationEvents.Helpers.EAnimatorStateEventTypes.StateLeft,
                AnimatorParameters.ShowState, OnProgressShown);
            animator.AddEventListener(AnimationEvents.Helpers.EAnimatorStateEventTypes.StateLeft,
                AnimatorParameters.HideState, OnHidden);
            unlockProgressText = new LocalizedPercentage(0);
            progressAnimation = new ProgressAnimation(progressEase, progressDuration, UpdateProgress);
        }

        public override void SetRewards(List<HeroRunesReward> rewards)
        {
            remainingShardRewards.Clear();
            foreach (var reward in rewards)
            {
                if (!reward.UnlockedHero)
                    remainingShardRewards.Enqueue(reward);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Step();
        }

        /// <summary>
        /// Each press advances one phase. In Show it jumps to the end of the show animation, in
        /// Idle it starts hiding, and in Hide it jumps to the end of the hide animation.
        /// </summary>
        public override void Step()
        {
            switch (currentState)
            {
                case EStates.Show:
                    skipOutro = true;
                    // Stop writes the target value, so the progress bar and text show the final
                    // progress at once.
                    progressAnimation.Stop();
                    animator.StopAllSounds();
                    // Restarts the Show state at normalized time 0.999, its very end, so the show
                    // phase completes almost immediately.
                    animator.Play(AnimatorParameters.ShowState, 0, 0.999f);
                    break;
                case EStates.Idle:
                    currentState = EStates.Hide;
                    // A skipped show also skips the outro. Otherwise IsVisible, which ShowNextHero
                    // set to true, is cleared.
                    if (skipOutro)
                    {
                        animator.StopAllSounds();
                        animator.Play(AnimatorParameters.HideState, 0, 0.999f);
                    }
                    else
                    {
                        animator.SetBool(AnimatorParameters.IsVisible, false);
                    }
                    break;
                case EStates.Hide:
                    animator.StopAllSounds();
                    animator.Play(AnimatorParameters.HideState, 0, 0.999f);
                    break;
            }
        }

        protected override void ShowRewards()
        {
            ShowNextHero();
        }

        private void UpdateProgress(float progress)
        {
            oldProgressBar.SetProgress(progress);
            unlockProgressText.SetPercentage(progress);
            unlockProgressTxt.UpdateText();
        }

        /// <summary>
        /// For example, two queued rewards run Show, Idle and Hide twice, then Finish is called
        /// after the second Hide state is left.
        /// </summary>
        private void ShowNextHero()
        {
            if (remainingShardRewards.Count > 0)
            {
                currentState = EStates.Show;
                // Reset for each hero, so a skip on one hero does not shorten the next hero's
                // outro.
                skipOutro = false;
                var reward = remainingShardRewards.Dequeue();
                SetupReward(reward);
                animator.SetBool(AnimatorParameters.IsVisible, true);
            }
            else
                Finish();
        }

        private void SetupReward(HeroRunesReward reward)
        {
            var definition = reward.Hero.Definition;
            // A new instance of the active skin's UI prefab is created for every hero shown.
            heroAnchor.SetHero(Instantiate(reward.Hero.ActiveSkin.LoadUiPrefab()));
            heroNameTxt.SetText(new LocalizedText(definition.Details.CharacterName));
            heroSubtitleTxt.SetText(new LocalizedText(definition.Details.CharacterSubtitle));
            var newProgress = reward.Hero.UnlockProgress;
            // reward.UnlockProgress is the amount this reward added, so the start value is the
            // hero's current progress minus that amount. For example, current 0.75 with a reward
            // of 0.25 animates from 0.5 to 0.75.
            var oldProgress = newProgress - reward.UnlockProgress;
            progressAnimation.SetValues(oldProgress, newProgress);
            // The old bar is the one the tween moves. The new bar shows the target at once, so the
            // gap between the bars is this reward's gain.
            oldProgressBar.SetProgress(oldProgress);
            newProgressBar.SetProgress(newProgress);
            unlockProgressText.SetPercentage(oldProgress);
            unlockProgressTxt.SetText(unlockProgressText);
        }

        private void OnHidden()
        {
            ShowNextHero();
        }

        private void OnProgressShown()
        {
            currentState = EStates.Idle;
            SetPresentationState(ERewardPresentationStates.HeroRunes);
        }

        private void Event_ShowProgress()
        {
            progressAnimation.Play();
        }

        private enum EStates
        {
            None,
            Show,
            Idle,
            Hide
        }

        /// <summary>
        /// Tweens a float from previousProgress to newProgress with DOTween and passes every value
        /// to progressSetter. Stop always leaves the setter at the target value, so stopping
        /// doubles as a jump to the end.
        /// </summary>
        private class ProgressAnimation
        {
            private readonly Ease ease;
            private readonly float duration;
            private readonly Action<float> progressSetter;
            private float previousProgress;

            private float newProgress;

            private Tweener tweener;
            private float currentProgress;

            public ProgressAnimation(Ease ease, float duration, Action<float> progressSetter)
            {
                this.ease = ease;
                this.duration = duration;
                this.progressSetter = progressSetter;
            }

            public void SetValues(float previousProgress, float newProgress)
            {
                this.previousProgress = previousProgress;
                this.newProgress = newProgress;
            }

            public void Play()
            {
                // Stop kills any running tween and writes the target. The start value then
                // immediately overwrites it, so the tween always begins from previousProgress.
                Stop();
                SetCurrentProgress(previousProgress);
                // DOTween reads and writes the value through these accessors, with currentProgress
                // as the tweened storage.
                tweener = DOTween.To(GetCurrentProgress, SetCurrentProgress, newProgress,
                    duration).SetEase(ease);
            }

            public void Stop()
            {
                // Kill(true) completes the tween before killing it. The setter call below applies
                // the target even when no tween was playing.
                if (tweener != null && tweener.IsPlaying())
                    tweener.Kill(true);
                progressSetter(newProgress);
            }

            private float GetCurrentProgress()
            {
                return currentProgress;
            }

            private void SetCurrentProgress(float progress)
            {
                currentProgress = progress;
                progressSetter(currentProgress);
            }
        }
    }
}
