using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
    /// <summary>
    /// Result step showing the chest keys the match brought (previous and new count) and the
    /// currencies found in the chest.
    /// </summary>
    public class ChestResultWidget : ResultFlowWidget
    {
        [Serializable]
        public class ChestData
        {
            public int PreviousKeys;
            public int NewKeys;
            public int SoftCurrency;
            public int HardCurrency;
        }

        private static readonly int IsVisibleParameter = Animator.StringToHash("IsVisible");

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private LocalizedTextComponent keysTxt;

        [SerializeField]
        private LocalizedTextComponent softCurrencyTxt;

        [SerializeField]
        private LocalizedTextComponent hardCurrencyTxt;

        private ChestData chestData;

        public void SetData(ChestData data)
        {
            chestData = data;
        }

        protected override void Show()
        {
            // The keys start at the previous count; a click shows the new count.
            keysTxt.SetText(new LocalizedNumber(chestData.PreviousKeys));
            softCurrencyTxt.SetText(new LocalizedNumber(chestData.SoftCurrency));
            hardCurrencyTxt.SetText(new LocalizedNumber(chestData.HardCurrency));
            animator.SetBool(IsVisibleParameter, true);
            OnShown();
        }

        public override void OnClicked()
        {
            keysTxt.SetText(new LocalizedNumber(chestData.NewKeys));
        }

        protected override void Hide()
        {
            animator.SetBool(IsVisibleParameter, false);
            OnHidden();
        }
    }
}
