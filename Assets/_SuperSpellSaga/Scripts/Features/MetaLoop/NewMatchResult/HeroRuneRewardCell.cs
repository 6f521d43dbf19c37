/*
 * Presents a hero rune reward as a widget: the hero's UI model, name, subtitle and an unlock
 * progress bar that fills from the value before the reward to the current one. SetReward fills in
 * the data, and Show makes the Animator visible. When the Animator leaves its "Show" state,
 * OnShowFinished starts the UpdateProgress coroutine, and the callback passed to Show runs when
 * that coroutine ends. ShowInstantly jumps to the final state instead, and its skipped flag stops
 * the later state-left event from starting the fill. SetReward must run before either show call,
 * because the fill reads the progress fields it sets.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.NewMatchResult
{
    public class HeroRuneRewardCell : AWidget
    {
        /// <summary>
        /// Animator parameter hashes are computed once, so SetBool does not hash the string on
        /// every call.
        /// </summary>
        private static class Parameters
        {
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");
        }
        
        [SerializeField]
        private float progressUpdateDuration = 0.5f;
        
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private LocalizedTextComponent heroNameTxt;
        
        [SerializeField]
        private LocalizedTextComponent heroSubtitleTxt;

        [SerializeField]
        private LocalizedTextComponent unlockProgressTxt;

        [SerializeField]
        private ProgressBar oldProgressBar;
        
        [SerializeField]
        private ProgressBar newProgressBar;

        [SerializeField]
        private HeroAnchor heroAnchor;

        /// <summary>
        /// Set by Show and cleared right after it is invoked in OnAnimationFinished, so a callback
        /// runs at most once per Show.
        /// </summary>
        private Action showFinishedCallback;
        
        private float previousProgress;
        private float newProgress;
        /// <summary>
        /// True after ShowInstantly; it makes OnShowFinished ignore the Show state's exit, so the
        /// bar is not animated a second time.
        /// </summary>
        private bool skipped;

        private LocalizedPercentage unlockProgressText;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // The fill is triggered only by the Animator leaving the "Show" state, so nothing
            // animates unless the Animator actually passes through that state.
            animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, "Show", OnShowFinished);

            unlockProgressText = new LocalizedPercentage(0);
        }

        public void SetReward(HeroRunesReward reward)
        {
            var character = reward.Hero.Definition;
            var characterView = GameObject.Instantiate(reward.Hero.ActiveSkin.LoadUiPrefab());
            heroAnchor.SetHero(characterView);

            heroNameTxt.SetText(new LocalizedText(character.Details.CharacterName));
            heroSubtitleTxt.SetText(new LocalizedText(character.Details.CharacterSubtitle));

            // The reward's UnlockProgress is the gain, so the starting value is found by
            // subtracting it from the hero's current progress. For example, current 0.6 with a
            // 0.25 gain starts the fill at 0.35.
            newProgress = reward.Hero.UnlockProgress;
            previousProgress = newProgress - reward.UnlockProgress;

            // The new bar shows the target value at once, while the old bar starts at the previous
            // value and catches up later, so the gap between the two bars marks the gain.
            oldProgressBar.SetProgress(previousProgress);
            newProgressBar.SetProgress(newProgress);

            unlockProgressText.SetPercentage(previousProgress);
            unlockProgressTxt.SetText(unlockProgressText);
        }

        public void Hide()
        {
            SetVisible(false);
        }

        private void SetVisible(bool isVisible)
        {
            animator.SetBool(Parameters.IsVisible, isVisible);
        }

        /// <summary>
        /// Starts the show animation process.
        /// </summary>
        /// <param name="finishedCallback">The callback that should be called on finish of the animation.</param>
        public void Show(Action finishedCallback)
        {
            skipped = false;

            showFinishedCallback = finishedCallback;
            SetVisible(true);
        }

        public void ShowInstantly()
        {
            skipped = true;

            StopAllCoroutines();
            SetVisible(true);
            // Jumps layer 0 to just before the end of the "Show" clip (normalized time 0.999), so
            // the cell appears fully shown without replaying its entry animation.
            animator.Play("Show", 0, 0.999f);
            oldProgressBar.SetProgress(newProgress);
            unlockProgressText.SetPercentage(newProgress);
            unlockProgressTxt.UpdateText();
        }

        private void OnShowFinished()
        {
            if (!skipped)
            {
                // Stops any running fill before starting a new one, so two coroutines never write
                // to the bar at once.
                StopAllCoroutines();
                StartCoroutine(UpdateProgress());
            }
        }

        private IEnumerator UpdateProgress()
        {
            // Time-based loop with t = elapsed / progressUpdateDuration. With the default 0.5 and
            // a fill from 0.35 to 0.6, the bar shows 0.475 after 0.25 s. If progressUpdateDuration
            // is 0 or less, the loop body never runs and only the final writes below apply.
            for(var duration = 0.0f; duration < progressUpdateDuration; duration += Time.deltaTime)
            {
                var progress = duration / progressUpdateDuration;
                var currentProgress = Mathf.Lerp(previousProgress, newProgress, progress);
                oldProgressBar.SetProgress(currentProgress);
                unlockProgressText.SetPercentage(currentProgress);
                unlockProgressTxt.UpdateText();
                yield return null;
            }

            // The last loop frame has t below 1, so the exact target is written here before the
            // callback fires.
            oldProgressBar.SetProgress(newProgress);
            unlockProgressText.SetPercentage(newProgress);
            unlockProgressTxt.UpdateText();

            OnAnimationFinished();
        }

        private void OnAnimationFinished()
        {
            if (showFinishedCallback != null)
            {
                showFinishedCallback.Invoke();
                showFinishedCallback = null;
            }
        }
    }
}
