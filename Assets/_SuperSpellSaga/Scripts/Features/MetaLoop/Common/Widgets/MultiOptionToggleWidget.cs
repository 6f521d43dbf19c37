/*
 * Steps through a list of text options supplied by an IMultiOptionDataProvider using previous and
 * next long-press buttons, shows the selected option's text and raises OnOptionChanged with its
 * index. A provider either wraps around at the ends or clamps; when it clamps, the buttons are
 * disabled at the first and last option. A shared fallback provider replaces null, so DataProvider
 * is set from InitializeWidget onward. SetDataProvider resets the selection and then selects the
 * first option.
 */
using System;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.DataProviders;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class MultiOptionToggleWidget : AWidget
    {
        [SerializeField]
        private LongPressButton prevOptionButton;
        [SerializeField]
        private LongPressButton nextOptionButton;
        [SerializeField]
        private LocalizedTextComponent optionTxt;

        /// <summary>
        /// Fallback provider shared by all instances, used from initialization on and whenever
        /// SetDataProvider receives null.
        /// </summary>
        private static readonly IMultiOptionDataProvider emptyProvider = new EmptyDataProvider();

        public event Action<int> OnOptionChanged;

        public int SelectedIndex { get; private set; }
        public int OptionCount => DataProvider.GetOptionCount();
        public IMultiOptionDataProvider DataProvider { get; private set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            DataProvider = emptyProvider;

            // -1 means nothing is selected, so the first SelectOption(0) is not skipped as
            // unchanged.
            SelectedIndex = -1;

            prevOptionButton.interactable = false;
            prevOptionButton.OnTick.AddListener(OnSelectedPreviousOption);
            nextOptionButton.interactable = false;
            nextOptionButton.OnTick.AddListener(OnSelectedNextOption);
        }

        public void SetDataProvider(IMultiOptionDataProvider dataProvider)
        {
            if (dataProvider == null)
            {
                dataProvider = emptyProvider;
            }

            DataProvider = dataProvider;
            // Reset to -1 before selecting, so index 0 counts as a change and the text and event
            // fire even if 0 was already selected under the old provider.
            SelectedIndex = -1;
            UpdateButtonInteraction();
            // With zero options this selects nothing, and the text keeps its previous value.
            SelectOption(0);
        }

        public void SelectOption(int index)
        {
            // Selecting the current index again raises no event and touches nothing.
            if (index == SelectedIndex)
            {
                return;
            }

            var optionCount = DataProvider.GetOptionCount();

            // Out-of-range indices are ignored without any feedback.
            if (index >= 0 && index < optionCount)
            {
                SelectedIndex = index;
                optionTxt.SetText(DataProvider.GetOption(SelectedIndex));

                // Wrapping providers keep both buttons enabled independent of position, so only
                // the clamping case needs a refresh here.
                if (!DataProvider.CyclyThrough)
                {
                    UpdateButtonInteraction();
                }

                OnOptionChanged.TryInvoke(index);
            }
        }

        private void UpdateButtonInteraction()
        {
            var optionCount = DataProvider.GetOptionCount();

            if (!DataProvider.CyclyThrough)
            {
                prevOptionButton.interactable = SelectedIndex > 0;
                // E.g. with 3 options and index 2 selected, next is disabled and previous is
                // enabled.
                nextOptionButton.interactable = SelectedIndex < optionCount - 1;
            }
            else
            {
                // A wrapping list with a single option has nowhere to go, so both buttons stay
                // disabled.
                prevOptionButton.interactable = optionCount > 1;
                nextOptionButton.interactable = optionCount > 1;
            }
        }

        private void OnSelectedNextOption()
        {
            var numOptions = DataProvider.GetOptionCount();

            if (DataProvider.CyclyThrough)
            {
                // Modulo wraps the last index back to the first, e.g. index 4 of 5 options becomes
                // 0.
                var newIndex = (SelectedIndex + 1) % numOptions;
                SelectOption(newIndex);
            }
            else
            {
                // Clamped at the last index; when already there, SelectOption sees the same index
                // and returns.
                var newIndex = Mathf.Min(SelectedIndex + 1, numOptions - 1);
                SelectOption(newIndex);
            }
        }

        private void OnSelectedPreviousOption()
        {
            if (DataProvider.CyclyThrough)
            {
                var newIndex = SelectedIndex - 1;

                // Stepping back from index 0 wraps to the last option.
                if (newIndex < 0)
                {
                    newIndex = DataProvider.GetOptionCount() - 1;
                }

                SelectOption(newIndex);
            }
            else
            {
                var newIndex = Mathf.Max(SelectedIndex - 1, 0);
                SelectOption(newIndex);
            }
        }
    }
}
