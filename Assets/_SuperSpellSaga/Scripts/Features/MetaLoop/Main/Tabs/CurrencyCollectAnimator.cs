/*
 * Plays a staggered currency-gain animation on the currency bar's widgets. Two overloads build
 * entries from either a granted Reward or a RewardDefinition plus the resulting profile snapshot.
 * They keep only currencies present in the bar with a positive collected amount, and record each
 * one's new total. The third overload sorts the entries by a serialized currency order. It then
 * starts a coroutine that fires each widget's flow animation from the spawn position, waiting
 * delayBetweenCurrencies between currencies.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
    public class CurrencyCollectAnimator : MonoBehaviour
    {
        [System.Serializable]
        public struct CurrencyAnimationData
        {
            public ERewardType RewardType;
            /// <summary>
            /// The total after collecting, not the collected amount; it is what gets passed to the
            /// widget's flow animator.
            /// </summary>
            public int NewAmount;

            public static CurrencyAnimationData Create(ERewardType rewardType, int newAmount)
            {
                return new CurrencyAnimationData()
                {
                    RewardType = rewardType,
                    NewAmount = newAmount
                };
            }
        }

        [SerializeField]
        private CurrencyBarWidget currencyBar = null;

        [SerializeField]
        private EntrySorting sorting = null;


        [SerializeField]
        private float delayBetweenCurrencies = 0.25f;

        public void AnimateCollecting(Vector2 spawnPosition, Reward reward)
        {
            // Capacity equals the bar's widget count, the most entries this loop can add.
            List<CurrencyAnimationData> entries = new List<CurrencyAnimationData>(currencyBar.GetCurrencyWidgets().Count);
            foreach (CurrencyWidget currencyWidget in currencyBar.GetCurrencyWidgets())
            {
                ERewardType rewardType = currencyWidget.Currency.RewardType;
                int collectedAmount = reward.GetRewardAmount(rewardType);
                // Zero or negative amounts are skipped, so currencies missing from the reward
                // produce no animation.
                if (collectedAmount <= 0)
                {
                    continue;
                }

                int newAmount = reward.NewProfileState.GetCurrencyAmount(rewardType);
                entries.Add(CurrencyAnimationData.Create(rewardType, newAmount));
            }

            AnimateCollecting(spawnPosition, entries);
        }

        public void AnimateCollecting(Vector2 spawnPosition, RewardDefinition reward, PlayerProfileSnapshot newState)
        {
            List<CurrencyAnimationData> entries = new List<CurrencyAnimationData>(currencyBar.GetCurrencyWidgets().Count);
            foreach (CurrencyWidget currencyWidget in currencyBar.GetCurrencyWidgets())
            {
                ERewardType rewardType = currencyWidget.Currency.RewardType;
                // Same filtering as the Reward overload, but the amount comes from the definition
                // and the new total from the supplied snapshot.
                int collectedAmount = Rewards.Helpers.RewardHelper.GetRewardAmount(rewardType, reward);
                if (collectedAmount <= 0)
                {
                    continue;
                }

                int newAmount = newState.GetCurrencyAmount(rewardType);
                entries.Add(CurrencyAnimationData.Create(rewardType, newAmount));
            }
            
            AnimateCollecting(spawnPosition, entries);
        }

        public void AnimateCollecting(Vector2 spawnPosition, IEnumerable<CurrencyAnimationData> entries)
        {
            // Copying leaves the caller's collection in its own order, and an empty input starts
            // no coroutine at all.
            List<CurrencyAnimationData> sortedEntries = new List<CurrencyAnimationData>(entries);
            if (sortedEntries.Count > 0)
            {
                // List.Sort is unstable, so entries with equal sort index can come out in any
                // order.
                sortedEntries.Sort(sorting);
                StartCoroutine(ExecuteAnimation(spawnPosition, sortedEntries));
            }
        }

        private IEnumerator ExecuteAnimation(Vector2 spawnPosition, List<CurrencyAnimationData> entries)
        {
            // A single WaitForSeconds is reused for every step; changing delayBetweenCurrencies
            // mid-run has no effect on a running coroutine.
            WaitForSeconds delay = new WaitForSeconds(delayBetweenCurrencies);
            foreach (CurrencyAnimationData entry in entries)
            {
                CurrencyWidget currenyWidget = currencyBar.GetCurrencyWidget(entry.RewardType);
                // A currency with no widget is skipped without waiting, so delays only follow
                // animations that actually played.
                if (currenyWidget == null)
                {
                    continue;
                }

                currenyWidget.FlowAnimator.Animate(spawnPosition, entry.NewAmount);
                // The delay also follows the last entry, which only lengthens the coroutine's
                // lifetime.
                yield return delay;
            }
        }

        [System.Serializable]
        private class EntrySorting : IComparer<CurrencyAnimationData>
        {
            [SerializeField]
            private List<ERewardType> currencyOrder = null;

            public int Compare(CurrencyAnimationData x, CurrencyAnimationData y)
            {
                int xIndex = GetSortingIndex(x.RewardType);
                int yIndex = GetSortingIndex(y.RewardType);
                return xIndex.CompareTo(yIndex);
            }

            private int GetSortingIndex(ERewardType rewardType)
            {
                // Types missing from currencyOrder get int.MaxValue and sort after every listed
                // type; with order [A, B], B sorts at 1 and an unlisted type sorts last.
                int index = currencyOrder.IndexOf(rewardType);
                if (index < 0)
                {
                    index = int.MaxValue;
                }

                return index;
            }
        }
    }
}
