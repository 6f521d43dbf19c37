/*
 * Defines the base for one step of a reward presentation. ShowRewards stores the finished
 * callback, sets IsShowing and hands control to the subclass's protected ShowRewards. The subclass
 * later calls Finish, which clears IsShowing, runs that callback and then CleanUp. While showing,
 * a subclass can report its phase through SetPresentationState to the listener it was given. The
 * generic subclass picks the entries of one reward type out of a Reward and passes them to
 * SetRewards.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    public abstract class RewardWidget : AWidget
    {
        //Data
        public bool IsShowing { get; private set; }

        //Logic
        private Action finishedCallback;
        /// <summary>
        /// May stay null, and SetPresentationState then does nothing.
        /// </summary>
        private IRewardPresentationListener presentationListener;

        //Presentation
        public abstract void Step();

        public void SetPresentationListener(IRewardPresentationListener listener)
        {
            this.presentationListener = listener;
        }
        
        public void ShowRewards(Action finishedCallback)
        {
            // A second call while already showing is ignored, so the callback from the first call
            // stays the one Finish will run.
            if (!IsShowing)
            {
                // Stored before the abstract ShowRewards runs, so a subclass that calls Finish at
                // once still reaches this callback.
                this.finishedCallback = finishedCallback;
                IsShowing = true;
                ShowRewards();
            }
        }

        protected void SetPresentationState(ERewardPresentationStates state)
        {
            presentationListener?.SetState(state);
        }

        protected void Finish()
        {
            // Only the first Finish of a showing runs the callback and CleanUp, and later calls do
            // nothing until ShowRewards is called again.
            if (IsShowing)
            {
                IsShowing = false;
                // The callback runs before CleanUp. In RewardsDialog it moves on to the next
                // widget, so this widget's GameObject is already inactive when CleanUp runs.
                finishedCallback.TryInvoke();
                CleanUp();
            }
        }

        protected virtual void CleanUp()
        {
        }
        //Abstract things
        public abstract void SetReward(Reward reward);
        protected abstract void ShowRewards();
    }
    
    public abstract class RewardWidget<T> : RewardWidget where T : class, IReward
    {
        //Data
        protected Reward reward { get; private set; }

        //Reward setup
        public sealed override void SetReward(Reward reward)
        {
            // Keeps the whole Reward, so subclasses can still read entries that are not of type T.
            this.reward = reward;
            var rewards = new List<T>();

            // Entries keep their order, and those not of type T are skipped. If none match,
            // SetRewards gets an empty list.
            foreach (var data in reward.Rewards)
            {
                if (data is T typeData)
                {
                    rewards.Add(typeData);
                }
            }

            SetRewards(rewards);
        }

        public abstract void SetRewards(List<T> rewards);
    }
}
