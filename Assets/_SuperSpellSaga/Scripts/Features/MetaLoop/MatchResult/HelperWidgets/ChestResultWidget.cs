using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
    /// <summary>
    /// Result step showing the chest of the match as a sequence of result steps: the chest shows,
    /// the keys count from the previous to the new count, then each currency found in the chest
    /// drops from it and counts up on its widget. It reports shown once the sequence has run; a
    /// click skips the sequence.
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

        [SerializeField] private ChestResultAnimator chest;
        [SerializeField] private ShowCurrencyRewardStep.Config keys;
        [SerializeField] private ShowChestCurrencyRewardStep.Config softCurrency;
        [SerializeField] private ShowChestCurrencyRewardStep.Config hardCurrency;

        private ChestData chestData;
        private Sequencer sequencer;
        private bool chestShown;

        public void SetData(ChestData data)
        {
            chestData = data;
        }

        protected override void Show()
        {
            chestShown = false;
            chest.OnShown -= OnChestShown;
            chest.OnShown += OnChestShown;
            keys.CurrencyWidget.SetAmount(chestData.PreviousKeys);
            keys.CurrencyWidget.SetVisible(true);

            sequencer = new Sequencer();
            sequencer.OnSequenceFinished += OnShown;
            // The currencies drop once the chest's show has reported it has shown.
            sequencer.AddStep(new DelegatedSequenceStep(chest.Show, deltaTime => chestShown ? EStepStates.Finished : EStepStates.Running, true));
            sequencer.AddStep(new ShowCurrencyRewardStep(keys, new ShowCurrencyRewardStep.Data
            {
                StartAmount = chestData.PreviousKeys, EndAmount = chestData.NewKeys, Skipable = true
            }));
            AddCurrencyStep(softCurrency, chestData.SoftCurrency);
            AddCurrencyStep(hardCurrency, chestData.HardCurrency);
            sequencer.Start();
        }

        private void AddCurrencyStep(ShowChestCurrencyRewardStep.Config config, int amount)
        {
            if (amount > 0)
            {
                sequencer.AddStep(new ShowChestCurrencyRewardStep(config, new ShowChestCurrencyRewardStep.Data
                {
                    StartAmount = 0, EndAmount = amount, IsSkipable = true, DropDelegate = drop => drop()
                }));
            }
        }

        private void OnChestShown()
        {
            chestShown = true;
        }

        private void Update()
        {
            if (sequencer != null && sequencer.IsRunning)
            {
                sequencer.Update(Time.deltaTime);
            }
        }

        /// <summary>
        /// A click while the sequence runs skips its steps to their final values.
        /// </summary>
        public override void OnClicked()
        {
            if (sequencer != null && sequencer.IsRunning)
            {
                sequencer.SkipSteps();
            }
        }

        protected override void Hide()
        {
            chest.Hide();
            OnHidden();
        }
    }
}
