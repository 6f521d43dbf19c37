/*
 * Base cell for a reward entry. It drives the Animator through its Hidden, Show and Idle states
 * and counts the displayed amount up over time. Subclasses render the cell by overriding SetupShow
 * and SetAmount, which do nothing here. ShowReward plays Show, waits for that state to end, pauses
 * for countUpDelay, then counts from 0 to the reward amount; ShowBonus then counts on from that
 * stored amount. The Instant variants stop running coroutines and write the final values in one
 * step.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    public class RewardCell : MonoBehaviour
    {
        [SerializeField]
        private Transform particlePivot;

        [SerializeField]
        private float countUpDuration = 0.5f;

        [SerializeField]
        private float countUpDelay = 0.2f;

        [SerializeField]
        protected Animator animator;

        private static readonly int HiddenState = Animator.StringToHash("Hidden");
        private static readonly int ShowState = Animator.StringToHash("Show");
        private static readonly int IdleState = Animator.StringToHash("Idle");
        private static readonly int IsBonusBool = Animator.StringToHash("IsBonus");

        /// <summary>
        /// Base amount stored by ShowReward or ShowInstant. ShowBonus adds to it but does not
        /// update it, so each bonus call starts from the base amount.
        /// </summary>
        private int amount;
        public Transform ParticlePivot => particlePivot;

        public void Hide()
        {
            animator.Play(HiddenState);
        }

        public IEnumerator ShowReward(IReward reward, bool isBonus = false)
        {
            SetupShow(reward);
            SetAmount(0);

            animator.Play(ShowState);
            // The amount is stored only after the Show state ends, so a ShowBonus started during
            // the Show animation counts from the previous value.
            yield return new WaitForAnimationStateLeave(animator, ShowState);

            amount = reward.Amount;
            yield return new WaitForSeconds(countUpDelay);
            yield return StartCoroutine(CountUp(isBonus, 0, amount));
        }

        public void ShowInstant(IReward reward, bool withBonus = false)
        {
            StopAllCoroutines();

            SetupShow(reward);

            amount = reward.Amount;

            SetAmount(reward.Amount);
            animator.SetBool(IsBonusBool, withBonus);
            animator.Play(IdleState);
            // Update(0) applies the Play call and the IsBonus flag right away, so the cell is
            // drawn in its Idle pose this frame rather than after the next Animator update.
            animator.Update(0.0f);
        }

        public IEnumerator ShowBonus(int bonusAmount)
        {
            yield return StartCoroutine(CountUp(true, amount, amount + bonusAmount));
        }

        public void ShowBonusInstant(int bonusAmount)
        {
            StopAllCoroutines();
            animator.SetBool(IsBonusBool, true);
            animator.Update(0.0f);
            var newAmount = amount + bonusAmount;
            SetAmount(newAmount);
        }

        private IEnumerator CountUp(bool isBonus, int startAmount, int endAmount)
        {
            if (isBonus)
            {
                animator.SetBool(IsBonusBool, true);
            }

            SetAmount(startAmount);
            for (float duration = 0.0f; duration < countUpDuration; duration += Time.deltaTime)
            {
                // Interpolates linearly and rounds: counting from 0 to 50 over 0.5 s shows 25
                // after 0.25 s. The loop exits before t reaches 1, so the exact end value is set
                // after it.
                var currentAmount = Mathf.RoundToInt(Mathf.Lerp(startAmount, endAmount, duration / countUpDuration));
                SetAmount(currentAmount);
                yield return null;
            }

            SetAmount(endAmount);
        }

        protected virtual void SetupShow(IReward reward) { }

        public virtual void SetAmount(int amount) { }
    }
}
