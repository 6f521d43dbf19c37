/*
 * Shows a sorted list of spell-point rewards one at a time inside an animated panel. ShowRewards
 * opens the panel, and when the Show state ends the first reward goes to the child
 * SpellPointRewardWidget. ShowNextReward is passed as the child's finished callback, so each child
 * hide advances the index. Once the list is exhausted, the panel hides and calls Finish. Step,
 * which pointer down also triggers, fast-forwards the panel's show or hide, or forwards the tap to
 * the child.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    using System.Collections.Generic;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
    using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityUtilities.Animation;
    using UnityUtilities.Animation.AnimationEvents.Helpers;
    using HelperUtilities = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.RuneChambers.HelperUtilities;

    public class SpellPointsRewardWidget : 
        RewardWidget<SpellPointsReward>, IPointerDownHandler
    {
        [SerializeField]
        private SpellPointRewardWidget rewardWidget;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private LocalizedTextComponent spellCountTxt;

        [SerializeField]
        private AnimationKeyAudioPlayer audioPlayer;

        private LocalizedText counterText;

        private EShowStates currentState;

        private int currentIndex;

        private List<SpellPointsReward> rewardList;
        private bool introSkipped;

        #region Method

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // This is only an initial capacity; the list grows past 25 as needed.
            this.rewardList = new List<SpellPointsReward>(25);
            this.counterText = new LocalizedText("label_counter_spellPointRewards");

            this.animator.AddEventListener(
                EAnimatorStateEventTypes.StateLeft,
                AnimatorParameters.ShowState,
                this.OnShown);

            this.animator.AddEventListener(
                EAnimatorStateEventTypes.StateLeft,
                AnimatorParameters.HideState,
                this.OnHidden);
        }

        public override void SetRewards(List<SpellPointsReward> rewards)
        {
            this.rewardList.Clear();
            this.rewardList.AddRange(rewards);
            // The display order comes from the comparer configured with IncludeUnlocking off, not
            // from the incoming order.
            this.rewardList.Sort(this.comparer);
        }

        public override void Step()
        {
            switch (this.currentState)
            {
                case EShowStates.Show:
                    // A tap during the panel show marks the intro as skipped, stops its sounds and
                    // jumps to the end of Show, so OnShown follows at once.
                    introSkipped = true;
                    audioPlayer.StopAll();
                    this.animator.Play(AnimatorParameters.ShowState, 0, 0.999f);
                    break;
                case EShowStates.Idle:
                    this.rewardWidget.Skip();
                    break;
                case EShowStates.Hide:
                    this.animator.Play(AnimatorParameters.HideState, 0, 0.999f);
                    break;
            }
        }

        protected override void ShowRewards()
        {
            // Starts at -1 because ShowNextReward increments before indexing, so the first reward
            // shown is index 0.
            this.currentIndex = -1;
            this.currentState = EShowStates.Show;
            this.animator.SetBool(AnimatorParameters.IsVisible, true);
        }

        #endregion

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            this.Step();
        }

        #region States

        private void OnShown()
        {
            // Ignores a Show state exit that arrives when the panel is no longer in its Show step.
            if (this.currentState == EShowStates.Show)
            {
                this.currentState = EShowStates.Idle;
                this.SetPresentationState(ERewardPresentationStates.Spells);
                this.ShowNextReward();
            }
        }

        private void ShowNextReward()
        {
            this.currentIndex++;

            if (this.currentIndex < this.rewardList.Count)
            {
                SpellPointsReward reward = this.rewardList[this.currentIndex];
                // Only the first reward inherits the panel's skipped intro, and never when it is a
                // newly unlocked spell. Later rewards always start with their intro unskipped.
                bool skipIntro = this.introSkipped && this.currentIndex == 0;
                this.rewardWidget.ShowReward(reward, skipIntro && !reward.UnlockedSpell, this.ShowNextReward);

                // The counter is 1-based: for the second of three rewards, the parameters are 2
                // and 3.
                this.counterText.SetParameters(this.currentIndex + 1, this.rewardList.Count);
                this.spellCountTxt.SetText(this.counterText);
            }
            else
            {
                this.currentState = EShowStates.Hide;

                // The hide follows the last child's pace: after a skipped child it jumps to the
                // end of Hide, otherwise clearing IsVisible starts the normal hide. An empty list
                // reaches this branch on the very first call.
                if (this.rewardWidget.Skipped)
                {
                    this.animator.Play(AnimatorParameters.HideState, 0, 0.999f);
                }
                else
                {
                    this.animator.SetBool(AnimatorParameters.IsVisible, false);
                }
            }
        }

        private void OnHidden()
        {
            // The list is emptied before Finish, so a later presentation starts only from a fresh
            // SetRewards.
            this.rewardList.Clear();
            this.Finish();
        }

        #endregion

        #region Nested types

        private class AnimatorParameters
        {
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");

            public static readonly int ShowState = Animator.StringToHash("Show");
            public static readonly int HideState = Animator.StringToHash("Hide");
        }

        private enum EShowStates
        {
            // ReSharper disable once UnusedMember.Local
            Hidden,
            Show,
            Idle,
            Hide
        }

        #endregion

        private readonly IComparer<SpellPointsReward> comparer =
            new SpellPointsReward.Comparer
            {
                IncludeUnlocking = false
            };
    }
}
