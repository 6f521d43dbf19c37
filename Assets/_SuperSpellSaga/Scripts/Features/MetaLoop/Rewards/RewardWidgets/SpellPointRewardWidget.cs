/*
 * Presents one spell-point reward with an Animator and a visualizer, and reports back through a
 * callback once it is hidden. ShowReward stores the reward and callback, sets the animator flags
 * and enters the Intro step. Animator events then move the widget through ShowProgress (progress
 * shown animated or instantly), Idle (upgrade raised if possible) and Hidden (callback invoked).
 * Skip advances according to the current step by jumping animator states to their last frame. The
 * Skipped flag makes later steps instant. The upgrade state compares the spell points before and
 * after the reward against the next level's cost.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    using System;
    using _SuperSpellSaga.Scripts.Features.MetaLoop.RuneChambers;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
    using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
    using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
    using GameUtilities.Communication.Registries.impl;
    using UnityEngine;
    using UnityUtilities.Animation;
    using UnityUtilities.Animation.AnimationEvents.Helpers;
    using UnityUtilities.Extensions;

    public class SpellPointRewardWidget : AWidget
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private SpellPointRewardVisualizer rewardVisualizer;

        private EShowStates currentState;

        private SpellPointsReward reward;

        private Action finishedCallback;

        #region Method

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // Entering Idle starts the progress display, and leaving either hide state (new or
            // existing spell) ends this reward.
            this.animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.IdleState, this.OnShowProgress);
            this.animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.NewSpellHide, this.OnHidden);
            this.animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.SpellHide, this.OnHidden);
        }

        private void OnEnable()
        {
            // Advances the animator by a negligible time step so its parameters and current state
            // take effect as soon as the object becomes active.
            this.animator.Update(Mathf.Epsilon);
        }

        #endregion

        #region Interface

        /// <summary>
        /// Becomes true once the intro is skipped, either by the caller or by a tap.
        /// SpellPointsRewardWidget reads it to choose between an instant and an animated panel
        /// hide.
        /// </summary>
        public bool Skipped { get; private set; }

        // Event State
        public void ShowReward(SpellPointsReward reward, bool skipIntro, Action finishedCallback)
        {
            this.reward = reward;
            this.finishedCallback = finishedCallback;

            this.rewardVisualizer.SetReward(reward);

            // Only WasUpgradeableBefore sets IsUpgradeable here. A spell that becomes upgradeable
            // through this reward shows its upgrade later, from OnProgressShown.
            EUpgradeState prevUpgradeState = this.GetUpgradeState(reward);
            bool isUpgradeable = prevUpgradeState == EUpgradeState.WasUpgradeableBefore;

            // Forces an achievement refresh for a newly unlocked spell, unless the spell was
            // already upgradeable before this reward.
            if (!isUpgradeable && reward.UnlockedSpell)
            {
                var globalAchievementService = GlobalContext.GetService<GlobalAchievementService>();
                globalAchievementService.ForceAchievementUpdate(global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers.EPlayerStatTypes.SpellsUnlocked);
            }

            this.animator.SetBool(AnimatorParameters.IsNewSpell, reward.UnlockedSpell);
            this.animator.SetBool(AnimatorParameters.IsUpgradeable, isUpgradeable);
            this.animator.SetBool(AnimatorParameters.IsVisible, true);
            this.currentState = EShowStates.Intro;
            this.Skipped = skipIntro;

            if (skipIntro)
            {
                this.SkipSpellIntro();
            }
        }

        // Event State
        public void Skip()
        {
            switch (this.currentState)
            {
                case EShowStates.Intro:
                    // A tap cannot skip a newly unlocked spell's intro. Other spells jump straight
                    // to the end of their intro.
                    if (!this.reward.UnlockedSpell)
                    {
                        this.SkipSpellIntro();
                    }

                    break;
                case EShowStates.ShowProgress:
                    this.SkipSpellIntro();
                    break;
                case EShowStates.Idle:
                    // After a skipped intro, a tap jumps to the end of the hide animation.
                    // Otherwise, clearing IsVisible leaves the hide to the animator's own
                    // transitions.
                    if (this.Skipped)
                    {
                        this.SkipHide();
                    }
                    else
                    {
                        this.animator.SetBool(AnimatorParameters.IsVisible, false);
                    }

                    break;
                case EShowStates.Hide:
                    this.SkipHide();
                    break;
            }
        }

        // Event State
        private void SkipHide()
        {
            this.animator.SetBool(AnimatorParameters.IsVisible, false);

            if (this.reward.UnlockedSpell)
            {
                // Normalized time 0.999 on layer 0 lands on the last frame of the hide state, so
                // its exit and the OnHidden listener follow almost at once.
                this.animator.Play(AnimatorParameters.NewSpellHide, 0, 0.999f);
            }
            else
            {
                this.animator.Play(AnimatorParameters.SpellHide, 0, 0.999f);
            }
        }

        // Event State
        private void SkipSpellIntro()
        {
            this.Skipped = true;
            // Unlike ShowReward, any upgradeable state counts here, because the progress jumps
            // straight to its final value.
            this.animator.SetBool(
                AnimatorParameters.IsUpgradeable,
                this.GetUpgradeState(this.reward) != EUpgradeState.NotUpgradeable);

            this.rewardVisualizer.ShowProgressInstantly();

            if (this.reward.UnlockedSpell)
            {
                this.animator.Play(AnimatorParameters.NewSpellIntro, 0, 0.999f);
            }
            else
            {
                this.animator.Play(AnimatorParameters.SpellIntro, 0, 0.999f);
            }
        }

        #endregion

        // Animator Event

        #region States

        private void OnShowProgress()
        {
            this.currentState = EShowStates.ShowProgress;

            // With a skipped intro, the progress is set at once and OnProgressShown runs
            // synchronously instead of from the visualizer's callback.
            if (!this.Skipped)
            {
                this.rewardVisualizer.ShowProgress(this.OnProgressShown);
            }
            else
            {
                this.rewardVisualizer.ShowProgressInstantly();
                this.OnProgressShown();
            }
        }

        private void OnProgressShown()
        {
            EUpgradeState upgradeState = this.GetUpgradeState(reward);

            // Raises the upgrade trigger and flag when the spell has a next level and, after the
            // reward, enough points to pay for it.
            if (upgradeState != EUpgradeState.NotUpgradeable)
            {
                this.animator.SetTrigger(AnimatorParameters.ShowUpgrade);
                this.animator.SetBool(AnimatorParameters.IsUpgradeable, true);
            }

            this.currentState = EShowStates.Idle;
        }

        private void OnHidden()
        {
            this.currentState = EShowStates.Hidden;
            // SpellPointsRewardWidget passes its ShowNextReward here, so hiding one reward starts
            // the next.
            this.finishedCallback.TryInvoke();
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Treats Spell.SpellPoints as the total after the reward, so subtracting
        /// reward.SpellPoints gives the count before it. Example with a cost of 10 and a reward of
        /// 5: holding 20 means 15 before, which gives WasUpgradeableBefore. Holding 12 means 7
        /// before, which gives IsNowUpgradeable. Holding 8, or having no next level, gives
        /// NotUpgradeable.
        /// </summary>
        private EUpgradeState GetUpgradeState(SpellPointsReward reward)
        {
            EUpgradeState upgradeState = EUpgradeState.NotUpgradeable;

            if (reward.Spell.HasNextLevel())
            {
                var upgradeCosts = reward.Spell.GetUpgradeCost();

                if (reward.Spell.SpellPoints >= upgradeCosts.SpellPoints)
                {
                    if (reward.Spell.SpellPoints - reward.SpellPoints >= upgradeCosts.SpellPoints)
                    {
                        upgradeState = EUpgradeState.WasUpgradeableBefore;
                    }
                    else
                    {
                        upgradeState = EUpgradeState.IsNowUpgradeable;
                    }
                }
            }

            return upgradeState;
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Hashes of animator parameter and state names, computed once so later calls avoid string
        /// lookups.
        /// </summary>
        private class AnimatorParameters
        {
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");
            public static readonly int IsNewSpell = Animator.StringToHash("IsNewSpell");
            public static readonly int IsUpgradeable = Animator.StringToHash("IsUpgradeable");
            public static readonly int ShowUpgrade = Animator.StringToHash("ShowUpgrade");

            public static readonly int SpellIntro = Animator.StringToHash("Spell Intro");
            public static readonly int NewSpellIntro = Animator.StringToHash("New Spell Intro");
            public static readonly int IdleState = Animator.StringToHash("Idle");
            public static readonly int NewSpellHide = Animator.StringToHash("Hide New Spell");
            public static readonly int SpellHide = Animator.StringToHash("Hide Spell");
        }

        /// <summary>
        /// Tracks which step of the presentation is active, so Skip knows what to fast-forward.
        /// </summary>
        private enum EShowStates
        {
            Hidden,
            Intro,
            ShowProgress,
            Idle,
            Hide
        }

        private enum EUpgradeState
        {
            NotUpgradeable,
            WasUpgradeableBefore,
            IsNowUpgradeable
        }

        #endregion
    }
}
