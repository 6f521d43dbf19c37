/*
 * Plays currency reward animations on the top bar's widgets one currency at a time.
 * AnimateCollecting sorts the entries by a configured currency order and starts a coroutine. For
 * each entry with a matching widget, the coroutine either runs that widget's flow animation from
 * the pivot or counts its amount up. It then waits a fixed delay before the next entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CurrencyBarWidget = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets.CurrencyBarWidget;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation
{
    public class CurrencyCollectAnimator : MonoBehaviour
    {
        [SerializeField] private CurrencyBarWidget currencyBar;
        [SerializeField] private EntrySorting sorting;
        [SerializeField] private float delayBetweenCurrencies = 0.25f;
        [SerializeField] private float countUpDuration = 0.5f;

        public void AnimateCollecting(CurrencyAnimationData animationData)
        {
            // An empty batch starts no coroutine.
            if (animationData.Entries.Count > 0)
            {
                // Sorts the caller's list in place, so the data object stays reordered afterwards.
                // List.Sort is not stable, so entries with equal sort keys may swap.
                animationData.Entries.Sort(this.sorting);

                StartCoroutine(ExecuteAnimation(animationData));
            }
        }

        // --------------------------------------------------------------------------------------------------------
        private IEnumerator ExecuteAnimation(CurrencyAnimationData animationData)
        {
            // One WaitForSeconds instance is reused for every pause.
            var delay = new WaitForSeconds(delayBetweenCurrencies);
            foreach (var entry in animationData.Entries)
            {
                var widget = this.currencyBar.GetCurrencyWidget(entry.RewardType);
                if (widget != null)
                {
                    if (animationData.IncludeParticleAnimation)
                    {
                        widget.FlowAnimator.Animate(entry, animationData.PivotPosition, this.countUpDuration);
                    }
                    else
                    {
                        widget.AnimateAmount(entry.NewAmount, this.countUpDuration);
                    }

                    // Only entries that found a widget are followed by a wait, so currencies
                    // missing from the bar add no delay.
                    yield return delay;
                }
            }
        }

        // --------------------------------------------------------------------------------------------------------
        [System.Serializable]
        private class EntrySorting : IComparer<CurrencyAnimationEntry>
        {
            [SerializeField] private List<Meta.Definitions.ERewardType> currencyOrder;

            public int Compare(CurrencyAnimationEntry x, CurrencyAnimationEntry y)
            {
                return GetSortingIndex(x.RewardType).CompareTo(GetSortingIndex(y.RewardType));
            }

            private int GetSortingIndex(Meta.Definitions.ERewardType rewardType)
            {
                var index = this.currencyOrder.IndexOf(rewardType);
                // Types absent from currencyOrder sort after every listed type.
                if(index < 0)
                {
                    return int.MaxValue;
                }

                return index;
            }
        }
    }
}
