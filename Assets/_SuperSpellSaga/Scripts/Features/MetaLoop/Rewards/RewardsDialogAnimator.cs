/*
 * Drives an Animator for the reward dialog through the ShowNextReward trigger and the
 * HasRemainingRewards bool. It listens to animation state events and runs the hidden callback when
 * the HideReward state is left.
 */
using System;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    public class RewardsDialogAnimator : MonoBehaviour, IAnimationStateEventListener
    {
        [SerializeField] private Animator animator;

        private static class States
        {
            /// <summary>
            /// Hashed once, so it can be compared directly with the short-name hash passed to state
            /// events.
            /// </summary>
            public static readonly int HideReward = Animator.StringToHash("HideReward");
        }
        

        private Action rewardHiddenCallback;

        public void SetRewardHiddenCallback(Action callback)
        {
            this.rewardHiddenCallback = callback;
        }

        public void ShowNextReward()
        {
            SetRemainingRewards(true);
            animator.SetTrigger("ShowNextReward");
        }

        public void ShowRewards()
        {
            SetRemainingRewards(true);
        }

        public void HideCurrentReward()
        {
            // Both parameters are set in one call, so the Animator sees the trigger together with
            // HasRemainingRewards set to false.
            ShowNextReward();
            SetRemainingRewards(false);
        }

        public void SetRemainingRewards(bool hasRemainingRewards)
        {
            animator.SetBool("HasRemainingRewards", hasRemainingRewards);
        }

        void IAnimationStateEventListener.OnStateEventOccured(EAnimatorStateEventTypes stateEventTypes, int stateShortNameHash)
        {
           // Other event types, and other states, are ignored.
           if(stateShortNameHash == States.HideReward && stateEventTypes == EAnimatorStateEventTypes.StateLeft)
           {
               rewardHiddenCallback.TryInvoke();
           }
        }
    }
}
